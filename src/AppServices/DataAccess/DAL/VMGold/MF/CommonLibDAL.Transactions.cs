using System;
using System.Collections.Generic;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Common filters, transaction corrections, AUM reconciliation, ARN correction, and units,
    /// NAV and cost look-ups.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Common Filters

        /// <summary>
        /// Lists for the screens' filters. Parameters: GrouID (none or 0 = every group).
        /// Tables[0] groups (GrouID, GrouName), [1] members (MembID, MembName, GrouID), [2] AMCs
        /// (AMCID, AMCName), [3] fund categories (FundCateID, FundCateName), [4] funds (FundID,
        /// FundFullName, AMCID, FundCateID).
        /// </summary>
        public DataSet GetCommonFilterData(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", ParamValue(param, "GrouID")));
                return dataLibrary.FillDataSet("SELECT GrouID, GrouName FROM GrouMast WHERE COALESCE(@GrouID::int, 0) IN (0, GrouID) ORDER BY GrouName; "
                    + "SELECT MembID, MembName, GrouID FROM MembMast WHERE COALESCE(@GrouID::int, 0) IN (0, GrouID) ORDER BY MembName; "
                    + "SELECT AMCID, AMCName FROM AMCMast ORDER BY AMCName; "
                    + "SELECT FundCateID, FundCateName FROM FundCate ORDER BY FundCateName; "
                    + "SELECT FundID, FundFullName, AMCID, FundCateID FROM FundMast ORDER BY FundFullName", dbParameters);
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

        #region Transaction Corrections

        /// <summary>
        /// Marks transactions as not duplicate. Column read: TranID.
        /// </summary>
        public void MarkAsNotDuplicate(DataRow[] transactions)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow transaction in transactions)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("TranID", transaction["TranID"]));
                    dataLibrary.ExecuteNonQuery("UPDATE MFTran SET IsNotDupl = true, ModiDate = now() WHERE TranID = @TranID::int", dbParameters);
                }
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
        /// Updates a transaction. Parameters: TranID, and any MFTran columns by name (Units,
        /// Amount, NAV, TranDate, ...); names that are no MFTran column are skipped. True when the
        /// transaction was updated.
        /// </summary>
        public bool UpdateTransactionData(DBParameters param)
        {
            List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
            try
            {
                foreach (DBParameter parameter in param)
                {
                    values.Add(new KeyValuePair<string, object>(parameter.Name, parameter.Value));
                }
                return UpdateTran(ParamValue(param, "TranID"), values, null) > 0;
            }
            catch
            {
                throw;
            }
            finally
            {
                values = null;
            }
        }

        #endregion

        #region AUM Reconciliation

        /// <summary>
        /// Where the registrar's units differ from the balance of the transactions, for a
        /// distributor (null = all). Tables[0] AUMMisID, DistID, FoliID, FoliNumb, FundID,
        /// FundFullName, AsOnDate, RTAUnits, BalUnits, DiffUnits; Tables[1] per AMC: AMCID,
        /// AMCName, MisMatchCount.
        /// </summary>
        public DataSet GetAumReconciliationSummary(Object DistId)
        {
            DBParameters dbParameters = new DBParameters();
            string misMatch = "SELECT a.AUMMisID, a.DistID, a.FoliID, f.FoliNumb, f.AMCID, a.FundID, m.FundFullName, a.AsOnDate, a.RTAUnits, "
                + "COALESCE((SELECT sum(CASE WHEN t.IsInward = 1 THEN t.Units ELSE -t.Units END) FROM MFTran t WHERE t.FoliID = a.FoliID "
                + "AND t.FundID = a.FundID AND t.TranDate <= COALESCE(a.AsOnDate, current_date)), 0) AS BalUnits FROM AUMMisMatch a "
                + "JOIN FoliMast f ON f.FoliID = a.FoliID JOIN FundMast m ON m.FundID = a.FundID "
                + "WHERE COALESCE(@DistID::int, 0) IN (0, a.DistID)";
            try
            {
                dbParameters.Add(new DBParameter("DistID", ObjectID(DistId)));
                return dataLibrary.FillDataSet("SELECT AUMMisID, DistID, FoliID, FoliNumb, FundID, FundFullName, AsOnDate, RTAUnits, BalUnits, "
                    + "RTAUnits - BalUnits AS DiffUnits FROM (" + misMatch + ") x WHERE RTAUnits <> BalUnits ORDER BY FoliNumb, FundFullName; "
                    + "SELECT x.AMCID, c.AMCName, count(*) AS MisMatchCount FROM (" + misMatch + ") x JOIN AMCMast c ON c.AMCID = x.AMCID "
                    + "WHERE x.RTAUnits <> x.BalUnits GROUP BY x.AMCID, c.AMCName ORDER BY c.AMCName", dbParameters);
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
        /// Deletes registrar figures of folios and funds. Columns read: FoliID, FundID.
        /// </summary>
        public bool DeleteAUMMisMatchData(DataTable dtTranDeta)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow tranDeta in dtTranDeta.Rows)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("FoliID", tranDeta["FoliID"]));
                    dbParameters.Add(new DBParameter("FundID", tranDeta["FundID"]));
                    dataLibrary.ExecuteNonQuery("DELETE FROM AUMMisMatch WHERE FoliID = @FoliID::int AND FundID = @FundID::int", dbParameters);
                }
                return true;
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
        /// Freezes folios. Column read: FoliID.
        /// </summary>
        public bool FreezeFolios(DataTable dtTranDeta)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow tranDeta in dtTranDeta.Rows)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("FoliID", tranDeta["FoliID"]));
                    dataLibrary.ExecuteNonQuery("UPDATE FoliMast SET IsFrozen = true WHERE FoliID = @FoliID::int", dbParameters);
                }
                return true;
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
        /// Updates transactions, in one database transaction. Columns read: TranID, and every
        /// other column of the table that is an MFTran column (Units, Amount, NAV, ...).
        /// </summary>
        public bool UpdateTransactions(DataTable dtTranDeta)
        {
            IDbTransaction trans = null;
            List<KeyValuePair<string, object>> values = null;
            try
            {
                trans = dataLibrary.Connection.BeginTransaction();
                foreach (DataRow tranDeta in dtTranDeta.Rows)
                {
                    values = new List<KeyValuePair<string, object>>();
                    foreach (DataColumn column in dtTranDeta.Columns)
                    {
                        values.Add(new KeyValuePair<string, object>(column.ColumnName, tranDeta[column]));
                    }
                    UpdateTran(tranDeta["TranID"], values, trans);
                }
                trans.Commit();
                return true;
            }
            catch
            {
                if (trans != null && trans.Connection != null)
                {
                    trans.Rollback();
                }
                throw;
            }
            finally
            {
                trans = null;
                values = null;
            }
        }

        #endregion

        #region ARN Correction

        /// <summary>
        /// ARN corrections. Parameters: ARNCorrID (none or 0 = all). Tables[0] ARNCorrID, FoliID,
        /// FoliNumb, AMCName, OldARN, NewARN, FromDate, ToDate, AppliDate.
        /// </summary>
        public DataSet ARNCorrectionGet(DBParameters dbparam)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ARNCorrID", ParamValue(dbparam, "ARNCorrID")));
                return dataLibrary.FillDataSet("SELECT a.ARNCorrID, a.FoliID, f.FoliNumb, c.AMCName, a.OldARN, a.NewARN, a.FromDate, a.ToDate, a.AppliDate "
                    + "FROM ARNCorrection a JOIN FoliMast f ON f.FoliID = a.FoliID JOIN AMCMast c ON c.AMCID = f.AMCID "
                    + "WHERE COALESCE(@ARNCorrID::int, 0) IN (0, a.ARNCorrID) ORDER BY a.ARNCorrID", dbParameters);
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
        /// Adds (ARNCorrID none or 0) or changes an ARN correction. Parameters: ARNCorrID,
        /// FoliID, OldARN (none = any ARN), NewARN, FromDate, ToDate (none = open).
        /// </summary>
        public bool ARNCorrectionUpdate(DBParameters dbparam)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                foreach (string name in new string[] { "ARNCorrID", "FoliID", "OldARN", "NewARN", "FromDate", "ToDate" })
                {
                    dbParameters.Add(new DBParameter(name, ParamValue(dbparam, name)));
                }
                if (ObjectID(ParamValue(dbparam, "ARNCorrID")) == 0)
                {
                    return dataLibrary.ExecuteNonQuery("INSERT INTO ARNCorrection (FoliID, OldARN, NewARN, FromDate, ToDate) VALUES "
                        + "(@FoliID::int, @OldARN::varchar, @NewARN::varchar, @FromDate::date, @ToDate::date)", dbParameters) > 0;
                }
                return dataLibrary.ExecuteNonQuery("UPDATE ARNCorrection SET FoliID = @FoliID::int, OldARN = @OldARN::varchar, NewARN = @NewARN::varchar, "
                    + "FromDate = @FromDate::date, ToDate = @ToDate::date WHERE ARNCorrID = @ARNCorrID::int", dbParameters) > 0;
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
        /// Deletes an ARN correction. Parameters: ARNCorrID. True when deleted.
        /// </summary>
        public bool ARNCorrectionDelete(DBParameters dbparam)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ARNCorrID", ParamValue(dbparam, "ARNCorrID")));
                return dataLibrary.ExecuteNonQuery("DELETE FROM ARNCorrection WHERE ARNCorrID = @ARNCorrID::int", dbParameters) > 0;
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
        /// The transactions an ARN correction covers: the folio's transactions between its dates
        /// carrying its old ARN.
        /// </summary>
        private const string ARNCorrTran = "FROM MFTran t JOIN ARNCorrection a ON a.FoliID = t.FoliID "
            + "WHERE a.ARNCorrID = @ARNCorrID::int AND (a.OldARN IS NULL OR t.ARN = a.OldARN) "
            + "AND (a.FromDate IS NULL OR t.TranDate >= a.FromDate) AND (a.ToDate IS NULL OR t.TranDate <= a.ToDate)";

        /// <summary>
        /// The transactions an ARN correction covers. Parameters: ARNCorrID. Tables[0] TranID,
        /// TranDate, FundID, FundFullName, TranTypeID, Amount, Units, ARN, NewARN.
        /// </summary>
        public DataSet ArnCorrectiontransactiondetails(DBParameters dbparam)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ARNCorrID", ParamValue(dbparam, "ARNCorrID")));
                return dataLibrary.FillDataSet("SELECT t.TranID, t.TranDate, t.FundID, m.FundFullName, t.TranTypeID, t.Amount, t.Units, t.ARN, a.NewARN "
                    + ARNCorrTran.Replace("FROM MFTran t", "FROM MFTran t JOIN FundMast m ON m.FundID = t.FundID") + " ORDER BY t.TranDate, t.TranID", dbParameters);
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
        /// Applies an ARN correction: its transactions get the new ARN (and the distributor of
        /// that ARN, when there is one), and the correction its applied date. Parameters:
        /// ARNCorrID. True when the correction exists.
        /// </summary>
        public bool ARNCorrectionUpdateTrans(DBParameters dbparam)
        {
            DBParameters dbParameters = new DBParameters();
            IDbTransaction trans = null;
            try
            {
                dbParameters.Add(new DBParameter("ARNCorrID", ParamValue(dbparam, "ARNCorrID")));
                trans = dataLibrary.Connection.BeginTransaction();
                dataLibrary.ExecuteNonQuery("UPDATE MFTran SET ARN = x.NewARN, DistID = COALESCE((SELECT min(d.DistID) FROM DistMast d "
                    + "WHERE d.ARN = x.NewARN), MFTran.DistID), ModiDate = now() FROM (SELECT t.TranID, a.NewARN " + ARNCorrTran + ") x "
                    + "WHERE MFTran.TranID = x.TranID", dbParameters, trans);
                bool applied = dataLibrary.ExecuteNonQuery("UPDATE ARNCorrection SET AppliDate = now() WHERE ARNCorrID = @ARNCorrID::int", dbParameters, trans) > 0;
                trans.Commit();
                return applied;
            }
            catch
            {
                if (trans != null && trans.Connection != null)
                {
                    trans.Rollback();
                }
                throw;
            }
            finally
            {
                dbParameters = null;
                trans = null;
            }
        }

        #endregion

        #region Units, NAV And Cost

        /// <summary>
        /// The units of a folio's fund on transactionDate: the net units (inward less outward)
        /// of its transactions up to that date, plus CBUnits (units of the transaction under
        /// edit, given back) and BalanceUnit (units brought in from outside the transactions).
        /// </summary>
        public decimal GetBalanceUnits(int fundID, int folioID, decimal CBUnits, decimal BalanceUnit, DateTime transactionDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("FoliID", folioID));
                dbParameters.Add(new DBParameter("TranDate", transactionDate.Date));
                object units = dataLibrary.ExecuteScalar("SELECT sum(CASE WHEN IsInward = 1 THEN Units ELSE -Units END) FROM MFTran "
                    + "WHERE FundID = @FundID AND FoliID = @FoliID AND TranDate <= @TranDate", dbParameters);
                return (units == null ? 0 : Convert.ToDecimal(units)) + CBUnits + BalanceUnit;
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
        /// The net units of a member's folio and fund before a dividend date (transactions
        /// dated before diviDate).
        /// </summary>
        public decimal GetBalanceUnitsBeforeDividend(int membID, int foliID, int fundID, DateTime diviDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MembID", membID));
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("DiviDate", diviDate.Date));
                object units = dataLibrary.ExecuteScalar("SELECT sum(CASE WHEN t.IsInward = 1 THEN t.Units ELSE -t.Units END) FROM MFTran t "
                    + "JOIN FoliMast f ON f.FoliID = t.FoliID WHERE f.MembID = @MembID AND t.FoliID = @FoliID AND t.FundID = @FundID "
                    + "AND t.TranDate < @DiviDate", dbParameters);
                return units == null ? 0 : Convert.ToDecimal(units);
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
        /// The fund's NAV for a CWP on transactionDate: its latest NAV on or before that date,
        /// else the NAV given; as text with four decimals.
        /// </summary>
        public string GetCWPNAV(int fundID, DateTime transactionDate, double NAV)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("NAVDate", transactionDate.Date));
                object nav = dataLibrary.ExecuteScalar("SELECT NAV FROM NAVHist WHERE FundID = @FundID AND NAVDate <= @NAVDate "
                    + "ORDER BY NAVDate DESC LIMIT 1", dbParameters);
                return (nav == null ? Convert.ToDecimal(NAV) : Convert.ToDecimal(nav)).ToString("0.0000", System.Globalization.CultureInfo.InvariantCulture);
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
        /// The inward lots up to @UptoDate, each with BalanceUnits, the units FIFO leaves it: the
        /// redemptions of its folio and fund up to that date matched against their lots by
        /// TranDate, TranTypeID, TranID, as CalculateFIFO does.
        /// </summary>
        private const string LotBalance = "(SELECT l.*, GREATEST(0, LEAST(l.Units, sum(l.Units) OVER (PARTITION BY l.FoliID, l.FundID "
            + "ORDER BY l.TranDate, l.TranTypeID, l.TranID) - COALESCE((SELECT sum(r.Units) FROM MFTran r WHERE r.FoliID = l.FoliID "
            + "AND r.FundID = l.FundID AND r.IsInward = 0 AND r.TranDate <= @UptoDate), 0))) AS BalanceUnits "
            + "FROM MFTran l WHERE l.IsInward = 1 AND l.TranDate <= @UptoDate)";

        /// <summary>
        /// Average cost of a unit of a folio's fund up to a date, over the units FIFO leaves, as
        /// GetAVGCost: whole lots at their amount, a part lot at its NAV, bonus units (TranTypeID
        /// 5) at no cost; 0 when none are left.
        /// </summary>
        public double GetAverageCost(int folioID, int fundID, DateTime transactionsUpTo)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FoliID", folioID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("UptoDate", transactionsUpTo.Date));
                object avgCost = dataLibrary.ExecuteScalar("SELECT sum(CASE WHEN TranTypeID = 5 THEN 0 WHEN BalanceUnits = Units THEN Amount "
                    + "ELSE BalanceUnits * COALESCE(NAV, CASE WHEN Units <> 0 THEN round(Amount / Units, 4) END, 0) END) / NULLIF(sum(BalanceUnits), 0) "
                    + "FROM " + LotBalance + " l WHERE FoliID = @FoliID AND FundID = @FundID", dbParameters);
                return avgCost == null ? 0 : Convert.ToDouble(avgCost);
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
        /// Pairs switch-outs with their switch-ins (TranTypeID 4, outward and inward, same AMC,
        /// member and date) of a member (or of the group groupID when isGroupWise), up to Date and
        /// from StartDate (d/M/yyyy text; null = from the start); each switch-out is paired with every
        /// such switch-in. dtFolio (column FoliID) limits
        /// the switch-out folios when it has rows. FlagCategoryType 1 keeps switch-ins into funds
        /// of fundCateID, 2 leaves them out, others keep all. IsNotRedeemed without
        /// IncludeRedeemedUnits keeps switch-ins with units left (BalanceUnits, the units FIFO leaves
        /// the switch-in up to Date, see LotBalance). Tables[0] SwtOutTranID,
        /// SwtOutFoliID, SwtOutFundID, SwtOutFundName, SwtInTranID, SwtInFoliID, SwtInFundID,
        /// SwtInFundName, TranDate, SwtOutAmount, SwtOutUnits, SwtInAmount, SwtInUnits,
        /// BalanceUnits, MembID.
        /// </summary>
        public DataSet PairingSwtOutSwtIn(int Membid, DataTable dtFolio, DateTime Date, Boolean IsNotRedeemed, bool isGroupWise, int groupID,
            int FlagCategoryType, bool IncludeRedeemedUnits, int fundCateID, string StartDate)
        {
            DBParameters dbParameters = new DBParameters();
            List<int> folios = new List<int>();
            try
            {
                if (dtFolio != null)
                {
                    foreach (DataRow folio in dtFolio.Rows)
                    {
                        folios.Add(Convert.ToInt32(folio["FoliID"]));
                    }
                }
                dbParameters.Add(new DBParameter("MembID", Membid));
                dbParameters.Add(new DBParameter("GrouID", groupID));
                dbParameters.Add(new DBParameter("IsGroupWise", isGroupWise));
                dbParameters.Add(new DBParameter("UptoDate", Date.Date));
                dbParameters.Add(new DBParameter("StarDate", string.IsNullOrEmpty(StartDate) ? (object)DBNull.Value : Convert.ToDateTime(StartDate).Date));
                dbParameters.Add(new DBParameter("Folios", folios.ToArray()));
                dbParameters.Add(new DBParameter("FlagCateType", FlagCategoryType));
                dbParameters.Add(new DBParameter("FundCateID", fundCateID));
                dbParameters.Add(new DBParameter("OnlyUnredeemed", IsNotRedeemed && !IncludeRedeemedUnits));
                return dataLibrary.FillDataSet("SELECT o.TranID AS SwtOutTranID, o.FoliID AS SwtOutFoliID, o.FundID AS SwtOutFundID, "
                    + "fo.FundFullName AS SwtOutFundName, i.TranID AS SwtInTranID, i.FoliID AS SwtInFoliID, i.FundID AS SwtInFundID, "
                    + "fi.FundFullName AS SwtInFundName, o.TranDate, o.Amount AS SwtOutAmount, o.Units AS SwtOutUnits, "
                    + "i.Amount AS SwtInAmount, i.Units AS SwtInUnits, i.BalanceUnits, mo.MembID "
                    + "FROM MFTran o JOIN FoliMast mo ON mo.FoliID = o.FoliID JOIN MembMast mb ON mb.MembID = mo.MembID "
                    + "JOIN " + LotBalance + " i ON i.TranTypeID = 4 AND i.IsInward = 1 AND i.AMCID = o.AMCID AND i.TranDate = o.TranDate AND i.TranID <> o.TranID "
                    + "JOIN FoliMast mi ON mi.FoliID = i.FoliID AND mi.MembID = mo.MembID "
                    + "JOIN FundMast fo ON fo.FundID = o.FundID JOIN FundMast fi ON fi.FundID = i.FundID "
                    + "WHERE o.TranTypeID = 4 AND o.IsInward = 0 AND o.TranDate <= @UptoDate "
                    + "AND (@StarDate::date IS NULL OR o.TranDate >= @StarDate::date) "
                    + "AND (CASE WHEN @IsGroupWise THEN mb.GrouID = @GrouID ELSE mo.MembID = @MembID END) "
                    + "AND (cardinality(@Folios::int[]) = 0 OR o.FoliID = ANY (@Folios::int[])) "
                    + "AND (@FlagCateType NOT IN (1, 2) OR (@FlagCateType = 1) = (fi.FundCateID IS NOT DISTINCT FROM @FundCateID)) "
                    + "AND (NOT @OnlyUnredeemed OR i.BalanceUnits > 0) ORDER BY o.TranDate, o.TranID, i.TranID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
                folios = null;
            }
        }

        #endregion
    }
}
