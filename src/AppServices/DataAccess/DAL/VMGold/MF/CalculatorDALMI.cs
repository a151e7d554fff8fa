using System;
using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// PostgreSQL data access of the policy calculations: the product's age rule and cash-flow
    /// rule (ProdMast), commission rates (CommRateMast), service-tax rates (ServTaxRate) and
    /// product cash-flow rules (ProdCashFlowRule).
    /// </summary>
    public class CalculatorDALMI : ICalculatorDALMI
    {
        #region Private Variables

        private DataLib dataLibrary = null;

        #endregion

        #region Constructor

        public CalculatorDALMI(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region Age

        /// <summary>
        /// Age of one born on DOB as on CalcDate, in completed years. When ALB is set and the
        /// product's AgeCalcBase is 'N', the age at the nearer birthday is given instead (the
        /// completed years six months later).
        /// </summary>
        public int GetAge(int ProdID, bool ALB, DateTime CalcDate, DateTime DOB)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", ProdID));
                dbParameters.Add(new DBParameter("ALB", ALB));
                dbParameters.Add(new DBParameter("CalcDate", CalcDate.Date));
                dbParameters.Add(new DBParameter("DOB", DOB.Date));
                return Convert.ToInt32(dataLibrary.ExecuteScalar(
                    "SELECT CAST(date_part('year', age(CAST(@CalcDate AS date)"
                    + " + CASE WHEN @ALB AND COALESCE((SELECT AgeCalcBase FROM ProdMast WHERE ProdID = @ProdID), 'L') = 'N'"
                    + " THEN interval '6 months' ELSE interval '0 months' END, CAST(@DOB AS date))) AS int)", dbParameters));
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

        #region Cash Flow

        /// <summary>
        /// The product's CashFlowRuleID, 0 when it has none.
        /// </summary>
        public int GetProductCashFlowRuleID(int prodId)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodId));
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

        /// <summary>
        /// The rows of a cash-flow rule that hold for the term and premium term (a NULL bound
        /// means no limit), in their order: CashFlowType, CashFlowDesc, AmouReceFromYear,
        /// AmouReceFromYearOf, AmouReceUptoYear, AmouReceUptoYearOf, Intervals, AmtExpePerof,
        /// AmtExpePer, IsComp.
        /// </summary>
        public DataTable GetProdCashFlowRules(int cashFlowRuleID, byte Term, byte PPT)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("CashFlowRuleID", cashFlowRuleID));
                dbParameters.Add(new DBParameter("Term", (int)Term));
                dbParameters.Add(new DBParameter("PPT", (int)PPT));
                return dataLibrary.FillDataTable(
                    "SELECT CashFlowType, CashFlowDesc, AmouReceFromYear, AmouReceFromYearOf, AmouReceUptoYear, AmouReceUptoYearOf,"
                    + " Intervals, AmtExpePerOf, AmtExpePer, IsComp FROM ProdCashFlowRule WHERE CashFlowRuleID = @CashFlowRuleID"
                    + " AND (TermFrom IS NULL OR TermFrom <= @Term) AND (TermTo IS NULL OR TermTo >= @Term)"
                    + " AND (PPTFrom IS NULL OR PPTFrom <= @PPT) AND (PPTTo IS NULL OR PPTTo >= @PPT) ORDER BY RuleID", dbParameters);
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

        #region Commission

        /// <summary>
        /// The commission slabs of the product and insurer in force on commDate (WEFDate on or
        /// before it), latest first: CommID, WEFDate, PoliYearFrom, PoliYearTo, TermFrom, TermTo,
        /// PPTFrom, PPTTo, SumFrom, SumTo, AnnuPremFrom, AnnuPremTo, AgeFrom, AgeTo, PaymMode,
        /// CommRate, TopUpRate. The caller picks the slab.
        /// </summary>
        public DataTable GetCommissionRate(int prodID, int insuID, DateTime commDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ProdID", prodID));
                dbParameters.Add(new DBParameter("InsuID", insuID));
                dbParameters.Add(new DBParameter("CommDate", commDate.Date));
                return dataLibrary.FillDataTable(
                    "SELECT CommID, WEFDate, PoliYearFrom, PoliYearTo, TermFrom, TermTo, PPTFrom, PPTTo, SumFrom, SumTo,"
                    + " AnnuPremFrom, AnnuPremTo, AgeFrom, AgeTo, PaymMode, CommRate, TopUpRate FROM CommRateMast"
                    + " WHERE ProdID = @ProdID AND InsuID = @InsuID AND WEFDate <= @CommDate ORDER BY WEFDate DESC, CommID", dbParameters);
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

        #region Service Tax

        /// <summary>
        /// Service tax on taxableAmt at the general rate (no product, no insurer) in force on
        /// withEffectDate, rounded to 2 places; 0 when no rate is in force.
        /// </summary>
        public double CalcServiceTaxAmt(double taxableAmt, DateTime withEffectDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("TaxableAmt", taxableAmt));
                dbParameters.Add(new DBParameter("WEFDate", withEffectDate.Date));
                return Convert.ToDouble(dataLibrary.ExecuteScalar(
                    "SELECT round(CAST(@TaxableAmt AS numeric) * TaxRate / 100, 2) FROM ServTaxRate"
                    + " WHERE ProdID IS NULL AND InsuID IS NULL AND WEFDate <= @WEFDate ORDER BY WEFDate DESC LIMIT 1", dbParameters));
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
        /// The service-tax rate (percent) in force on withEffectDate: the product's own rate first,
        /// then the insurer's, then the general one; 0 when none is in force.
        /// </summary>
        public double GetServiceTaxRate(DateTime withEffectDate, int prodID, int insuID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("WEFDate", withEffectDate.Date));
                dbParameters.Add(new DBParameter("ProdID", prodID));
                dbParameters.Add(new DBParameter("InsuID", insuID));
                return Convert.ToDouble(dataLibrary.ExecuteScalar(
                    "SELECT TaxRate FROM ServTaxRate WHERE WEFDate <= @WEFDate"
                    + " AND (ProdID IS NULL OR ProdID = @ProdID) AND (InsuID IS NULL OR InsuID = @InsuID)"
                    + " ORDER BY ProdID IS NULL, InsuID IS NULL, WEFDate DESC LIMIT 1", dbParameters));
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

        #region Look Up

        /// <summary>
        /// Products with their premium details: ProdID, InsuID, ModeAllo ("S" = single
        /// allocation), LookUpID, UnitLink, IsTerm (1 = term plan). A 0 insurer or product, or an
        /// empty mode (ModeAllo), means all.
        /// </summary>
        public DataTable GetProductDetails(int insurerID, string mode, int productID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("InsurerID", insurerID));
                dbParameters.Add(new DBParameter("Mode", mode ?? ""));
                dbParameters.Add(new DBParameter("ProductID", productID));
                return dataLibrary.FillDataTable(
                    "SELECT ProdID, InsuID, ModeAllo, LookUpID, UnitLink, IsTerm FROM ProdMast"
                    + " WHERE (@ProductID = 0 OR ProdID = @ProductID) AND (@InsurerID = 0 OR InsuID = @InsurerID)"
                    + " AND (@Mode = '' OR ModeAllo = @Mode) ORDER BY ProdID", dbParameters);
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
