using System;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// NAV look-ups, entry and exit loads, STT, stamp duty, minimum size, brokerage and
    /// receivable masters.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region NAV Look-ups

        /// <summary>
        /// The fund's first NAV after the transaction date (NAVDate, NAV); no row when none.
        /// </summary>
        public DataTable GetNextDayNAV(int fundID, DateTime transactionDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranDate", transactionDate));
                return dataLibrary.FillDataTable(
                    "SELECT FundID, NAVDate, NAV FROM NAVHist WHERE FundID = @FundID AND NAVDate > @TranDate::date"
                    + " ORDER BY NAVDate LIMIT 1", dbParameters);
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
        /// The latest inward transaction of the fund in the folio: TranDate, NAV (and TranID); no
        /// row when none.
        /// </summary>
        public DataTable GetLatestInwardTranDateAndNAV(int fundID, int folioID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("FoliID", folioID));
                return dataLibrary.FillDataTable(
                    "SELECT TranID, TranDate, NAV FROM MFTran WHERE FundID = @FundID AND FoliID = @FoliID AND IsInward = 1"
                    + " ORDER BY TranDate DESC, TranID DESC LIMIT 1", dbParameters);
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
        /// The fund's latest NAV (NAVDate, NAV); no row when none.
        /// </summary>
        public DataTable GetLatestNAVDateAndNAV(int fundID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                return dataLibrary.FillDataTable(
                    "SELECT FundID, NAVDate, NAV FROM NAVHist WHERE FundID = @FundID ORDER BY NAVDate DESC LIMIT 1", dbParameters);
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
        /// The user's NAV ticker funds (NAVTick) with their latest NAV: FundID, FundFullName,
        /// FundShorName, NAVDate, NAV, PrevNAV (the NAV before it) and NAVChan (NAV - PrevNAV).
        /// A null or DBNull user gives the ticker funds of every user. Funds without a NAV are left out.
        /// </summary>
        public DataTable GetNAVTickerData(object userID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", userID == null || userID == DBNull.Value ? (object)null : Convert.ToInt32(userID)));
                return dataLibrary.FillDataTable(
                    "SELECT f.FundID, f.FundFullName, f.FundShorName, n.NAVDate, n.NAV, p.NAV AS PrevNAV, n.NAV - p.NAV AS NAVChan"
                    + " FROM FundMast f"
                    + " JOIN LATERAL (SELECT NAVDate, NAV FROM NAVHist WHERE FundID = f.FundID ORDER BY NAVDate DESC LIMIT 1) n ON true"
                    + " LEFT JOIN LATERAL (SELECT NAV FROM NAVHist WHERE FundID = f.FundID AND NAVDate < n.NAVDate"
                    + " ORDER BY NAVDate DESC LIMIT 1) p ON true"
                    + " WHERE f.FundID IN (SELECT FundID FROM NAVTick WHERE @UserID::int IS NULL OR UserID = @UserID::int)"
                    + " ORDER BY f.FundFullName", dbParameters);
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

        #region Entry and Exit Load

        /// <summary>
        /// The fund's entry-load slabs for the transaction type, newest EffeFrom first: EntrLoadID,
        /// FundID, TranTypeID, EffeFrom, AmouFrom, AmouTo, LoadPerc.
        /// </summary>
        public DataTable GetEntryLoad(int fundID, int tranType)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranTypeID", tranType));
                return dataLibrary.FillDataTable(
                    "SELECT EntrLoadID, FundID, TranTypeID, EffeFrom, AmouFrom, AmouTo, LoadPerc FROM EntrLoad"
                    + " WHERE FundID = @FundID AND TranTypeID = @TranTypeID ORDER BY EffeFrom DESC, AmouFrom", dbParameters);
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
        /// The entry-load percentage for the amount, from the slabs in force on the transaction
        /// date (the latest EffeFrom not after it); null when no slab applies.
        /// </summary>
        public object GetEntryLoad(int fundID, int tranType, decimal amount, DateTime transactionDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranTypeID", tranType));
                dbParameters.Add(new DBParameter("Amount", amount));
                dbParameters.Add(new DBParameter("TranDate", transactionDate));
                return dataLibrary.ExecuteScalar(
                    "SELECT LoadPerc FROM EntrLoad WHERE FundID = @FundID AND TranTypeID = @TranTypeID"
                    + " AND EffeFrom = (SELECT MAX(EffeFrom) FROM EntrLoad WHERE FundID = @FundID AND TranTypeID = @TranTypeID"
                    + " AND EffeFrom <= @TranDate::date)"
                    + " AND @Amount >= AmouFrom AND (AmouTo IS NULL OR @Amount <= AmouTo) ORDER BY AmouFrom DESC LIMIT 1", dbParameters);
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
        /// The fund's exit-load periods (days), newest EffeFrom first: ExitLoadID, FundID, EffeFrom,
        /// PeriFrom, PeriTo, LoadPerc.
        /// </summary>
        public DataTable GetExitLoad(int fundID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                return dataLibrary.FillDataTable(
                    "SELECT ExitLoadID, FundID, EffeFrom, PeriFrom, PeriTo, LoadPerc FROM ExitLoad WHERE FundID = @FundID"
                    + " ORDER BY EffeFrom DESC, PeriFrom", dbParameters);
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
        /// The fund's default exit load (FundMast.DefaExitLoad); null when none.
        /// </summary>
        public object GetDefaultExitLoad(int fundID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                return dataLibrary.ExecuteScalar("SELECT DefaExitLoad FROM FundMast WHERE FundID = @FundID", dbParameters);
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

        #region STT, Stamp Duty and Minimum Size

        /// <summary>
        /// The STT rate of the tax in force on the transaction date; stt when none is recorded.
        /// </summary>
        public decimal GetSTT(int taxID, DateTime transactionDate, decimal stt)
        {
            DBParameters dbParameters = new DBParameters();
            object rate = null;
            try
            {
                dbParameters.Add(new DBParameter("TaxID", taxID));
                dbParameters.Add(new DBParameter("TranDate", transactionDate));
                rate = dataLibrary.ExecuteScalar(
                    "SELECT STTRate FROM STTRate WHERE TaxID = @TaxID AND EffeFrom <= @TranDate::date ORDER BY EffeFrom DESC LIMIT 1", dbParameters);
                return rate == null ? stt : Convert.ToDecimal(rate);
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
        /// The stamp-duty rate in force on the transaction date; 0 when none is recorded.
        /// </summary>
        public decimal GetStampDutyRate(DateTime transactionDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("TranDate", transactionDate));
                return Convert.ToDecimal(dataLibrary.ExecuteScalar(
                    "SELECT StamDutyRate FROM StamDutyRate WHERE EffeFrom <= @TranDate::date ORDER BY EffeFrom DESC LIMIT 1", dbParameters));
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
        /// The fund's minimum amount for the transaction type in force on the transaction date;
        /// minimumSize when none is recorded.
        /// </summary>
        public decimal GetMinimumSize(int fundID, DateTime transactionDate, int transactionType, decimal minimumSize)
        {
            DBParameters dbParameters = new DBParameters();
            object size = null;
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranTypeID", transactionType));
                dbParameters.Add(new DBParameter("TranDate", transactionDate));
                size = dataLibrary.ExecuteScalar(
                    "SELECT MiniAmou FROM MiniSize WHERE FundID = @FundID AND TranTypeID = @TranTypeID AND EffeFrom <= @TranDate::date"
                    + " ORDER BY EffeFrom DESC LIMIT 1", dbParameters);
                return size == null ? minimumSize : Convert.ToDecimal(size);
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

        #region Brokerage and Receivable Masters

        /// <summary>
        /// The brokerage received on the transaction, as the items BrokRate (percent) and
        /// BrokBillAmou (amount x rate / 100, to 2 places): from the slab of the fund, type and
        /// brokerage source in force on the date (both 0 when none).
        /// </summary>
        public DBParameters GetBrokerageRate(DateTime transactionDate, int fundID, int tranTypeID, decimal transactionAmount,
                                             int brokageFrom, int brokageFromID)
        {
            DBParameters dbParameters = new DBParameters();
            DBParameters brokerage = new DBParameters();
            decimal rate = 0;
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranTypeID", tranTypeID));
                dbParameters.Add(new DBParameter("BrokFrom", brokageFrom));
                dbParameters.Add(new DBParameter("BrokFromID", brokageFromID));
                dbParameters.Add(new DBParameter("Amount", transactionAmount));
                dbParameters.Add(new DBParameter("TranDate", transactionDate));
                rate = Convert.ToDecimal(dataLibrary.ExecuteScalar(
                    "SELECT BrokRate FROM BrokRateMast WHERE FundID = @FundID AND TranTypeID = @TranTypeID"
                    + " AND BrokFrom = @BrokFrom AND BrokFromID = @BrokFromID AND EffeFrom <= @TranDate::date"
                    + " AND @Amount >= AmouFrom AND (AmouTo IS NULL OR @Amount <= AmouTo)"
                    + " ORDER BY EffeFrom DESC, AmouFrom DESC LIMIT 1", dbParameters));
                brokerage.Add(new DBParameter("BrokRate", rate));
                brokerage.Add(new DBParameter("BrokBillAmou", Math.Round(transactionAmount * rate / 100, 2)));
                return brokerage;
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
        /// The brokerage offered on the transaction, as the items BrokRateOffe (percent) and
        /// BrokOffeAmou (to 2 places): from the offer of the fund, type and brokerage source in
        /// force on the date, the folio's own offer before one for every folio (both 0 when none).
        /// When the amount is 0 the units at the NAV on or before the date give the amount.
        /// </summary>
        public DBParameters GetBrokerageOffered(DateTime transactionDate, int fundID, int tranTypeID, decimal transactionAmount,
                                                decimal transactionUnit, int brokageFrom, int brokageFromID, int folioID)
        {
            DBParameters dbParameters = new DBParameters();
            DBParameters brokerage = new DBParameters();
            decimal rate = 0;
            decimal amount = transactionAmount;
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranTypeID", tranTypeID));
                dbParameters.Add(new DBParameter("BrokFrom", brokageFrom));
                dbParameters.Add(new DBParameter("BrokFromID", brokageFromID));
                dbParameters.Add(new DBParameter("FoliID", folioID));
                dbParameters.Add(new DBParameter("TranDate", transactionDate));
                if (amount == 0 && transactionUnit != 0)
                {
                    amount = transactionUnit * Convert.ToDecimal(dataLibrary.ExecuteScalar(
                        "SELECT NAV FROM NAVHist WHERE FundID = @FundID AND NAVDate <= @TranDate::date ORDER BY NAVDate DESC LIMIT 1", dbParameters));
                }
                dbParameters.Add(new DBParameter("Amount", amount));
                rate = Convert.ToDecimal(dataLibrary.ExecuteScalar(
                    "SELECT BrokRateOffe FROM BrokOffeMast WHERE FundID = @FundID AND TranTypeID = @TranTypeID"
                    + " AND BrokFrom = @BrokFrom AND BrokFromID = @BrokFromID AND (FoliID IS NULL OR FoliID = @FoliID)"
                    + " AND EffeFrom <= @TranDate::date AND @Amount >= AmouFrom AND (AmouTo IS NULL OR @Amount <= AmouTo)"
                    + " ORDER BY FoliID NULLS LAST, EffeFrom DESC, AmouFrom DESC LIMIT 1", dbParameters));
                brokerage.Add(new DBParameter("BrokRateOffe", rate));
                brokerage.Add(new DBParameter("BrokOffeAmou", Math.Round(amount * rate / 100, 2)));
                return brokerage;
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
        /// The fund's upfront receivable slabs in force on effectiveFrom (those of the latest
        /// EffeFrom not after it): UpfrReceID, FundID, EffeFrom, AmouFrom, AmouTo, UpfrRate.
        /// </summary>
        public DataTable GetUpfrontReceivableMasterDetail(int fundID, DateTime effectiveFrom)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("EffeFrom", effectiveFrom));
                return dataLibrary.FillDataTable(
                    "SELECT UpfrReceID, FundID, EffeFrom, AmouFrom, AmouTo, UpfrRate FROM UpfrReceMast WHERE FundID = @FundID"
                    + " AND EffeFrom = (SELECT MAX(EffeFrom) FROM UpfrReceMast WHERE FundID = @FundID AND EffeFrom <= @EffeFrom::date)"
                    + " ORDER BY AmouFrom", dbParameters);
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
        /// The fund's trail receivable periods (months) in force on effectiveFrom (those of the
        /// latest EffeFrom not after it): TrailReceID, FundID, EffeFrom, PeriFrom, PeriTo, TrailRate.
        /// </summary>
        public DataTable GetTrailReceivableMasterDetail(int fundID, DateTime effectiveFrom)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("EffeFrom", effectiveFrom));
                return dataLibrary.FillDataTable(
                    "SELECT TrailReceID, FundID, EffeFrom, PeriFrom, PeriTo, TrailRate FROM TrailReceMast WHERE FundID = @FundID"
                    + " AND EffeFrom = (SELECT MAX(EffeFrom) FROM TrailReceMast WHERE FundID = @FundID AND EffeFrom <= @EffeFrom::date)"
                    + " ORDER BY PeriFrom", dbParameters);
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
