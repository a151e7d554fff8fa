using System;
using System.Data;
using Bralerio.Shared;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// App usage logs and analytics, downloads, subscriptions and add-on modules, alerts, version
    /// notes and consent.
    /// </summary>
    public partial class CommonLibDAL
    {
        #region App Usage Log

        /// <summary>
        /// Saves WMPRO menu accesses. Columns read: GrouID, MembID, MenuID, MenuName, MenuType,
        /// AcceDate (none = now), DeviType.
        /// </summary>
        public bool AllDetailWMPROMenuLogSave(DataTable dtMenuLog)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow menuLog in dtMenuLog.Rows)
                {
                    dbParameters = new DBParameters();
                    foreach (string column in new string[] { "GrouID", "MembID", "MenuID", "MenuName", "MenuType", "AcceDate", "DeviType" })
                    {
                        dbParameters.Add(new DBParameter(column, RowValue(menuLog, column)));
                    }
                    dataLibrary.ExecuteNonQuery("INSERT INTO WMPROMenuLog (GrouID, MembID, MenuID, MenuName, MenuType, AcceDate, DeviType) "
                        + "VALUES (@GrouID::int, @MembID::int, @MenuID::int, @MenuName::varchar, @MenuType::varchar, "
                        + "COALESCE(@AcceDate::timestamp, now()), @DeviType::varchar)", dbParameters);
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
        /// Saves WMPRO logins. Columns read: GrouID, MembID, LogiDate (none = now), DeviType,
        /// AppVers.
        /// </summary>
        public bool WMPROLogiLogSave(DataTable dtMenuLogiLog)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow logiLog in dtMenuLogiLog.Rows)
                {
                    dbParameters = new DBParameters();
                    foreach (string column in new string[] { "GrouID", "MembID", "LogiDate", "DeviType", "AppVers" })
                    {
                        dbParameters.Add(new DBParameter(column, RowValue(logiLog, column)));
                    }
                    dataLibrary.ExecuteNonQuery("INSERT INTO WMPROLogiLog (GrouID, MembID, LogiDate, DeviType, AppVers) "
                        + "VALUES (@GrouID::int, @MembID::int, COALESCE(@LogiDate::timestamp, now()), @DeviType::varchar, @AppVers::varchar)", dbParameters);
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
        /// Every WMPRO login, the latest first: LogiLogID, GrouID, GrouName, MembID, MembName,
        /// LogiDate, DeviType, AppVers.
        /// </summary>
        public DataTable GetLoginRecords()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT l.LogiLogID, l.GrouID, g.GrouName, l.MembID, m.MembName, l.LogiDate, l.DeviType, l.AppVers "
                    + "FROM WMPROLogiLog l LEFT JOIN GrouMast g ON g.GrouID = l.GrouID LEFT JOIN MembMast m ON m.MembID = l.MembID "
                    + "ORDER BY l.LogiDate DESC, l.LogiLogID DESC");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Usage per group over the last pNoofDays days (today included): GrouID, GrouName,
        /// UsageCount, LastUsed. pCategory "Login" counts logins; any other counts menu accesses
        /// of that MenuType ("" or null = every menu access).
        /// </summary>
        public DataTable GetAppUsageCountDetail(string pCategory, int pNoofDays)
        {
            DBParameters dbParameters = new DBParameters();
            string usage = null;
            try
            {
                dbParameters.Add(new DBParameter("NoofDays", pNoofDays));
                dbParameters.Add(new DBParameter("MenuType", string.IsNullOrEmpty(pCategory) ? (object)DBNull.Value : pCategory));
                if (string.Equals(pCategory, "Login", StringComparison.OrdinalIgnoreCase))
                {
                    usage = "SELECT GrouID, LogiDate AS UsedOn FROM WMPROLogiLog";
                }
                else
                {
                    usage = "SELECT GrouID, AcceDate AS UsedOn FROM WMPROMenuLog WHERE @MenuType::varchar IS NULL OR MenuType = @MenuType::varchar";
                }
                return dataLibrary.FillDataTable("SELECT u.GrouID, g.GrouName, count(*) AS UsageCount, max(u.UsedOn) AS LastUsed FROM (" + usage + ") u "
                    + "LEFT JOIN GrouMast g ON g.GrouID = u.GrouID WHERE u.UsedOn >= current_date - (@NoofDays - 1) "
                    + "GROUP BY u.GrouID, g.GrouName ORDER BY UsageCount DESC, u.GrouID", dbParameters);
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
        /// A group's use of each menu: MenuID, MenuName, MenuType, AcceCount, LastAcceDate.
        /// </summary>
        public DataTable GetAppUsageMenuDetail(int pGrouID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", pGrouID));
                return dataLibrary.FillDataTable("SELECT MenuID, max(MenuName) AS MenuName, MenuType, count(*) AS AcceCount, max(AcceDate) AS LastAcceDate "
                    + "FROM WMPROMenuLog WHERE GrouID = @GrouID GROUP BY MenuID, MenuType ORDER BY AcceCount DESC, MenuID", dbParameters);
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
        /// The users who opened the life-insurance quote QuotID (menu accesses of MenuType
        /// LIQuote with that MenuID): GrouID, GrouName, MembID, MembName, MobiNumb, EmaiID,
        /// AcceDate, DeviType.
        /// </summary>
        public DataTable GetAppUsageLIQuotesUserDetails(int QuotID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("QuotID", QuotID));
                return dataLibrary.FillDataTable("SELECT l.GrouID, g.GrouName, l.MembID, m.MembName, m.MobiNumb, m.EmaiID, l.AcceDate, l.DeviType "
                    + "FROM WMPROMenuLog l LEFT JOIN GrouMast g ON g.GrouID = l.GrouID LEFT JOIN MembMast m ON m.MembID = l.MembID "
                    + "WHERE l.MenuType = 'LIQuote' AND l.MenuID = @QuotID ORDER BY l.AcceDate DESC", dbParameters);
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

        #region Usage Analytics

        /// <summary>
        /// A group's usage history, the latest first: UsedOn, Activity ("Login" or the menu
        /// name), MenuType, MembID, DeviType.
        /// </summary>
        public DataTable GetUserwiseUsageHist(int GrouID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("GrouID", GrouID));
                return dataLibrary.FillDataTable("SELECT LogiDate AS UsedOn, 'Login' AS Activity, NULL AS MenuType, MembID, DeviType "
                    + "FROM WMPROLogiLog WHERE GrouID = @GrouID UNION ALL "
                    + "SELECT AcceDate, MenuName, MenuType, MembID, DeviType FROM WMPROMenuLog WHERE GrouID = @GrouID "
                    + "ORDER BY UsedOn DESC", dbParameters);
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
        /// The accesses of one feature (menu), the latest first: GrouID, GrouName, MembID,
        /// MembName, AcceDate, DeviType.
        /// </summary>
        public DataTable GetFeatwiseUsageLog(Int32 MenuId, string MenuType)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MenuID", MenuId));
                dbParameters.Add(new DBParameter("MenuType", MenuType));
                return dataLibrary.FillDataTable("SELECT l.GrouID, g.GrouName, l.MembID, m.MembName, l.AcceDate, l.DeviType FROM WMPROMenuLog l "
                    + "LEFT JOIN GrouMast g ON g.GrouID = l.GrouID LEFT JOIN MembMast m ON m.MembID = l.MembID "
                    + "WHERE l.MenuID = @MenuID AND l.MenuType = @MenuType::varchar ORDER BY l.AcceDate DESC", dbParameters);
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
        /// Features by number of accesses, the most first: MenuID, MenuName, MenuType,
        /// AcceCount.
        /// </summary>
        public DataTable GetMostAcceFeature()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT MenuID, max(MenuName) AS MenuName, MenuType, count(*) AS AcceCount "
                    + "FROM WMPROMenuLog GROUP BY MenuID, MenuType ORDER BY AcceCount DESC, MenuID");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// One feature's accesses per group: GrouID, GrouName, AcceCount, LastAcceDate.
        /// </summary>
        public DataTable GetMostAcceFeatureDrill1(Int32 MenuId, string MenuType)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("MenuID", MenuId));
                dbParameters.Add(new DBParameter("MenuType", MenuType));
                return dataLibrary.FillDataTable("SELECT l.GrouID, g.GrouName, count(*) AS AcceCount, max(l.AcceDate) AS LastAcceDate "
                    + "FROM WMPROMenuLog l LEFT JOIN GrouMast g ON g.GrouID = l.GrouID WHERE l.MenuID = @MenuID AND l.MenuType = @MenuType::varchar "
                    + "GROUP BY l.GrouID, g.GrouName ORDER BY AcceCount DESC, l.GrouID", dbParameters);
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
        /// Counts of a log's rows over the last 1, 7, 30 and 90 days (today included):
        /// NoofDays, Period, a count column.
        /// </summary>
        private DataTable PeriodCount(string table, string dateColumn, string countColumn)
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT p.NoofDays, p.Period, (SELECT count(*) FROM " + table + " WHERE " + dateColumn
                    + " >= current_date - (p.NoofDays - 1)) AS " + countColumn + " FROM (VALUES (1, 'Today'), (7, 'Last 7 Days'), "
                    + "(30, 'Last 30 Days'), (90, 'Last 90 Days')) AS p (NoofDays, Period) ORDER BY p.NoofDays");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// App chat initiations over the last 1, 7, 30 and 90 days: NoofDays, Period, InitCount.
        /// </summary>
        public DataTable GetAppChatInitCount()
        {
            return PeriodCount("WMPROChatInitLog", "InitDate", "InitCount");
        }

        /// <summary>
        /// Chat initiations per group over the last pNoofDays days: GrouID, GrouName, InitCount,
        /// LastInitDate.
        /// </summary>
        public DataTable GetAppChatInitDrill1(int pNoofDays)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("NoofDays", pNoofDays));
                return dataLibrary.FillDataTable("SELECT c.GrouID, g.GrouName, count(*) AS InitCount, max(c.InitDate) AS LastInitDate "
                    + "FROM WMPROChatInitLog c LEFT JOIN GrouMast g ON g.GrouID = c.GrouID WHERE c.InitDate >= current_date - (@NoofDays - 1) "
                    + "GROUP BY c.GrouID, g.GrouName ORDER BY InitCount DESC, c.GrouID", dbParameters);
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
        /// Banner clicks over the last 1, 7, 30 and 90 days: NoofDays, Period, ClickCount.
        /// </summary>
        public DataTable GetBannerClickCount()
        {
            return PeriodCount("WMPROBannClickLog", "ClickDate", "ClickCount");
        }

        /// <summary>
        /// Clicks per banner over the last pNoofDays days: BannerID, ClickCount, LastClickDate.
        /// </summary>
        public DataTable GetBannerClickDrill1Count(int pNoofDays)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("NoofDays", pNoofDays));
                return dataLibrary.FillDataTable("SELECT BannerID, count(*) AS ClickCount, max(ClickDate) AS LastClickDate FROM WMPROBannClickLog "
                    + "WHERE ClickDate >= current_date - (@NoofDays - 1) GROUP BY BannerID ORDER BY ClickCount DESC, BannerID", dbParameters);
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

        #region Downloads

        /// <summary>
        /// Saves downloaded documents. Columns read: DocuID, GrouID, MembID, DocuName, DownDate
        /// (none = now).
        /// </summary>
        public bool DownloadsSave(DataTable dtdownloadsQuote)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow download in dtdownloadsQuote.Rows)
                {
                    dbParameters = new DBParameters();
                    foreach (string column in new string[] { "DocuID", "GrouID", "MembID", "DocuName", "DownDate" })
                    {
                        dbParameters.Add(new DBParameter(column, RowValue(download, column)));
                    }
                    dataLibrary.ExecuteNonQuery("INSERT INTO Downloads (DocuID, GrouID, MembID, DocuName, DownDate) VALUES "
                        + "(@DocuID::int, @GrouID::int, @MembID::int, @DocuName::varchar, COALESCE(@DownDate::timestamp, now()))", dbParameters);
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
        /// A group's downloads of a document (docuId 0 = every document), the latest first:
        /// DownID, DocuID, DocuName, GrouID, MembID, MembName, DownDate.
        /// </summary>
        public DataTable GetDownloadsData(int docuId, int GrouID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("DocuID", docuId));
                dbParameters.Add(new DBParameter("GrouID", GrouID));
                return dataLibrary.FillDataTable("SELECT d.DownID, d.DocuID, d.DocuName, d.GrouID, d.MembID, m.MembName, d.DownDate "
                    + "FROM Downloads d LEFT JOIN MembMast m ON m.MembID = d.MembID WHERE d.GrouID = @GrouID "
                    + "AND (@DocuID = 0 OR d.DocuID = @DocuID) ORDER BY d.DownDate DESC, d.DownID DESC", dbParameters);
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

        #region Subscription And Add-on Modules

        /// <summary>
        /// An advisor's subscription: Tables[0] plans (SubsID, PlanName, StarDate, EndDate,
        /// NoOfUsers), Tables[1] add-on modules (ModuID, ModuName, StarDate, EndDate, IsTrial).
        /// </summary>
        public DataSet GetSubscriptionDetails(int IFAID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", IFAID));
                return dataLibrary.FillDataSet("SELECT SubsID, PlanName, StarDate, EndDate, NoOfUsers FROM IFASubscription "
                    + "WHERE IFAID = @IFAID ORDER BY EndDate DESC; "
                    + "SELECT a.ModuID, m.ModuName, a.StarDate, a.EndDate, a.IsTrial FROM IFAAddonModule a "
                    + "JOIN AddonModule m ON m.ModuID = a.ModuID WHERE a.IFAID = @IFAID ORDER BY m.ModuName", dbParameters);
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
        /// Every add-on module with the advisor's state. Parameters: IFAID. Tables[0] ModuID,
        /// ModuName, ModuDesc, StarDate, EndDate, IsTrial, IsTaken; Tables[1] the new-modules
        /// reminder date (RemiDate; no row when none).
        /// </summary>
        public DataSet AddonModulesGet(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", ParamValue(param, "IFAID")));
                return dataLibrary.FillDataSet("SELECT m.ModuID, m.ModuName, m.ModuDesc, a.StarDate, a.EndDate, COALESCE(a.IsTrial, false) AS IsTrial, "
                    + "(a.ModuID IS NOT NULL) AS IsTaken FROM AddonModule m LEFT JOIN IFAAddonModule a ON a.ModuID = m.ModuID "
                    + "AND a.IFAID = @IFAID::int ORDER BY m.ModuID; SELECT RemiDate FROM IFAModuRemi WHERE IFAID = @IFAID::int", dbParameters);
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
        /// Starts add-on trials. Columns read: IFAID, ModuID, StarDate (none = today), EndDate.
        /// A module the advisor already has is left as it is.
        /// </summary>
        public bool AddonTrialModuleSave(DataTable dtAddon)
        {
            DBParameters dbParameters = null;
            try
            {
                foreach (DataRow addon in dtAddon.Rows)
                {
                    dbParameters = new DBParameters();
                    foreach (string column in new string[] { "IFAID", "ModuID", "StarDate", "EndDate" })
                    {
                        dbParameters.Add(new DBParameter(column, RowValue(addon, column)));
                    }
                    dataLibrary.ExecuteNonQuery("INSERT INTO IFAAddonModule (IFAID, ModuID, StarDate, EndDate, IsTrial) VALUES "
                        + "(@IFAID::int, @ModuID::int, COALESCE(@StarDate::date, current_date), @EndDate::date, true) "
                        + "ON CONFLICT (IFAID, ModuID) DO NOTHING", dbParameters);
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
        /// Sets the advisor's new-modules reminder date. Parameters: IFAID, RemiDate.
        /// </summary>
        public bool UpdateNewModulesReminderDate(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", ParamValue(param, "IFAID")));
                dbParameters.Add(new DBParameter("RemiDate", ParamValue(param, "RemiDate")));
                return dataLibrary.ExecuteNonQuery("INSERT INTO IFAModuRemi (IFAID, RemiDate) VALUES (@IFAID::int, @RemiDate::date) "
                    + "ON CONFLICT (IFAID) DO UPDATE SET RemiDate = EXCLUDED.RemiDate", dbParameters) > 0;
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
        /// Logs an app renewal. Parameters: IFAID, ReneDate (none = now), ValiTillDate, Remarks.
        /// </summary>
        public void SaveFOIFAAppReneLog(DBParameters parameters)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                foreach (string name in new string[] { "IFAID", "ReneDate", "ValiTillDate", "Remarks" })
                {
                    dbParameters.Add(new DBParameter(name, ParamValue(parameters, name)));
                }
                dataLibrary.ExecuteNonQuery("INSERT INTO FOIFAAppReneLog (IFAID, ReneDate, ValiTillDate, Remarks) VALUES "
                    + "(@IFAID::int, COALESCE(@ReneDate::timestamp, now()), @ValiTillDate::date, @Remarks::varchar)", dbParameters);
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
        /// Every subscription with its expiry, the nearest first: IFAID, IFAName, PlanName,
        /// StarDate, EndDate, DaysLeft (negative once ended).
        /// </summary>
        public DataTable GetCAMPSExpiryDetail()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT s.IFAID, i.IFAName, s.PlanName, s.StarDate, s.EndDate, (s.EndDate - current_date) AS DaysLeft "
                    + "FROM IFASubscription s LEFT JOIN IFALogiMast i ON i.IFAID = s.IFAID ORDER BY s.EndDate, s.IFAID");
            }
            catch
            {
                throw;
            }
        }

        #endregion

        #region Alerts, Version Notes And Consent

        /// <summary>
        /// Today's home-page alerts for a user (and those for all). Parameters: UserID.
        /// Tables[0] AlertID, AlertType, AlertText, StarDate, EndDate.
        /// </summary>
        public DataSet GetHomePageAlertData(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("UserID", ParamValue(param, "UserID")));
                return dataLibrary.FillDataSet("SELECT AlertID, AlertType, AlertText, StarDate, EndDate FROM HomePageAlert "
                    + "WHERE (UserID IS NULL OR UserID = @UserID::int) AND current_date BETWEEN StarDate AND EndDate ORDER BY StarDate DESC, AlertID", dbParameters);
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
        /// The notes of a version (none = the latest released), with whether the advisor has
        /// viewed them. Parameters: IFAID, VersNumb. Columns NoteID, VersNumb, ReleDate,
        /// NoteText, IsViewed.
        /// </summary>
        public DataTable GetUpdatedVersionDetails(DBParameters parameters)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", ParamValue(parameters, "IFAID")));
                dbParameters.Add(new DBParameter("VersNumb", ParamValue(parameters, "VersNumb")));
                return dataLibrary.FillDataTable("SELECT n.NoteID, n.VersNumb, n.ReleDate, n.NoteText, EXISTS (SELECT 1 FROM IFAVersView v "
                    + "WHERE v.IFAID = @IFAID::int AND v.VersNumb = n.VersNumb) AS IsViewed FROM VersionNote n "
                    + "WHERE n.VersNumb = COALESCE(@VersNumb::varchar, (SELECT VersNumb FROM VersionNote ORDER BY ReleDate DESC, NoteID DESC LIMIT 1)) "
                    + "ORDER BY n.NoteID", dbParameters);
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
        /// Marks the latest version's notes as viewed by the advisor; false when there are no
        /// notes.
        /// </summary>
        public bool UpdateVersionViewStatus(int IFAID)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                dbParameters.Add(new DBParameter("IFAID", IFAID));
                return dataLibrary.ExecuteNonQuery("INSERT INTO IFAVersView (IFAID, VersNumb, ViewDate) SELECT @IFAID, VersNumb, now() "
                    + "FROM (SELECT VersNumb FROM VersionNote ORDER BY ReleDate DESC, NoteID DESC LIMIT 1) v "
                    + "ON CONFLICT (IFAID) DO UPDATE SET VersNumb = EXCLUDED.VersNumb, ViewDate = EXCLUDED.ViewDate", dbParameters) > 0;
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
        /// The latest modification of the transactions WMPRO shows, as "yyyy-MM-dd HH:mm:ss";
        /// null when there is none.
        /// </summary>
        public string GetWMPROLatestModiDate()
        {
            try
            {
                object modiDate = dataLibrary.ExecuteScalar("SELECT max(ModiDate) FROM MFTran");
                return modiDate == null ? null : Convert.ToDateTime(modiDate).ToString("yyyy-MM-dd HH:mm:ss");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Records a user's privacy-policy acceptance. Parameters: UserID, IsAccepted (none =
        /// true). True when recorded.
        /// </summary>
        public bool UpdatePrivacyPolicyStatus(DBParameters param)
        {
            DBParameters dbParameters = new DBParameters();
            try
            {
                object isAccepted = ParamValue(param, "IsAccepted");
                dbParameters.Add(new DBParameter("UserID", ParamValue(param, "UserID")));
                dbParameters.Add(new DBParameter("IsAccepted", isAccepted == DBNull.Value ? true : Convert.ToBoolean(isAccepted)));
                return dataLibrary.ExecuteNonQuery("INSERT INTO PrivPoliAcce (UserID, IsAccepted, AcceDate) VALUES (@UserID::int, @IsAccepted, now()) "
                    + "ON CONFLICT (UserID) DO UPDATE SET IsAccepted = EXCLUDED.IsAccepted, AcceDate = EXCLUDED.AcceDate", dbParameters) > 0;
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
