using System;
using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// PostgreSQL data access of the ULIP charge tables: policy-admin charges (PoliAdminChar),
    /// premium-allocation charges (PremAlloChar), mortality rates (MortRate), miscellaneous
    /// charges (MescChar), fund-management charges (FundManaChar), the order the charges are
    /// applied in (UlipCalcRule), fund performance (FundPerf) and the product's own settings
    /// (ProdMast).
    /// </summary>
    public class ULIPCalculatorDALMI : IULIPCalculatorDALMI
    {
        #region Private Variables

        private DataLib dataLibrary = null;

        #endregion

        #region Constructor

        public ULIPCalculatorDALMI(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region Charges

        /// <summary>
        /// The product's policy-admin charge rows of the mode ("R" regular, "S" single) that may
        /// apply from calcDate on: pay mode in PaymMode, premium within PremFrom-PremTo, SumFrom
        /// up to sumAssu (the caller applies SumTo, term, PPT and the dates month by month).
        /// Columns CharStarDate, CharEndDate, Mode, PaymMode, SumFrom, SumTo, PremFrom, PremTo,
        /// TermFrom, TermTo, PPTFrom, PPTTo, InitCharFromMont, InitCharToMont, InitChar,
        /// InitCharUnit, NotExceTo, IncrMode, IncrRate, IncrUnit, CharBaseOn, AddiChar, AddiCharUnit.
        /// </summary>
        public DataTable GetPolicyAdminCharges(int prodID, DateTime calcDate, string mode, string payMode, double premium, double sumAssu)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                dbParameters.Add(new DBParameter("CalcDate", calcDate.Date));
                dbParameters.Add(new DBParameter("Mode", mode));
                dbParameters.Add(new DBParameter("PaymMode", payMode));
                dbParameters.Add(new DBParameter("Premium", premium));
                dbParameters.Add(new DBParameter("SumAssu", sumAssu));
                return dataLibrary.FillDataTable(
                    "SELECT CharStarDate, CharEndDate, Mode, PaymMode, SumFrom, SumTo, PremFrom, PremTo, TermFrom, TermTo, PPTFrom, PPTTo,"
                    + " InitCharFromMont, InitCharToMont, InitChar, InitCharUnit, NotExceTo, IncrMode, IncrRate, IncrUnit, CharBaseOn,"
                    + " AddiChar, AddiCharUnit FROM PoliAdminChar WHERE ProdID = @ProdID AND Mode = @Mode AND CharEndDate >= @CalcDate"
                    + " AND strpos(PaymMode, @PaymMode) > 0 AND PremFrom <= @Premium AND PremTo >= @Premium AND SumFrom <= @SumAssu"
                    + " ORDER BY PoliAdminCharID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The product's premium-allocation charge rows: CharStarDate, CharEndDate, TermFrom,
        /// TermTo, PPTFrom, PPTTo, PremFrom, PremTo (annual premium), PoliYearFrom, PoliYearTo,
        /// PaymMode, Mode, AlloChar, Unit ("P" percent, "R" amount).
        /// </summary>
        public DataTable GetPremAllocCharges(int prodID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                return dataLibrary.FillDataTable(
                    "SELECT CharStarDate, CharEndDate, TermFrom, TermTo, PPTFrom, PPTTo, PremFrom, PremTo, PoliYearFrom, PoliYearTo,"
                    + " PaymMode, Mode, AlloChar, Unit FROM PremAlloChar WHERE ProdID = @ProdID ORDER BY PremAlloCharID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The product's mortality rates that hold for the pay mode, term and premium term (a NULL
        /// PaymMode or bound means all), by age: CharStarDate, CharEndDate, Age, SumAtRisk (code
        /// of the sum-at-risk formula), Unit ("T" per thousand, else percent), FemaChar, MaleChar.
        /// </summary>
        public DataTable GetMortalityCharges(int prodID, string payMode, int term, int ppt)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                dbParameters.Add(new DBParameter("PaymMode", payMode));
                dbParameters.Add(new DBParameter("Term", term));
                dbParameters.Add(new DBParameter("PPT", ppt));
                return dataLibrary.FillDataTable(
                    "SELECT CharStarDate, CharEndDate, Age, SumAtRisk, Unit, FemaChar, MaleChar FROM MortRate WHERE ProdID = @ProdID"
                    + " AND (PaymMode IS NULL OR strpos(PaymMode, @PaymMode) > 0)"
                    + " AND (TermFrom IS NULL OR TermFrom <= @Term) AND (TermTo IS NULL OR TermTo >= @Term)"
                    + " AND (PPTFrom IS NULL OR PPTFrom <= @PPT) AND (PPTTo IS NULL OR PPTTo >= @PPT) ORDER BY Age, CharStarDate", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The product's MortChargePara: "S" when mortality rates go by the age at commencement;
        /// empty when it has none.
        /// </summary>
        public string GetMortalityChargePara(int prodID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                return Convert.ToString(dataLibrary.ExecuteScalar("SELECT MortChargePara FROM ProdMast WHERE ProdID = @ProdID", dbParameters));
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The product's miscellaneous charge in force on commDate (annual percent of the fund):
        /// Charge, latest first.
        /// </summary>
        public DataTable GetMesceCharges(int prodID, DateTime commDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                dbParameters.Add(new DBParameter("CommDate", commDate.Date));
                return dataLibrary.FillDataTable(
                    "SELECT Charge FROM MescChar WHERE ProdID = @ProdID AND CharStarDate <= @CommDate AND CharEndDate >= @CommDate"
                    + " ORDER BY CharStarDate DESC", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// Fund-management charge (annual percent) of a fund mix: each fund's charge in force on
        /// commDate for the instalment premium (a NULL PremFrom/PremTo means any), weighted by the
        /// fund's Allocation (percent) in dvFunds (FundID, Allocation).
        /// </summary>
        public double GetFundManageCharges(int prodID, DataView dvFunds, double instPremium, DateTime commDate)
        {
            DBParameters dbParameters = null;
            double charges = 0;
            try
            {
                foreach (DataRowView fund in dvFunds)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("ProdID", prodID));
                    dbParameters.Add(new DBParameter("FundID", Convert.ToInt32(fund["FundID"])));
                    dbParameters.Add(new DBParameter("InstPremium", instPremium));
                    dbParameters.Add(new DBParameter("CommDate", commDate.Date));
                    charges += Convert.ToDouble(dataLibrary.ExecuteScalar(
                        "SELECT Charges FROM FundManaChar WHERE ProdID = @ProdID AND FundID = @FundID"
                        + " AND CharStarDate <= @CommDate AND CharEndDate >= @CommDate"
                        + " AND (PremFrom IS NULL OR PremFrom <= @InstPremium) AND (PremTo IS NULL OR PremTo >= @InstPremium)"
                        + " ORDER BY CharStarDate DESC LIMIT 1", dbParameters))
                        * Convert.ToDouble(fund["Allocation"]) / 100;
                }
                return charges;
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The fund's management charges (annual percent) in force on commDate: Charges, latest
        /// first.
        /// </summary>
        public DataTable GetFundManageCharges(int prodID, int fundID, DateTime commDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("CommDate", commDate.Date));
                return dataLibrary.FillDataTable(
                    "SELECT Charges FROM FundManaChar WHERE ProdID = @ProdID AND FundID = @FundID"
                    + " AND CharStarDate <= @CommDate AND CharEndDate >= @CommDate ORDER BY CharStarDate DESC", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        #endregion

        #region Rules

        /// <summary>
        /// The charges of the product in the order they are applied each month: CharID (A
        /// allocation, D admin, R mortality, F fund management, C additions, G growth, M
        /// miscellaneous) and AddServTax.
        /// </summary>
        public DataTable GetUlipCalcRule(int prodID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                return dataLibrary.FillDataTable("SELECT CharID, AddServTax FROM UlipCalcRule WHERE ProdID = @ProdID ORDER BY RuleOrde", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The fund's return (percent) over the last month months; null when there is none.
        /// </summary>
        public object GetFundPerformance(int fundID, int month)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("PerfMonth", month));
                return dataLibrary.ExecuteScalar("SELECT Perf FROM FundPerf WHERE FundID = @FundID AND PerfMonth = @PerfMonth", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        /// <summary>
        /// The product's CashFlowRuleID, 0 when it has none.
        /// </summary>
        public int GetProdCashFlowID(int prodID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT CashFlowRuleID FROM ProdMast WHERE ProdID = @ProdID", dbParameters));
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
            }
        }

        #endregion
    }
}
