using System;
using System.Data;
using Bralerio.Shared;
using Bralerio.Shared.VMGold.MF;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Duplicate checks, folio and transaction-entry checks.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Duplicate Checks

        /// <summary>
        /// True when the folio already has a transaction of the fund with the same date, type and
        /// amount.
        /// </summary>
        public bool CheckDuplicateRec(int fundID, int foliID, DateTime tranDate, double amount, int tranTypeID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("TranDate", tranDate));
                dbParameters.Add(new DBParameter("Amount", Math.Round((decimal)amount, 2)));
                dbParameters.Add(new DBParameter("TranTypeID", tranTypeID));
                return Convert.ToBoolean(dataLibrary.ExecuteScalar(
                    "SELECT EXISTS (SELECT 1 FROM MFTran WHERE FundID = @FundID AND FoliID = @FoliID AND TranDate = @TranDate::date"
                    + " AND TranTypeID = @TranTypeID AND Amount = @Amount)", dbParameters));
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
        /// True when another STP (not stpID) of the folio has the same AMC, funds, start date and
        /// amount. validateID is the withdrawal basis: 2 compares the units (WithUnit), any other
        /// value the amount (WithAmou).
        /// </summary>
        public bool CheckDuplicateSTP(int amcID, int foliID, int fundIDFrom, int fundIDTo, DateTime startDate, double amount,
                                      int stpID, int validateID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("AMCID", amcID));
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("FundIDFrom", fundIDFrom));
                dbParameters.Add(new DBParameter("FundIDTo", fundIDTo));
                dbParameters.Add(new DBParameter("StarDate", startDate));
                dbParameters.Add(new DBParameter("Amount", (decimal)amount));
                dbParameters.Add(new DBParameter("STPID", stpID));
                return Convert.ToBoolean(dataLibrary.ExecuteScalar(
                    "SELECT EXISTS (SELECT 1 FROM STPMast WHERE AMCID = @AMCID AND FoliID = @FoliID AND FundIDFrom = @FundIDFrom"
                    + " AND FundIDTo = @FundIDTo AND StarDate = @StarDate::date AND STPID <> @STPID"
                    + (validateID == 2 ? " AND WithUnit = @Amount)" : " AND WithAmou = @Amount)"), dbParameters));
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
        /// The number of NAVs of the fund on that date (0 or 1).
        /// </summary>
        public int CheckDuplicateNAVEntry(int fundID, DateTime navDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("NAVDate", navDate));
                return Convert.ToInt32(dataLibrary.ExecuteScalar(
                    "SELECT COUNT(*) FROM NAVHist WHERE FundID = @FundID AND NAVDate = @NAVDate::date", dbParameters));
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
        /// "" when no other SWP (not SwpID) of the folio has the same AMC, fund, start date and
        /// withdrawal amount; otherwise a message naming that SWP.
        /// </summary>
        public string CheckSWPDuplication(int AMCID, int FoliID, int FundID, DateTime StarDate, decimal WithAmou, int SwpID)
        {
            DBParameters dbParameters = new DBParameters();
            object duplicateID = null;
            try
            {
                dbParameters.Add(new DBParameter("AMCID", AMCID));
                dbParameters.Add(new DBParameter("FoliID", FoliID));
                dbParameters.Add(new DBParameter("FundID", FundID));
                dbParameters.Add(new DBParameter("StarDate", StarDate));
                dbParameters.Add(new DBParameter("WithAmou", WithAmou));
                dbParameters.Add(new DBParameter("SWPID", SwpID));
                duplicateID = dataLibrary.ExecuteScalar(
                    "SELECT MIN(SWPID) FROM SWPMast WHERE AMCID = @AMCID AND FoliID = @FoliID AND FundID = @FundID"
                    + " AND StarDate = @StarDate::date AND WithAmou = @WithAmou AND SWPID <> @SWPID", dbParameters);
                return duplicateID == null ? ""
                    : "SWP " + duplicateID + " already exists for this folio, fund, start date and amount.";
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
        /// "" when no other SIP (not SipID) of the folio has the same AMC, fund, start date, amount
        /// and SIP day; otherwise a message naming that SIP.
        /// </summary>
        public string CheckSIPDuplication(int AMCID, int FoliID, int FundID, DateTime StarDate, decimal Amount, int Sipday, int SipID)
        {
            DBParameters dbParameters = new DBParameters();
            object duplicateID = null;
            try
            {
                dbParameters.Add(new DBParameter("AMCID", AMCID));
                dbParameters.Add(new DBParameter("FoliID", FoliID));
                dbParameters.Add(new DBParameter("FundID", FundID));
                dbParameters.Add(new DBParameter("StarDate", StarDate));
                dbParameters.Add(new DBParameter("Amount", Amount));
                dbParameters.Add(new DBParameter("SIPDay", Sipday));
                dbParameters.Add(new DBParameter("SIPID", SipID));
                duplicateID = dataLibrary.ExecuteScalar(
                    "SELECT MIN(SIPID) FROM SIPMast WHERE AMCID = @AMCID AND FoliID = @FoliID AND FundID = @FundID"
                    + " AND StarDate = @StarDate::date AND Amount = @Amount AND SIPDay = @SIPDay AND SIPID <> @SIPID", dbParameters);
                return duplicateID == null ? ""
                    : "SIP " + duplicateID + " already exists for this folio, fund, start date, amount and SIP day.";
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
        /// Whether the transaction row is already entered: another transaction (TranID differs)
        /// of the row's FoliID and FundID with the same TranDate and TranTypeID and, for an inward
        /// master, the same Amount, for an outward one the same Units. Returns the items
        /// isDuplicate (bool) and TranID (the existing transaction, null when none). With
        /// isThrowException a duplicate throws instead.
        /// </summary>
        public DBParameters CheckTransactionUniqueValidation(DataRow masterRow, MFTransaction mfTransactionMaster, bool isThrowException)
        {
            DBParameters dbParameters = new DBParameters();
            DBParameters result = new DBParameters();
            object duplicateID = null;
            try
            {
                dbParameters.Add(new DBParameter("FoliID", masterRow["FoliID"]));
                dbParameters.Add(new DBParameter("FundID", masterRow["FundID"]));
                dbParameters.Add(new DBParameter("TranDate", masterRow["TranDate"]));
                dbParameters.Add(new DBParameter("TranTypeID", masterRow["TranTypeID"]));
                dbParameters.Add(new DBParameter("TranID",
                    masterRow.Table.Columns.Contains("TranID") && !masterRow.IsNull("TranID") ? masterRow["TranID"] : 0));
                if (mfTransactionMaster == MFTransaction.Outward)
                {
                    dbParameters.Add(new DBParameter("Units", masterRow["Units"]));
                }
                else
                {
                    dbParameters.Add(new DBParameter("Amount", masterRow["Amount"]));
                }
                duplicateID = dataLibrary.ExecuteScalar(
                    "SELECT MIN(TranID) FROM MFTran WHERE FoliID = @FoliID AND FundID = @FundID AND TranDate = @TranDate::date"
                    + " AND TranTypeID = @TranTypeID AND TranID <> @TranID"
                    + (mfTransactionMaster == MFTransaction.Outward ? " AND Units = @Units" : " AND Amount = @Amount"), dbParameters);
                if (duplicateID != null && isThrowException)
                {
                    throw new Bralerio.AppServices.Exception.Exception("The transaction is already entered (transaction " + duplicateID + ").", null);
                }
                result.Add(new DBParameter("isDuplicate", duplicateID != null));
                result.Add(new DBParameter("TranID", duplicateID));
                return result;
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

        #region Folio and Entry Checks

        /// <summary>
        /// The next temporary folio number: one more than the highest n of the folio numbers
        /// "TMP" + n (1 when there is none).
        /// </summary>
        public object GetAutoFolioNumber()
        {
            try
            {
                return dataLibrary.ExecuteScalar(
                    "SELECT (COALESCE(MAX(substr(FoliNumb, 4)::int), 0) + 1)::int FROM FoliMast WHERE FoliNumb ~ '^TMP[0-9]{1,9}$'");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The number of transactions of the folio.
        /// </summary>
        public int GetTransactionsOfFolio(int folioID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FoliID", folioID));
                return Convert.ToInt32(dataLibrary.ExecuteScalar("SELECT COUNT(*) FROM MFTran WHERE FoliID = @FoliID", dbParameters));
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
        /// True when the folio is shared (FoliShar) for the fund on the transaction date; saleChanID
        /// is then the sale channel it is shared with, otherwise 0. Runs on trans when given.
        /// </summary>
        public bool IsFolioShared(IDbTransaction trans, int foliID, int fundID, DateTime tranDate, out int saleChanID)
        {
            DBParameters dbParameters = new DBParameters();
            object shareChannel = null;
            try
            {
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranDate", tranDate));
                shareChannel = dataLibrary.ExecuteScalar(
                    "SELECT SaleChanID FROM FoliShar WHERE FoliID = @FoliID AND (FundID IS NULL OR FundID = @FundID)"
                    + " AND EffeFrom <= @TranDate::date AND (EffeTo IS NULL OR EffeTo >= @TranDate::date)"
                    + " ORDER BY FundID NULLS LAST, EffeFrom DESC LIMIT 1", dbParameters, trans);
                saleChanID = Convert.ToInt32(shareChannel);
                return shareChannel != null;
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
        /// True when the folio already has a transaction of the fund dated after tranDate. Runs on
        /// trans when given.
        /// </summary>
        public bool IsBackDatedTransaction(IDbTransaction trans, int foliID, int fundID, DateTime tranDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranDate", tranDate));
                return Convert.ToBoolean(dataLibrary.ExecuteScalar(
                    "SELECT EXISTS (SELECT 1 FROM MFTran WHERE FoliID = @FoliID AND FundID = @FundID AND TranDate > @TranDate::date)",
                    dbParameters, trans));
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
        /// True when the transaction is already recorded on another folio and shared with this one
        /// (TranSharFoliID = foliID): same fund, date, type, amount, units and, when regiTranNumb
        /// is not empty, RegiTranNumb. tranShareFoliID is then the folio it is recorded on,
        /// otherwise 0. Runs on trans when given.
        /// </summary>
        public bool IsFolioShareTransactionExist(IDbTransaction trans, int foliID, int fundID, DateTime tranDate, decimal amount,
                                                 decimal units, int tranType, string regiTranNumb, out int tranShareFoliID)
        {
            DBParameters dbParameters = new DBParameters();
            object shareFolio = null;
            try
            {
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranDate", tranDate));
                dbParameters.Add(new DBParameter("Amount", amount));
                dbParameters.Add(new DBParameter("Units", units));
                dbParameters.Add(new DBParameter("TranTypeID", tranType));
                dbParameters.Add(new DBParameter("RegiTranNumb", string.IsNullOrEmpty(regiTranNumb) ? null : regiTranNumb));
                shareFolio = dataLibrary.ExecuteScalar(
                    "SELECT FoliID FROM MFTran WHERE TranSharFoliID = @FoliID AND FoliID <> @FoliID AND FundID = @FundID"
                    + " AND TranDate = @TranDate::date AND TranTypeID = @TranTypeID AND Amount = @Amount AND Units = @Units"
                    + " AND (@RegiTranNumb::varchar IS NULL OR RegiTranNumb = @RegiTranNumb::varchar) ORDER BY TranID LIMIT 1",
                    dbParameters, trans);
                tranShareFoliID = Convert.ToInt32(shareFolio);
                return shareFolio != null;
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
        /// The fund's transactions of the AMC up to tranDate counted by dividend option:
        /// DiviOpti, TranCount (transactions without an option are left out).
        /// </summary>
        public DataTable GetDividendTypeCount(int amcID, int fundID, DateTime tranDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("AMCID", amcID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranDate", tranDate));
                return dataLibrary.FillDataTable(
                    "SELECT DiviOpti, COUNT(*) AS TranCount FROM MFTran WHERE AMCID = @AMCID AND FundID = @FundID"
                    + " AND TranDate <= @TranDate::date AND DiviOpti IS NOT NULL GROUP BY DiviOpti ORDER BY DiviOpti", dbParameters);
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
