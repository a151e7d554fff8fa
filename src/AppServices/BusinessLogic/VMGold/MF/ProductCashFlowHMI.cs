/*
 * Builds a policy's projected cash-flow schedule as a DataTable. GetPolicyCashFlow loads the
 * product's cash-flow rules for a term and premium-paying term through a calculator DAL that is
 * created lazily and cached in a field. For each rule it resolves start and end dates with
 * GetInflowDate, then walks between them by the rule's year interval. It adds one row per date,
 * with an amount that GetInflowAmount derives from sum assured or premiums using CalculatorBLMI's
 * premium-end and mode factors. System exceptions are wrapped in the application's exception type.
 */
#region UsingDirectives
using System;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.Shared.DataAccess;
using IException = Bralerio.AppServices.Exception;
using Bralerio.Shared.VMGold;
using System.Data;
#endregion

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    internal class ProductCashFlowHMI
    {
        #region Local Variable
        /// <summary>
        /// Set on the first CreateDALInstance call and reused for the rest of the object's life.
        /// </summary>
        private ICalculatorDALMI iCommonCalc = null;
        DataLib dataLibrary = null;
        #endregion

        #region Constructor

        /// <summary>
        /// BL constructor. 
        /// </summary>
        /// <param name="datalib">For Database connection.</param>
        public ProductCashFlowHMI(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }
        #endregion

        #region User Methods
        /// <summary>
        /// Builds the cash flow schedule of a policy from the product cash flow rules.
        /// </summary>
        /// <param name="cashFlowRuleID">Cash flow rule whose rows are applied.</param>
        /// <returns>Returns the datatable with the cash flow rows.</returns>
        internal DataTable GetPolicyCashFlow(int cashFlowRuleID, DateTime commDate, DateTime DOB, byte Term, byte PPT, double SumAssured, double Premium, string Mode)
        {
            DataTable cashFlowRuleTable = null;
            DataTable cashFlowTable = null;
            DataRowCollection cashFlowRulesRows = null;
            DataRow cashFlowTableRow = null;
            int AmouReceYearOf = 0;
            int AmouReceYear = 0;
            int AmouReceUpYear = 0;
            int AmouReceUpYearOf = 0;
            int Interval = 0;
            int AmtExpePerOf = 0;
            float AmtExpePer = 0;
            DateTime CashFlowDate;
            DateTime CashFlowUpDate;
            DateTime CashFlowFromDate;
            double CashFlowAmou = 0;
            bool IsComp = false;

            try
            {
                // Must come before GetProdCashFlowRules, because iCommonCalc starts as null.
                CreateDALInstance();

                //Step1          
                cashFlowRuleTable = iCommonCalc.GetProdCashFlowRules(cashFlowRuleID, Term, PPT);

                //Step2
                cashFlowTable = GetCashFlowStruct();

                //Step3
                cashFlowRulesRows = cashFlowRuleTable.Rows;

                // The ...YearOf columns are date-basis codes for GetInflowDate, the ...Year
                // columns are year offsets, Intervals is the step in years, AmtExpePerof picks the
                // amount basis and AmtExpePer is a percentage. A DBNull in any of them makes
                // Convert throw, and that exception is wrapped below.
                foreach (DataRow cashFlowRulesRow in cashFlowRulesRows)
                {
                    AmouReceYear = Convert.ToInt16(cashFlowRulesRow["AmouReceFromYear"]);
                    AmouReceUpYearOf = Convert.ToInt16(cashFlowRulesRow["AmouReceUptoYearOf"]);
                    AmouReceUpYear = Convert.ToInt16(cashFlowRulesRow["AmouReceUptoYear"]);
                    AmouReceYearOf = Convert.ToInt16(cashFlowRulesRow["AmouReceFromYearOf"]);
                    Interval = Convert.ToInt16(cashFlowRulesRow["Intervals"]);
                    AmtExpePerOf = Convert.ToInt16(cashFlowRulesRow["AmtExpePerof"]);
                    AmtExpePer = Convert.ToSingle(cashFlowRulesRow["AmtExpePer"]);
                    IsComp = Convert.ToBoolean(cashFlowRulesRow["IsComp"]);

                    //Determine the ending year.   
                    CashFlowUpDate = GetInflowDate(AmouReceUpYearOf, AmouReceUpYear, commDate, DOB, Term, PPT); // Expiry
                    CashFlowFromDate = GetInflowDate(AmouReceYearOf, AmouReceYear, commDate, DOB, Term, PPT);
                    CashFlowDate = CashFlowFromDate;

                    // The iteration count is the year span plus one, whatever the Interval.
                    // Example: 2030 to 2040 with Interval 5 makes 11 passes, and only 2030, 2035
                    // and 2040 pass the date check. An end year before the start year gives no
                    // rows.
                    for (int yrctr = 0; (yrctr <= (CashFlowUpDate.Year - CashFlowFromDate.Year)); yrctr++)
                    {
                        if (CashFlowDate <= CashFlowUpDate)
                        {
                            cashFlowTableRow = cashFlowTable.NewRow();

                            //Calculate the inflow amount
                            CashFlowAmou = GetInflowAmount(CashFlowDate, AmtExpePerOf, AmtExpePer, commDate,
                                SumAssured, Premium, PPT, Term, Mode, IsComp);

                            cashFlowTableRow["CashFlowDate"] = CashFlowDate;
                            // Math.Round defaults to round-half-to-even, so 2.5 becomes 2. The
                            // result is stored in an Int64 column.
                            cashFlowTableRow["CashFlowAmou"] = Math.Round(CashFlowAmou);
                            cashFlowTableRow["CashFlowType"] = cashFlowRulesRow["CashFlowType"];
                            cashFlowTableRow["CashFlowDesc"] = cashFlowRulesRow["CashFlowDesc"];
                            cashFlowTableRow["RowStatus"] = (byte)RowStatus.InsertSuccessful;

                            //Add into Table
                            cashFlowTable.Rows.Add(cashFlowTableRow);
                        }
                        CashFlowDate = CashFlowDate.AddYears(Interval);
                    }
                }
                //Step4
                return cashFlowTable;

            }
            catch (IException.Exception ex)
            {
                throw ex;
            }
            catch (SystemException ex)
            {
                throw new IException.Exception("SYSTEM EXCEPTION occured in " +
                        "Bralerio.AppServices.DataAccess.AccessDAL.VMGold.MI.Calculator.GetPolicyCashFlow()"
                    + ex.Message, ex);
            }
        }


        /// <summary>
        /// Resolves a rule's date from its basis code: 1 is commencement plus offset, 2 is birth
        /// date plus offset, 3 is maturity, 4 and 5 are Term minus or plus offset, 6 is PPT, and 7
        /// and 8 are PPT minus or plus offset. Codes 3 and 6 ignore the offset. Example: commDate 1
        /// Apr 2020, Term 20, code 4 with offset 5 gives 1 Apr 2035. Any other code returns the
        /// current time.
        /// </summary>
        private DateTime GetInflowDate(int intYearof, int amouReceYear, DateTime commDate, DateTime DOB, byte Term, byte PPT)
        {
            DateTime InflowDate = DateTime.Now;

            switch (intYearof)
            {
                case 1: // From Commencement
                    InflowDate = commDate.AddYears(amouReceYear);
                    break;

                case 2: // From DOB
                    InflowDate = DOB.AddYears(amouReceYear);
                    break;

                case 3: // Maturity
                    InflowDate = commDate.AddYears(Term);
                    break;

                case 4: // Term - 
                    InflowDate = commDate.AddYears(Term - amouReceYear);
                    break;

                case 5: // Term + 
                    InflowDate = commDate.AddYears(Term + amouReceYear);
                    break;

                case 6: // PPT
                    InflowDate = commDate.AddYears(PPT);
                    break;

                case 7: // PPT - 
                    InflowDate = commDate.AddYears(PPT - amouReceYear);
                    break;

                case 8: // PPT + 
                    InflowDate = commDate.AddYears(PPT + amouReceYear);
                    break;
            }
            return InflowDate;
        }

        /// <summary>
        /// The amount basis codes are: 0 is a percentage of sum assured, 1 is a percentage of
        /// premiums paid up to the inflow date, 2 is a percentage of the mode-multiplied premium, 3
        /// is simple or compound growth on sum assured, and 4 is growth on accumulated premiums.
        /// Any other code returns 0. A new CalculatorBLMI is created on every call.
        /// </summary>
        private double GetInflowAmount(DateTime inflowDate, int ExpecAmtOf, float AmtExpePer,
            DateTime CommDate, double SumAssured, double Premium, byte PPT, byte Term, string Mode, bool IsComp)
        {
            DateTime dtPremium = CommDate;
            DateTime CommPPTDate, InflowAtDate;
            double Amou = 0;
            double InflowAmou = 0;
            CalculatorBLMI iCalculator = new CalculatorBLMI(dataLibrary);

            switch (ExpecAmtOf)
            {
                case 0: // SA
                    InflowAmou = SumAssured * (AmtExpePer * 0.01);
                    break;

                case 1: // Premium
                    CommPPTDate = iCalculator.GetPremEndDate(CommDate, PPT);

                    // Past the premium end date, counting stops at that end date. Single mode
                    // ("S") stops at commencement instead, so exactly one premium is counted.
                    if (inflowDate > CommPPTDate)
                    {
                        if (Mode == "S")
                            InflowAtDate = CommDate;
                        else
                            InflowAtDate = CommPPTDate;
                    }
                    else
                    {
                        InflowAtDate = inflowDate;
                    }

                    // The do-while always counts at least one premium. Example: if GetModeDiviFact
                    // returned 12, with commencement 1 Jan 2020 and end 1 Jan 2023, premiums are
                    // counted for 2020, 2021 and 2022, giving 3 × Premium.
                    do
                    {
                        Amou = Amou + Premium;
                        dtPremium = dtPremium.AddMonths(iCalculator.GetModeDiviFact(Mode)); // Add Fact

                    } while (dtPremium < InflowAtDate);

                    InflowAmou = Amou * (AmtExpePer * 0.01);
                    break;

                case 2: // Current Mode Premium
                    InflowAmou = iCalculator.GetModeMultFact(Mode) * Premium * (AmtExpePer * 0.01);
                    break;

                case 3: // Simple GA
                    if (!IsComp)
                    {
                        InflowAmou = SumAssured * (AmtExpePer * 0.01);
                        // Only calendar years are compared, so 31 Dec 2020 to 1 Jan 2021 counts as
                        // one year.
                        InflowAmou = InflowAmou * (inflowDate.Year - CommDate.Year);
                    }
                    else
                    {
                        // Example: sum assured 100000 at 5% over 3 years gives 100000 × 1.157625 −
                        // 100000 = 15762.5.
                        InflowAmou = SumAssured * Math.Pow((1 + ((AmtExpePer * 0.01))), (inflowDate.Year - CommDate.Year)) - SumAssured;
                    }
                    break;

                case 4: // Compound GA
                    double totalPrem = 0;
                    InflowAmou = 0;
                    // The premium term here is commencement plus PPT whole years, unlike case 1,
                    // which uses GetPremEndDate.
                    CommPPTDate = CommDate.AddYears(PPT);
                    InflowAtDate = inflowDate;
                    dtPremium = CommDate;
                    Amou = iCalculator.GetModeMultFact(Mode) * Premium;

                    if (!IsComp)
                    {
                        // Each year adds one annual premium while inside the premium term, then
                        // credits AmtExpePer% of the running total. Example: 1000 at 10%, PPT 2,
                        // inflow 3 years on: 100, then 200, then 200 again after premiums stop,
                        // giving 500.
                        do
                        {
                            if (dtPremium < CommPPTDate)
                                totalPrem = totalPrem + Amou;

                            InflowAmou = InflowAmou + (totalPrem * (AmtExpePer * 0.01));

                            dtPremium = dtPremium.AddYears(1);

                        } while (dtPremium < InflowAtDate);
                    }
                    else
                    {
                        double Factor = 0;
                        int noOfPeriods = 0;
                        // Example: 1000 at 10% over a 2-year span gives 3 periods. Factor is
                        // 1.331, and 1000 × 0.331 / 0.1 − 3000 = 310. PPT is not used in this
                        // branch.
                        noOfPeriods = ((inflowDate.Year - CommDate.Year) + 1);
                        Factor = Math.Pow((1 + ((AmtExpePer * 0.01))), noOfPeriods);
                        // Future value of an annual annuity minus the premiums paid, over year
                        // span + 1 periods. A 0% rate adds nothing.
                        if (AmtExpePer != 0)
                            InflowAmou = (Amou * (Factor - 1) / ((AmtExpePer * 0.01)) - (Amou * (noOfPeriods)));
                    }
                    break;
            }

            return InflowAmou;
        }

        /// <summary>
        /// CashFlowKey is never filled by GetPolicyCashFlow, so it stays DBNull. The untyped type
        /// and description columns default to string.
        /// </summary>
        private DataTable GetCashFlowStruct()
        {
            DataTable CashFlowTable = new DataTable();

            CashFlowTable.Columns.Add("CashFlowKey", typeof(Int64));
            CashFlowTable.Columns.Add("RowStatus", typeof(Byte));
            CashFlowTable.Columns.Add("CashFlowDate", typeof(DateTime));
            CashFlowTable.Columns.Add("CashFlowAmou", typeof(Int64));
            CashFlowTable.Columns.Add("CashFlowType"); //Name
            CashFlowTable.Columns.Add("CashFlowDesc"); //Description

            return CashFlowTable;
        }

        #endregion

        #region Common methods

        /// <summary>
        /// A factory is built on every call, but the DAL is fetched only while iCommonCalc is still
        /// null. Any failure is wrapped in the application's exception type.
        /// </summary>
        private void CreateDALInstance()
        {
            try
            {
                // To initialise the Data Acccess Layer instance
                CommonLibDALFactoryMI oCommonLibDALFactory = new CommonLibDALFactoryMI(dataLibrary);

                if (iCommonCalc == null)
                {
                    iCommonCalc = oCommonLibDALFactory.GetCommonCalculatorDAL();
                }
            }
            catch (System.Exception ex)
            {
                throw new IException.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.CalculatorBL.CreateDALInstance()"
                    + ex.Message, ex);
            }
        }

        #endregion
    }
}
