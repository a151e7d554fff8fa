/*
 * Calculates premium dates, ages, tax and commission figures for a policy and builds its premium
 * schedule. GetModeDiviFact turns the payment modes Y, H, Q, M and S into a month interval, and
 * GetModeMultFact turns them into a count of instalments per year; the date methods build on these
 * with DateTime.AddMonths. Methods that need stored data go through iCommonCalc, which
 * CreateDALInstance creates once per instance. GeneratePolicyPremiumSchedule instead fills the
 * bridge fields from bridge factories and clears them when it ends. Most public methods pass the
 * application's own exception through and wrap any other SystemException in it, adding the method
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.AppServices.Exception;
using Bralerio.AppServices.BridgeFactory.VMGold.MF;
using IBridgeNS = Bralerio.AppServices.IBridge.VMGold.MF;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;


namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    /// <summary>
    /// This class will handle whole of the calculation for the MI projects.
    /// </summary>
    public class CalculatorBLMI : IBridgeNS.ICalculatorBridgeMI
    {
        /// <summary>
        /// These three fields are set at the start of GeneratePolicyPremiumSchedule and reset to
        /// null in its finally block. They hold bridges only while that method runs, and every call
        /// on the instance shares them.
        /// </summary>
        IBridgeNS.ILookUpBridgeMI iMILookUpBridge;
        IBridgeNS.ICalculatorBridgeMI icalculatorBridge;
        IBridgeNS.ICommonLibBridgeMI iCommonLibBridge;

        /// <summary>
        /// Created lazily by CreateDALInstance and then reused for the life of the object. Every
        /// method that reads it calls CreateDALInstance first.
        /// </summary>
        private ICalculatorDALMI iCommonCalc = null;

        private Bralerio.Shared.DataAccess.DataLib dataLibrary = null;

        public CalculatorBLMI(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }

        /// <summary>
        /// A factory is created on each call, but it is asked for a DAL only while iCommonCalc is
        /// null, so repeated calls keep the first object. Any failure, including one from the
        /// factory constructor, is wrapped with the method name.
        /// </summary>
        private void CreateDALInstance()
        {
            try
            {
                CommonLibDALFactoryMI dalFactory = new CommonLibDALFactoryMI(this.dataLibrary);
                if (this.iCommonCalc == null)
                {
                    this.iCommonCalc = dalFactory.GetCommonCalculatorDAL();
                }
            }
            catch (System.Exception gex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.CreateDALInstance()" + gex.Message, gex);
            }
        }

        /// <summary>
        /// This method will return premium due date
        /// </summary>
        /// <param name="commDate"></param>
        /// <param name="dueDate"></param>
        /// <param name="premEndDate"></param>
        /// <param name="premMode"></param>
        /// <param name="premAdjusted"></param>
        /// <returns></returns>
        public System.DateTime FUPDateAdvance(System.DateTime commDate, System.DateTime dueDate, System.DateTime premEndDate, string premMode, int premAdjusted)
        {
            try
            {
                int diviFact;
                DateTime fupDate;
                diviFact = this.GetModeDiviFact(premMode);
                // Moves forward a whole number of intervals in one AddMonths call: mode Q with
                // premAdjusted 2 moves 6 months. Mode S or an unknown mode gives 0 and leaves the
                // date unchanged. AddMonths clamps to the last day of a short month, so the 31st
                // moved into April becomes the 30th.
                dueDate = dueDate.AddMonths(diviFact * premAdjusted);
                try
                {
                    // Rebuilds the date with the commencement day, so a day lost to clamping comes
                    // back where the month allows it. The text is day/month/year, and
                    // Convert.ToDateTime reads it with the current culture's format. If it does
                    // not parse, for example day 31 in a 30-day month, the clamped dueDate is
                    // kept: a start on the 31st with mode Q gives the 30th three months later.
                    fupDate = Convert.ToDateTime(commDate.Day.ToString() + "/" + dueDate.Month.ToString() + "/" + dueDate.Year.ToString());
                }
                catch
                {
                    fupDate = dueDate;
                }

                return fupDate;
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                // Application exceptions pass through unchanged, while any other SystemException
                // is wrapped with the method name. The public methods below repeat this pattern.
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.FUPDateAdvance()" + sysex.Message, sysex);
            }
        }

        /// <summary>
        /// This method will return premium due dates
        /// </summary>
        /// <param name="commDate"></param>
        /// <param name="dueDate"></param>
        /// <param name="policyFUPDate"></param>
        /// <param name="premMode"></param>
        /// <returns></returns>
        public System.DateTime FUPDateDeduct(System.DateTime commDate, System.DateTime dueDate, System.DateTime policyFUPDate, string premMode)
        {
            try
            {
                int diviFact;
                DateTime fupDate;
                // Steps back one interval from dueDate: mode M on the 15th gives the 15th of the
                // previous month. Mode S and unknown modes give a zero interval, so dueDate comes
                // back unchanged unless the check below applies.
                diviFact = GetModeDiviFact(premMode);
                fupDate = dueDate;
                fupDate = fupDate.AddMonths(diviFact * -1);
                // The result is never earlier than the commencement date. Stepping back to or past
                // commDate returns commDate itself.
                if (fupDate <= commDate)
                {
                    fupDate = commDate;
                }
                return fupDate;
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.FUPDateDeduct()" + sysex.Message, sysex);
            }
        }

        /// <summary>
        /// This method will return premium end date
        /// </summary>
        /// <param name="commDate"></param>
        /// <param name="PremTerm"></param>
        public System.DateTime GetPremEndDate(System.DateTime commDate, int PremTerm)
        {
            try
            {
                // Whole years are added as months. PremTerm 5 gives the same day 60 months later,
                // and PremTerm 0 returns commDate. A start on the 29th of February ends on the
                // 28th when the end year is not a leap year.
                System.DateTime premEndDate = commDate.AddMonths(12 * PremTerm);
                return premEndDate;
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.FUPDateAdvance()" + sysex.Message, sysex);
            }
        }

        /// <summary>
        /// This method will return last premium pauy due date
        /// </summary>
        /// <param name="commDate"></param>
        /// <param name="premMode"></param>
        /// <returns></returns>
        public System.DateTime GetLastPremPayDate(System.DateTime commDate, string premMode, int premTerm)
        {
            DateTime lastPremPayDate;

            try
            {
                // Mode S returns the commencement date itself, with no interval arithmetic.
                if (premMode != "S")
                {
                    int diviFact = GetModeDiviFact(premMode);
                    lastPremPayDate = GetPremEndDate(commDate, premTerm);
                    // The last instalment falls one interval before the premium end date: yearly
                    // mode with a 10-year term gives the anniversary 9 years after commencement.
                    // Unknown modes have a zero interval and return the end date itself. .Date
                    // drops any time of day.
                    lastPremPayDate = lastPremPayDate.AddMonths(-diviFact).Date;
                }
                else
                {
                    lastPremPayDate = commDate.Date;
                }
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.GetLastPremPayDate()" + sysex.Message, sysex);
            }

            return lastPremPayDate;
        }

        /// <summary>
        /// This method will return maturity date
        /// </summary>
        /// <param name="commDate"></param>
        /// <param name="Term"></param>
        public System.DateTime GetMaturityDate(System.DateTime commDate, int Term)
        {
            try
            {
                // Uses the same month arithmetic as GetPremEndDate, but over the full term instead
                // of the premium-paying term.
                DateTime maturityDate = commDate.AddMonths(12 * Term);
                return maturityDate;
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.GetMaturityDate()" + sysex.Message, sysex);
            }
        }

        /// <summary>
        /// This method will return age.  Value od "ALB" determine how age is calculated.
        /// </summary>
        /// <param name="ProdID"></param>
        /// <param name="ALB"></param>
        /// <param name="CalcDate"></param>
        /// <param name="DOB"></param>
        public int GetAge(int ProdID, bool ALB, System.DateTime CalcDate, System.DateTime DOB)
        { 
            try
            {
                this.CreateDALInstance();
                // The DAL applies the age rule for the product, including what ALB changes; this
                // method only forwards the values.
                return this.iCommonCalc.GetAge(ProdID, ALB, CalcDate, DOB);
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.GetAge()" + sysex.Message, sysex);
            }
        }

        /// <summary>
        /// This method will return a twelve character string marking with "*" the months in which premium falls due
        /// </summary>
        /// <param name="commDate"></param>
        /// <param name="Mode"></param>
        /// <returns></returns>
        public string GetPremMonthString(System.DateTime commDate, string Mode)
        {
            string monthString = "";
            try
            {
                // Thirteen slots let month numbers 1 to 12 index directly; slot 0 is never written
                // or read.
                string[] arrMonth = new string[] { " ", " ", " ", " ", " ", " ", " ", " ", " ", " ", " ", " ", " " };

                DateTime curDate;
                curDate = commDate;
                int multFact = GetModeMultFact(Mode);
                // Steps forward from commDate once per instalment in a year and marks the month
                // each step lands in. Mode Q from a February start lands in May, August, November
                // and February, so positions 2, 5, 8 and 11 of the result hold '*'. The last step
                // returns to the starting month, which is how that month gets marked. Mode S and
                // unknown modes give a count of zero and a result of twelve spaces.
                for (int i = 1; i <= multFact; i++)
                {
                    curDate = curDate.AddMonths(GetModeDiviFact(Mode));
                    arrMonth[curDate.Month] = "*";
                }
                // Joins slots 1 to 12, so the result is always twelve characters long, with
                // January first.
                for (int i = 1; i <= 12; i++)
                {
                    monthString += arrMonth[i];
                }
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.GetAge()" + sysex.Message, sysex);
            }
            return monthString;
        }

        /// <summary>
        /// This method will return CashFlowRuleID
        /// </summary>
        /// <param name="prodId"></param>
        public int GetProductCashFlowRuleID(int prodId)
        {
            try
            {
                CreateDALInstance();
                // The rule ID is read straight from the DAL, and an application exception from it
                // passes through unchanged.
                return iCommonCalc.GetProductCashFlowRuleID(prodId);
            }
            catch (Bralerio.AppServices.Exception.Exception bex)
            {
                throw bex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.MediatorBridge.VMGold.MI.CalculatorBridge.GetProductCashFlowRuleID()" + sysex.Message, sysex);
            }
        }

        /// <summary>
        /// This method will return Policy Cash Flow 
        /// </summary>
        /// <param name="cashFlowRuleID"></param>
        /// <param name="commDate"></param>
        /// <param name="DOB"></param>
        /// <param name="Term"></param>
        /// <param name="PPT"></param>
        /// <param name="SumAssured"></param>
        /// <param name="Premium"></param>
        /// <param name="Mode"></param>
        public DataTable GetPolicyCashFlow(int cashFlowRuleID, DateTime commDate, DateTime DOB, byte Term, byte PPT, double SumAssured, double Premium, string Mode)
        {
            DataTable dt = null;
            // Created before the try block, so an exception from the ProductCashFlowHMI
            // constructor reaches the caller without the wrapping applied to the call below.
            ProductCashFlowHMI productCashFlow = new ProductCashFlowHMI(dataLibrary);
            try
            {
                dt = productCashFlow.GetPolicyCashFlow(cashFlowRuleID, commDate, DOB, Term, PPT, SumAssured, Premium, Mode);
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.GetPolicyCashFlow()" + sysex.Message, sysex);
            }
            return dt;
        }

        /// <summary>
        /// This method will return Commission Rate
        /// </summary>
        /// <param name="policydetail"></param>
        /// <param name="tranType"></param>
        public double GetCommissionRate(DataRow policydetail, string tranType)
        {
            double CommissionRate = 0;
            DataTable commissionData = null;

            try
            {
                CreateDALInstance();

                #region Get Commission Data

                // policydetail must carry ProdID, InsuID and CommDate here. It also needs the
                // columns GetCommission reads: MembBirtDate, Term, PremTerm, SumAssu, AnnuPrem,
                // PaymMode, and PoliYear for any tranType other than "T".
                commissionData = iCommonCalc.GetCommissionRate(Convert.ToInt32(policydetail["ProdID"]), Convert.ToInt32(policydetail["InsuID"]), Convert.ToDateTime(policydetail["CommDate"]));

                #endregion
                // When the DAL returns null or no rows, the rate stays 0 and no age lookup or
                // filtering takes place.
                if (commissionData != null && commissionData.Rows.Count > 0)
                    CommissionRate = GetCommission(policydetail, tranType, commissionData);
            }
            catch (Bralerio.AppServices.Exception.Exception bex)
            {
                throw bex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.GetPolicyCashFlow()" + sysex.Message, sysex);
            }
            return CommissionRate;
        }

        /// <summary>
        /// This method will evaluate the commission rate based on policy detail and commission data passed
        /// </summary>
        /// <param name="policydetail">Policy information for which commission rate to be evaluated</param>
        /// <param name="tranType">Issuance OR Endorsement OR Termination</param>
        /// <param name="commissionData">All commission data</param>
        /// <returns>Return the Commission Rate based on policy information passed.</returns>
        private double GetCommission(DataRow policydetail, string tranType, DataTable commissionData)
        {
            int Age;
            double CommissionRate = 0;
            bool IsComission = true;
            DataTable dtCommision = null;
            DataTable dtDuplicate = null;
            DataRow[] dr = null;
            DataRow[] dr1 = null;

            // Age is always computed with ALB set to true, since IsComission is true and is passed
            // in the ALB position. It uses the commencement date and MembBirtDate.
            try
            {
                //// calculate age of Life Assured
                Age = iCommonCalc.GetAge(Convert.ToInt32(policydetail["ProdID"]), IsComission, Convert.ToDateTime(policydetail["CommDate"]), Convert.ToDateTime(policydetail["MembBirtDate"]));

                #region Apply commission filter based on WEFDate , TranType, PolicyYear

                // For tranType "T", every commission row is kept whatever the policy year. For any
                // other value, only rows whose inclusive PoliYearFrom to PoliYearTo range contains
                // the policy year remain: PoliYear 3 keeps a 1 to 5 row and drops a 6 to 10 row.
                if (tranType == "T")
                {
                    dtCommision = commissionData.Copy();
                }
                else
                {
                    dr = commissionData.Select("PoliYearFrom <= " + Convert.ToInt16(policydetail["PoliYear"]).ToString() + " AND PoliYearTo >= " + Convert.ToInt16(policydetail["PoliYear"]).ToString());
                    // Clone copies only the schema, so the matching rows are imported one by one
                    // into an empty table.
                    dtCommision = commissionData.Clone();
                    for (int i = 0; i < dr.Length; i++)
                    {
                        dtCommision.ImportRow(dr[i]);
                    }
                }

                #endregion

                #region Apply commission filter based on Term, PPT, SumAssured, AnnuPrem, Age, PaymMode

                // Rows are removed from this copy, not from dtCommision, because a
                // DataRowCollection cannot change while the foreach below enumerates it. Each
                // removal finds its row again by CommID and takes the first match, so CommID is
                // expected to be unique among these rows.
                dtDuplicate = dtCommision.Copy();
                foreach (DataRow row in dtCommision.Rows)
                {
                    #region Term Condition

                    // Each bound is inclusive and applies only when it is present and greater than
                    // zero; a null or zero bound leaves that side open. With TermFrom 10 and
                    // TermTo 20, terms 10 to 20 keep the row and a term of 25 removes it. After a
                    // removal, continue skips the remaining checks for that row.
                    if (row["TermFrom"] != null && row["TermFrom"] != System.DBNull.Value && Convert.ToInt16(row["TermFrom"]) > 0)
                    {
                        if (Convert.ToInt16(policydetail["Term"]) < Convert.ToInt16(row["TermFrom"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }
                    if (row["TermTo"] != null && row["TermTo"] != System.DBNull.Value && Convert.ToInt16(row["TermTo"]) > 0)
                    {
                        if (Convert.ToInt16(policydetail["Term"]) > Convert.ToInt16(row["TermTo"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }

                    #endregion

                    #region PPT Condition

                    // PPT bounds are tested against the policy's PremTerm column, not its Term.
                    if (row["PPTFrom"] != null && row["PPTFrom"] != System.DBNull.Value && Convert.ToInt16(row["PPTFrom"]) > 0)
                    {
                        if (Convert.ToInt16(policydetail["PremTerm"]) < Convert.ToInt16(row["PPTFrom"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }
                    if (row["PPTTo"] != null && row["PPTTo"] != System.DBNull.Value && Convert.ToInt16(row["PPTTo"]) > 0)
                    {
                        if (Convert.ToInt16(policydetail["PremTerm"]) > Convert.ToInt16(row["PPTTo"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }

                    #endregion

                    #region SumAssured Condition

                    // Sum assured and annual premium bounds follow the same rule, with zero
                    // meaning open, but compare as doubles. Term, PPT and age values go through
                    // Int16.
                    if (row["SumFrom"] != null && row["SumFrom"] != System.DBNull.Value && Convert.ToDouble(row["SumFrom"]) > 0)
                    {
                        if (Convert.ToDouble(policydetail["SumAssu"]) < Convert.ToDouble(row["SumFrom"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }
                    if (row["SumTo"] != null && row["SumTo"] != System.DBNull.Value && Convert.ToDouble(row["SumTo"]) > 0)
                    {
                        if (Convert.ToDouble(policydetail["SumAssu"]) > Convert.ToDouble(row["SumTo"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }

                    #endregion

                    #region AnnuPrem Condition

                    if (row["AnnuPremFrom"] != null && row["AnnuPremFrom"] != System.DBNull.Value && Convert.ToDouble(row["AnnuPremFrom"]) > 0)
                    {
                        if (Convert.ToDouble(policydetail["AnnuPrem"]) < Convert.ToDouble(row["AnnuPremFrom"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }
                    if (row["AnnuPremTo"] != null && row["AnnuPremTo"] != System.DBNull.Value && Convert.ToDouble(row["AnnuPremTo"]) > 0)
                    {
                        if (Convert.ToDouble(policydetail["AnnuPrem"]) > Convert.ToDouble(row["AnnuPremTo"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }

                    #endregion

                    #region Age Condition

                    // Age bounds use the age worked out above, not a column of policydetail.
                    if (row["AgeFrom"] != null && row["AgeFrom"] != System.DBNull.Value && Convert.ToInt16(row["AgeFrom"]) > 0)
                    {
                        if (Age < Convert.ToInt16(row["AgeFrom"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }
                    if (row["AgeTo"] != null && row["AgeTo"] != System.DBNull.Value && Convert.ToInt16(row["AgeTo"]) > 0)
                    {
                        if (Age > Convert.ToInt16(row["AgeTo"]))
                        {
                            dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            continue;
                        }
                    }

                    #endregion

                    #region Paym Mode Condition

                    // PaymMode lists the allowed modes separated by '|', such as "M|Q": a policy
                    // in mode Q keeps the row and one in mode Y loses it. A null or blank PaymMode
                    // accepts every mode. Entries are compared exactly as split, with no per-entry
                    // trimming and no case folding.
                    if (row["PaymMode"] != null && row["PaymMode"] != System.DBNull.Value)
                    {
                        if (Convert.ToString(row["PaymMode"]).Trim() != "")
                        {
                            string temppMode = row["PaymMode"].ToString().Trim();
                            string[] paymModes = temppMode.Split(new char[] { '|' });
                            bool PModeFound = false;
                            for (int i = 0; i < paymModes.Length; i++)
                            {
                                if (policydetail["PaymMode"].ToString() == paymModes[i])
                                {
                                    PModeFound = true;
                                    break;
                                }
                            }
                            // A non-empty list with no matching entry removes the row. This is the
                            // last check, so a match just leaves the row in place.
                            if (PModeFound == false)
                                dtDuplicate.Rows.Remove(dtDuplicate.Select("CommID = " + Convert.ToInt32(row["CommID"]).ToString())[0]);
                            else
                                continue;
                        }
                        else
                            continue;
                    }
                    else
                        continue;

                    #endregion
                }

                #endregion

                #region Evaluate commission rate.

                // Among the rows that passed every filter, the one with the latest WEFDate decides
                // the rate. If none passed, the rate stays 0.
                if (dtDuplicate.Rows.Count > 0)
                {
                    // An empty filter returns every remaining row, ordered here with the newest
                    // WEFDate first.
                    dr1 = dtDuplicate.Select("", "WEFDate DESC");
                    #region Add on Premium Rate

                    // The same "T" case that skipped the policy-year filter reads TopUpRate, and
                    // every other tranType reads CommRate. A null in the chosen column leaves the
                    // rate at 0.
                    if (tranType == "T")
                    {
                        if (dr1[0]["TopUpRate"] != null && dr1[0]["TopUpRate"] != System.DBNull.Value)
                            CommissionRate = Convert.ToDouble(dr1[0]["TopUpRate"]);
                    }
                    else
                    {
                        if (dr1[0]["CommRate"] != null && dr1[0]["CommRate"] != System.DBNull.Value)
                            CommissionRate = Convert.ToDouble(dr1[0]["CommRate"]);
                    }

                    #endregion
                }

                #endregion
            }
            catch (Bralerio.AppServices.Exception.Exception bex)
            {
                throw bex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.GetCommission()" + sysex.Message, sysex);
            }
            return CommissionRate;
        }

        /// <summary>
        /// This method will return service tax amount
        /// </summary>
        /// <param name="taxableAmt"></param>
        /// <param name="withEffectDate"></param>
        /// <exception cref="Bralerio.AppServices.Exception.Exception">Throws SYSTEM EXCEPTION in case of any business/Validation failure.</exception>
        public double CalcServiceTaxAmt(double taxableAmt, DateTime withEffectDate)
        {
            try
            {
                CreateDALInstance();
                // Both the tax amount and, in GetServiceTaxRate below, the rate come from the DAL
                // for the given effective date.
                return this.iCommonCalc.CalcServiceTaxAmt(taxableAmt, withEffectDate);
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.CalcServiceTaxAmt()" + sysex.Message, sysex);
            }
        }

        /// <summary>
        /// This method will return Service Tax Rate
        /// </summary>
        /// <param name="withEffectDate"></param>
        /// <param name="prodID"></param>
        /// <param name="insuID"></param>
        /// <exception cref="Bralerio.AppServices.Exception.Exception">Throws SYSTEM EXCEPTION in case of any business/Validation failure.</exception>
        public double GetServiceTaxRate(DateTime withEffectDate, int prodID, int insuID)
        {
            try
            {
                CreateDALInstance();
                return this.iCommonCalc.GetServiceTaxRate(withEffectDate,prodID,insuID);
            }
            catch (Bralerio.AppServices.Exception.Exception agex)
            {
                throw agex;
            }
            catch (SystemException sysex)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.GetServiceTaxRate()" + sysex.Message, sysex);
            }
        }
 
        /// <summary>
        /// This method will return maximum number of days in that month
        /// </summary>
        /// <param name="month"></param>
        /// <param name="year"></param>
        public int GetEndOfMonth(int month, int year)
        {
            // A month outside 1 to 12 matches no case and returns 0.
            int endOfMonth=0;

            switch (month)
            {
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    endOfMonth = 31;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    endOfMonth = 30;
                    break;
                case 2:
                    // February follows DateTime.IsLeapYear: 29 days in a leap year, 28 otherwise.
                    if (DateTime.IsLeapYear(year))
                    {
                        endOfMonth = 29;
                    }
                    else
                    {
                        endOfMonth = 28;
                    }
                    break;
            }
            return endOfMonth;
        }

        /// <summary>
        /// This method will check whether day is exist for that month
        /// </summary>
        /// <param name="day"></param>
        /// <param name="month"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public bool IsDayExistInMonth(int day, int month, int year)
        {
            // Only the upper limit is tested, so for a valid month a day of 0 or below returns
            // true. A month outside 1 to 12 returns false.
            bool isExist = false;
            switch (month)
            {
                case 2:
                    if (DateTime.IsLeapYear(year))
                    {
                        if (day <= 29) isExist = true; else isExist = false;
                    }
                    else
                    {
                        if (day <= 28) isExist = true; else isExist = false;
                    }
                    break;
                case 1:
                case 3:
                case 5:
                case 7:
                case 8:
                case 10:
                case 12:
                    if (day <= 31) isExist = true; else isExist = false;
                    break;
                case 4:
                case 6:
                case 9:
                case 11:
                    if (day <= 30) isExist = true; else isExist = false;
                    break;
            }
            return isExist;
        }

        #region Private/Internal Methods

        /// <summary>
        /// This method will return DividedByFactor based on premium mode
        /// </summary>
        /// <param name="premMode"></param>
        internal int GetModeDiviFact(string premMode)
        {
            // Returns the months between instalments. For Y, H, Q and M, multiplying by
            // GetModeMultFact gives 12. S and any other string, including lower case or null, give
            // 0, which GeneratePolicyPremiumSchedule uses to stop after one row.
            int DiviFact = 0;

            switch (premMode)
            {
                case "Y":
                    DiviFact = 12;
                    break;
                case "H":
                    DiviFact = 6;
                    break;
                case "Q":
                    DiviFact = 3;
                    break;
                case "M":
                    DiviFact = 1;
                    break;
                case "S":
                    DiviFact = 0;
                    break;
            }
            return DiviFact;
        }

        /// <summary>
        /// This method will return MultiplyFactor based on premium mode
        /// </summary>
        /// <param name="premMode"></param>
        internal int GetModeMultFact(string premMode)
        {
            // Returns the instalments per year. S and unknown modes give 0, so GetPremMonthString
            // marks no month and the schedule's Annual Premium becomes 0 for them.
            int multFact = 0;
            switch (premMode)
            {
                case "Y":
                    multFact = 1;
                    break;
                case "H":
                    multFact = 2;
                    break;
                case "Q":
                    multFact = 4;
                    break;
                case "M":
                    multFact = 12;
                    break;
                case "S":
                    multFact = 0;
                    break;
            }
            return multFact;
        }

        /// <summary>
        /// This method will return Premium Schedule
        /// </summary>
        /// <param name="drPolicy"></param>
        public DataTable GeneratePolicyPremiumSchedule(DataRow drPolicy)
        {
            CommonLibBridgeFactoryMI commlibfact = null; //Initalizing Bridge Factory
            LookUpBridgeFactoryMI commLookUp = null; //Initalizing LookUp Factory

            System.Data.DataTable dtPremiumSchedule = null;
            DataTable dtCategoryResult = null;
            int premTerm = 0;
            // Sets SrNo and also the number of intervals FUPDateAdvance adds for the next due
            // date. It starts at 1 because the first row is dated at commencement.
            int distallotedCnt = 1;
            double total;
            System.DateTime premEndDate, dueDate;
            DataRow drPremSchedule;
            // Counts rows from 1 and decides whether a row still falls among the first year's
            // instalments for the tax split below.
            int monthCnt = 1;
            int ProdId = 0;
            int IsRTDFlag = 0;
            DataTable dtresultMode = null;
            Bralerio.Shared.DBParameters Params = null;
            double servicetaxrate = 0;
            
            double sertaxAmt4 = 0;
            double sertaxAmt2 = 0;
            string modeAllocaltion = string.Empty;

            try
            {
                ProdId = Convert.ToInt32(drPolicy["ProdID"]);
                // The bridges go into the instance fields for the length of this call, and the
                // finally block clears them.
                commlibfact = new CommonLibBridgeFactoryMI(dataLibrary);
                commLookUp = new LookUpBridgeFactoryMI();
                icalculatorBridge = commlibfact.GetCalculatorBridge();

                iCommonLibBridge = commlibfact.GetCommonLibBridge();


                iMILookUpBridge = commLookUp.GetLookUpBridge(dataLibrary);


                dtCategoryResult = iCommonLibBridge.GetProductCategory(ProdId);

                // IsRTDFlag becomes 1 as soon as any category of the product has ProdGrouId RTD3
                // or RTD4.
                foreach (DataRow dr in dtCategoryResult.Rows)
                {


                    if (Convert.ToByte(dr["ProdGrouId"]) == Convert.ToByte(ProductCategory.RTD3)
                        || Convert.ToByte(dr["ProdGrouId"]) == Convert.ToByte(ProductCategory.RTD4))
                    {
                        IsRTDFlag = 1;
                        break;
                    }
                }

                try
                {
                    // Product details are looked up with insurer 0 and an empty mode. Only the
                    // first returned row is used, here and in the loop, so an empty result throws
                    // when ModeAllo is read.
                    Params = new Bralerio.Shared.DBParameters();
                    Params.Add(new Bralerio.Shared.DBParameter("InsurerID", 0));
                    Params.Add(new Bralerio.Shared.DBParameter("mode", ""));
                    Params.Add(new Bralerio.Shared.DBParameter("productID", ProdId));
                    dtresultMode = iMILookUpBridge.LookUpData(MILookUpType.ProductDetails, Params);
                    //MODE Allocation
                    modeAllocaltion = dtresultMode.Rows[0]["ModeAllo"].ToString();
                }
                catch
                {
                    throw;
                }

                // The table is built in memory only, and PoliPremID is left null in every row.
                dtPremiumSchedule = new System.Data.DataTable("PolicyPremiumSchedule");
                dtPremiumSchedule.Columns.Add("SrNo", typeof(System.Int32));
                dtPremiumSchedule.Columns.Add("PoliPremID", typeof(System.Int32));
                dtPremiumSchedule.Columns.Add("PoliKey", typeof(System.Int32));
                dtPremiumSchedule.Columns.Add("DueDate", typeof(System.DateTime));
                dtPremiumSchedule.Columns.Add("PaymMode", typeof(System.String));
                dtPremiumSchedule.Columns.Add("Basic Premium", typeof(System.Double));
                dtPremiumSchedule.Columns.Add("Extra Premium", typeof(System.Double));
                dtPremiumSchedule.Columns.Add("Rider Premium", typeof(System.Double));
                dtPremiumSchedule.Columns.Add("Commissionable Premium", typeof(System.Double));
                dtPremiumSchedule.Columns.Add("Taxable Premium", typeof(System.Double));
                dtPremiumSchedule.Columns.Add("TaxOnPremium", typeof(System.Double));
                dtPremiumSchedule.Columns.Add("Installment Premium", typeof(System.Double));
                dtPremiumSchedule.Columns.Add("Annual Premium", typeof(System.Double));
                dtPremiumSchedule.Columns.Add("TaxBeneficiary", typeof(System.String));

                // The schedule runs from CommDate up to, but not including, the premium end date
                // PremTerm years later. A PremTerm of 0 gives an empty table.
                dueDate = Convert.ToDateTime(drPolicy["CommDate"]);
                premTerm = Convert.ToInt16(drPolicy["PremTerm"]);
                premEndDate = this.GetPremEndDate(dueDate, premTerm);

                while (dueDate < premEndDate)
                {
                    drPremSchedule = dtPremiumSchedule.NewRow();
                    drPremSchedule["SrNo"] = distallotedCnt;
                    drPremSchedule["PoliPremID"] = System.DBNull.Value;
                    drPremSchedule["PoliKey"] = drPolicy["PoliKey"];
                    drPremSchedule["DueDate"] = dueDate;
                    drPremSchedule["PaymMode"] = drPolicy["PaymMode"];

                    // Premium amounts are copied unchanged from drPolicy, so only DueDate and the
                    // tax-dependent columns differ between rows.
                    drPremSchedule["Basic Premium"] = drPolicy["BasiPrem"];
                    drPremSchedule["Extra Premium"] = drPolicy["ExtrPrem"];
                    drPremSchedule["Rider Premium"] = drPolicy["TotaRidePrem"];

                    total = Convert.ToDouble(drPolicy["BasiPrem"]) + Convert.ToDouble(drPolicy["ExtrPrem"]) + Convert.ToDouble(drPolicy["TotaRidePrem"]);

                    // When LookUpID is "577", or the product is RTD3/RTD4 with ModeAllo "S", the
                    // rate comes from GetServiceTax for the commencement date and is the same on
                    // every row. Otherwise the bridge is asked for the rate in force on each due
                    // date.
                    if (dtresultMode.Rows[0]["LookUpID"].ToString() == "577" || (IsRTDFlag == 1 && modeAllocaltion == "S"))
                    {
                        servicetaxrate = GetServiceTax(Convert.ToString(drPolicy["CommDate"]));
                    }
                    else
                    {
                        servicetaxrate = icalculatorBridge.GetServiceTaxRate(dueDate, Convert.ToInt32(drPolicy["ProdID"]), Convert.ToInt32(drPolicy["InsuID"]));
                    }
                    
                    // Tax is worked out on BasiPrem only. Unit-linked products get no tax. When
                    // IsTerm is 1, the full rate applies to every instalment.
                    if (Convert.ToBoolean(dtresultMode.Rows[0]["UnitLink"]))
                    {
                        sertaxAmt4 = 0;
                        sertaxAmt2 = 0;
                    }
                    else if (Convert.ToInt32(dtresultMode.Rows[0]["IsTerm"]) == 1)
                    {
                        sertaxAmt4 = sertaxAmt2 = System.Math.Round(Convert.ToDouble(drPolicy["BasiPrem"]) * servicetaxrate / 100, 2);
                    }
                    else
                    {
                        // The same condition as the rate choice above applies the full rate to all
                        // instalments.
                        if (dtresultMode.Rows[0]["LookUpID"].ToString() == "577" || (IsRTDFlag == 1 && modeAllocaltion == "S"))
                        {
                            sertaxAmt4= System.Math.Round(Convert.ToDouble(drPolicy["BasiPrem"]) * servicetaxrate  / 100, 2);
                            sertaxAmt2 = System.Math.Round(Convert.ToDouble(drPolicy["BasiPrem"]) * servicetaxrate/ 100, 2);
                        }
                        else
                        {
                            // Otherwise, the first year's instalments are taxed on a quarter of
                            // the rate and later ones on an eighth. With BasiPrem 10000 and rate
                            // 14, sertaxAmt4 is 10000 × 3.5 / 100 = 350 and sertaxAmt2 is 10000 ×
                            // 1.75 / 100 = 175.
                            sertaxAmt4 = System.Math.Round(Convert.ToDouble(drPolicy["BasiPrem"]) * (servicetaxrate * 25 / 100) / 100, 2);
                            sertaxAmt2 = System.Math.Round(Convert.ToDouble(drPolicy["BasiPrem"]) * (servicetaxrate * 12.5 / 100) / 100, 2);
                        }
                        
                    }

                    // Both columns hold basic, extra and rider premium together, while the tax
                    // above uses BasiPrem alone.
                    drPremSchedule["Commissionable Premium"] = total;
                    drPremSchedule["Taxable Premium"] = total;

                    // The first year's rows take sertaxAmt4: 12 monthly, 4 quarterly, 2
                    // half-yearly or 1 yearly. Later rows take sertaxAmt2, and modes S and unknown
                    // always do. A quarterly policy with PremTerm 3 has 12 rows: rows 1 to 4 get
                    // sertaxAmt4 and rows 5 to 12 get sertaxAmt2.
                    if (drPolicy["PaymMode"].ToString() == "M" && !(monthCnt > 12))
                    {
                        drPremSchedule["TaxOnPremium"] = sertaxAmt4;
                    }
                    else if (drPolicy["PaymMode"].ToString() == "Q" && !(monthCnt > 4))
                    {
                        drPremSchedule["TaxOnPremium"] = sertaxAmt4;
                    }
                    else if (drPolicy["PaymMode"].ToString() == "H" && !(monthCnt > 2))
                    {
                        drPremSchedule["TaxOnPremium"] = sertaxAmt4;
                    }
                    else if (drPolicy["PaymMode"].ToString() == "Y" && !(monthCnt > 1))
                    {
                        drPremSchedule["TaxOnPremium"] = sertaxAmt4;
                    }
                    else
                    {
                        drPremSchedule["TaxOnPremium"] = sertaxAmt2;
                    }

                    // Adds the tax to BasiPrem only, leaving out extra and rider premium.
                    drPremSchedule["Installment Premium"] = Convert.ToDouble(drPolicy["BasiPrem"]) + Convert.ToDouble(drPremSchedule["TaxOnPremium"]); ;
                    // Scales the full instalment by instalments per year, so 1000 paid quarterly
                    // gives 4000; mode S gives 0.
                    drPremSchedule["Annual Premium"] = total * GetModeMultFact(drPolicy["PaymMode"].ToString());
                    drPremSchedule["TaxBeneficiary"] = drPolicy["TaxBene"];

                    dtPremiumSchedule.Rows.Add(drPremSchedule);

                    if (GetModeDiviFact(drPolicy["PaymMode"].ToString()) == 0)
                    {
                        // A single premium, or a mode with no period between instalments,
                        // produces exactly one row.
                        dueDate = premEndDate;
                    }
                    else
                    {
                        // Each due date is measured from the commencement date with distallotedCnt
                        // intervals, not from the previous row, so a day clamped in a short month
                        // does not carry on. A quarterly start on the 31st of January gives the
                        // 31st, then the 30th of April, then the 31st of July. The loop ends once
                        // a due date reaches premEndDate, after PremTerm times
                        // instalments-per-year rows.
                        dueDate = FUPDateAdvance(Convert.ToDateTime(drPolicy["CommDate"]), Convert.ToDateTime(drPolicy["CommDate"]), premEndDate, drPolicy["PaymMode"].ToString(), distallotedCnt);
                    }
                    monthCnt++;
                    distallotedCnt++;
                }
            }
            catch (SystemException)
            {
                // SystemException is rethrown as it is here, unlike the other public methods,
                // which wrap it.
                throw;
            }
            finally
            {
                commlibfact = null;
                commLookUp = null;
                Params = null;
                iMILookUpBridge = null;
                icalculatorBridge = null;
                iCommonLibBridge = null;
            }
            return dtPremiumSchedule;
        }

        /// <summary>
        /// Returns a fixed rate for the first of five consecutive date ranges that contains the
        /// commencement date, or 1.5 when none does. The range strings are day/month/year and, like
        /// CommDate, are parsed by Convert.ToDateTime with the current culture's format. The caller
        /// passes CommDate as text made by Convert.ToString, so the date goes through that culture
        /// in both directions.
        /// </summary>
        internal double GetServiceTax(string CommDate)
        {
            DateTime comdate = Convert.ToDateTime(CommDate);

            //1st period

            string period1_fdate = "01/01/1951";
            string period1_to_date = "31/03/2012";

            //2nd period 

            string period2_fdate = "01/04/2012";
            string period2_to_date = "31/05/2015";

            //3rd period

            string period3_fdate = "01/06/2015";
            string period3_to_date = "14/11/2015";

            //4th period

            string period4_fdate = "15/11/2015";
            string period4_to_date = "31/03/2016";

            //5th period.

            string period5_fdate = "01/04/2016";
            string period5_to = "31/05/2016";

            //1st period

            DateTime p1_date = Convert.ToDateTime(period1_fdate);
            DateTime p1_edate = Convert.ToDateTime(period1_to_date);

            //2nd period 

            DateTime p2_date = Convert.ToDateTime(period2_fdate);
            DateTime p2_edate = Convert.ToDateTime(period2_to_date);

            //3rd period

            DateTime p3_date = Convert.ToDateTime(period3_fdate);
            DateTime p3_edate = Convert.ToDateTime(period3_to_date);

            //4th period

            DateTime p4_date = Convert.ToDateTime(period4_fdate);
            DateTime p4_edate = Convert.ToDateTime(period4_to_date);

            //5th period.

            DateTime p5_date = Convert.ToDateTime(period5_fdate);
            DateTime p5_edate = Convert.ToDateTime(period5_to);

            double final_serviceTax = 0;

            // Each range includes both its start and end, and the ranges are tested in order.
            if ((comdate >= p1_date) && comdate <= (p1_edate))
            {
                final_serviceTax = 1.545;
            }
            else if ((comdate >= p2_date) && (comdate <= p2_edate))
            {
                final_serviceTax = 3.09;
            }
            else if (comdate >= p3_date && comdate <= p3_edate)
            {
                final_serviceTax = 3.5;
            }
            else if (comdate >= p4_date && comdate <= p4_edate)
            {
                final_serviceTax = 3.625;
            }
            else if (comdate >= p5_date && comdate <= p5_edate)
            {
                final_serviceTax = 1.45;
            }
            else
            {
                final_serviceTax = 1.5;
            }


            return final_serviceTax;
        }
        #endregion

    }
}
