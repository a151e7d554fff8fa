using System;
using System.Collections.Generic;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// Fund and market info, other-investment banks, the book-profit /
    /// stop-loss widget, scheduled reports, the report mail-back queue and report options.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region Fund And Market Info

        /// <summary>
        /// The fund factsheets: FundID, FundFullName, AMCID, AMCName, FactSheetDate, FactSheetPath.
        /// Reads "AMCID" and "FundID" from param; 0 or none means every AMC / fund.
        /// </summary>
        public DataTable GetFundFactSheet(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("AMCID", Convert.ToInt32(CallerValue(param, "AMCID") ?? 0)));
                dbParameters.Add(new DBParameter("FundID", Convert.ToInt32(CallerValue(param, "FundID") ?? 0)));
                return dataLibrary.FillDataTable(
                    "SELECT f.FundID, f.FundFullName, f.AMCID, a.AMCName, s.FactSheetDate, s.FactSheetPath FROM FundFactSheet s"
                    + " JOIN FundMast f ON f.FundID = s.FundID JOIN AMCMast a ON a.AMCID = f.AMCID"
                    + " WHERE (@AMCID = 0 OR f.AMCID = @AMCID) AND (@FundID = 0 OR f.FundID = @FundID)"
                    + " ORDER BY a.AMCName, f.FundFullName", dbParameters);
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
        /// The exchange schemes of the ISINs: ExchScheID, ISIN, ExchScheCode, ExchScheName, FundID, FundFullName.
        /// </summary>
        public DataTable GetExchangeSchemesDetails(string[] exchScheISINs)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ISINs", exchScheISINs ?? new string[0]));
                return dataLibrary.FillDataTable(
                    "SELECT e.ExchScheID, e.ISIN, e.ExchScheCode, e.ExchScheName, e.FundID, f.FundFullName FROM ExchScheMast e"
                    + " LEFT JOIN FundMast f ON f.FundID = e.FundID WHERE e.ISIN = ANY(@ISINs) ORDER BY e.ISIN, e.ExchScheCode", dbParameters);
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
        /// The latest value of each index (Sensex, Nifty) with the one before it: IndeName, IndeDate,
        /// IndeValue, PrevValue, Change, ChangePerc (NULL when there is no earlier value).
        /// </summary>
        public DataTable GetSensexNiftyData()
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT h.IndeName, h.IndeDate, h.IndeValue, p.IndeValue AS PrevValue, h.IndeValue - p.IndeValue AS Change,"
                    + " ROUND((h.IndeValue - p.IndeValue) * 100 / NULLIF(p.IndeValue, 0), 2) AS ChangePerc FROM IndeHist h"
                    + " LEFT JOIN LATERAL (SELECT x.IndeValue FROM IndeHist x WHERE x.IndeName = h.IndeName AND x.IndeDate < h.IndeDate"
                    + " ORDER BY x.IndeDate DESC LIMIT 1) p ON true"
                    + " WHERE h.IndeDate = (SELECT MAX(m.IndeDate) FROM IndeHist m WHERE m.IndeName = h.IndeName) ORDER BY h.IndeName");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Takes the fund off the user's watch list; false when it was not on it.
        /// </summary>
        public bool DeleteWatchListFund(int fundID, int userID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("FundID", fundID));
                dbParameters.Add(new DBParameter("UserID", userID));
                return dataLibrary.ExecuteNonQuery("DELETE FROM WatchList WHERE FundID = @FundID AND UserID = @UserID", dbParameters) > 0;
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

        #region Other Investment Banks

        /// <summary>
        /// The banks (issuers) of other investments: IssuedByID, IssuedByName.
        /// </summary>
        public DataTable GetBankDetailsForOtherInvestment()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT IssuedByID, IssuedByName FROM IssuedByMast ORDER BY IssuedByName");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Adds the bank name unless a bank of that name (in any case) is there already.
        /// </summary>
        public void SaveBankForOtherInvestment(string issuedByName)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IssuedByName", issuedByName));
                dataLibrary.ExecuteNonQuery(
                    "INSERT INTO IssuedByMast (IssuedByName) SELECT @IssuedByName"
                    + " WHERE NOT EXISTS (SELECT 1 FROM IssuedByMast WHERE LOWER(IssuedByName) = LOWER(@IssuedByName))", dbParameters);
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

        public void DeleteBankFromOtherInvestment(int issueByID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IssuedByID", issueByID));
                dataLibrary.ExecuteNonQuery("DELETE FROM IssuedByMast WHERE IssuedByID = @IssuedByID", dbParameters);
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

        #region Book Profit Stop Loss Widget

        /// <summary>
        /// One row for each holding (folio and fund) that has book-profit / stop-loss targets and
        /// units left: MembID, AMCID, FoliID, FundID, Units, AmountInvested (purchases), AmountRealized
        /// (redemptions), Dividend (outward rows moving no units, i.e. payouts), MarketValue (units at
        /// the latest NAV), NAVDate, AvgCost (purchase amount per purchased unit), BookProfAt, StopLossAt.
        /// Holdings without a NAV are left out. The stored widget rows (BookProfStopLossWidg) of holdings
        /// not returned are removed.
        /// </summary>
        public DataSet GetDataForBookProfitStopLossWidget()
        {
            try
            {
                return dataLibrary.FillDataSet(
                    "WITH w AS (SELECT f.MembID, h.AMCID, h.FoliID, h.FundID, h.Units, h.AmountInvested, h.AmountRealized, h.Dividend,"
                    + " ROUND(h.Units * n.NAV, 2) AS MarketValue, n.NAVDate,"
                    + " CASE WHEN h.UnitsIn = 0 THEN 0 ELSE ROUND(h.AmountInvested / h.UnitsIn, 4) END AS AvgCost, b.BookProfAt, b.StopLossAt"
                    + " FROM (SELECT t.AMCID, t.FoliID, t.FundID,"
                    + " SUM(CASE WHEN t.IsInward = 1 THEN t.Units ELSE -t.Units END) AS Units,"
                    + " SUM(CASE WHEN t.IsInward = 1 THEN t.Units ELSE 0 END) AS UnitsIn,"
                    + " SUM(CASE WHEN t.IsInward = 1 THEN t.Amount ELSE 0 END) AS AmountInvested,"
                    + " SUM(CASE WHEN t.IsInward = 0 AND t.Units <> 0 THEN t.Amount ELSE 0 END) AS AmountRealized,"
                    + " SUM(CASE WHEN t.IsInward = 0 AND t.Units = 0 THEN t.Amount ELSE 0 END) AS Dividend"
                    + " FROM MFTran t JOIN BookProfStopLoss s ON s.FoliID = t.FoliID AND s.FundID = t.FundID"
                    + " GROUP BY t.AMCID, t.FoliID, t.FundID) h"
                    + " JOIN BookProfStopLoss b ON b.FoliID = h.FoliID AND b.FundID = h.FundID"
                    + " JOIN FoliMast f ON f.FoliID = h.FoliID"
                    + " JOIN LATERAL (SELECT v.NAV, v.NAVDate FROM NAVHist v WHERE v.FundID = h.FundID ORDER BY v.NAVDate DESC LIMIT 1) n ON true"
                    + " WHERE h.Units > 0), d AS (DELETE FROM BookProfStopLossWidg b WHERE (b.FoliID, b.FundID) NOT IN (SELECT FoliID, FundID FROM w))"
                    + " SELECT * FROM w ORDER BY MembID, FoliID, FundID");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Stores the widget row of a holding, replacing the one before. Reads from parameters:
        /// MembID, FoliID, FundID, CostAmount, MarketValue, BookProfitAt, StopLossAt, AbsRet, XIRR, AsOnDate.
        /// </summary>
        public void SaveBookProfitStopLossDataForWidget(DBParameters parameters)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                foreach (string name in new string[] { "MembID", "FoliID", "FundID", "CostAmount", "MarketValue",
                    "BookProfitAt", "StopLossAt", "AbsRet", "XIRR", "AsOnDate" })
                {
                    dbParameters.Add(new DBParameter(name, CallerValue(parameters, name)));
                }
                dataLibrary.ExecuteNonQuery(
                    "INSERT INTO BookProfStopLossWidg (MembID, FoliID, FundID, CostAmount, MarketValue, BookProfitAt, StopLossAt, AbsRet, XIRR, AsOnDate)"
                    + " VALUES (@MembID, @FoliID, @FundID, @CostAmount, @MarketValue, @BookProfitAt, @StopLossAt, @AbsRet, @XIRR, @AsOnDate)"
                    + " ON CONFLICT (FoliID, FundID) DO UPDATE SET MembID = EXCLUDED.MembID, CostAmount = EXCLUDED.CostAmount,"
                    + " MarketValue = EXCLUDED.MarketValue, BookProfitAt = EXCLUDED.BookProfitAt, StopLossAt = EXCLUDED.StopLossAt,"
                    + " AbsRet = EXCLUDED.AbsRet, XIRR = EXCLUDED.XIRR, AsOnDate = EXCLUDED.AsOnDate", dbParameters);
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

        #region Scheduled Reports

        /// <summary>
        /// Adds (ScheRepoID 0 or none) or updates a scheduled report and returns its ScheRepoID (0 when
        /// there is no report of that ScheRepoID to update). Reads from param: ScheRepoID, UserID,
        /// ReportID, GrouID, Frequency, NextDate, EmaiID, LinkActive (none = keep the stored value,
        /// true for a new report).
        /// </summary>
        public int SaveScheduleReportMangData(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                int scheRepoID = Convert.ToInt32(CallerValue(param, "ScheRepoID") ?? 0);
                dbParameters.Add(new DBParameter("ScheRepoID", scheRepoID));
                foreach (string name in new string[] { "UserID", "ReportID", "GrouID", "Frequency", "NextDate", "EmaiID", "LinkActive" })
                {
                    dbParameters.Add(new DBParameter(name, CallerValue(param, name)));
                }
                if (scheRepoID == 0)
                {
                    return Convert.ToInt32(dataLibrary.ExecuteScalar(
                        "INSERT INTO ScheRepoMang (UserID, ReportID, GrouID, Frequency, NextDate, EmaiID, LinkActive)"
                        + " VALUES (@UserID, @ReportID, @GrouID, @Frequency, @NextDate, @EmaiID, COALESCE(@LinkActive::boolean, true)) RETURNING ScheRepoID", dbParameters));
                }
                return dataLibrary.ExecuteNonQuery(
                    "UPDATE ScheRepoMang SET UserID = @UserID, ReportID = @ReportID, GrouID = @GrouID, Frequency = @Frequency,"
                    + " NextDate = @NextDate, EmaiID = @EmaiID, LinkActive = COALESCE(@LinkActive::boolean, LinkActive) WHERE ScheRepoID = @ScheRepoID", dbParameters) > 0 ? scheRepoID : 0;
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
        /// The user's scheduled reports (one table): ScheRepoID, UserID, ReportID, GrouID, GrouName,
        /// Frequency, NextDate, EmaiID, LinkActive. Reads "UserID" and "ScheRepoID" (0 or none = all) from param.
        /// </summary>
        public DataSet GetScheduleReportMangData(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", CallerValue(param, "UserID")));
                dbParameters.Add(new DBParameter("ScheRepoID", Convert.ToInt32(CallerValue(param, "ScheRepoID") ?? 0)));
                return dataLibrary.FillDataSet(
                    "SELECT s.ScheRepoID, s.UserID, s.ReportID, s.GrouID, g.GrouName, s.Frequency, s.NextDate, s.EmaiID, s.LinkActive"
                    + " FROM ScheRepoMang s LEFT JOIN GrouMast g ON g.GrouID = s.GrouID"
                    + " WHERE s.UserID = @UserID AND (@ScheRepoID = 0 OR s.ScheRepoID = @ScheRepoID) ORDER BY s.ScheRepoID", dbParameters);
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
        /// True when the scheduled report's link is active. Reads "ScheRepoID" from param.
        /// </summary>
        public bool CheckScheduledLinkStatus(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("ScheRepoID", Convert.ToInt32(CallerValue(param, "ScheRepoID") ?? 0)));
                return Convert.ToBoolean(dataLibrary.ExecuteScalar(
                    "SELECT LinkActive FROM ScheRepoMang WHERE ScheRepoID = @ScheRepoID", dbParameters) ?? false);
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

        #region Report Mail Back

        /// <summary>
        /// Counts the transactions up to transUpto of the customers in dvCustomers (column GrouID when
        /// group-wise, else MembID) and, when there are any, queues a comprehensive-portfolio mail-back
        /// (RepoType C) with those customers and the mailing list's EmaiID column. Returns the count.
        /// </summary>
        public int ValidateTransCountForComprehensivePortfolio(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, DataView dvCustomers, DateTime transUpto,
            string provRedXMLForm, bool ispdf, DataTable dtMailingList, bool IsEmail)
        {
            DBParameters dbParameters = new DBParameters();
            List<int> custIDs = new List<int>();
            IDbTransaction transaction = null;
            try
            {
                if (dvCustomers != null)
                {
                    foreach (DataRowView customer in dvCustomers)
                    {
                        custIDs.Add(Convert.ToInt32(customer[isGroupWise ? "GrouID" : "MembID"]));
                    }
                }
                dbParameters.Add(new DBParameter("IsGrouWise", isGroupWise));
                dbParameters.Add(new DBParameter("CustIDs", custIDs.ToArray()));
                dbParameters.Add(new DBParameter("TranUpto", transUpto.Date));
                int tranCount = Convert.ToInt32(dataLibrary.ExecuteScalar(
                    "SELECT COUNT(*) FROM MFTran t JOIN FoliMast f ON f.FoliID = t.FoliID JOIN MembMast m ON m.MembID = f.MembID"
                    + " WHERE (CASE WHEN @IsGrouWise THEN m.GrouID ELSE m.MembID END) = ANY(@CustIDs) AND t.TranDate <= @TranUpto", dbParameters));
                if (tranCount > 0)
                {
                    transaction = dataLibrary.Connection.BeginTransaction();
                    int mailBackID = AddReportMailBack(transaction, 'C', ifaID, ifaEmailID, custEmailID, isGroupWise, paraValue, paraOthers,
                        creaBy, reportID, transUpto.Date, provRedXMLForm, ispdf, IsEmail, null, null, tranCount);
                    foreach (int custID in custIDs)
                    {
                        dbParameters = new DBParameters();
                        dbParameters.Add(new DBParameter("MailBackID", mailBackID));
                        dbParameters.Add(new DBParameter("CustID", custID));
                        dataLibrary.ExecuteNonQuery("INSERT INTO RepoMailBackCust (MailBackID, CustID) VALUES (@MailBackID, @CustID)", dbParameters, transaction);
                    }
                    if (dtMailingList != null)
                    {
                        foreach (DataRow mail in dtMailingList.Rows)
                        {
                            dbParameters = new DBParameters();
                            dbParameters.Add(new DBParameter("MailBackID", mailBackID));
                            dbParameters.Add(new DBParameter("EmaiID", mail["EmaiID"]));
                            dataLibrary.ExecuteNonQuery("INSERT INTO RepoMailBackList (MailBackID, EmaiID) VALUES (@MailBackID, @EmaiID)", dbParameters, transaction);
                        }
                    }
                    transaction.Commit();
                }
                return tranCount;
            }
            catch
            {
                if (transaction != null) transaction.Rollback();
                throw;
            }
            finally
            {
                dbParameters = null;
                custIDs = null;
                transaction = null;
            }
        }

        /// <summary>
        /// Counts the transactions of type trantypeid that match the caller's whereclause (given SQL
        /// over the columns of MFTran with the folio's MembID and the member's GrouID) and, when there are
        /// any, queues a systematic-list mail-back (RepoType S). Returns the count.
        /// </summary>
        public int ValidateTransCountForSystranlist(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, string whereclause, int trantypeid)
        {
            try
            {
                int tranCount = CountTransForMailBack(whereclause, trantypeid);
                if (tranCount > 0)
                {
                    AddReportMailBack(null, 'S', ifaID, ifaEmailID, custEmailID, isGroupWise, paraValue, paraOthers,
                        creaBy, reportID, null, null, true, false, whereclause, trantypeid, tranCount);
                }
                return tranCount;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Counts the transactions that match the caller's whereclause (as for the systematic list) and,
        /// when there are more than count, queues a profit-and-loss folio-list mail-back (RepoType P).
        /// Returns the count.
        /// </summary>
        public int ValidateTransCountForProfLossFolioist(int ifaID, string ifaEmailID, string custEmailID, bool isGroupWise,
            string paraValue, string paraOthers, int creaBy, int reportID, string whereclause, int count)
        {
            try
            {
                int tranCount = CountTransForMailBack(whereclause, null);
                if (tranCount > count)
                {
                    AddReportMailBack(null, 'P', ifaID, ifaEmailID, custEmailID, isGroupWise, paraValue, paraOthers,
                        creaBy, reportID, null, null, true, false, whereclause, null, tranCount);
                }
                return tranCount;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Chart data of the pending comprehensive-portfolio mail-backs: MailBackID, CustID, FundCateName,
        /// MarketValue (units held at TranUpto, or today, at the NAV on or before it, by fund category).
        /// </summary>
        public DataTable GetDataForComprehensivePortfolioChart()
        {
            try
            {
                return dataLibrary.FillDataTable(
                    "SELECT b.MailBackID, c.CustID, COALESCE(fc.FundCateName, 'Others') AS FundCateName, ROUND(SUM(h.Units * n.NAV), 2) AS MarketValue"
                    + " FROM RepoMailBack b JOIN RepoMailBackCust c ON c.MailBackID = b.MailBackID"
                    + " JOIN MembMast m ON (CASE WHEN b.IsGrouWise THEN m.GrouID ELSE m.MembID END) = c.CustID"
                    + " JOIN FoliMast f ON f.MembID = m.MembID"
                    + " JOIN LATERAL (SELECT t.FundID, SUM(CASE WHEN t.IsInward = 1 THEN t.Units ELSE -t.Units END) AS Units FROM MFTran t"
                    + " WHERE t.FoliID = f.FoliID AND t.TranDate <= COALESCE(b.TranUpto, CURRENT_DATE) GROUP BY t.FundID) h ON h.Units > 0"
                    + " JOIN FundMast fm ON fm.FundID = h.FundID LEFT JOIN FundCate fc ON fc.FundCateID = fm.FundCateID"
                    + " JOIN LATERAL (SELECT v.NAV FROM NAVHist v WHERE v.FundID = h.FundID AND v.NAVDate <= COALESCE(b.TranUpto, CURRENT_DATE)"
                    + " ORDER BY v.NAVDate DESC LIMIT 1) n ON true"
                    + " WHERE b.RepoType = 'C' AND b.Status = 'P'"
                    + " GROUP BY b.MailBackID, c.CustID, fc.FundCateName ORDER BY b.MailBackID, c.CustID, 3");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets the mail-back's status and its report file name.
        /// </summary>
        public void UpdateReportMailBackStatus(int mailBackID, char status, string reportFileName)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MailBackID", mailBackID));
                dbParameters.Add(new DBParameter("Status", status));
                dbParameters.Add(new DBParameter("ReportFileName", reportFileName));
                dataLibrary.ExecuteNonQuery(
                    "UPDATE RepoMailBack SET Status = @Status, ReportFileName = @ReportFileName WHERE MailBackID = @MailBackID", dbParameters);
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
        /// Counts MFTran rows (with the folio's MembID and the member's GrouID) matching the caller's
        /// WHERE text, of one transaction type when tranTypeID is given. The text is used as given: a
        /// condition, or one starting with WHERE or AND.
        /// </summary>
        private int CountTransForMailBack(string whereclause, int? tranTypeID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                string callerWhere = "";
                if (!string.IsNullOrWhiteSpace(whereclause))
                {
                    string start = whereclause.TrimStart();
                    if (start.StartsWith("WHERE ", StringComparison.OrdinalIgnoreCase))
                    {
                        callerWhere = " " + whereclause;
                    }
                    else if (start.StartsWith("AND ", StringComparison.OrdinalIgnoreCase))
                    {
                        callerWhere = " WHERE true " + whereclause;
                    }
                    else
                    {
                        callerWhere = " WHERE " + whereclause;
                    }
                }
                dbParameters.Add(new DBParameter("TranTypeID", tranTypeID));
                // The caller's text ends its own line, so a trailing comment in it ends there too.
                return Convert.ToInt32(dataLibrary.ExecuteScalar(
                    "SELECT COUNT(*) FROM (SELECT x.* FROM (SELECT t.*, f.MembID, m.GrouID FROM MFTran t JOIN FoliMast f ON f.FoliID = t.FoliID"
                    + " JOIN MembMast m ON m.MembID = f.MembID) x" + callerWhere + "\n) y"
                    + " WHERE CAST(@TranTypeID AS int) IS NULL OR y.TranTypeID = @TranTypeID", dbParameters));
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
        /// Queues one report mail-back (Status P) and returns its MailBackID.
        /// </summary>
        private int AddReportMailBack(IDbTransaction transaction, char repoType, int ifaID, string ifaEmailID, string custEmailID,
            bool isGroupWise, string paraValue, string paraOthers, int creaBy, int reportID, DateTime? tranUpto, string provRedXMLForm,
            bool isPDF, bool isEmail, string whereClause, int? tranTypeID, int tranCount)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("RepoType", repoType));
                dbParameters.Add(new DBParameter("IFAID", ifaID));
                dbParameters.Add(new DBParameter("IFAEmaiID", ifaEmailID));
                dbParameters.Add(new DBParameter("CustEmaiID", custEmailID));
                dbParameters.Add(new DBParameter("IsGrouWise", isGroupWise));
                dbParameters.Add(new DBParameter("ParaValue", paraValue));
                dbParameters.Add(new DBParameter("ParaOthers", paraOthers));
                dbParameters.Add(new DBParameter("CreaBy", creaBy));
                dbParameters.Add(new DBParameter("ReportID", reportID));
                dbParameters.Add(new DBParameter("TranUpto", tranUpto));
                dbParameters.Add(new DBParameter("ProvRedXMLForm", provRedXMLForm));
                dbParameters.Add(new DBParameter("IsPDF", isPDF));
                dbParameters.Add(new DBParameter("IsEmail", isEmail));
                dbParameters.Add(new DBParameter("WhereClause", whereClause));
                dbParameters.Add(new DBParameter("TranTypeID", tranTypeID));
                dbParameters.Add(new DBParameter("TranCount", tranCount));
                return Convert.ToInt32(dataLibrary.ExecuteScalar(
                    "INSERT INTO RepoMailBack (RepoType, IFAID, IFAEmaiID, CustEmaiID, IsGrouWise, ParaValue, ParaOthers, CreaBy, ReportID,"
                    + " TranUpto, ProvRedXMLForm, IsPDF, IsEmail, WhereClause, TranTypeID, TranCount) VALUES (@RepoType, @IFAID, @IFAEmaiID,"
                    + " @CustEmaiID, @IsGrouWise, @ParaValue, @ParaOthers, @CreaBy, @ReportID, @TranUpto, @ProvRedXMLForm, @IsPDF, @IsEmail,"
                    + " @WhereClause, @TranTypeID, @TranCount) RETURNING MailBackID", dbParameters, transaction));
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

        #region Report Options

        /// <summary>
        /// The menu's report options: MenuID, OptiName, OptiValue.
        /// </summary>
        public DataTable GetReportOptions(int MenuID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MenuID", MenuID));
                return dataLibrary.FillDataTable("SELECT MenuID, OptiName, OptiValue FROM RepoOpti WHERE MenuID = @MenuID ORDER BY OptiName", dbParameters);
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
        /// Saves each row's option (columns MenuID, OptiName, OptiValue), replacing the value before.
        /// </summary>
        public bool SaveReportOptions(DataTable dtRepoOptions)
        {
            DBParameters dbParameters = null;
            IDbTransaction transaction = null;
            try
            {
                transaction = dataLibrary.Connection.BeginTransaction();
                foreach (DataRow option in dtRepoOptions.Rows)
                {
                    dbParameters = new DBParameters();
                    dbParameters.Add(new DBParameter("MenuID", option["MenuID"]));
                    dbParameters.Add(new DBParameter("OptiName", option["OptiName"]));
                    dbParameters.Add(new DBParameter("OptiValue", option["OptiValue"]));
                    dataLibrary.ExecuteNonQuery(
                        "INSERT INTO RepoOpti (MenuID, OptiName, OptiValue) VALUES (@MenuID, @OptiName, @OptiValue)"
                        + " ON CONFLICT (MenuID, OptiName) DO UPDATE SET OptiValue = EXCLUDED.OptiValue", dbParameters, transaction);
                }
                transaction.Commit();
                return true;
            }
            catch
            {
                if (transaction != null) transaction.Rollback();
                throw;
            }
            finally
            {
                dbParameters = null;
                transaction = null;
            }
        }

        /// <summary>
        /// The sub-broker's letterhead of that type, laid out as GetLetterHead's: UserID, LettHeadType,
        /// CompName, Addr1, Addr2, City, PinCode, PhonNumb, FaxNumb, EmaiID, WebSite, Logo.
        /// </summary>
        public DataTable GetLetterHead_Subbroker(int UserID, string Type)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", UserID));
                dbParameters.Add(new DBParameter("LettHeadType", Type));
                return dataLibrary.FillDataTable(
                    "SELECT UserID, LettHeadType, CompName, Addr1, Addr2, City, PinCode, PhonNumb, FaxNumb, EmaiID, WebSite, Logo"
                    + " FROM SubBrokLettHead WHERE UserID = @UserID AND LettHeadType = @LettHeadType", dbParameters);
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
        /// What a report PDF's password is made of, for the member (or, MembID 0, each member of the
        /// group): MembID, MembName, PAN, MembBirtDate, PDFPassword (the PAN in capitals).
        /// </summary>
        public DataTable GetPDFPassword(int GrouID, int MembID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", GrouID));
                dbParameters.Add(new DBParameter("MembID", MembID));
                return dataLibrary.FillDataTable(
                    "SELECT MembID, MembName, PAN, MembBirtDate, UPPER(PAN) AS PDFPassword FROM MembMast"
                    + " WHERE (@MembID <> 0 AND MembID = @MembID) OR (@MembID = 0 AND GrouID = @GrouID) ORDER BY MembID", dbParameters);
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

        #region Private helpers

        /// <summary>
        /// The value of the caller's parameter of that name, or null when there is none or it is DBNull.
        /// </summary>
        private static object CallerValue(DBParameters parameters, string name)
        {
            object value = ParamValue(parameters, name);
            return value == DBNull.Value ? null : value;
        }

        #endregion
    }
}
