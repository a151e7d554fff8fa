/*
 * Projects a unit-linked policy month by month, building per-month charge tables and then a
 * fund-value illustration from them. GetUlipBenefitIllustration is the main entry point. It calls
 * GetPremAllocDeduction, GetPolicyAdminCharges, GetMortalityCharges and GetProdCashFlow to build
 * lookup tables keyed by date or age. It then walks every month of the term, applying the
 * product's calculation rules in the order the rules table lists them to one running fund value.
 * All of these share one lazily created data-access object, so each public entry point calls
 * CreateDALInstance before reading charges. Charge rows are chosen by filtering the retrieved
 * tables with range expressions on dates, premium, sum assured, term and premium-paying term.
 */
using System;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.Exception;
using Bralerio.AppServices.Exception.CType;
using Bralerio.AppServices.Exception.Horizontal;
using Bralerio.AppServices.Exception.HorizontalNonLogging;
using Bralerio.AppServices.Exception.Vertical;
using Bralerio.AppServices.DataAccess.IDAL;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.Shared.VMGold.Common;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    /// <summary>
    /// Turns stored charge tables into monthly deductions and a projected fund value; each instance
    /// is bound to the DataLib passed to its constructor.
    /// </summary>
    public class ULIPCalculatorBLMI
    {
        /// <summary>
        /// Filled on the first CreateDALInstance call and reused afterwards; it stays null until
        /// then, so every method that reads it calls CreateDALInstance first.
        /// </summary>
        IULIPCalculatorDALMI iULIPCalculatorDAL = null;
        /// <summary>
        /// Passed to the DAL factory and to CalculatorBLMI, so all data access from this object
        /// goes through the same library instance.
        /// </summary>
        private DataLib dataLibrary = null;

        /// <summary>
        /// Only stores the library; no data access happens until a calculation method runs.
        /// </summary>
        public ULIPCalculatorBLMI(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        /// <summary>
        /// A factory is built on every call, but the DAL is requested from it only while the field
        /// is still null, so the first instance is kept for the object's lifetime.
        /// </summary>
        private void CreateDALInstance()
        {
            try
            {
                CommonLibDALFactoryMI commonLibDALFactory = new CommonLibDALFactoryMI(dataLibrary);

                if (iULIPCalculatorDAL == null)
                    iULIPCalculatorDAL = commonLibDALFactory.GetULIPCalculatorDAL();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one row per policy month for the whole term, each holding the admin charge rate,
        /// its unit, the deduction and premium minus deduction. Months for which no charge row
        /// matches produce no row, but the month counter and date still advance. If the DAL returns
        /// no charge rows at all, an empty table with the columns below is returned.
        /// </summary>
        public DataTable GetPolicyAdminCharges(int prodID, DateTime calcDate, int term, int ppt, string mode, string payMode, double premium, double sumAssu)
        {
            DataTable dtIndCharges = null;
            DataTable dtCharges = null;
            string unit = "";
            double val = 0.00; ;
            DateTime dtSpecificDate;
            DateTime calcStartDate;
            string mode1 = "";
            double deduction = 0;
            int polMonCount = 0;
            double chargeValue = 0;
            string incrMode = "";
            string incrUnit = "";
            double incrRate = 0;
            string sqlStr = "";
            double notExceedsAmt = 0;            

            // The Charge column is float, so rates written here lose double precision; PoliYear is
            // short and receives the int loop counter.
            dtIndCharges = new DataTable();
            dtIndCharges.Columns.Add("ProdID", typeof(int));
            dtIndCharges.Columns.Add("CalcDate", typeof(DateTime));
            dtIndCharges.Columns.Add("PoliYear", typeof(short));
            dtIndCharges.Columns.Add("Premium", typeof(double));
            dtIndCharges.Columns.Add("Charge", typeof(float));
            dtIndCharges.Columns.Add("Unit", typeof(string));
            dtIndCharges.Columns.Add("Deduction", typeof(double));
            dtIndCharges.Columns.Add("InvestedAmt", typeof(double));

            // An empty mode is looked up as "R"; the illustration always calls this method with an
            // empty mode.
            if (mode == "")
            {
                mode1 = "R";
            }
            else
            {
                mode1 = mode;
            }

            CreateDALInstance();
            dtCharges = iULIPCalculatorDAL.GetPolicyAdminCharges(prodID, calcDate, mode1, payMode, premium, sumAssu);            
            // Rebuilds calcDate from its day, month and year, which drops any time of day. The
            // string is day-first and is parsed with the current culture.
            calcStartDate = Convert.ToDateTime(calcDate.Day.ToString() + "/" + calcDate.Month.ToString() + "/" + calcDate.Year.ToString());
            dtSpecificDate = calcStartDate;

            // Runs for the full term, not only the premium-paying term, and emits twelve months
            // per year.
            for (int policyYear = 1; policyYear <= term; policyYear++)
            {
                // Reset only at the start of each policy year, so a month whose unit matches none
                // of the branches below keeps the previous month's deduction.
                deduction = 0;
                if (dtCharges.Rows.Count > 0)
                {
                    for (int j = 1; j <= 12; j++)
                    {
                        // Counts months from the start of the policy across all years (1 to 12 in
                        // year one, 13 to 24 in year two), and is matched against the
                        // InitCharFromMont and InitCharToMont bands.
                        polMonCount = polMonCount + 1;
                        DataTable dtTemp = dtCharges.Copy();
                        // Keeps charge rows whose validity window contains this month's date and
                        // whose mode, sum assured, premium, term and premium-paying term ranges
                        // all contain the inputs. Rows are selected from a fresh copy of the
                        // retrieved table each month.
                        sqlStr = " CharStarDate <= '" + dtSpecificDate.ToString("dd/MMM/yyyy") + "' and CharEndDate >= '" + dtSpecificDate.ToString("dd/MMM/yyyy") + "' ";
                        sqlStr = sqlStr + " And Mode='" + mode1 + "'";
                        sqlStr = sqlStr + " And " + sumAssu.ToString() + " >=SumFrom and " + sumAssu.ToString() + " <= SumTo ";
                        sqlStr = sqlStr + " And " + premium.ToString() + " >=PremFrom and " + premium.ToString() + " <= PremTo ";
                        sqlStr = sqlStr + " And " + term.ToString() + " >=TermFrom and " + term.ToString() + " <=TermTo";
                        sqlStr = sqlStr + " And " + ppt.ToString() + " >=PPTFrom and " + ppt.ToString() + " <=PPTTo";
                        DataRow[] selectedrows = dtTemp.Select(sqlStr);

                        // Looks for the first selected row whose month band covers the current
                        // policy month; when one is found, i points at it after the loop.
                        bool breakAfterMonth = false;
                        int i = 0;
                        if (selectedrows.Length != 0)
                        {
                            for (i = 0; i < selectedrows.Length; i++)
                            {
                                if (polMonCount >= Convert.ToInt16(selectedrows[i]["InitCharFromMont"]) && polMonCount <= Convert.ToInt16(selectedrows[i]["InitCharToMont"]))
                                {
                                    breakAfterMonth = true;
                                    break;
                                }
                            }
                            // A covering band supplies the charge directly. The band's NotExceTo
                            // value becomes the cap, and it stays in force for later months until
                            // another band with a cap replaces it.
                            if (breakAfterMonth)
                            {
                                chargeValue = Convert.ToSingle(selectedrows[i]["InitChar"].ToString());
                                unit = selectedrows[i]["InitCharUnit"].ToString();
                                // Pins the escalation reference to this month. In the first month
                                // after the bands stop covering, the date is therefore already
                                // later than calcStartDate, and the band charge is escalated at
                                // once.
                                calcStartDate = dtSpecificDate;
                                if (selectedrows[i]["NotExceTo"] != DBNull.Value)
                                {
                                    notExceedsAmt = Convert.ToDouble(selectedrows[i]["NotExceTo"]);
                                }
                            }
                            else
                            {
                                // When no band matched, the loop left i equal to the row count;
                                // stepping back by one picks the last selected row. The outer
                                // check guarantees at least one row exists.
                                if (i > 0)
                                {
                                    i = i - 1;
                                }

                                // Escalation runs either in the first month or once the month date
                                // has passed the next escalation point. The first-month test
                                // matches only when calcDate has no time of day, because
                                // dtSpecificDate starts as calcDate's date.
                                if (dtSpecificDate > calcStartDate || dtSpecificDate == calcDate)
                                {
                                    incrMode = selectedrows[i]["IncrMode"].ToString();
                                    incrRate = Convert.ToSingle(selectedrows[i]["IncrRate"].ToString());
                                    unit = selectedrows[i]["InitCharUnit"].ToString();
                                    incrUnit = selectedrows[i]["IncrUnit"].ToString();

                                    // The first month takes the base charge and only schedules the
                                    // first escalation point; no increase is applied yet.
                                    if (dtSpecificDate == calcDate)
                                    {
                                        chargeValue = Convert.ToSingle(selectedrows[i]["InitChar"].ToString());
                                        if (incrMode == "C")
                                        {
                                            // In the first month policyYear is 1, so the next
                                            // point is 1 Jan of the following year.
                                            calcStartDate = Convert.ToDateTime("01/Jan/" + calcStartDate.AddYears(policyYear).Year.ToString());
                                        }
                                        else if (incrMode == "F")
                                        {
                                            calcStartDate = Convert.ToDateTime("01/Apr/" + calcStartDate.AddYears(policyYear).Year.ToString());
                                        }
                                        else if (incrMode == "P")
                                        {
                                            // Policy-anniversary escalation moves the point one
                                            // year from the current start date.
                                            calcStartDate = calcStartDate.AddYears(1);
                                        }
                                    }
                                    else
                                    {
                                        // Later escalations step one year from the previous point:
                                        // to 1 Jan or 1 Apr of the following year for C or F, or
                                        // to the same date a year later otherwise.
                                        if (incrMode == "C")
                                        {
                                            calcStartDate = Convert.ToDateTime("01/Jan/" + calcStartDate.AddYears(1).Year.ToString());
                                        }
                                        else if (incrMode == "F")
                                        {
                                            calcStartDate = Convert.ToDateTime("01/Apr/" + calcStartDate.AddYears(1).Year.ToString());
                                        }
                                        else if (incrMode == "P")
                                        {
                                            calcStartDate = calcStartDate.AddYears(1);
                                        }
                                        // Unit P raises the charge by a percentage, any other unit
                                        // adds a flat amount; for a charge of 60 and a rate of 5,
                                        // P gives 63 and a flat increase gives 65.
                                        if (incrUnit == "P")
                                        {
                                            chargeValue += chargeValue * (incrRate / 100);
                                        }
                                        else
                                        {
                                            chargeValue += incrRate;
                                        }
                                    }
                                }
                            }

                            // The base for P and T charges is taken from the first selected row's
                            // CharBaseOn: "P" uses the premium, while empty or any other value
                            // uses the sum assured.
                            double premNumber = 0;
                            if (Convert.ToString(selectedrows[0]["CharBaseOn"]) == "")
                            {
                                premNumber = sumAssu;
                            }
                            else if (Convert.ToString(selectedrows[0]["CharBaseOn"]) == "P")
                            {
                                premNumber = premium;
                            }
                            else
                            {
                                premNumber = sumAssu;
                            }

                            // P is a percentage of the base, so 0.5 on a 200000 sum assured
                            // deducts 1000 and shows a charge of 0.5.
                            if (unit == "P")
                            {
                                deduction = ((chargeValue / 100) * premNumber);
                                val = chargeValue;
                            }
                            else if (unit == "T")
                            {
                                // T is a rate per thousand of the base; the displayed charge is
                                // converted to a percentage, so 2 per thousand shows as 0.2.
                                deduction = (chargeValue / 1000) * premNumber;
                                val = (chargeValue / 1000) * 100;
                            }
                            else if (unit == "L")
                            {
                                // L is re-queried with the payment mode and month band but only a
                                // lower sum-assured bound, so rows for every slab at or below the
                                // sum assured can match.
                                sqlStr = " CharStarDate <= '" + dtSpecificDate.ToString("dd/MMM/yyyy") + "' and CharEndDate >= '" + dtSpecificDate.ToString("dd/MMM/yyyy") + "' ";
                                sqlStr = sqlStr + " And Mode='" + mode1 + "'";
                                sqlStr = sqlStr + " And PaymMode Like '%" + payMode + "%'";
                                sqlStr = sqlStr + " And " + sumAssu.ToString() + " >= SumFrom ";
                                sqlStr = sqlStr + " And " + premium.ToString() + " >=PremFrom and " + premium.ToString() + " <= PremTo ";
                                sqlStr = sqlStr + " And " + polMonCount.ToString() + ">=InitCharFromMont And " + polMonCount.ToString() + " <=InitCharToMont";

                                DataRow[] rrow = dtTemp.Select(sqlStr);
                                if (rrow.Length != 0)
                                {
                                    // With two or more slab rows, the first rate applies up to its
                                    // SumFrom and the second to the excess, and the annual total
                                    // is spread over twelve months. For SumFrom 100000, rates 1.2
                                    // and 0.6, and sum assured 300000: 120 + 120 = 240, divided by
                                    // 12 gives 20, shown as about 0.00667 percent.
                                    if (sumAssu > Convert.ToDouble(rrow[0]["SumFrom"]) && rrow.Length > 1)
                                    {
                                        deduction = Convert.ToDouble(rrow[0]["InitChar"].ToString()) / 1000 * Convert.ToDouble(rrow[0]["SumFrom"]);
                                        deduction += (Convert.ToDouble(rrow[1]["InitChar"].ToString()) / 1000) * (sumAssu - Convert.ToDouble(rrow[0]["SumFrom"]));
                                        deduction = deduction / 12;
                                        val = (deduction / sumAssu) * 100;
                                    }
                                    else
                                    {
                                        // A single slab applies the charge per 100000 of sum
                                        // assured.
                                        deduction = (chargeValue / 100000) * sumAssu;
                                        val = (chargeValue / 100000) * 100;
                                    }
                                }
                            }
                            else if (unit == "R")
                            {
                                // R is a flat amount per month; the displayed charge is that
                                // amount as a percentage of the sum assured.
                                deduction = chargeValue;
                                val = (deduction / sumAssu) * 100;
                            }

                            // An additional charge from the first selected row is added only when
                            // its unit is R, converted to an unsigned 16-bit whole number.
                            if (selectedrows[0]["AddiChar"] != null)
                            {
                                if (Convert.ToString(selectedrows[0]["AddiCharUnit"]) == "R")
                                {
                                    deduction += Convert.ToUInt16(selectedrows[0]["AddiChar"]);
                                }
                            }

                            // A cap of zero means no cap; otherwise the monthly deduction is
                            // limited to the last NotExceTo read.
                            if (deduction > notExceedsAmt && notExceedsAmt != 0)
                            {
                                deduction = notExceedsAmt;
                            }

                            // CalcDate holds the month's date; the illustration finds this row by
                            // comparing it with its own month date.
                            DataRow row = dtIndCharges.NewRow();
                            row["ProdID"] = prodID;
                            row["PoliYear"] = policyYear;
                            row["CalcDate"] = dtSpecificDate;
                            row["Premium"] = premium;
                            row["Charge"] = val;
                            row["Unit"] = unit;
                            row["Deduction"] = deduction;
                            row["InvestedAmt"] = premium - deduction;
                            dtIndCharges.Rows.Add(row);
                        }

                        // The date is advanced a month and then rebuilt on the starting day. If
                        // that day does not exist in the new month, the parse throws and the
                        // clamped date is kept. For a start on 31 Jan, February stays at 28 Feb,
                        // and March returns to 31 Mar.
                        dtSpecificDate = dtSpecificDate.AddMonths(1);
                        try
                        {
                            dtSpecificDate = Convert.ToDateTime(calcDate.Day.ToString() + "/" + dtSpecificDate.Month.ToString() + "/" + dtSpecificDate.Year.ToString());
                        }
                        catch { }
                    }
                }
            }
            return dtIndCharges;
        }

        /// <summary>
        /// Builds monthly admin-charge rows for the premium-paying years, where each row carries
        /// running totals within its policy year rather than that month's figures. Rows leave
        /// CalcDate empty.
        /// </summary>
        private DataTable GetMonthlyAdminCharges(int prodID, DateTime calcDate, int term, int ppt, string mode, string payMode, double premium, double sumAssu)
        {
            DataTable dtIndCharges = null;
            DataTable dtCharges = null;
            int policyYear;
            string unit = "";
            DateTime dtSpecificDate;
            DateTime calcStartDate;
            string mode1 = "";
            double deduction = 0;
            double totalDeduc = 0;
            double investedAmt = 0;
            double totalAmt = 0;
            double charge = 0;
            int polMonCount = 0;
            double chargeValue = 0;
            string incrMode = "";
            string incrUnit = "";
            double incrRate = 0;

            dtIndCharges = new DataTable();
            dtIndCharges.Columns.Add("ProdID", typeof(int));
            dtIndCharges.Columns.Add("CalcDate", typeof(DateTime));
            dtIndCharges.Columns.Add("PoliYear", typeof(short));
            dtIndCharges.Columns.Add("Premium", typeof(double));
            dtIndCharges.Columns.Add("Charge", typeof(float));
            dtIndCharges.Columns.Add("Unit", typeof(string));
            dtIndCharges.Columns.Add("Deduction", typeof(double));
            dtIndCharges.Columns.Add("InvestedAmt", typeof(double));

            // An empty mode becomes "S" for single pay and "R" for any other payment mode.
            if (mode == "")
            {
                if (payMode == "S")
                    mode1 = "S";
                else
                    mode1 = "R";
            }
            else
            {
                mode1 = mode;
            }

            CreateDALInstance();
            dtCharges = iULIPCalculatorDAL.GetPolicyAdminCharges(prodID, calcDate, mode1, payMode, premium, sumAssu);            
            dtSpecificDate = calcDate;
            calcStartDate = calcDate;

            // Loops over the premium-paying term, unlike GetPolicyAdminCharges, which covers the
            // full term.
            for (policyYear = 1; policyYear <= ppt; policyYear++)
            {
                deduction = 0;
                investedAmt = 0;
                totalAmt = 0;
                totalDeduc = 0;
                if (dtCharges.Rows.Count > 0)
                {
                    for (int j = 1; j <= 12; j++)
                    {
                        polMonCount = polMonCount + 1;
                        // Selects rows only by the month band; dates, amounts and term ranges are
                        // not filtered here.
                        DataRow[] rrow = dtCharges.Select(polMonCount.ToString() + ">=InitCharFromMont And " + polMonCount.ToString() + "<=InitCharToMont");

                        // A band is used only when the first retrieved row has no escalation mode;
                        // otherwise the first row's base charge and escalation settings drive
                        // every month.
                        if (rrow.Length != 0 && dtCharges.Rows[0]["IncrMode"].ToString() == "")
                        {
                            chargeValue = Convert.ToSingle(rrow[0]["InitChar"].ToString());
                            unit = rrow[0]["InitCharUnit"].ToString();
                        }
                        else
                        {
                            // Same escalation schedule as GetPolicyAdminCharges, except that any
                            // mode other than C or F counts as a yearly step and the unit is read
                            // only in the first month.
                            if (dtSpecificDate > calcStartDate || dtSpecificDate == calcDate)
                            {
                                incrMode = dtCharges.Rows[0]["IncrMode"].ToString();
                                incrRate = Convert.ToSingle(dtCharges.Rows[0]["IncrRate"].ToString());

                                // In the first month the start point is moved by policyYear years,
                                // which equals one year because this branch can only match then.
                                if (dtSpecificDate == calcDate)
                                {
                                    chargeValue = Convert.ToSingle(dtCharges.Rows[0]["InitChar"].ToString());
                                    unit = dtCharges.Rows[0]["InitCharUnit"].ToString();
                                    incrUnit = dtCharges.Rows[0]["IncrUnit"].ToString();
                                    if (incrMode == "C")
                                    {
                                        calcStartDate = Convert.ToDateTime("01/Jan/" + calcStartDate.AddYears(policyYear).Year.ToString());
                                    }
                                    else if (incrMode == "F")
                                    {
                                        calcStartDate = Convert.ToDateTime("01/Apr/" + calcStartDate.AddYears(policyYear).Year.ToString());
                                    }
                                    else
                                    {
                                        // Other escalation modes move the start point by a
                                        // year, as policyYear is 1 in the first month.
                                        calcStartDate = calcStartDate.AddYears(policyYear);
                                    }
                                }
                                else
                                {
                                    if (incrMode == "C")
                                    {
                                        calcStartDate = Convert.ToDateTime("01/Jan/" + calcStartDate.AddYears(1).Year.ToString());
                                    }
                                    else if (incrMode == "F")
                                    {
                                        calcStartDate = Convert.ToDateTime("01/Apr/" + calcStartDate.AddYears(1).Year.ToString());
                                    }
                                    else
                                    {
                                        calcStartDate = calcStartDate.AddYears(1);
                                    }
                                    if (incrUnit == "P")
                                    {
                                        chargeValue += chargeValue * (incrRate / 100);
                                    }
                                    else
                                    {
                                        chargeValue += incrRate;
                                    }
                                }
                            }
                        }
                        // The date is advanced before the deduction is computed, but nothing below
                        // reads it in this month.
                        dtSpecificDate = dtSpecificDate.AddMonths(1);

                        // P charges a percentage of the instalment premium. R charges a flat
                        // amount, and the displayed charge becomes that amount as a percentage of
                        // the premium. Any other unit keeps the previous month's values.
                        if (unit == "P")
                        {
                            deduction = ((chargeValue / 100) * premium);
                            charge = chargeValue;
                        }
                        else if (unit == "R")
                        {
                            deduction = chargeValue;
                            charge = (deduction / premium) * 100;
                        }

                        // Totals restart each policy year; with a premium of 1000 and a 2 percent
                        // charge, the third month's row holds Deduction 60, InvestedAmt 2940 and
                        // Charge 6.
                        totalDeduc = totalDeduc + deduction;
                        investedAmt = investedAmt + (premium - deduction);
                        totalAmt = totalAmt + charge;

                        DataRow row = dtIndCharges.NewRow();
                        row["ProdID"] = prodID;
                        row["PoliYear"] = policyYear;
                        row["Premium"] = premium;
                        row["Charge"] = totalAmt;
                        row["Unit"] = unit;
                        row["Deduction"] = totalDeduc;
                        row["InvestedAmt"] = investedAmt;
                        dtIndCharges.Rows.Add(row);
                    }
                }
            }
            return dtIndCharges;
        }

        /// <summary>
        /// Returns at most one allocation charge row per premium-paying year, stamped with
        /// calcDate. Years with no matching row are left out.
        /// </summary>
        private DataTable GetPremAlloCharges(int prodID, DateTime commDate, int term, int ppt, double sumAssu, double premium, string payMode, DateTime calcDate)
        {
            DataTable dtCharges = null;
            DataTable dtIndiPolYearCharges = null;
            string sqlStr = "";
            DateTime calStartDate = commDate;
            DataTable dtDesignCharges = null;
            string mode = "";

            try
            {
                CreateDALInstance();
                dtIndiPolYearCharges = iULIPCalculatorDAL.GetPremAllocCharges(prodID);
                dtDesignCharges = new DataTable("PremAlloCharges");
                dtDesignCharges.Columns.Add("ProdID", typeof(int));
                dtDesignCharges.Columns.Add("CalcDate", typeof(DateTime));
                dtDesignCharges.Columns.Add("PoliYear", typeof(short));
                dtDesignCharges.Columns.Add("Mode", typeof(string));
                dtDesignCharges.Columns.Add("AlloChar", typeof(double));
                dtDesignCharges.Columns.Add("Unit", typeof(string));

                // Single pay is matched against mode "S"; all other payment modes use "R".
                if (payMode == "S")
                    mode = "S";
                else
                    mode = "R";


                // Premium bands are checked against the annualised premium, so a quarterly
                // instalment of 5000 is compared as 20000.
                premium = GetAnnualPremium(payMode, premium);

                if (dtIndiPolYearCharges.Rows.Count > 0)
                {
                    for (int i = 1; i <= ppt; i++)
                    {
                        dtCharges = dtIndiPolYearCharges.Copy();
                        // Each year's charge window is tested at the anniversary date, which
                        // starts at commencement and moves one year per loop.
                        sqlStr = " CharStarDate <= '" + calStartDate.ToString("dd/MMM/yyyy") + "' and CharEndDate >= '" + calStartDate.ToString("dd/MMM/yyyy") + "' ";
                        sqlStr = sqlStr + " And " + term.ToString() + " >=TermFrom  and " + term.ToString() + "<=TermTo ";
                        sqlStr = sqlStr + " And " + ppt.ToString() + " >=PPTFrom  and " + ppt.ToString() + "<=PPTTo ";
                        sqlStr = sqlStr + " And " + premium.ToString() + " >=PremFrom  and " + premium.ToString() + "<= PremTo ";
                        // The loop counter i is the policy year matched against the PoliYearFrom
                        // to PoliYearTo band.
                        sqlStr = sqlStr + " And " + i.ToString() + " >=PoliYearFrom  and " + i.ToString() + "<=PoliYearTo ";
                        sqlStr = sqlStr + " And PaymMode Like '%" + payMode + "%'";
                        sqlStr = sqlStr + " And Mode ='" + mode + "'";
                        DataRow[] selectedrows = dtCharges.Select(sqlStr);
                        if (selectedrows.Length != 0)
                        {
                            DataRow row = dtDesignCharges.NewRow();
                            row["ProdID"] = prodID;
                            row["CalcDate"] = calcDate;
                            row["PoliYear"] = i;
                            row["Mode"] = mode;
                            row["AlloChar"] = Convert.ToDouble(selectedrows[0]["AlloChar"]);
                            row["Unit"] = Convert.ToString(selectedrows[0]["Unit"]);

                            dtDesignCharges.Rows.Add(row);
                        }
                        calStartDate = calStartDate.AddYears(1);
                    }
                }

            }
            catch
            {

            }

            // Any exception raised above is discarded, so the table comes back as far as it was
            // filled, or null if the failure came before it was created.
            return dtDesignCharges;
        }

        /// <summary>
        /// Returns one row per premium instalment across the premium-paying term: the allocation
        /// charge, its unit, the deduction and the invested remainder. The illustration looks up
        /// these rows by CalcDate in premium months.
        /// </summary>
        public DataTable GetPremAllocDeduction(int prodID, DateTime commDate, int term, int ppt, double sumAssu, double premium, string payMode, DateTime calcDate)
        {
            try
            {
                double chargeValue = 0;
                string unit = "";
                double deduction = 0;
                string mode = "";
                double totalAmt;
                DataTable dtCharges = null;
                string sqlStr = "";
                DataTable dtDesignCharges = new DataTable();
                DateTime startDate = commDate;
                DateTime specDate = commDate;
                DateTime calcStartDate = commDate;
                int monthList;                          
                int monthMulFact;

                dtDesignCharges.Columns.Add("ProdID", typeof(int));
                dtDesignCharges.Columns.Add("CalcDate", typeof(DateTime));
                dtDesignCharges.Columns.Add("PoliYear", typeof(short));
                dtDesignCharges.Columns.Add("Premium", typeof(double));
                dtDesignCharges.Columns.Add("Charge", typeof(double));
                dtDesignCharges.Columns.Add("Unit", typeof(string));
                dtDesignCharges.Columns.Add("Deduction", typeof(double));
                dtDesignCharges.Columns.Add("InvestedAmt", typeof(double));

                // Drops the time of day from the commencement date, so the row dates match the
                // illustration's month dates.
                startDate = Convert.ToDateTime(commDate.Day.ToString() + "/" + commDate.Month.ToString() + "/" + commDate.Year.ToString());
                specDate = startDate;
                calcStartDate = startDate;
                               
                CreateDALInstance();
                dtCharges = iULIPCalculatorDAL.GetPremAllocCharges(prodID);                
                // Mode is set to "R" for every payment mode, so only R rows can match the filter
                // below.
                if (payMode == "S")
                    mode = "R";
                else
                    mode = "R";
                
                // The annualised premium is used only to pick the premium band; deductions are
                // computed on the instalment premium.
                totalAmt = GetAnnualPremium(payMode, premium);                
                // Yearly and single pay give one instalment per year, half-yearly 2, quarterly 4
                // and monthly 12; an unknown payment mode gives zero and produces no rows.
                monthList = GetMonthDiviFact(payMode);                
                monthMulFact = GetMonthMultFact(payMode);

                // A fresh copy of the charge table is taken each year, and years are produced only
                // when the DAL returned rows.
                for (int i = 1; i <= ppt; i++)
                {
                    DataTable dtTemp = dtCharges.Copy();
                    if (dtTemp.Rows.Count > 0)
                    {
                        for (int j = 1; j <= monthList; j++)
                        {
                            // The charge is looked up again only while the instalment date has
                            // reached the current year's start. With single pay the step is zero,
                            // so from the second year the date lags behind and the previous charge
                            // is reused.
                            if (specDate >= calcStartDate)
                            {
                                sqlStr = " CharStarDate <= '" + specDate.ToString("dd/MMM/yyyy") + "' and CharEndDate >= '" + specDate.ToString("dd/MMM/yyyy") + "' ";
                                sqlStr = sqlStr + " And " + term.ToString() + " >=TermFrom  and " + term.ToString() + "<=TermTo ";
                                sqlStr = sqlStr + " And " + ppt.ToString() + " >=PPTFrom  and " + ppt.ToString() + "<=PPTTo ";
                                // Premium bands use the annualised amount while PoliYearFrom and
                                // PoliYearTo are matched against the policy year.
                                sqlStr = sqlStr + " And " + totalAmt.ToString() + " >=PremFrom  and " + totalAmt.ToString() + "<= PremTo ";
                                sqlStr = sqlStr + " And " + i.ToString() + " >=PoliYearFrom  and " + i.ToString() + "<=PoliYearTo ";
                                sqlStr = sqlStr + " And PaymMode Like '%" + payMode + "%'";
                                sqlStr = sqlStr + " And Mode ='" + mode + "'";


                                DataRow[] selectedRows = dtTemp.Select(sqlStr);
                                if (selectedRows.Length != 0)
                                {
                                    chargeValue = Convert.ToDouble(selectedRows[0]["AlloChar"].ToString());
                                    unit = Convert.ToString(selectedRows[0]["Unit"].ToString());
                                }
                                else
                                {
                                    // When nothing matches, the instalment is charged nothing and
                                    // shown with unit P.
                                    chargeValue = 0;
                                    unit = "P";
                                }
                            }

                            // P takes a percentage of the instalment, so 4 on a 5000 instalment
                            // deducts 200 and invests 4800. R deducts the flat amount.
                            if (unit == "P")
                            {
                                deduction = (chargeValue / 100) * premium;
                            }
                            else if (unit == "R")
                            {
                                deduction = chargeValue;
                            }

                            DataRow row = dtDesignCharges.NewRow();
                            row["ProdID"] = prodID;
                            row["PoliYear"] = i;
                            row["CalcDate"] = specDate;
                            row["Premium"] = premium;
                            row["Charge"] = chargeValue;
                            row["Unit"] = unit;
                            row["Deduction"] = deduction;
                            row["InvestedAmt"] = premium - deduction;
                            dtDesignCharges.Rows.Add(row);

                            // Moves to the next instalment date, then restores the commencement
                            // day when the month has it, as in GetPolicyAdminCharges.
                            specDate = specDate.AddMonths(monthMulFact);

                            try
                            {
                                specDate = Convert.ToDateTime(commDate.Day.ToString() + "/" + specDate.Month.ToString() + "/" + specDate.Year.ToString());
                            }
                            catch { }

                        }
                        // The yearly start point is advanced once all of a year's instalments are
                        // written.
                        calcStartDate = calcStartDate.AddYears(1);

                    }
                }
                return dtDesignCharges;
            }
            catch (System.SystemException sysexcp)
            {
                throw sysexcp;
            }

        }

        /// <summary>
        /// Returns at most one mortality rate per policy year for the insured's gender, with the
        /// sum-at-risk code and unit. The illustration later selects these rows by age.
        /// </summary>
        public DataTable GetMortalityCharges(int prodID, DateTime calcDate, string gender, DateTime dateOfBirth, string payMode, double sumAssured, int term, int ppt)
        {
            DataTable dtMortCharges = null;
            DataTable dtProRatedcharges;
            DateTime specifiedDate = calcDate;
            string sqlstr = "";
            int age = 0;
            int age2 = 0;
            string ageChargeBase = "";

            CreateDALInstance();
            dtMortCharges = iULIPCalculatorDAL.GetMortalityCharges(prodID, payMode, term, ppt);
            // When this parameter is "S", every year's rate is looked up at the age on calcDate;
            // otherwise it is looked up at the age on that year's anniversary.
            ageChargeBase = iULIPCalculatorDAL.GetMortalityChargePara(prodID);

            dtProRatedcharges = new DataTable();
            dtProRatedcharges.Columns.Add("ProdID", typeof(int));
            dtProRatedcharges.Columns.Add("PoliYear", typeof(short));
            dtProRatedcharges.Columns.Add("Age", typeof(short));
            dtProRatedcharges.Columns.Add("Charge", typeof(double));
            dtProRatedcharges.Columns.Add("Unit", typeof(string));
            dtProRatedcharges.Columns.Add("SumAtRisk", typeof(string));
            // With no retrieved rates the returned table is empty, and the illustration then
            // treats every month as having no mortality charge.
            if (dtMortCharges.Rows.Count > 0)
            {
                for (int i = 1; i <= term; i++)
                {
                    // The Age column always records the anniversary age, even when the rate was
                    // found using the age at calcDate, because the illustration matches rows on
                    // this column.
                    age = Bralerio.Shared.DateLibrary.CalculateAge(false, dateOfBirth, specifiedDate);
                    if (ageChargeBase == "S")
                    {
                        age2 = Bralerio.Shared.DateLibrary.CalculateAge(false, dateOfBirth, calcDate);
                    }
                    else
                    {
                        age2 = Bralerio.Shared.DateLibrary.CalculateAge(false, dateOfBirth, specifiedDate);
                    }

                    // The rate validity window is tested at calcDate for every year, not at the
                    // anniversary.
                    sqlstr = " CharStarDate <= '" + calcDate.ToString("dd/MMM/yyyy") + "' and CharEndDate >= '" + calcDate.ToString("dd/MMM/yyyy") + "' ";
                    sqlstr = sqlstr + " And Age =" + age2.ToString();

                    DataRow[] selectedRow = dtMortCharges.Select(sqlstr);
                    if (selectedRow.Length != 0)
                    {
                        DataRow row = dtProRatedcharges.NewRow();
                        row["ProdID"] = prodID;
                        row["PoliYear"] = i;
                        row["Age"] = age;
                        row["SumAtRisk"] = selectedRow[0]["SumAtRisk"].ToString();
                        row["Unit"] = selectedRow[0]["Unit"].ToString();
                        // "F" selects the female rate; any other gender value selects the male
                        // rate.
                        if (gender == "F")
                        {
                            row["Charge"] = selectedRow[0]["FemaChar"];
                        }
                        else
                        {
                            row["Charge"] = selectedRow[0]["MaleChar"];
                        }
                        dtProRatedcharges.Rows.Add(row);
                    }
                    // The anniversary date advances every year, whether a rate row matched or not.
                    specifiedDate = specifiedDate.AddYears(1);


                }
            }
            return dtProRatedcharges;
        }

        /// <summary>
        /// Projects the fund month by month over the full term and returns a DataSet holding the
        /// illustration table, the premium-allocation table and the mortality table. Premiums are
        /// paid only before the end of the premium-paying term. Each month's charges, growth and
        /// additions are applied to one running fund value, which carries into the next month.
        /// </summary>
        public DataSet GetUlipBenefitIllustration(int prodID, DateTime birthDate, string gender, DateTime commdate, int term, int ppt, double sumAssu, double instPremium, string payMode, float stRate, double growthSenario, DataView dvFunds, int fundID)
        {
            DataSet dsIll = null;
            DataTable dtPremAllo = null;
            DataTable dtPoliCharge = null;
            DataTable dtMortuality = null;
            DataTable dtFundMana = null;
            DataTable dtCashFlow = null;
            DataTable dtMescCharge = null;
            DateTime specDate = commdate;
            DateTime calcStartDate = commdate;
            DataRow[] dr;
            double premAlloCharges = 0;
            double alloCharges = 0;
            double alloDeduc = 0;
            double netAllocation = 0;
            double netPremium = 0;
            double stOnPremAlloAlloc = 0;
            double policyAdminDeduc = 0;
            double stOnPolicyAdminCharges = 0;
            double mortCharges = 0;
            double mortDeduc = 0;
            double stOnMortCharges = 0;
            double sumAtRiskAmount = 0;
            double fmCharges = 0;
            double fundValue = 0;
            double fundValueAmt = 0;
            double fundvalInvestAmt = 0;
            double Sumatrisk = 0;
            double stRateOnFmCharges;
            double stOnTotalCharges = 0;
            double fmcharegeRate = 0;
            double monthlyRate;
            int age = 0;
            DateTime endDate;
            double totalPremium = 0;
            double totalPremAlloDed = 0;
            int monthMultFact;
            // Decimal places used by most roundings of charges and of the fund value below.
            byte dis = 6;

            DataTable dt = new DataTable("UlipIllustration");
            dt.Columns.Add("ProdID", typeof(int));
            dt.Columns.Add("ProdName", typeof(string));
            dt.Columns.Add("CalcDate", typeof(DateTime));
            dt.Columns.Add("PoliYear", typeof(short));
            dt.Columns.Add("Age", typeof(short));
            dt.Columns.Add("Premium", typeof(double));
            dt.Columns.Add("NetAllocation", typeof(double));
            dt.Columns.Add("PremAlloCharges", typeof(double));
            dt.Columns.Add("PremAlloDeduction", typeof(double));
            dt.Columns.Add("STOnPremAllo", typeof(double));
            dt.Columns.Add("PoliAdminCharges", typeof(double));
            dt.Columns.Add("PoliAdminDeduction", typeof(double));
            dt.Columns.Add("STOnPolAdm", typeof(double));
            dt.Columns.Add("SumAtRisk", typeof(double));
            dt.Columns.Add("MortCharges", typeof(double));
            dt.Columns.Add("Mortdeduction", typeof(double));
            dt.Columns.Add("STOnMort", typeof(double));
            dt.Columns.Add("FundAvaiOnInve", typeof(double));
            dt.Columns.Add("TotalGrowth", typeof(double));
            dt.Columns.Add("Balance", typeof(double));
            dt.Columns.Add("FMCharges", typeof(double));
            dt.Columns.Add("FMDeduction", typeof(double));
            dt.Columns.Add("STOnFMC", typeof(double));
            dt.Columns.Add("MescChar", typeof(double));
            dt.Columns.Add("MescDeduction", typeof(double));
            dt.Columns.Add("STOnMesc", typeof(double));
            dt.Columns.Add("GuarAddition", typeof(double));
            dt.Columns.Add("FundValue", typeof(double));

            // Month dates start at the commencement date without any time of day, matching the
            // dates written by the charge tables.
            specDate = Convert.ToDateTime(commdate.Day.ToString() + "/" + commdate.Month.ToString() + "/" + commdate.Year.ToString());
            calcStartDate = specDate;

            CreateDALInstance();
            // The charge tables are built before the loop and are read only by date or age inside
            // it.
            dtPremAllo = GetPremAllocDeduction(prodID, commdate, term, ppt, sumAssu, instPremium, payMode, commdate);
            dtPoliCharge = GetPolicyAdminCharges(prodID, commdate, term, ppt, "", payMode, instPremium, sumAssu);
            dtMortuality = GetMortalityCharges(prodID, commdate, gender, birthDate, payMode, sumAssu, term, ppt);
            dtCashFlow = GetProdCashFlow(prodID, commdate, birthDate, term, ppt, sumAssu, instPremium, payMode);
            // Premium months must fall before this date, which is commencement plus the
            // premium-paying term.
            endDate = commdate.AddYears(ppt);
            dtMescCharge = iULIPCalculatorDAL.GetMesceCharges(prodID, commdate);
            monthMultFact = GetMonthMultFact(payMode);
            // With a fund view the DAL returns a blended annual rate; otherwise the single fund's
            // Charges value is used, and zero when none is found.
            if (dvFunds != null)
            {
                fmcharegeRate = iULIPCalculatorDAL.GetFundManageCharges(prodID, dvFunds, instPremium, commdate);
                // Converts an annual percentage into a monthly fraction; 1.35 becomes 0.001125.
                fmcharegeRate = (fmcharegeRate / 100) / 12;
            }
            else
            {
                dtFundMana = iULIPCalculatorDAL.GetFundManageCharges(prodID, fundID, commdate);
                if (dtFundMana.Rows.Count > 0)
                {
                    fmcharegeRate = Convert.ToDouble(dtFundMana.Rows[0]["Charges"]);
                }
                else
                {
                    fmcharegeRate = 0;
                }
                fmcharegeRate = (fmcharegeRate / 100) / 12;
            }
            // Compound monthly growth equivalent to the annual scenario; 8 percent gives
            // 1.08^(1/12) - 1, about 0.006434.
            monthlyRate = Math.Pow((1 + (growthSenario / 100)), 1.0 / 12) - 1;
            CreateDALInstance();
            // Each rule row names a charge step by CharID. The steps run in the table's row order,
            // and the order matters because every step reads and changes fundValue.
            DataTable dtUlipRules = iULIPCalculatorDAL.GetUlipCalcRule(prodID);

            for (int count = 1; count <= (term); count++)
            {
                for (int j = 1; j <= 12; j++)
                {
                    // Age at this month's date, used below to find the mortality row.
                    age = Bralerio.Shared.DateLibrary.CalculateAge(true, birthDate, specDate);

                    DataRow row = dt.NewRow();
                    row["ProdID"] = prodID;
                    row["CalcDate"] = specDate;
                    row["PoliYear"] = count;
                    row["Age"] = age;
                    // Collects this month's service tax across all rules; rounded amounts are
                    // added to it.
                    stOnTotalCharges = 0;
                    for (int i = 0; i < dtUlipRules.Rows.Count; i++)
                    {
                        switch (Convert.ToString(dtUlipRules.Rows[i]["CharID"]))
                        {
                            // Premium allocation: in a premium month the net premium is added to
                            // the fund; in any other month the fund carries over unchanged.
                            case "A":

                                // calcStartDate holds the next premium due date, so equality marks
                                // a premium month.
                                if (specDate == calcStartDate && specDate < endDate)
                                {
                                    // Finds the allocation row written for this month's date; if
                                    // none is found, nothing is deducted from the premium.
                                    DataRow[] selectptd = dtPremAllo.Select("CalcDate ='" + specDate.ToString() + "'");

                                    if (selectptd.Length != 0)
                                    {
                                        premAlloCharges = Convert.ToDouble(selectptd[0]["Charge"].ToString());

                                        // Unit P charges a percentage of the instalment; unit R is
                                        // a flat deduction, shown here as a percentage of the
                                        // instalment.
                                        if (selectptd[0]["Unit"].ToString() == "P")
                                        {
                                            alloDeduc = (instPremium) * premAlloCharges / 100;
                                        }
                                        else if (selectptd[0]["Unit"].ToString() == "R")
                                        {
                                            alloDeduc = premAlloCharges;
                                            premAlloCharges = (premAlloCharges / instPremium) * 100;
                                        }
                                        // These running totals feed sum-at-risk code 5 and the
                                        // guaranteed addition for product 864.
                                        totalPremium = totalPremium + instPremium;
                                        totalPremAlloDed = totalPremAlloDed + alloDeduc;
                                        row["PremAlloCharges"] = premAlloCharges;
                                        row["PremAlloDeduction"] = alloDeduc;
                                    }
                                    else
                                    {
                                        alloDeduc = 0;
                                        premAlloCharges = 0;
                                        row["PremAlloCharges"] = 0;
                                        row["PremAlloDeduction"] = 0;
                                    }
                                    // The net premium is added to the fund carried from last month
                                    // to give the amount before other charges.
                                    netPremium = instPremium - alloDeduc;
                                    netAllocation = fundValue + netPremium;
                                    alloCharges = alloDeduc;
                                    row["Premium"] = instPremium;
                                    // With single pay the due date never advances, so only the
                                    // first month is a premium month; other modes move it by the
                                    // instalment interval and restore the commencement day.
                                    if (payMode != "S")
                                    {
                                        calcStartDate = calcStartDate.AddMonths(monthMultFact);
                                    }
                                    try
                                    {
                                        calcStartDate = Convert.ToDateTime(commdate.Day.ToString() + "/" + calcStartDate.Month.ToString() + "/" + calcStartDate.Year.ToString());
                                    }
                                    catch { }
                                }
                                else
                                {
                                    // In a month without a premium, no allocation is charged and
                                    // the fund carries over unchanged.
                                    netAllocation = fundValue;
                                    alloCharges = 0;
                                    row["PremAlloDeduction"] = 0;
                                    row["Premium"] = 0;
                                    netPremium = 0;
                                }

                                row["NetAllocation"] = netAllocation;

                                // Service tax applies only when a rule row for A has AddServTax
                                // set; for a deduction of 500 and a rate of 12.36, the tax is
                                // 61.8.
                                dr = dtUlipRules.Select(" CharID = 'A' and AddServTax=True");
                                if (dr.Length != 0)
                                {
                                    stOnPremAlloAlloc = alloCharges * stRate / 100;
                                    row["STOnPremAllo"] = stOnPremAlloAlloc;
                                }
                                else
                                {
                                    row["STOnPremAllo"] = 0;
                                }
                                stOnTotalCharges = stOnTotalCharges + Math.Round(Convert.ToDouble(row["STOnPremAllo"]), dis);

                                // Restarts fundValue from the allocated amount minus this tax, so
                                // any steps listed before A in the rules table have no effect on
                                // it.
                                fundValue = (netAllocation) - Math.Round(Convert.ToDouble(row["STOnPremAllo"]), dis);

                                break;
                            case "D":
                                // Uses the admin row dated this month; months without one deduct
                                // nothing.
                                DataRow[] selectPCC = dtPoliCharge.Select("CalcDate ='" + specDate.ToString() + "'");
                                if (selectPCC.Length != 0)
                                {
                                    policyAdminDeduc = System.Math.Round(Convert.ToDouble(selectPCC[0]["Deduction"].ToString()), dis);
                                    row["PoliAdminCharges"] = Convert.ToDouble(selectPCC[0]["Charge"].ToString());
                                    row["PoliAdminDeduction"] = policyAdminDeduc;
                                }
                                else
                                {
                                    policyAdminDeduc = 0;
                                    row["PoliAdminCharges"] = 0;
                                    row["PoliAdminDeduction"] = 0;
                                }
                                // For this product, 0.000416667 times the sum assured is added to
                                // the admin deduction in the first three policy years.
                                if (count <= 3 && prodID == 892)
                                {
                                    policyAdminDeduc = policyAdminDeduc + (0.000416667 * sumAssu);
                                    row["PoliAdminDeduction"] = policyAdminDeduc;
                                }
                                dr = dtUlipRules.Select(" CharID = 'D' and AddServTax=True");
                                if (dr.Length != 0)
                                {
                                    stOnPolicyAdminCharges = policyAdminDeduc * stRate / 100;
                                    row["STOnPolAdm"] = stOnPolicyAdminCharges;
                                }
                                else
                                {
                                    row["STOnPolAdm"] = 0;
                                }
                                stOnTotalCharges = stOnTotalCharges + (Math.Round(Convert.ToDouble(row["STOnPolAdm"]), dis));

                                // Here the tax is subtracted rounded to two places, while the tax
                                // total above uses six.
                                fundValue = fundValue - policyAdminDeduc - Math.Round(Convert.ToDouble(row["STOnPolAdm"]), 2);
                                break;
                            case "R":
                                // Matches the mortality rows on the Age column written by
                                // GetMortalityCharges.
                                DataRow[] mor = dtMortuality.Select("Age = " + age.ToString());
                                if (mor.Length != 0)
                                {
                                    mortCharges = Math.Round(Convert.ToDouble(mor[0]["Charge"].ToString()), dis);
                                    // The row's SumAtRisk text code chooses how the sum at risk is
                                    // derived below; a code that matches no branch keeps the
                                    // previous month's amount.
                                    Sumatrisk = Convert.ToInt16(mor[0]["SumAtRisk"].ToString());
                                    row["MortCharges"] = mortCharges;
                                    if (Sumatrisk == 3)
                                    {
                                        // fundValueAmt is last month's closing fund value, so code
                                        // 3 subtracts that value less this month's admin
                                        // deduction.
                                        sumAtRiskAmount = sumAssu - (fundValueAmt - policyAdminDeduc);
                                    }
                                    else if (Sumatrisk == 11)
                                    {
                                        // Code 11 subtracts both last month's closing value and
                                        // this month's net premium.
                                        sumAtRiskAmount = sumAssu - fundValueAmt - netPremium;
                                    }
                                    else if (Sumatrisk == 10)
                                    {
                                        // Code 10 uses the fund value as it stands at this point
                                        // in the rule order.
                                        sumAtRiskAmount = sumAssu - fundValue;
                                    }
                                    else if (Sumatrisk == 1 || Sumatrisk == 10)
                                    {
                                        // Code 1 reverses this month's net premium and adds back
                                        // the admin deduction to the allocated amount before
                                        // subtracting.
                                        sumAtRiskAmount = sumAssu - (netAllocation + policyAdminDeduc - netPremium);
                                    }
                                    else if (Sumatrisk == 5)
                                    {
                                        // Code 5 adds twenty instalments to the sum assured and
                                        // subtracts the premiums paid so far.
                                        sumAtRiskAmount = sumAssu + (instPremium * 20) - totalPremium;
                                    }
                                    else if (Sumatrisk == 2)
                                    {
                                        sumAtRiskAmount = sumAssu;
                                    }
                                    // A sum at risk of zero or less carries no mortality
                                    // deduction.
                                    if (sumAtRiskAmount <= 0)
                                    {
                                        mortDeduc = 0;
                                    }
                                    else
                                    {
                                        // Unit T is an annual rate per thousand taken monthly:
                                        // 500000 at 1.5 gives 500000 × 0.0015 / 12 = 62.5. Other
                                        // units are read as per hundred.
                                        if (mor[0]["Unit"].ToString() == "T")
                                        {
                                            mortDeduc = Math.Round(sumAtRiskAmount * (mortCharges * .001 / 12), dis);
                                        }
                                        else
                                        {
                                            mortDeduc = Math.Round(sumAtRiskAmount * (mortCharges * .01 / 12), dis);
                                        }
                                    }



                                    row["Mortdeduction"] = mortDeduc;
                                }
                                else
                                {
                                    mortCharges = 0;
                                    mortDeduc = 0;
                                    row["Mortdeduction"] = 0;
                                    // Without a rate for this age, the full sum assured is shown
                                    // as at risk but nothing is deducted.
                                    sumAtRiskAmount = sumAssu;
                                }
                                row["SumAtRisk"] = sumAtRiskAmount;

                                dr = dtUlipRules.Select(" CharID = 'R' and AddServTax=True");
                                if (dr.Length != 0)
                                {
                                    stOnMortCharges = mortDeduc * stRate / 100;
                                    row["STOnMort"] = stOnMortCharges;
                                }
                                else
                                {
                                    row["STOnMort"] = 0;
                                }

                                stOnTotalCharges = stOnTotalCharges + Math.Round(Convert.ToDouble(row["STOnMort"]), dis);

                                fundValue = fundValue - mortDeduc - Math.Round(Convert.ToDouble(row["STOnMort"]), dis);
                                break;

                            case "F":
                                // The fund charge applies the monthly fraction to the fund as it
                                // stands; 100000 at 0.001125 gives 112.5.
                                if (fmcharegeRate == 0)
                                {
                                    fmCharges = 0;
                                }
                                else
                                {
                                    fmCharges = Math.Round((fundValue) * (fmcharegeRate), dis);
                                }

                                // Stores the monthly fraction itself, not the annual percentage.
                                row["FMCharges"] = fmcharegeRate;
                                row["FMDeduction"] = fmCharges;

                                dr = dtUlipRules.Select(" CharID = 'F' and AddServTax=True");
                                if (dr.Length != 0)
                                {
                                    stRateOnFmCharges = fmCharges * stRate / 100;
                                    row["STOnFMC"] = stRateOnFmCharges;
                                }
                                else
                                {
                                    row["STOnFMC"] = 0;
                                }

                                stOnTotalCharges = stOnTotalCharges + Math.Round(Convert.ToDouble(row["STOnFMC"]), dis);

                                fundValue = fundValue - fmCharges - Math.Round(Convert.ToDouble(row["STOnFMC"]), dis);
                                break;
                            case "C":
                                // Additions are looked up one month ahead, on the commencement day
                                // of the next month; if that day does not exist, the plain
                                // one-month step is used.
                                DateTime specifiedDate;
                                try
                                {
                                    specifiedDate = Convert.ToDateTime(commdate.Day.ToString() + "/" + specDate.Month.ToString() + "/" + specDate.Year.ToString()).AddMonths(1);
                                }
                                catch
                                {
                                    specifiedDate = specDate.AddMonths(1);
                                }

                                // Matches on the day-level dates that GetProdCashFlow normalises.
                                DataRow[] redCF = dtCashFlow.Select("CashFlowDate ='" + specifiedDate.ToString("dd/MMM/yyyy") + "'");
                                for (int z = 0; z < redCF.Length; z++)
                                {
                                    // The row shows the last matching addition unrounded, while
                                    // each matching addition is added to the fund as an Int32
                                    // conversion, which rounds it to a whole number.
                                    row["GuarAddition"] = GetGaurAddition(prodID, instPremium, sumAssu, term, ppt, payMode, fundValue, redCF[z], totalPremAlloDed);
                                    fundValue = fundValue + Convert.ToInt32(row["GuarAddition"]);
                                }
                                break;
                            case "G":
                                // Growth is applied to the fund as it stands when this rule runs,
                                // and both the pre-growth amount and the growth are recorded.
                                fundvalInvestAmt = fundValue;
                                row["FundAvaiOnInve"] = fundvalInvestAmt;
                                fundValue = fundvalInvestAmt + Math.Round(fundvalInvestAmt * monthlyRate, dis);
                                row["TotalGrowth"] = Math.Round(fundvalInvestAmt * monthlyRate, dis);
                                row["Balance"] = fundValue;
                                break;
                            case "M":
                                // No misc charge applies when the DAL returns no misc charge rows.
                                if (dtMescCharge.Rows.Count > 0)
                                {
                                    double charge = 0;
                                    double mescDeduction = 0;

                                    // Product 864 uses a fixed 0.25 percent a year, taken monthly,
                                    // and also charges service tax on it.
                                    if (prodID == 864)
                                    {
                                        row["MescChar"] = 0.250;
                                        mescDeduction = (fundValue * (0.250) / 100) / 12;
                                        row["MescDeduction"] = mescDeduction;
                                        row["STOnMesc"] = mescDeduction * stRate / 100;
                                        stOnTotalCharges = stOnTotalCharges + (mescDeduction * stRate / 100);
                                        fundValue = fundValue - Convert.ToDouble(row["MescDeduction"]);
                                        fundValue = fundValue - (mescDeduction * stRate / 100);
                                    }
                                    else if (prodID == 1106)
                                    {
                                        // For product 1106, when the first fund's allocation is
                                        // below 100, the charge applies to 80 percent of the fund
                                        // value; no service tax is added.
                                        if (Convert.ToByte(dvFunds[0]["Allocation"]) < 100)
                                        {
                                            charge = Math.Round(Convert.ToDouble(dtMescCharge.Rows[0]["Charge"]), dis);
                                            mescDeduction = ((fundValue * 80) * 0.01) * ((charge) * 0.01 / 12);
                                            fundValue = fundValue - mescDeduction;
                                        }
                                        else
                                        {
                                            charge = Math.Round(Convert.ToDouble(dtMescCharge.Rows[0]["Charge"]), dis);
                                            mescDeduction = (fundValue) * ((charge) * 0.01 / 12);
                                            fundValue = fundValue - mescDeduction;
                                        }
                                        row["MescChar"] = charge;
                                        row["MescDeduction"] = mescDeduction;
                                    }
                                    else
                                    {
                                        // All other products take the stored annual percentage
                                        // monthly: 100000 at 0.5 gives about 41.67.
                                        charge = Math.Round(Convert.ToDouble(dtMescCharge.Rows[0]["Charge"]), dis);
                                        mescDeduction = (fundValue) * ((charge) * 0.01 / 12);
                                        fundValue = fundValue - mescDeduction;
                                        row["MescChar"] = charge;
                                        row["MescDeduction"] = mescDeduction;
                                    }
                                }
                                break;
                        }
                    }
                    // The closing value is rounded and kept in fundValueAmt, which the next
                    // month's sum-at-risk codes 3 and 11 read as the previous balance.
                    fundValue = Math.Round(fundValue, dis);
                    fundValueAmt = Math.Round(fundValue, dis);
                    row["FundValue"] = fundValue;
                    dt.Rows.Add(row);
                    // Advances to the next month and restores the commencement day when the month
                    // has it, keeping these dates equal to the charge tables' CalcDate values.
                    specDate = specDate.AddMonths(1);

                    try
                    {
                        specDate = Convert.ToDateTime(commdate.Day.ToString() + "/" + specDate.Month.ToString() + "/" + specDate.Year.ToString());
                    }
                    catch { }
                }

            }

            // The returned set contains the illustration, the allocation table and the mortality
            // table, in that order.
            dsIll = new DataSet();
            dsIll.Tables.Add(dt);
            dsIll.Tables.Add(dtPremAllo);
            dsIll.Tables.Add(dtMortuality);
            return dsIll;
        }

        /// <summary>
        /// Passes the fund and month straight to the DAL and returns its result unchanged.
        /// </summary>
        public object GetFundPerformance(int fundID, int month)
        {
            object performance = null;
            try
            {
                CreateDALInstance();
                performance = iULIPCalculatorDAL.GetFundPerformance(fundID, month);
            }
            catch (System.SystemException sysex)
            {
                throw sysex;
            }
            return performance;
        }

        #region Private Methods
        /// <summary>
        /// Number of instalments per policy year for each payment mode; single pay counts as one,
        /// and any unknown code gives zero.
        /// </summary>
        private int GetMonthDiviFact(string payMode)
        {
            int monthList = 0;

            if (payMode == "Y")
                monthList = 1;
            else if (payMode == "H")
                monthList = 2;
            else if (payMode == "Q")
                monthList = 4;
            else if (payMode == "M")
                monthList = 12;
            else if (payMode == "S")
                monthList = 1;

            return monthList;
        }

        /// <summary>
        /// Months between instalments; single pay gives zero, so dates stepped with it never move.
        /// </summary>
        private int GetMonthMultFact(string payMode)
        {
            int monthMulFact = 0;

            if (payMode == "Y")
                monthMulFact = 12;
            else if (payMode == "H")
                monthMulFact = 6;
            else if (payMode == "Q")
                monthMulFact = 3;
            else if (payMode == "M")
                monthMulFact = 1;
            else if (payMode == "S")
                monthMulFact = 0;

            return monthMulFact;
        }

        /// <summary>
        /// Multiplies the instalment by the number of instalments per year; an unknown mode returns
        /// zero.
        /// </summary>
        private double GetAnnualPremium(string mode, double instpremium)
        {
            double premium = 0;

            switch (mode)
            {
                case "Y":
                    premium = 1 * instpremium;
                    break;
                case "H":
                    premium = 2 * instpremium;
                    break;
                case "Q":
                    premium = 4 * instpremium;
                    break;
                case "M":
                    premium = 12 * instpremium;
                    break;
                case "S":
                    premium = 1 * instpremium;
                    break;
            }

            return premium;
        }

        /// <summary>
        /// Returns only the guaranteed-addition, survival-benefit and loyalty rows of the product's
        /// policy cash flow, with their dates reduced to whole days.
        /// </summary>
        public DataTable GetProdCashFlow(int prodID, DateTime commDate, DateTime birthDate, int term, int PPT, double sumAssu, double premium, string payMode)
        {
            DataTable dtFlow = null;
            DataTable dtCashFlow = null;
            int calFlowID = 0;
            CalculatorBLMI calculatorBLMI = new CalculatorBLMI(dataLibrary);

            CreateDALInstance();
            // Product 1108 chooses among three cash-flow IDs by payment mode and by whether the
            // term equals the premium-paying term; every other product reads its ID from the DAL.
            if (prodID == 1108 && payMode == "S")
            {
                calFlowID = 1102;
            }
            else if (prodID == 1108 && payMode != "S" && term != PPT)
            {
                calFlowID = 1081;
            }
            else if (prodID == 1108 && payMode != "S" && term == PPT)
            {
                calFlowID = 1101;
            }
            else
            {
                calFlowID = iULIPCalculatorDAL.GetProdCashFlowID(prodID);
            }

            // Term and premium-paying term are converted to bytes, and that conversion throws an
            // OverflowException for values above 255.
            dtFlow = calculatorBLMI.GetPolicyCashFlow(calFlowID, commDate, birthDate, Convert.ToByte(term), Convert.ToByte(PPT), sumAssu, premium, payMode);

            // Clone copies only the schema, so matching rows are imported one by one below.
            dtCashFlow = dtFlow.Clone();

            DataRow[] drs = dtFlow.Select("CashFlowDesc in('Guaranteed Addition','Guaranteed Additions','Survival Benefit','Loyalty Addition','GA','LA')");
            for (int i = 0; i < drs.Length; i++)
            {
                // Rewrites each matching source row's date to midnight of its day before import,
                // so the illustration's day-level date filter can match it.
                drs[i]["CashFlowDate"] = Convert.ToDateTime(Convert.ToDateTime(drs[i]["CashFlowDate"]).ToString("dd/MMM/yyyy"));
                dtCashFlow.ImportRow(drs[i]);
            }
            return dtCashFlow;
        }

        /// <summary>
        /// Returns the addition to credit for one cash-flow row, chosen by product; the
        /// illustration adds the returned amount to the fund.
        /// </summary>
        private double GetGaurAddition(int ProdID, double instPrem, double sumAssu, int term, int ppt, string payMode, double fundvalue, DataRow cashFlowRow, double totalAlloDeduc)
        {
            double guarAdd = 0;

            switch (ProdID)
            {
                // For product 864, the addition is a percentage of all allocation deductions so
                // far, set by instalment band: 350 from 250000, 225 from 100000 to 249999, and 175
                // above 25000 up to 99999. Premiums outside these bands earn nothing. For 10000 of
                // deductions at a premium of 150000, the addition is 22500.
                case 864:
                    int valp = 0;
                    if (instPrem >= 250000)
                    {
                        valp = 350;
                    }
                    else if (instPrem >= 100000 && instPrem <= 249999)
                    {
                        valp = 225;
                    }
                    else if (instPrem > 25000 && instPrem <= 99999)
                    {
                        valp = 175;
                    }
                    guarAdd = ((totalAlloDeduc) * valp) / 100;
                    break;
                case 862:
                case 863:
                case 868:
                case 880:
                    // These products credit 0.35 percent of the current fund value, so 200000
                    // earns 700.
                    guarAdd = fundvalue * (0.35 / 100);
                    break;
                case 833:
                    // Product 833 credits 3 percent of the current fund value.
                    guarAdd = fundvalue * 0.03;
                    break;
                default:
                    // All other products credit the amount stored on the cash-flow row.
                    guarAdd = Convert.ToDouble(cashFlowRow["CashFlowAmou"]);
                    break;
            }
            return guarAdd;
        }
        #endregion
    }
}
