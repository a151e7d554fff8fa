using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// NAVs, settings, FIFO lots, fund returns, average cost and the rows of back-dated
    /// SIP/STP transactions.
    /// </summary>
    public partial class CommonLibDAL : ICommonLibDAL
    {
        #region Constants

        /// <summary>
        /// Transaction types (TranTypeID) the generated rows carry: SIP purchase, STP transfer in,
        /// STP transfer out and SWP redemption.
        /// </summary>
        private const int TRANTYPE_SIP = 2;
        private const int TRANTYPE_STPIN = 6;
        private const int TRANTYPE_STPOUT = 7;
        private const int TRANTYPE_SWP = 8;

        /// <summary>
        /// Entry modes of generated rows: back-dated generation and SIP posting.
        /// </summary>
        private const short ENTRMODE_BACKDATED = 2;
        private const short ENTRMODE_SIPPOSTING = 3;

        /// <summary>
        /// Columns of an inward lot (MFTran t, DistMast d), as FIFO reads them.
        /// </summary>
        private const string LOT_COLUMNS =
            "t.TranID, t.AMCID, t.TranTypeID, t.TranDate, t.Units, 0::numeric AS AdjUnits, t.TranAdjUnits, t.DistID, d.DistName, " +
            "COALESCE(t.ARN, d.ARN) AS ARN, t.SaleChanID, t.BranID, t.BrokFrom, t.BrokFromID, t.FoliID, t.FundID, t.Amount, t.NAV, " +
            "t.NettNAV, t.TranLoadPerc, t.TranLoadAmou, t.STT, t.PaymMode, t.EntrMode, t.LockInUnit, t.LockInPeri, t.WithAvaiDate, " +
            "t.Remarks, t.DiviOpti, t.ApplNumb, t.DiviRemiBy, t.PaymBankName, t.PaymBankBran, t.MICRNumb, t.PaymBankAccoNumb, " +
            "t.CheqNumb, t.CheqDate, t.BrokRate, t.BrokRateOffe, t.BrokBillAmou, t.SweeFundID";

        #endregion

        #region Application database

        /// <summary>
        /// The per-advisor schema the XIRR queries and GetLastNAVDate read; empty = default schema.
        /// </summary>
        private string appDBName = "";

        /// <summary>
        /// Sets the per-advisor schema (a plain identifier) for the XIRR queries and
        /// GetLastNAVDate; empty keeps the default schema.
        /// </summary>
        public void SetAppDBName(string appDBName)
        {
            try
            {
                appDBName = (appDBName ?? "").Trim();
                if (appDBName != "" && !Regex.IsMatch(appDBName, "^[A-Za-z_][A-Za-z0-9_]*$"))
                {
                    throw new ArgumentException("Invalid application database name: " + appDBName, "appDBName");
                }
                this.appDBName = appDBName;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The table name qualified by the application schema, when one is set.
        /// </summary>
        private string AppTable(string tableName)
        {
            return appDBName == "" ? tableName : "\"" + appDBName + "\"." + tableName;
        }

        #endregion

        #region NAV

        /// <summary>
        /// The funds of the user's NAV ticker (NAVTick) with their latest NAV: FundFullName, NAV.
        /// </summary>
        public DataTable GetNAVTicker(object userID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", Convert.ToInt32(userID)));
                return dataLibrary.FillDataTable(
                    "SELECT f.FundID, f.FundFullName, n.NAV, n.NAVDate FROM NAVTick k " +
                    "JOIN FundMast f ON f.FundID = k.FundID " +
                    "JOIN LATERAL (SELECT h.NAV, h.NAVDate FROM NAVHist h WHERE h.FundID = k.FundID ORDER BY h.NAVDate DESC LIMIT 1) n ON true " +
                    "WHERE k.UserID = @UserID ORDER BY f.FundFullName", dbParameters);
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
        /// The fund's NAV on the latest NAV date up to transactionDate; NAV when there is none.
        /// </summary>
        public double GetNAV(int fundID, DateTime transactionDate, double NAV)
        {
            DBParameters dbParameters = new DBParameters();
            object value = null;
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("NAVDate", transactionDate.Date));
                value = dataLibrary.ExecuteScalar(
                    "SELECT NAV FROM NAVHist WHERE FundID = @FundID AND NAVDate <= @NAVDate ORDER BY NAVDate DESC LIMIT 1", dbParameters);
                return value == null ? NAV : Convert.ToDouble(value);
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
        /// The fund's NAV of exactly that day, or null when there is none; on the caller's
        /// transaction when one is given.
        /// </summary>
        public object GetNAVOfSpecificDay(IDbTransaction trans, int fundID, DateTime navDate)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("NAVDate", navDate.Date));
                return dataLibrary.ExecuteScalar(
                    "SELECT NAV FROM NAVHist WHERE FundID = @FundID AND NAVDate = @NAVDate", dbParameters, trans);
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
        /// The last NAV date in the application schema's NAV history; today when there is none.
        /// </summary>
        public DateTime GetLastNAVDate()
        {
            object value = null;
            try
            {
                value = dataLibrary.ExecuteScalar("SELECT MAX(NAVDate) FROM " + AppTable("NAVHist"));
                return value == null ? DateTime.Today : Convert.ToDateTime(value);
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Settings

        /// <summary>
        /// The user's settings in the application: SettMastID, SettValue.
        /// </summary>
        public DataTable GetUserSettings(int userID, int applID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", userID));
                dbParameters.Add(new DBParameter("ApplID", applID));
                return dataLibrary.FillDataTable(
                    "SELECT SettMastID, SettValue FROM UserSett WHERE UserID = @UserID AND ApplID = @ApplID ORDER BY SettMastID", dbParameters);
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

        #region FIFO and units

        /// <summary>
        /// Tables[0]: the inward lots of the folio and fund up to tranDate (AdjUnits 0, as FIFO
        /// matches every redemption itself), by TranDate, TranTypeID, TranID. Tables[1]: the
        /// redemptions up to tranDate (TranID, TranDate, Units), oldest first.
        /// </summary>
        public DataSet GetInwardOutwardData(int foliId, int fundId, DateTime tranDate)
        {
            DBParameters dbParameters = new DBParameters();
            DataSet inOutDataSet = null;
            try
            {
                dbParameters.Add(new DBParameter("FoliID", foliId));
                dbParameters.Add(new DBParameter("FundID", fundId));
                dbParameters.Add(new DBParameter("TranDate", tranDate.Date));
                inOutDataSet = dataLibrary.FillDataSet(
                    "SELECT " + LOT_COLUMNS + " FROM MFTran t LEFT JOIN DistMast d ON d.DistID = t.DistID " +
                    "WHERE t.FoliID = @FoliID AND t.FundID = @FundID AND t.IsInward = 1 AND t.TranDate <= @TranDate " +
                    "ORDER BY t.TranDate, t.TranTypeID, t.TranID; " +
                    "SELECT TranID, TranDate, Units FROM MFTran " +
                    "WHERE FoliID = @FoliID AND FundID = @FundID AND IsInward = 0 AND TranDate <= @TranDate ORDER BY TranDate, TranID",
                    dbParameters);
                return inOutDataSet;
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
        /// The instalments of the folio and fund's SIP plans due up to tranDate (within the plan's
        /// end and cease dates) that have no posted transaction from their due date to the next,
        /// as inward lots with the columns of GetInwardOutwardData's Tables[0]: TranID 0,
        /// TranTypeID 2, units at the NAV of the due date after the entry load. Due dates are the
        /// plan's (SIPDueDates) moved past the fund's holidays. amount is the instalment amount
        /// when above 0, else the plan's Amount. Instalments with no NAV yet are left out.
        /// </summary>
        public DataTable GetSIPRecordDatedTransaction(int foliId, int fundId, DateTime tranDate, decimal amount)
        {
            DBParameters dbParameters = new DBParameters();
            DataTable holiday = null;
            List<int> sipIDs = new List<int>();
            List<DateTime> dueDates = new List<DateTime>();
            try
            {
                dbParameters.Add(new DBParameter("FoliID", foliId));
                dbParameters.Add(new DBParameter("FundID", fundId));
                dbParameters.Add(new DBParameter("TranDate", tranDate.Date));
                holiday = GetHoliday();
                foreach (DataRow plan in dataLibrary.FillDataTable("SELECT SIPID, Frequency, StarDate, SIPDay, SIPDay2, SIPDay3, SIPDay4, SIPDay5 " +
                    "FROM SIPMast WHERE FoliID = @FoliID AND FundID = @FundID AND StarDate <= @TranDate", dbParameters).Rows)
                {
                    foreach (DateTime dueDate in SIPDueDates(plan, tranDate.Date))
                    {
                        sipIDs.Add(Convert.ToInt32(plan["SIPID"]));
                        dueDates.Add(CheckDate(dueDate, fundId, holiday));
                    }
                }
                dbParameters.Add(new DBParameter("Amount", amount));
                dbParameters.Add(new DBParameter("TranTypeID", TRANTYPE_SIP));
                dbParameters.Add(new DBParameter("SIPID", sipIDs.ToArray()));
                dbParameters.Add(new DBParameter("DueDate", dueDates.ToArray()));
                return dataLibrary.FillDataTable(
                    "WITH plan AS (SELECT s.*, CASE WHEN @Amount > 0 THEN @Amount ELSE s.Amount END AS InstAmou, " +
                    "  LEAST(@TranDate::date, COALESCE(s.EndDate, @TranDate::date), COALESCE(s.CeasDate, @TranDate::date)) AS UptoDate " +
                    "  FROM SIPMast s WHERE s.FoliID = @FoliID AND s.FundID = @FundID AND s.StarDate <= @TranDate), " +
                    "due AS (SELECT p.*, g.DueDate, lead(g.DueDate) OVER (PARTITION BY p.SIPID ORDER BY g.DueDate) AS NextDate " +
                    "  FROM plan p JOIN unnest(@SIPID::int[], @DueDate::date[]) g(DueSIPID, DueDate) ON g.DueSIPID = p.SIPID), " +
                    "lot AS (SELECT g.*, n.NAV AS DueNAV, round(n.NAV * (1 + COALESCE(g.EntrLoad, 0) / 100), 4) AS DueNettNAV " +
                    "  FROM due g JOIN LATERAL (SELECT h.NAV FROM NAVHist h WHERE h.FundID = g.FundID AND h.NAVDate <= g.DueDate " +
                    "  ORDER BY h.NAVDate DESC LIMIT 1) n ON n.NAV > 0 " +
                    "  WHERE g.DueDate <= g.UptoDate AND NOT EXISTS (SELECT 1 FROM MFTran m WHERE m.SIPID = g.SIPID " +
                    "  AND m.TranDate >= g.DueDate AND m.TranDate < g.NextDate)) " +
                    "SELECT 0 AS TranID, l.AMCID, @TranTypeID AS TranTypeID, l.DueDate AS TranDate, round(l.InstAmou / l.DueNettNAV, 4) AS Units, " +
                    "0::numeric AS AdjUnits, NULL::numeric AS TranAdjUnits, l.DistID, d.DistName, d.ARN, l.SaleChanID, l.BranID, " +
                    "l.BrokFrom, l.BrokFromID, l.FoliID, l.FundID, l.InstAmou AS Amount, l.DueNAV AS NAV, l.DueNettNAV AS NettNAV, " +
                    "l.EntrLoad AS TranLoadPerc, NULL::numeric AS TranLoadAmou, NULL::numeric AS STT, l.PaymMode, NULL::smallint AS EntrMode, " +
                    "NULL::varchar AS LockInUnit, NULL::int AS LockInPeri, NULL::date AS WithAvaiDate, NULL::varchar AS Remarks, l.DiviOpti, " +
                    "NULL::varchar AS ApplNumb, l.DiviRemiBy, l.BankName AS PaymBankName, l.BankBran AS PaymBankBran, l.MICRNumb, " +
                    "l.BankAccoNumb AS PaymBankAccoNumb, NULL::varchar AS CheqNumb, NULL::date AS CheqDate, NULL::numeric AS BrokRate, " +
                    "l.BrokRateOffe, NULL::numeric AS BrokBillAmou, l.SweeFundID " +
                    "FROM lot l LEFT JOIN DistMast d ON d.DistID = l.DistID ORDER BY l.DueDate, l.SIPID", dbParameters);
            }
            catch
            {
                throw;
            }
            finally
            {
                dbParameters = null;
                holiday = null;
            }
        }

        /// <summary>
        /// The SIP plan's due dates before any holiday move, as GetSIPTranscations steps them, up to
        /// the first after uptoDate: D, W and F every 1, 7 and 14 days from StarDate; the others
        /// every 1 (M, S), 3 (Q), 6 (H) or 12 (Y) months on SIPDay (SIPDay to SIPDay5 for S; the
        /// start's day when none), capped at the month's end. A SIP day other than the start's
        /// day is first due in the month one period after StarDate's (S: StarDate's own), or a
        /// period later when the shifted start's day is past it, as GetSIPStartDate puts it.
        /// </summary>
        private static List<DateTime> SIPDueDates(DataRow plan, DateTime uptoDate)
        {
            List<DateTime> dueDates = new List<DateTime>();
            DateTime starDate = Convert.ToDateTime(plan["StarDate"]).Date, first = starDate, period;
            string frequency = Convert.ToString(plan["Frequency"]);
            int stepDays = frequency == "D" ? 1 : frequency == "W" ? 7 : frequency == "F" ? 14 : 0;
            int stepMonths = frequency == "Q" ? 3 : frequency == "H" ? 6 : frequency == "Y" ? 12 : 1;
            int[] days = new string[] { "SIPDay", "SIPDay2", "SIPDay3", "SIPDay4", "SIPDay5" }.Take(frequency == "S" ? 5 : 1)
                .Select(column => Convert.ToInt32(DBLibrary.IsNull(plan[column], typeof(int))))
                .Where(day => day > 0).DefaultIfEmpty(starDate.Day).ToArray();
            if (stepDays == 0 && days[0] != starDate.Day)
            {
                first = starDate.AddMonths(frequency == "S" ? 0 : stepMonths);
                first = first.Day > days[0] ? first.AddMonths(stepMonths) : first;
                first = new DateTime(first.Year, first.Month, Math.Min(days[0], DateTime.DaysInMonth(first.Year, first.Month)));
            }
            for (int k = 0; dueDates.Count == 0 || dueDates[dueDates.Count - 1] <= uptoDate; k++)
            {
                if (stepDays > 0)
                {
                    dueDates.Add(starDate.AddDays(k * stepDays));
                    continue;
                }
                period = new DateTime(first.Year, first.Month, 1).AddMonths(k * stepMonths);
                dueDates.AddRange(days.Select(day => new DateTime(period.Year, period.Month, Math.Min(day, DateTime.DaysInMonth(period.Year, period.Month))))
                    .Where(dueDate => dueDate >= first));
            }
            return dueDates;
        }

        /// <summary>
        /// The inward lots of the folio and fund still holding units on tranDate after every
        /// redemption up to then is matched against them oldest first: the columns of
        /// GetInwardOutwardData's Tables[0], Units being the lot's balance and AdjUnits 0.
        /// </summary>
        public DataTable CalculateFIFO(int folioID, int fundID, DateTime tranDate)
        {
            DataSet inOutDataSet = null;
            DataTable lotTable = null;
            DataTable fifoTable = null;
            decimal redeemUnits, lotUnits;
            try
            {
                inOutDataSet = GetInwardOutwardData(folioID, fundID, tranDate);
                lotTable = inOutDataSet.Tables[0];
                foreach (DataRow redemption in inOutDataSet.Tables[1].Rows)
                {
                    redeemUnits = Convert.ToDecimal(redemption["Units"]);
                    foreach (DataRow lot in lotTable.Rows)
                    {
                        if (redeemUnits <= 0)
                        {
                            break;
                        }
                        lotUnits = Convert.ToDecimal(lot["Units"]) - Convert.ToDecimal(lot["AdjUnits"]);
                        if (lotUnits <= 0)
                        {
                            continue;
                        }
                        lotUnits = Math.Min(lotUnits, redeemUnits);
                        lot["AdjUnits"] = Convert.ToDecimal(lot["AdjUnits"]) + lotUnits;
                        redeemUnits -= lotUnits;
                    }
                }
                fifoTable = lotTable.Clone();
                foreach (DataRow lot in lotTable.Rows)
                {
                    lotUnits = Convert.ToDecimal(lot["Units"]) - Convert.ToDecimal(lot["AdjUnits"]);
                    if (lotUnits > 0)
                    {
                        fifoTable.ImportRow(lot);
                        fifoTable.Rows[fifoTable.Rows.Count - 1]["Units"] = lotUnits;
                        fifoTable.Rows[fifoTable.Rows.Count - 1]["AdjUnits"] = 0m;
                    }
                }
                fifoTable.AcceptChanges();
                return fifoTable;
            }
            catch
            {
                throw;
            }
            finally
            {
                inOutDataSet = null;
                lotTable = null;
            }
        }

        /// <summary>
        /// Units of the folio and fund (of the AMC, when amcID is not 0) held on transactionDate:
        /// inward less outward units, leaving out transaction tranID (0 = none). availableUnits
        /// when the folio and fund have no transaction up to then.
        /// </summary>
        public decimal GetAvailableUnits(int amcID, int fundID, int foliID, DateTime transactionDate, int tranID, decimal availableUnits)
        {
            DBParameters dbParameters = new DBParameters();
            object value = null;
            try
            {
                dbParameters.Add(new DBParameter("AMCID", amcID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("FoliID", foliID));
                dbParameters.Add(new DBParameter("TranDate", transactionDate.Date));
                dbParameters.Add(new DBParameter("TranID", tranID));
                value = dataLibrary.ExecuteScalar(
                    "SELECT SUM(CASE WHEN IsInward = 1 THEN Units ELSE -Units END) FROM MFTran " +
                    "WHERE FoliID = @FoliID AND FundID = @FundID AND (@AMCID = 0 OR AMCID = @AMCID) " +
                    "AND TranDate <= @TranDate AND TranID <> @TranID", dbParameters);
                return value == null ? availableUnits : Convert.ToDecimal(value);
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

        #region Fund returns and average cost

        /// <summary>
        /// One row per fund with a NAV: FundID, CurrNAV and CurrNAVDate (its latest NAV), and
        /// Week1NAV, Month1NAV, Month3NAV, Month6NAV, Year1NAV, Year3NAV, Year5NAV, each
        /// "nav|yyyy-MM-dd" of the latest NAV on or before that long before CurrNAVDate, or NULL.
        /// The result columns Abs1Week, Anu1Week ... Abs5Year, Anu5Year are numeric and empty.
        /// </summary>
        public DataTable GetFundReturnsInformation()
        {
            string[] periods = { "Week1NAV|7 days", "Month1NAV|1 month", "Month3NAV|3 months", "Month6NAV|6 months",
                                 "Year1NAV|1 year", "Year3NAV|3 years", "Year5NAV|5 years" };
            string[] results = { "1Week", "1Month", "3Month", "6Month", "1Year", "3Year", "5Year" };
            string sql = "SELECT c.FundID, c.NAV AS CurrNAV, c.NAVDate AS CurrNAVDate";
            try
            {
                foreach (string period in periods)
                {
                    sql += ", (SELECT h.NAV::text || '|' || to_char(h.NAVDate, 'YYYY-MM-DD') FROM NAVHist h WHERE h.FundID = c.FundID " +
                           "AND h.NAVDate <= (c.NAVDate - interval '" + period.Split('|')[1] + "')::date ORDER BY h.NAVDate DESC LIMIT 1) AS " +
                           period.Split('|')[0];
                }
                foreach (string result in results)
                {
                    sql += ", NULL::numeric(12,2) AS Abs" + result + ", NULL::numeric(12,2) AS Anu" + result;
                }
                sql += " FROM (SELECT DISTINCT ON (FundID) FundID, NAV, NAVDate FROM NAVHist ORDER BY FundID, NAVDate DESC) c ORDER BY c.FundID";
                return dataLibrary.FillDataTable(sql);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves the rows of GetFundReturnsInformation (FundID, CurrNAV, CurrNAVDate and the Abs/Anu
        /// columns) into FundRetu, all in one transaction.
        /// </summary>
        public void UpdateFundReturns(DataTable fundReturns)
        {
            string[] results = { "1Week", "1Month", "3Month", "6Month", "1Year", "3Year", "5Year" };
            string columns = "FundID, CurrNAV, CurrNAVDate", values = "@FundID, @CurrNAV, @CurrNAVDate", updates = "CurrNAV = EXCLUDED.CurrNAV, CurrNAVDate = EXCLUDED.CurrNAVDate";
            DBParameters dbParameters = null;
            IDbTransaction transaction = null;
            try
            {
                foreach (string result in results)
                {
                    columns += ", Abs" + result + ", Anu" + result;
                    values += ", @Abs" + result + "::numeric, @Anu" + result + "::numeric";
                    updates += ", Abs" + result + " = EXCLUDED.Abs" + result + ", Anu" + result + " = EXCLUDED.Anu" + result;
                }
                transaction = dataLibrary.Connection.BeginTransaction();
                foreach (DataRow fundRow in fundReturns.Rows)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("FundID", Convert.ToInt32(fundRow["FundID"])));
                    dbParameters.Add(new DBParameter("CurrNAV", Convert.ToDecimal(fundRow["CurrNAV"])));
                    dbParameters.Add(new DBParameter("CurrNAVDate", Convert.ToDateTime(fundRow["CurrNAVDate"]).Date));
                    foreach (string result in results)
                    {
                        dbParameters.Add(new DBParameter("Abs" + result, NumberOrNull(fundRow["Abs" + result])));
                        dbParameters.Add(new DBParameter("Anu" + result, NumberOrNull(fundRow["Anu" + result])));
                    }
                    dataLibrary.ExecuteNonQuery(
                        "INSERT INTO FundRetu (" + columns + ") VALUES (" + values + ") " +
                        "ON CONFLICT (FundID) DO UPDATE SET " + updates + ", ModiDate = now()", dbParameters, transaction);
                }
                transaction.Commit();
            }
            catch
            {
                if (transaction != null)
                {
                    transaction.Rollback();
                }
                throw;
            }
            finally
            {
                if (transaction != null)
                {
                    transaction.Dispose();
                }
                transaction = null;
                dbParameters = null;
            }
        }

        /// <summary>
        /// The inward transactions of the folio and fund up to transactionsUpTo, newest first:
        /// TranID, TranDate, TRANTYPEID, Units, ConsiderAmount (the amount paid) and NAV.
        /// AvgCostUnits gets the units held on that date.
        /// </summary>
        public DataTable GetAvgCostTransactions(int folioID, int fundID, DateTime transactionsUpTo, ref decimal AvgCostUnits)
        {
            DBParameters dbParameters = new DBParameters();
            object value = null;
            try
            {
                dbParameters.Add(new DBParameter("FoliID", folioID));
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("TranDate", transactionsUpTo.Date));
                value = dataLibrary.ExecuteScalar(
                    "SELECT SUM(CASE WHEN IsInward = 1 THEN Units ELSE -Units END) FROM MFTran " +
                    "WHERE FoliID = @FoliID AND FundID = @FundID AND TranDate <= @TranDate", dbParameters);
                AvgCostUnits = value == null ? 0 : Math.Max(0, Convert.ToDecimal(value));
                return dataLibrary.FillDataTable(
                    "SELECT TranID, TranDate, TranTypeID, Units, Amount AS ConsiderAmount, " +
                    "COALESCE(NAV, CASE WHEN Units <> 0 THEN round(Amount / Units, 4) END, 0) AS NAV FROM MFTran " +
                    "WHERE FoliID = @FoliID AND FundID = @FundID AND IsInward = 1 AND TranDate <= @TranDate " +
                    "ORDER BY TranDate DESC, TranID DESC", dbParameters);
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

        #region Systematic transactions

        /// <summary>
        /// A detached new row of inwardTable for one instalment on tranDate at nav. SIP reads
        /// SIPID, AMCID, FoliID, FundID, Amount, EntrLoad, StarDate, EndDate, Frequency, PaymMode,
        /// BankName, BankBran, BankAccoNumb, MICRNumb, BrokFrom, BrokFromID, SaleChanID, BranID,
        /// DistID, ModiBy, DiviOpti, DiviRemiBy, SweeFundID, BrokRateOffe, CalcOn, Remarks. STP (the
        /// transfer in) reads STPID and FundIDTo instead of SIPID and FundID, TranDate as the start
        /// date, and BrokRate. Units = Amount / (nav after the entry load).
        /// </summary>
        public DataRow CreateInwardTransactionRow(DataTable inwardTable, DBParameters dbParameters, decimal nav, DateTime tranDate, bool isSTP, bool isCalledFromSIPPosting)
        {
            DataRow inwardRow = null;
            decimal amount, entrLoad, nettNAV, units;
            try
            {
                amount = ParamDecimal(dbParameters, "Amount");
                entrLoad = ParamDecimal(dbParameters, "EntrLoad");
                nettNAV = Math.Round(nav * (1 + entrLoad / 100), 4);
                units = nettNAV == 0 ? 0 : Math.Round(amount / nettNAV, 4);

                inwardRow = inwardTable.NewRow();
                SetColumn(inwardRow, "TranDate", tranDate.Date);
                SetColumn(inwardRow, "TranTypeID", isSTP ? TRANTYPE_STPIN : TRANTYPE_SIP);
                SetColumn(inwardRow, "SystematicID", ParamValue(dbParameters, isSTP ? "STPID" : "SIPID"));
                SetColumn(inwardRow, "FundID", ParamValue(dbParameters, isSTP ? "FundIDTo" : "FundID"));
                SetColumn(inwardRow, "StarDate", ParamValue(dbParameters, isSTP ? "TranDate" : "StarDate"));
                SetColumn(inwardRow, "EndDate", ParamValue(dbParameters, "EndDate"));
                SetColumn(inwardRow, "AMCID", ParamValue(dbParameters, "AMCID"));
                SetColumn(inwardRow, "FoliID", ParamValue(dbParameters, "FoliID"));
                SetColumn(inwardRow, "Frequency", ParamValue(dbParameters, "Frequency"));
                SetColumn(inwardRow, "Amount", amount);
                SetColumn(inwardRow, "NAV", nav);
                SetColumn(inwardRow, "NettNAV", nettNAV);
                SetColumn(inwardRow, "Units", units);
                SetColumn(inwardRow, "TranLoadPerc", entrLoad);
                SetColumn(inwardRow, "TranLoadAmou", Math.Round(units * (nettNAV - nav), 2));
                SetColumn(inwardRow, "PaymMode", ParamValue(dbParameters, "PaymMode"));
                SetColumn(inwardRow, "BankName", ParamValue(dbParameters, "BankName"));
                SetColumn(inwardRow, "BankBran", ParamValue(dbParameters, "BankBran"));
                SetColumn(inwardRow, "BankAccoNumb", ParamValue(dbParameters, "BankAccoNumb"));
                SetColumn(inwardRow, "MICRNumb", ParamValue(dbParameters, "MICRNumb"));
                SetColumn(inwardRow, "BrokerageOfferer", ParamValue(dbParameters, "BrokFrom"));
                SetColumn(inwardRow, "BrokFromID", ParamValue(dbParameters, "BrokFromID"));
                SetColumn(inwardRow, "SaleChanID", ParamValue(dbParameters, "SaleChanID"));
                SetColumn(inwardRow, "BranID", ParamValue(dbParameters, "BranID"));
                SetColumn(inwardRow, "DistID", ParamValue(dbParameters, "DistID"));
                SetColumn(inwardRow, "ModiBy", ParamValue(dbParameters, "ModiBy"));
                SetColumn(inwardRow, "DiviOpti", ParamValue(dbParameters, "DiviOpti"));
                SetColumn(inwardRow, "DiviRemiBy", ParamValue(dbParameters, "DiviRemiBy"));
                SetColumn(inwardRow, "SweeFundID", ParamValue(dbParameters, "SweeFundID"));
                SetColumn(inwardRow, "BrokRate", ParamValue(dbParameters, "BrokRate"));
                SetColumn(inwardRow, "BrokRateOffe", ParamValue(dbParameters, "BrokRateOffe"));
                SetColumn(inwardRow, "CalcOn", ParamValue(dbParameters, "CalcOn"));
                SetColumn(inwardRow, "Remarks", ParamValue(dbParameters, "Remarks"));
                SetColumn(inwardRow, "EntrMode", isCalledFromSIPPosting ? ENTRMODE_SIPPOSTING : ENTRMODE_BACKDATED);
                return inwardRow;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// As the six-argument form, not from SIP posting.
        /// </summary>
        public DataRow CreateInwardTransactionRow(DataTable inwardTable, DBParameters dbParameters, decimal nav, DateTime tranDate, bool isSTP)
        {
            return CreateInwardTransactionRow(inwardTable, dbParameters, nav, tranDate, isSTP, false);
        }

        /// <summary>
        /// A detached new row of outwardTable for the transfer out (isSTP; otherwise an SWP
        /// redemption) on tranDate from FundIDFrom (FundID when there is none) at nav, paid at
        /// nettNAV. Reads STPID, AMCID, FoliID, FundIDFrom, Amount, Units, ExitLoad, Frequency,
        /// SaleChanID, BranID, BrokFrom, BrokFromID, DistID, ModiBy, Remarks. PrevUnits gets the
        /// units of the FIFO lots held (fifoData Units).
        /// </summary>
        public DataRow CreateOutwardTransactionRow(DataTable outwardTable, DBParameters dbParameters, decimal nettNAV, decimal nav, bool isSTP, DateTime tranDate, DataTable fifoData)
        {
            DataRow outwardRow = null;
            decimal units, prevUnits = 0;
            try
            {
                units = ParamDecimal(dbParameters, "Units");
                if (fifoData != null)
                {
                    foreach (DataRow lot in fifoData.Rows)
                    {
                        prevUnits += Convert.ToDecimal(DBLibrary.IsNull(lot["Units"], typeof(decimal)));
                    }
                }

                outwardRow = outwardTable.NewRow();
                SetColumn(outwardRow, "TranDate", tranDate.Date);
                SetColumn(outwardRow, "TranTypeID", isSTP ? TRANTYPE_STPOUT : TRANTYPE_SWP);
                SetColumn(outwardRow, "SystematicID", ParamValue(dbParameters, isSTP ? "STPID" : "SWPID"));
                SetColumn(outwardRow, "FundID", dbParameters.Item("FundIDFrom") != null ? ParamValue(dbParameters, "FundIDFrom") : ParamValue(dbParameters, "FundID"));
                SetColumn(outwardRow, "AMCID", ParamValue(dbParameters, "AMCID"));
                SetColumn(outwardRow, "FoliID", ParamValue(dbParameters, "FoliID"));
                SetColumn(outwardRow, "Frequency", ParamValue(dbParameters, "Frequency"));
                SetColumn(outwardRow, "Amount", ParamDecimal(dbParameters, "Amount"));
                SetColumn(outwardRow, "Units", units);
                SetColumn(outwardRow, "NAV", nav);
                SetColumn(outwardRow, "NettNAV", nettNAV);
                SetColumn(outwardRow, "TranLoadPerc", ParamDecimal(dbParameters, "ExitLoad"));
                SetColumn(outwardRow, "TranLoadAmou", Math.Round(units * (nav - nettNAV), 2));
                SetColumn(outwardRow, "SaleChanID", ParamValue(dbParameters, "SaleChanID"));
                SetColumn(outwardRow, "BranID", ParamValue(dbParameters, "BranID"));
                SetColumn(outwardRow, "BrokerageOfferer", ParamValue(dbParameters, "BrokFrom"));
                SetColumn(outwardRow, "BrokFromID", ParamValue(dbParameters, "BrokFromID"));
                SetColumn(outwardRow, "DistID", ParamValue(dbParameters, "DistID"));
                SetColumn(outwardRow, "ModiBy", ParamValue(dbParameters, "ModiBy"));
                SetColumn(outwardRow, "Remarks", ParamValue(dbParameters, "Remarks"));
                SetColumn(outwardRow, "EntrMode", ENTRMODE_BACKDATED);
                SetColumn(outwardRow, "PrevUnits", prevUnits);
                return outwardRow;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Whether a posted transaction (MFTran) has the row's FoliID, FundID, TranDate and
        /// TranTypeID: the items isDuplicate (bool) and TranID (of that transaction, else 0).
        /// </summary>
        public DBParameters CheckUniqueValidation(DataRow transactionRow)
        {
            DBParameters dbParameters = new DBParameters();
            DBParameters result = new DBParameters();
            object value = null;
            try
            {
                dbParameters.Add(new DBParameter("FoliID", Convert.ToInt32(transactionRow["FoliID"])));
                dbParameters.Add(new DBParameter("FundID", Convert.ToInt32(transactionRow["FundID"])));
                dbParameters.Add(new DBParameter("TranDate", Convert.ToDateTime(transactionRow["TranDate"]).Date));
                dbParameters.Add(new DBParameter("TranTypeID", Convert.ToInt32(transactionRow["TranTypeID"])));
                value = dataLibrary.ExecuteScalar(
                    "SELECT TranID FROM MFTran WHERE FoliID = @FoliID AND FundID = @FundID AND TranDate = @TranDate " +
                    "AND TranTypeID = @TranTypeID ORDER BY TranID LIMIT 1", dbParameters);
                result.Add(new DBParameter("isDuplicate", value != null));
                result.Add(new DBParameter("TranID", value == null ? 0 : Convert.ToInt32(value)));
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

        /// <summary>
        /// The NAV paid on a withdrawal after the exit load (per cent).
        /// </summary>
        public decimal CalculateNettNAVForSWP(decimal nav, decimal exitLoad)
        {
            return Math.Round(nav * (1 - exitLoad / 100), 4);
        }

        /// <summary>
        /// The amount paid for the units at the nett NAV.
        /// </summary>
        public decimal CalculateAmount(decimal units, decimal nettNAV)
        {
            return Math.Round(units * nettNAV, 2);
        }

        /// <summary>
        /// The units to withdraw at nav for the amount to be paid after the exit load (per cent);
        /// 0 when there is no NAV.
        /// </summary>
        public decimal CalculateWithdrawlUnits(decimal amount, decimal exitLoad, decimal nav)
        {
            decimal nettNAV = CalculateNettNAVForSWP(nav, exitLoad);
            return nettNAV == 0 ? 0 : Math.Round(amount / nettNAV, 4);
        }

        /// <summary>
        /// nextDate moved within its month to the plan start's day, or to the month's last day
        /// when the month is shorter (a plan from 31 Jan falls on 28/29 Feb, then 31 Mar).
        /// </summary>
        public DateTime GetTransactionDate(DateTime nextDate, DateTime planStartDate)
        {
            int day = Math.Min(planStartDate.Day, DateTime.DaysInMonth(nextDate.Year, nextDate.Month));
            return new DateTime(nextDate.Year, nextDate.Month, day);
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// The value of the caller's parameter of that name, or DBNull when it is not given.
        /// </summary>
        private static object ParamValue(DBParameters dbParameters, string name)
        {
            DBParameter parameter = dbParameters == null ? null : dbParameters.Item(name);
            return (parameter == null || parameter.Value == null) ? DBNull.Value : parameter.Value;
        }

        private static decimal ParamDecimal(DBParameters dbParameters, string name)
        {
            return Convert.ToDecimal(DBLibrary.IsNull(ParamValue(dbParameters, name), typeof(decimal)));
        }

        /// <summary>
        /// Sets the column when the row's table has it.
        /// </summary>
        private static void SetColumn(DataRow row, string column, object value)
        {
            if (row.Table.Columns.Contains(column))
            {
                row[column] = value ?? DBNull.Value;
            }
        }

        private static object NumberOrNull(object value)
        {
            return (value == null || value == DBNull.Value) ? null : (object)Convert.ToDecimal(value);
        }

        #endregion
    }
}
