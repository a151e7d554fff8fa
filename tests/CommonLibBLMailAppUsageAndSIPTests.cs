/*
 * Tests CommonLibBL against a PostgreSQL database that all tests in the "Database" collection
 * share. Each test calls Seed for the common group, members, AMC, funds and distributors. It then
 * adds its own rows with Database.Exec, calls business methods and checks either the returned
 * DataSets and DataTables or the rows it reads back. Trans writes a folio with its MFTran rows, P
 * turns name/value pairs into DBParameters, Table builds in-memory input tables, and One requires
 * exactly one row to match. xUnit creates a fresh instance per test, so every test has its own
 * DataLib, released in Dispose.
 */
using System;
using System.Data;
using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Xunit;

namespace Bralerio.Tests
{
    /// <summary>
    /// CommonLibBL's mail texts, advisor databases, mobile app, usage, SIP maintenance and recommended funds on PostgreSQL. IDs 8000-8999.
    /// </summary>
    [Collection("Database")]
    public class CommonLibBLMailAppUsageAndSIPTests : IDisposable
    {
        /// <summary>
        /// The caller's data library of each test, closed after it so that its connection goes back to the pool.
        /// </summary>
        private readonly DataLib dataLib = Database.NewDataLib();

        /// <summary>
        /// xUnit calls this after each test, because the class implements IDisposable and each test
        /// runs on a new instance.
        /// </summary>
        public void Dispose()
        {
            dataLib.Dispose();
        }

        /// <summary>
        /// User 8000; group 8000 (head 8001) with members 8001, 8002; AMC 8000 (Kappa) with the equity
        /// fund 8000 (category 8000) and the liquid fund 8001; distributors 8000, 8001 (ARN-8000, ARN-8001).
        /// </summary>
        private CommonLibBL Seed()
        {
            // Every insert uses ON CONFLICT DO NOTHING, so each test can call Seed against the
            // same database without key errors and simply reuses rows that already exist. Fund
            // 8001 has no category and member 8001 is the group head.
            Database.Exec("INSERT INTO UserMaster (UserID, UserName) VALUES (8000, 'Advisor') ON CONFLICT DO NOTHING;"
                + "INSERT INTO GrouMast (GrouID, GrouCode, GrouName, HeadMembID) VALUES (8000, 'G8000', 'Iyer Family', 8001) ON CONFLICT DO NOTHING;"
                + "INSERT INTO MembMast (MembID, GrouID, MembName, MembBirtDate, Gender, City) VALUES (8001, 8000, 'Asha Iyer', '1980-01-01', 'F', 'Pune'),"
                + " (8002, 8000, 'Ravi Iyer', '1978-06-01', 'M', 'Pune') ON CONFLICT DO NOTHING;"
                + "INSERT INTO AMCMast (AMCID, AMCName, AMCShorName) VALUES (8000, 'Kappa Mutual Fund', 'Kappa') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FundCate (FundCateID, FundCateName) VALUES (8000, 'Equity') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FundMast (FundID, AMCID, FundFullName, FundCateID) VALUES (8000, 8000, 'Kappa Equity Fund', 8000),"
                + " (8001, 8000, 'Kappa Liquid Fund', NULL) ON CONFLICT DO NOTHING;"
                + "INSERT INTO DistMast (DistID, DistName, ARN) VALUES (8000, 'Dist', 'ARN-8000'), (8001, 'Dist Two', 'ARN-8001') ON CONFLICT DO NOTHING;");
            // The returned CommonLibBL is built over this test's dataLib, and SIPMaintenance opens
            // transactions on dataLib.Connection for it.
            return new CommonLibBL(dataLib);
        }

        /// <summary>
        /// Folio foliID of member 8001 with AMC 8000, and its transactions: (TranID, FundID, TranTypeID,
        /// IsInward, TranDate, Units, Amount) each.
        /// </summary>
        private static void Trans(int foliID, params object[][] trans)
        {
            // Every folio belongs to member 8001 and AMC 8000, and its number is "F-" followed by
            // the ID, e.g. "F-8013".
            string sql = "INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) VALUES (" + foliID + ", 8000, 8001, 'F-" + foliID + "');";
            // Each transaction array is read by position: 0 TranID, 1 FundID, 2 TranTypeID, 3
            // IsInward, 4 date, 5 units, 6 amount. A shorter array throws
            // IndexOutOfRangeException.
            foreach (object[] t in trans)
            {
                // The values are written into the SQL as text, with only the date quoted. Every
                // row is tagged ARN-8000, which ARNCorrection relies on as the old ARN.
                sql += string.Format("INSERT INTO MFTran (TranID, AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount, ARN) "
                    + "VALUES ({0}, 8000, {1}, {2}, {3}, {4}, '{5}', {6}, {7}, 'ARN-8000');", t[0], foliID, t[1], t[2], t[3], t[4], t[5], t[6]);
            }
            // The folio and all its transactions go to the database in a single Exec call, folio
            // first so the transactions can refer to it.
            Database.Exec(sql);
        }

        /// <summary>
        /// Arguments alternate name then value, so P("UserID", 8000, "MailType", "SIPDue") yields
        /// two parameters. An odd count throws at nameValues[i + 1], and a name that isn't a string
        /// fails the cast.
        /// </summary>
        private static DBParameters P(params object[] nameValues)
        {
            DBParameters parameters = new DBParameters();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                parameters.Add(new DBParameter((string)nameValues[i], nameValues[i + 1]));
            }
            return parameters;
        }

        /// <summary>
        /// A table with the comma-separated columns and the rows given.
        /// </summary>
        private static DataTable Table(string columns, params object[][] rows)
        {
            // Columns are typed object, so ints, decimals, strings and dates go through unchanged.
            // Table("MembID") with no rows gives an empty one-column table, as
            // CustomerSelectionAndFilters needs.
            DataTable table = new DataTable();
            foreach (string column in columns.Split(','))
            {
                table.Columns.Add(column, typeof(object));
            }
            foreach (object[] row in rows)
            {
                // Values fill columns by position, and a row with more values than columns makes
                // Rows.Add throw.
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>
        /// An empty filter makes Select return every row, so One(table, "") asserts that the table
        /// has exactly one row. Assert.Single fails on zero or several matches and otherwise
        /// returns the match.
        /// </summary>
        private static DataRow One(DataTable table, string filter)
        {
            return Assert.Single(table.Select(filter));
        }

        #region Features

        [Fact]
        public void MailTemplates()
        {
            // User 0's rows are the defaults that users without their own text fall back to.
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO MailText (UserID, MailType, Subject) VALUES (0, 'SIPDue', 'Default'), (0, 'Birthday', 'Happy');"
                + "INSERT INTO UserMailID (UserID, EmaiID) VALUES (8000, 'ops@kappa.in');"
                + "INSERT INTO MailSMSQuota VALUES (8000, 'E', 100, 100), (8000, 'S', 50, 10);");
            bl.SaveMailText(P("UserID", 8000, "MailType", "SIPDue", "Subject", "Mine", "MailBody", "Body"));
            // Saving SIPDue again for the same user has to replace the first text, since One below
            // requires a single SIPDue row reading "Mine v2".
            bl.SaveMailText(P("UserID", 8000, "MailType", "SIPDue", "Subject", "Mine v2", "MailBody", "Body"));
            bl.SaveMailText(P("UserID", 8000, "MailCate", "I", "MailType", "Redeem", "Subject", "Intimation", "MailBody", "x"));
            // MailCate is passed here as the char 'S' rather than the string used for 'I', and the
            // service-request lookup must still find it.
            bl.SaveMailText(P("UserID", 8000, "MailCate", 'S', "MailType", "SOA", "Subject", "Request", "MailBody", "y"));

            DataTable general = bl.GetMailText(P("UserID", 8000)).Tables[0];
            // User 8000's own SIPDue text wins over the default, while Birthday, which the user
            // has no text for, falls back to user 0's "Happy".
            Assert.Equal("Mine v2", One(general, "MailType = 'SIPDue'")["Subject"]);
            Assert.Equal("Happy", One(general, "MailType = 'Birthday'")["Subject"]);
            // User 8001 has no texts at all, so the SIPDue lookup returns the user-0 default.
            Assert.Equal("Default", One(bl.GetMailText(P("UserID", 8001, "MailType", "SIPDue")).Tables[0], "")["Subject"]);
            // Only the row saved with MailCate 'I' may come back here, so the SIPDue and SOA texts
            // must be excluded.
            Assert.Equal("Intimation", One(bl.GetIntimationMailText(P("UserID", 8000)).Tables[0], "")["Subject"]);
            Assert.Equal("Request", One(bl.GetSerRequMailText(P("UserID", 8000, "MailType", "SOA")).Tables[0], "")["Subject"]);
            Assert.Equal("ops@kappa.in", One(bl.GetMultipleEmailIDForMail(8000), "")["EmaiID"]);
            // The 'E' quota row with equal values 100, 100 must list user 8000 in the first table.
            // The 'S' row with 50 and 10 must leave the user out of the second.
            DataSet exhausted = bl.SMSEmailExhaustAlert();
            Assert.Equal("Advisor", One(exhausted.Tables[0], "UserID = 8000")["UserName"]);
            Assert.Empty(exhausted.Tables[1].Select("UserID = 8000"));
        }

        [Fact]
        public void AdvisorDatabases()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO IFADBList (IFADBID, DBName) VALUES (8000, 'ifa8000');"
                + "INSERT INTO IFALogiMast VALUES (8000, 'IFA 8000', 'Ifa8000@kappa.in', 8000, 'KEY8000');"
                + "INSERT INTO DBLockMode (LockType, IsLocked) VALUES ('WalkIn', true), ('Import', false);");

            Assert.Equal(8000, One(bl.GetLoginIFAID("ifa8000@KAPPA.in"), "")["IFAID"]);
            Assert.Equal("ifa8000", One(bl.GetLoginIFADBName(8000), "")["DBName"]);
            Assert.Equal("ifa8000", bl.GetIFADBName("ifa8000@kappa.in"));
            // An unknown address yields an empty string, not null.
            Assert.Equal("", bl.GetIFADBName("none@kappa.in"));
            Assert.Equal("KEY8000", bl.GetDBKey(8000, "ifa8000@kappa.in"));
            // The key comes back only when the IFAID and the address belong to the same login row,
            // and a mismatched address gives null.
            Assert.Null(bl.GetDBKey(8000, "other@kappa.in"));
            Assert.True(bl.IsLockedDWTDataUpdateMode(P("LockType", "WalkIn")));
            Assert.False(bl.IsLockedDWTDataUpdateMode(P("LockType", "Import")));
            try
            {
                // The first call creates the schema "Ifa8000" and returns true. The second finds
                // it already there and returns false. Quoting keeps the capital letter in later
                // SQL.
                Assert.True(bl.CreateNewDatabase("", "Ifa8000"));
                Assert.False(bl.CreateNewDatabase("", "Ifa8000"));
                // The new schema must hold as many tables as public.
                Assert.Equal(Database.Exec("SELECT count(*) FROM information_schema.tables WHERE table_schema = 'public'"),
                    Database.Exec("SELECT count(*) FROM information_schema.tables WHERE table_schema = 'Ifa8000'"));
                // The new schema gets its own sequence, so its first logo ID is 1.
                Assert.Equal(1, Database.Exec("INSERT INTO \"Ifa8000\".MobiSMSLogo (LogoName) VALUES ('x') RETURNING LogoID"));
                // The tables are created empty: public holds group 8000, but the copy in the new
                // schema has no rows.
                Assert.Equal(0L, Database.Exec("SELECT count(*) FROM \"Ifa8000\".GrouMast"));
                // XIRR and the last NAV date read the advisor's own tables.
                Database.Exec("SET search_path = \"Ifa8000\"; INSERT INTO MembMast (MembID, MembName) VALUES (8001, 'Asha');"
                    + "INSERT INTO FundMast (FundID, AMCID, FundFullName) VALUES (8000, 8000, 'Kappa');"
                    + "INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) VALUES (8000, 8000, 8001, 'F');"
                    + "INSERT INTO NAVHist VALUES (8000, '2023-01-01', 10), (8000, '2024-01-01', 12);"
                    + "INSERT INTO MFTran (AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount) VALUES (8000, 8000, 8000, 1, 1, '2023-01-01', 100, 1000)");
                // This instance is given the schema name, so its queries read the advisor's
                // tables, not public.
                CommonLibBL advisor = new CommonLibBL("Ifa8000", dataLib);
                // The later of the two NAV rows, 2024-01-01, is the expected result.
                Assert.Equal(new DateTime(2024, 1, 1), advisor.GetLastNAVDate());
                // The expected 20 matches 1000 paid on 2023-01-01 growing to 1200 (100 units at
                // NAV 12) over the one year to 2024-01-01, checked to 2 decimal places.
                Assert.Equal(20, advisor.GetXIRR(true, 8000, 8000, 8000, 1200), 2);
            }
            finally
            {
                // Dropping the schema in finally lets the next run create it again, so the
                // true/false pair above holds on every run.
                Database.Exec("DROP SCHEMA IF EXISTS \"Ifa8000\" CASCADE");
            }
        }

        [Fact]
        public void InvestorMobileApp()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO IFADBList (IFADBID, DBName) VALUES (8003, 'ifa8003');"
                + "INSERT INTO IFALogiMast (IFAID, EmaiID, IFADBID) VALUES (8003, 'ifa8003@kappa.in', 8003);"
                + "INSERT INTO MobiAppUser (GrouID, Password) VALUES (8000, 'pw-default');");
            try
            {
                // The unquoted name keeps the schema lower-case, so later SQL can use ifa8003
                // without quotes.
                Assert.True(bl.CreateNewDatabase("", "ifa8003"));
                Database.Exec("INSERT INTO ifa8003.GrouMast (GrouID, GrouCode, GrouName, HeadMembID) VALUES (8003, 'G8003', 'Das Family', 8003);"
                    + "INSERT INTO ifa8003.MembMast (MembID, GrouID, MembName, MobiNumb) VALUES (8003, 8003, 'Anil Das', '9800008003');"
                    + "INSERT INTO ifa8003.MobiAppUser VALUES (8003, 'pw-8003', true, '2026-01-02');"
                    + "INSERT INTO ifa8003.MobiSMSLogo (LogoID, LogoName, LogoPath) VALUES (8003, 'das.png', '/logos/das.png');");
                // The name is found through IFALogiMast's IFADBID 8003, which leads to IFADBList's
                // DBName.
                string db = bl.GetIFADBNameForMobile(8003);

                Assert.Equal("ifa8003", db);
                // With a schema name, the password comes from that schema's MobiAppUser row.
                Assert.Equal("pw-8003", bl.GetPasswordForMobile(8003, db));
                // An empty database name reads public, where group 8000's row holds "pw-default".
                Assert.Equal("pw-default", bl.GetPasswordForMobile(8000, ""));
                // The invite row combines the member's name from MembMast with the password and
                // invite flag from MobiAppUser in the advisor schema.
                DataRow invite = One(bl.GetMobileInvite(8003, db), "");
                Assert.Equal(new object[] { "Anil Das", "pw-8003", true }, new[] { invite["MembName"], invite["Password"], invite["IsInvited"] });
                Assert.Equal("/logos/das.png", bl.GetMobilesmsLogo(8003, db));
                Assert.Equal("das.png", bl.GetMobilesmsLogoName(8003, db));
                // The logo row lives only in ifa8003, so the same lookup with an empty schema name
                // returns null.
                Assert.Null(bl.GetMobilesmsLogo(8003, ""));
                // Group 8000's public MobiAppUser row was inserted without IsInvited, and the
                // method must report it as false.
                Assert.Equal(false, One(bl.GetGroupheadDetailsForApp(8000), "")["IsInvited"]);
                Assert.Equal("Pune", One(bl.GetGroupHeadData(8000), "MembName = 'Asha Iyer'")["City"]);
            }
            finally
            {
                Database.Exec("DROP SCHEMA IF EXISTS ifa8003 CASCADE");
            }
        }

        [Fact]
        public void AppUsageLog()
        {
            CommonLibBL bl = Seed();
            // The two identical Portfolio rows must both be stored, since the counts below expect
            // 2 for menu 8000.
            Assert.True(bl.AllDetailWMPROMenuLogSave(Table("GrouID,MembID,MenuID,MenuName,MenuType,DeviType",
                new object[] { 8000, 8001, 8000, "Portfolio", "Menu", "Android" },
                new object[] { 8000, 8001, 8000, "Portfolio", "Menu", "Android" },
                new object[] { 8000, 8002, 8004, "LI Quote", "LIQuote", "iOS" })));
            Assert.True(bl.WMPROLogiLogSave(Table("GrouID,MembID,DeviType,AppVers", new object[] { 8000, 8001, "Android", "5.1" })));

            Assert.Equal("Iyer Family", One(bl.GetLoginRecords(), "GrouID = 8000")["GrouName"]);
            // Logins within 7 days count the single row saved above. Menu use within 1 day counts
            // both Portfolio rows but not the LIQuote row.
            Assert.Equal(1L, One(bl.GetAppUsageCountDetail("Login", 7), "GrouID = 8000")["UsageCount"]);
            Assert.Equal(2L, One(bl.GetAppUsageCountDetail("Menu", 1), "GrouID = 8000")["UsageCount"]);
            Assert.Equal(2L, One(bl.GetAppUsageMenuDetail(8000), "MenuID = 8000")["AcceCount"]);
            // The LI Quote row for menu 8004 was logged by member 8002, whose name is Ravi Iyer.
            Assert.Equal("Ravi Iyer", One(bl.GetAppUsageLIQuotesUserDetails(8004), "")["MembName"]);
        }

        [Fact]
        public void UsageAnalytics()
        {
            CommonLibBL bl = Seed();
            // Group 8050 isn't seeded, and all dates are relative to now(), so the day-window
            // checks below work on any run date.
            Database.Exec("INSERT INTO WMPROMenuLog (GrouID, MenuID, MenuName, MenuType, AcceDate) VALUES (8050, 8050, 'Briefcase', 'Feat', now()),"
                + " (8050, 8050, 'Briefcase', 'Feat', now() - interval '10 days');"
                + "INSERT INTO WMPROLogiLog (GrouID, LogiDate) VALUES (8050, now() - interval '1 day');"
                + "INSERT INTO WMPROChatInitLog (GrouID, InitDate) VALUES (8050, now()), (8050, now() - interval '20 days');"
                + "INSERT INTO WMPROBannClickLog (BannerID, ClickDate) VALUES (8050, now()), (8050, now() - interval '40 days');");

            DataTable history = bl.GetUserwiseUsageHist(8050);
            // History runs newest first and mixes menu and login rows: the menu hit now, the login
            // 1 day ago, then the menu hit 10 days ago. Chat and banner rows are not listed.
            Assert.Equal(new object[] { "Briefcase", "Login", "Briefcase" }, new[] { history.Rows[0]["Activity"], history.Rows[1]["Activity"], history.Rows[2]["Activity"] });
            Assert.Equal(2, bl.GetFeatwiseUsageLog(8050, "Feat").Rows.Count);
            Assert.Equal(2L, One(bl.GetMostAcceFeature(), "MenuID = 8050")["AcceCount"]);
            Assert.Equal(2L, One(bl.GetMostAcceFeatureDrill1(8050, "Feat"), "GrouID = 8050")["AcceCount"]);
            Assert.Equal(4, bl.GetAppChatInitCount().Rows.Count);
            // A 7-day window holds only today's chat start. A 30-day window also takes the one
            // from 20 days ago, giving 1 and 2.
            Assert.Equal(1L, One(bl.GetAppChatInitDrill1(7), "GrouID = 8050")["InitCount"]);
            Assert.Equal(2L, One(bl.GetAppChatInitDrill1(30), "GrouID = 8050")["InitCount"]);
            // The 90-day row counts clicks on every banner, so the clicks from now and 40 days ago
            // give at least 2.
            Assert.True(Convert.ToInt32(One(bl.GetBannerClickCount(), "NoofDays = 90")["ClickCount"]) >= 2);
            // Within 30 days only today's click on banner 8050 remains, because the other is 40
            // days old.
            Assert.Equal(1L, One(bl.GetBannerClickDrill1Count(30), "BannerID = 8050")["ClickCount"]);
        }

        [Fact]
        public void Downloads()
        {
            CommonLibBL bl = Seed();
            Assert.True(bl.DownloadsSave(Table("DocuID,GrouID,MembID,DocuName",
                new object[] { 8006, 8000, 8001, "Factsheet" }, new object[] { 8007, 8000, 8002, "SOA" })));

            // A nonzero DocuID returns just that document, with the member's name joined in.
            Assert.Equal("Asha Iyer", One(bl.GetDownloadsData(8006, 8000), "")["MembName"]);
            // DocuID 0 returns every download of the group.
            Assert.Equal(2, bl.GetDownloadsData(0, 8000).Select("DocuID IN (8006, 8007)").Length);
            // Document 8006 was saved under group 8000, so asking for it with group 8001 returns
            // nothing.
            Assert.Empty(bl.GetDownloadsData(8006, 8001).Rows);
        }

        [Fact]
        public void SubscriptionAndAddonModules()
        {
            CommonLibBL bl = Seed();
            // The plan runs from 300 days ago to 65 days ahead of the current date. Module 8008 is
            // defined but never taken.
            Database.Exec("INSERT INTO IFASubscription (IFAID, PlanName, StarDate, EndDate) VALUES (8007, 'Gold', current_date - 300, current_date + 65);"
                + "INSERT INTO AddonModule (ModuID, ModuName) VALUES (8007, 'Goal Planner'), (8008, 'Insurance');");
            DateTime remind = DateTime.Today.AddDays(7);

            Assert.True(bl.AddonTrialModuleSave(Table("IFAID,ModuID,EndDate", new object[] { 8007, 8007, DateTime.Today.AddDays(15) })));
            DataSet subscription = bl.GetSubscriptionDetails(8007);
            Assert.Equal("Gold", One(subscription.Tables[0], "")["PlanName"]);
            // The trial module saved above shows up in the second table with IsTrial set.
            Assert.Equal(true, One(subscription.Tables[1], "")["IsTrial"]);
            Assert.True(bl.UpdateNewModulesReminderDate(P("IFAID", 8007, "RemiDate", remind)));
            DataSet modules = bl.AddonModulesGet(P("IFAID", 8007));
            Assert.Equal(true, One(modules.Tables[0], "ModuID = 8007")["IsTaken"]);
            Assert.Equal(false, One(modules.Tables[0], "ModuID = 8008")["IsTaken"]);
            // The reminder date passed to UpdateNewModulesReminderDate comes back unchanged in the
            // second table.
            Assert.Equal(remind, One(modules.Tables[1], "")["RemiDate"]);
            bl.SaveFOIFAAppReneLog(P("IFAID", 8007, "ValiTillDate", remind, "Remarks", "Renewed"));
            Assert.Equal("Renewed", Database.Exec("SELECT Remarks FROM FOIFAAppReneLog WHERE IFAID = 8007"));
            // DaysLeft is the EndDate minus the current date, 65 days.
            Assert.Equal(65, One(bl.GetCAMPSExpiryDetail(), "IFAID = 8007")["DaysLeft"]);
        }

        [Fact]
        public void AlertsVersionNotesAndConsent()
        {
            CommonLibBL bl = Seed();
            // This transaction gives MFTran a ModiDate that GetWMPROLatestModiDate must not fall
            // below.
            Trans(8008, new object[] { 8008, 8000, 1, 1, "2024-01-05", 10, 100 });
            // One alert runs from today to tomorrow. The other ended yesterday, so only "SIP due"
            // may be returned.
            Database.Exec("INSERT INTO HomePageAlert (UserID, AlertText, StarDate, EndDate) VALUES (8008, 'SIP due', current_date, current_date + 1),"
                + " (8008, 'old', current_date - 9, current_date - 1);"
                + "INSERT INTO VersionNote (VersNumb, ReleDate, NoteText) VALUES ('80.8', current_date, 'notes');");

            Assert.Equal("SIP due", One(bl.GetHomePageAlertData(P("UserID", 8008)).Tables[0], "")["AlertText"]);
            // Before UpdateVersionViewStatus runs, the note reads as not viewed for advisor 8008.
            Assert.Equal(false, One(bl.GetUpdatedVersionDetails(P("IFAID", 8008)), "")["IsViewed"]);
            Assert.True(bl.UpdateVersionViewStatus(8008));
            Assert.Equal(true, One(bl.GetUpdatedVersionDetails(P("IFAID", 8008, "VersNumb", "80.8")), "")["IsViewed"]);
            string latest = bl.GetWMPROLatestModiDate();
            // Both values use the 'YYYY-MM-DD HH24:MI:SS' layout, so ordinal string order is time
            // order and the latest date must sort at or after this transaction's.
            Assert.True(string.CompareOrdinal(latest, (string)Database.Exec("SELECT to_char(ModiDate, 'YYYY-MM-DD HH24:MI:SS') FROM MFTran WHERE TranID = 8008")) >= 0);
            Assert.True(bl.UpdatePrivacyPolicyStatus(P("UserID", 8008)));
            Assert.Equal(true, Database.Exec("SELECT IsAccepted FROM PrivPoliAcce WHERE UserID = 8008"));
        }

        [Fact]
        public void CustomerSelectionAndFilters()
        {
            CommonLibBL bl = Seed();
            DataTable groups = Table("GrouID", new object[] { 8000 });

            // An empty member view with group 8000 selected yields all members of that group, 8001
            // and 8002.
            Assert.Equal(2, bl.GetGroupMembersTable(groups.DefaultView, Table("MembID").DefaultView).Select("MembID IN (8001, 8002)").Length);
            DataSet filters = bl.GetCommonFilterData(P("GrouID", 8000));
            Assert.Equal("Iyer Family", One(filters.Tables[0], "")["GrouName"]);
            // The five tables are the group, its two members, the AMCs, the fund categories and
            // the funds with their AMCID.
            Assert.Equal(2, filters.Tables[1].Rows.Count);
            Assert.Equal("Kappa Mutual Fund", One(filters.Tables[2], "AMCID = 8000")["AMCName"]);
            Assert.Single(filters.Tables[3].Select("FundCateID = 8000"));
            Assert.Equal(8000, One(filters.Tables[4], "FundID = 8001")["AMCID"]);
        }

        [Fact]
        public void TransactionCorrections()
        {
            CommonLibBL bl = Seed();
            Trans(8010, new object[] { 8100, 8000, 1, 1, "2024-01-05", 10, 100 });

            // Select() with no filter returns every row as the DataRow[] the method takes.
            bl.MarkAsNotDuplicate(Table("TranID", new object[] { 8100 }).Select());
            // The unknown "NoSuchColumn" parameter must not stop the update of Units and Remarks,
            // and the call returns true.
            Assert.True(bl.UpdateTransactionData(P("TranID", 8100, "Units", 12.5m, "Remarks", "fixed", "NoSuchColumn", 1)));
            // TranID 8999 doesn't exist, so nothing is updated and the method returns false.
            Assert.False(bl.UpdateTransactionData(P("TranID", 8999, "Units", 1m)));
            // Units comes back as text with four decimals, so 12.5 reads "12.5000".
            Assert.Equal("true 12.5000 fixed", Database.Exec("SELECT IsNotDupl || ' ' || Units || ' ' || Remarks FROM MFTran WHERE TranID = 8100"));
        }

        [Fact]
        public void AUMReconciliation()
        {
            CommonLibBL bl = Seed();
            // The folio holds 100 units of fund 8000 and 50 of fund 8001.
            Trans(8011, new object[] { 8110, 8000, 1, 1, "2024-01-05", 100, 1000 }, new object[] { 8111, 8001, 1, 1, "2024-01-05", 50, 500 });
            // The RTA records 150 units for fund 8000 and 50 for 8001, so only fund 8000 differs,
            // by 150 - 100 = 50.
            Database.Exec("INSERT INTO AUMMisMatch (DistID, FoliID, FundID, RTAUnits, AsOnDate) VALUES (8000, 8011, 8000, 150, '2024-03-31'), (8000, 8011, 8001, 50, '2024-03-31');");

            DataSet summary = bl.GetAumReconciliationSummary(8000);
            // One row for the folio proves the fund 8001 line, whose units agree, is left out of
            // the summary.
            Assert.Equal(50m, One(summary.Tables[0], "FoliID = 8011")["DiffUnits"]);
            Assert.Equal(1L, One(summary.Tables[1], "AMCID = 8000")["MisMatchCount"]);
            DataTable tran = Table("TranID,Units", new object[] { 8110, 150m });
            // Setting transaction 8110 to 150 units makes fund 8000 agree with the RTA, so the
            // summary, now called with the string overload, turns empty.
            Assert.True(bl.UpdateTransactions(tran));
            Assert.Empty(bl.GetAumReconciliationSummary("8000").Tables[0].Rows);
            Assert.True(bl.FreezeFolios(Table("FoliID", new object[] { 8011 })));
            Assert.Equal(true, Database.Exec("SELECT IsFrozen FROM FoliMast WHERE FoliID = 8011"));
            Assert.True(bl.DeleteAUMMisMatchData(Table("FoliID,FundID", new object[] { 8011, 8000 })));
            // Only the (8011, 8000) row is deleted, so the fund 8001 row remains.
            Assert.Equal(1L, Database.Exec("SELECT count(*) FROM AUMMisMatch WHERE FoliID = 8011"));
        }

        [Fact]
        public void ARNCorrection()
        {
            CommonLibBL bl = Seed();
            // Both transactions carry ARN-8000, one in January and one in June.
            Trans(8012, new object[] { 8120, 8000, 1, 1, "2024-01-10", 10, 100 }, new object[] { 8121, 8000, 1, 1, "2024-06-10", 10, 100 });

            // The 1 January to 31 March window covers only transaction 8120.
            Assert.True(bl.ARNCorrectionUpdate(P("FoliID", 8012, "OldARN", "ARN-8000", "NewARN", "ARN-8001", "FromDate", new DateTime(2024, 1, 1), "ToDate", new DateTime(2024, 3, 31))));
            int id = Convert.ToInt32(One(bl.ARNCorrectionGet(new DBParameters()).Tables[0], "FoliID = 8012")["ARNCorrID"]);
            Assert.Equal(8120, One(bl.ArnCorrectiontransactiondetails(P("ARNCorrID", id)).Tables[0], "")["TranID"]);
            // Passing the ARNCorrID updates the same correction. Leaving out ToDate opens the
            // window, so both transactions now fall in it.
            Assert.True(bl.ARNCorrectionUpdate(P("ARNCorrID", id, "FoliID", 8012, "OldARN", "ARN-8000", "NewARN", "ARN-8001", "FromDate", new DateTime(2024, 1, 1))));
            Assert.Equal(2, bl.ArnCorrectiontransactiondetails(P("ARNCorrID", id)).Tables[0].Rows.Count);
            Assert.True(bl.ARNCorrectionUpdateTrans(P("ARNCorrID", id)));
            // Applying the correction rewrites both transactions to ARN-8001 and the distributor
            // that owns that ARN, so the DISTINCT aggregate yields a single value.
            Assert.Equal("ARN-8001 8001", Database.Exec("SELECT string_agg(DISTINCT ARN || ' ' || DistID, ',') FROM MFTran WHERE FoliID = 8012"));
            // AppliDate is filled once the correction has been applied.
            Assert.NotEqual(DBNull.Value, One(bl.ARNCorrectionGet(P("ARNCorrID", id)).Tables[0], "")["AppliDate"]);
            Assert.True(bl.ARNCorrectionDelete(P("ARNCorrID", id)));
            Assert.Empty(bl.ARNCorrectionGet(P("ARNCorrID", id)).Tables[0].Rows);
        }

        [Fact]
        public void UnitsNAVAndCost()
        {
            CommonLibBL bl = Seed();
            // Fund 8000 takes 100 units for 1000 and 80 for 1000, loses 30 units on 1 March and 50
            // by switch-out on 1 April. Fund 8001 gets the matching 650 switch-in.
            Trans(8013, new object[] { 8130, 8000, 1, 1, "2024-01-05", 100, 1000 }, new object[] { 8131, 8000, 1, 1, "2024-02-05", 80, 1000 },
                new object[] { 8132, 8000, 2, 0, "2024-03-01", 30, 390 }, new object[] { 8133, 8000, 4, 0, "2024-04-01", 50, 650 },
                new object[] { 8134, 8001, 4, 1, "2024-04-01", 0.65, 650 });
            Database.Exec("INSERT INTO NAVHist VALUES (8000, '2024-01-01', 10) ON CONFLICT DO NOTHING");
            DataTable folios = Table("FoliID", new object[] { 8013 });

            Assert.Equal(156m, bl.GetBalanceUnits(8000, 8013, 5, 1, new DateTime(2024, 3, 31)));
            // 180 is the 100 + 80 units bought before 1 March, so the 30 units out on that day
            // aren't deducted.
            Assert.Equal(180m, bl.GetBalanceUnitsBeforeDividend(8001, 8013, 8000, new DateTime(2024, 3, 1)));
            // The 20 January lookup returns the NAV of 10 from 1 January, formatted to four
            // decimals.
            Assert.Equal("10.0000", bl.GetCWPNAV(8000, new DateTime(2024, 1, 20), 9.5));
            // There is no NAV on or before 31 December 2023, so the fallback 9.5 is returned.
            Assert.Equal("9.5000", bl.GetCWPNAV(8000, new DateTime(2023, 12, 31), 9.5));
            // First in, first out: the 30 units leave the first lot, leaving 70 at 10 (700) plus
            // 80 at 12.5 (1000). That is 1700 over 150 units.
            Assert.Equal(1700 / 150.0, bl.GetAverageCost(8013, 8000, new DateTime(2024, 3, 31)), 6);
            DataRow pair = One(bl.PairingSwtOutSwtIn(8001, folios, new DateTime(2024, 12, 31), false, false, 0, 0, false, 0).Tables[0], "");
            // Switch-out 8133 from fund 8000 pairs with switch-in 8134 into fund 8001, same date
            // and amount 650. The name comes from FundMast.
            Assert.Equal(new object[] { 8133, 8134, "Kappa Liquid Fund" }, new[] { pair["SwtOutTranID"], pair["SwtInTranID"], pair["SwtInFundName"] });
            Assert.Empty(bl.PairingSwtOutSwtIn(8001, folios, new DateTime(2024, 12, 31), false, false, 0, 1, false, 8000, "1/1/2024").Tables[0].Rows);
        }

        [Fact]
        public void SwitchInBalanceIsWhatFIFOLeaves()
        {
            // Fund 8001 gets 1.1 units switched in on 15/03 and 20 on 25/03; the 1.1 units redeemed on 28/03 take the first lot.
            CommonLibBL bl = Seed();
            Trans(8017, new object[] { 8170, 8000, 1, 1, "2024-01-10", 100, 5000 }, new object[] { 8171, 8000, 2, 0, "2024-03-05", 30, 1500 },
                new object[] { 8172, 8000, 4, 0, "2024-03-15", 20, 1000 }, new object[] { 8173, 8001, 4, 1, "2024-03-15", 1.1, 1000 },
                new object[] { 8174, 8001, 2, 0, "2024-03-28", 1.1, 1000 }, new object[] { 8175, 8000, 4, 0, "2024-03-25", 10, 500 },
                new object[] { 8176, 8001, 4, 1, "2024-03-25", 20, 500 });
            DataTable folios = Table("FoliID", new object[] { 8017 });

            // With the fourth argument false, the switch-in lot 8173 is still listed, with a
            // balance of 0 after the redemption used it up.
            Assert.Equal(0m, One(bl.PairingSwtOutSwtIn(8001, folios, new DateTime(2024, 3, 31), false, false, 0, 0, false, 0).Tables[0], "SwtInTranID = 8173")["BalanceUnits"]);
            // With that argument true, only lot 8176, which still holds its 20 units, is returned.
            DataRow pair = One(bl.PairingSwtOutSwtIn(8001, folios, new DateTime(2024, 3, 31), true, false, 0, 0, false, 0).Tables[0], "");
            Assert.Equal(new object[] { 8176, 20m }, new[] { pair["SwtInTranID"], pair["BalanceUnits"] });
        }

        [Fact]
        public void InsuranceLookups()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO InsuMast (InsuID, InsuName) VALUES (8000, 'Life');"
                + "INSERT INTO ProdGrou (ProdGrouId, ProdGrouName) VALUES (8000 % 256, 'Endowment') ON CONFLICT DO NOTHING;"
                + "INSERT INTO ProdMast (ProdID, InsuID, ProdName, ProdGrouId) VALUES (8000, 8000, 'Plan', 8000 % 256);"
                + "INSERT INTO PoliMast (PoliKey, InsuID, PoliNumb, ProdID, MembID, CommDate, Term, PremTerm, IsVMPro) VALUES (8000, 8000, 'P8000', 8000, 8001, '2020-04-01', 10, 10, true);"
                + "INSERT INTO PoliSurvBene (PoliKey, DueDate, Amount) VALUES (8000, '2024-04-01', 20000), (8000, '2027-04-01', 20000);"
                + "INSERT INTO PoliTran (PoliKey, TranTypeID, TranDate, Amount) VALUES (8000, 3, '2025-01-10', 800);");

            // The product group ID is computed in SQL as 8000 % 256, and the same expression is
            // the expected value here.
            Assert.Equal(8000 % 256, One(bl.GetProductCategory(8000), "")["ProdGrouId"]);
            DataTable cashOut = bl.GetCashOutTillDate(8000, true, new DateTime(2026, 1, 1));
            // Before 2026-01-01 the rows start with the 2024 survival benefit as "S", followed by
            // the 2025 policy transaction of type 3 as "W".
            Assert.Equal(new object[] { "S", "W" }, new[] { cashOut.Rows[0]["CashOutType"], cashOut.Rows[1]["CashOutType"] });
        }

        [Fact]
        public void HealthInsuranceQuotes()
        {
            CommonLibBL bl = Seed();
            DataTable quote = Table("GrouID,SumInsu,PoliType,MembID", new object[] { 8000, 500000m, "Floater", 8001 }, new object[] { 8000, 500000m, "Floater", 8002 });

            // Both rows, one per member, go in as one floater quote for group 8000.
            Assert.True(bl.HealthInsuQuote(quote));
            quote.Rows.RemoveAt(1);
            // With the second member removed, this quote covers member 8001 alone, and its new
            // QuotID is returned.
            int quotID = bl.InsertHealthInsuQuote(quote);
            DataSet members = bl.GetHealQuoteMemb(8000);
            // Gender is joined from MembMast, where Asha Iyer is 'F'.
            Assert.Equal("F", One(members.Tables[0], "MembID = 8001")["Gender"]);
            Assert.Equal(2, members.Tables[1].Rows.Count);
            // The quote inserted by InsertHealthInsuQuote counts a single member.
            Assert.Equal(1L, One(members.Tables[1], "QuotID = " + quotID)["MembCount"]);
        }

        [Fact]
        public void SIPMaintenance()
        {
            CommonLibBL bl = Seed();
            // Three inward type-2 transactions of 1000 fall on the 5th of January to March, and
            // one outward on 10 March. Only 8162 is tagged with the upload log U8016 below.
            Trans(8016, new object[] { 8160, 8000, 2, 1, "2024-01-05", 100, 1000 }, new object[] { 8161, 8000, 2, 1, "2024-02-05", 90, 1000 },
                new object[] { 8162, 8000, 2, 1, "2024-03-05", 80, 1000 }, new object[] { 8163, 8000, 2, 0, "2024-03-10", 10, 120 });
            Database.Exec("INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, StarDate, EndDate) VALUES (8016, 8000, 8016, 8000, 'M', 1000, '2024-01-05', '2024-12-05');"
                + "UPDATE MFTran SET UploFileLogID = 'U8016' WHERE TranID = 8162;");
            string sipOf = "SELECT string_agg(TranID || ':' || COALESCE(SIPID, 0), ',' ORDER BY TranID) FROM MFTran WHERE FoliID = 8016";

            IDbTransaction trans = dataLib.Connection.BeginTransaction();
            bl.UpdateSIPMappedData(trans, 8016, 8016, 8000, "S8016", "U8016");
            // After the rollback no transaction is mapped, so the method writes only through the
            // transaction it is given.
            trans.Rollback();
            Assert.Equal("8160:0,8161:0,8162:0,8163:0", Database.Exec(sipOf));
            trans = dataLib.Connection.BeginTransaction();
            bl.UpdateSIPMappedData(trans, 8016, 8016, 8000, "S8016", "U8016");
            trans.Commit();
            // After the commit only 8162, the row tagged U8016, is mapped, and the SIP's
            // UploFileLogID becomes "S8016".
            Assert.Equal("8160:0,8161:0,8162:8016,8163:0 S8016", Database.Exec(sipOf) + " " + Database.Exec("SELECT UploFileLogID FROM SIPMast WHERE SIPID = 8016"));
            bl.GetUpdateMappSIPTrans(8163, 8016, "Map");
            // "Map" attaches 8163 to the SIP, and "UnMap" below detaches it again.
            Assert.Equal("8160:0,8161:0,8162:8016,8163:8016", Database.Exec(sipOf));
            bl.GetUpdateMappSIPTrans(8163, 8016, "UnMap");
            Assert.True(bl.UpdateSIPMapping(8016));
            // Full remapping picks the three inward 1000 transactions within the SIP dates and
            // leaves the outward 8163 unmapped.
            Assert.Equal("8160:8016,8161:8016,8162:8016,8163:0", Database.Exec(sipOf));
            Assert.True(bl.UpdateSystematicID(P("TranID", 8163, "SystType", "SWP", "SystID", 8016)));
            // SystType "SWP" writes the ID into the SWPID column.
            Assert.Equal(8016, Database.Exec("SELECT SWPID FROM MFTran WHERE TranID = 8163"));
            DataSet inOut = bl.GetInwardOutwardTransForActiveSIP(8016, 8000, new DateTime(2024, 12, 5));
            // The active SIP's folio and fund give 3 inward and 1 outward transactions.
            Assert.Equal(new[] { 3, 1 }, new[] { inOut.Tables[0].Rows.Count, inOut.Tables[1].Rows.Count });
            bl.UpdateSIPAsCeased(8016, "5/2/2024", true);
            // The string "5/2/2024" is read day first, giving 5 February 2024.
            Assert.Equal(new DateTime(2024, 2, 5), Database.Exec("SELECT CeasDate FROM SIPMast WHERE SIPID = 8016"));
            // Of the SIP's mapped transactions, only 8162 falls after the 5 February cease date.
            Assert.Equal(8162, One(bl.GetSIPTransactions(new DateTime(2024, 2, 5), 8016).Tables[0], "")["TranID"]);
            bl.DeleteSIPTransactions(new DateTime(2024, 2, 5), 8016);
            // Transaction 8162 is deleted from MFTran itself, not just unmapped, so it drops out
            // of the list.
            Assert.Equal("8160:8016,8161:8016,8163:0", Database.Exec(sipOf));
        }

        [Fact]
        public void SIPMappedDataTakesOnlyTheSIPAmountWithinItsDates()
        {
            CommonLibBL bl = Seed();
            Trans(8018, new object[] { 8180, 8000, 2, 1, "2024-02-10", 200, 2000 }, new object[] { 8181, 8000, 1, 1, "2024-02-20", 700, 7000 },
                new object[] { 8182, 8000, 2, 1, "2024-04-10", 200, 2000 });
            // The SIP is for 2000 a month from 10 January to 10 March.
            Database.Exec("INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, StarDate, EndDate) VALUES (8018, 8000, 8018, 8000, 'M', 2000, '2024-01-10', '2024-03-10')");

            IDbTransaction trans = dataLib.Connection.BeginTransaction();
            bl.UpdateSIPMappedData(trans, 8018, 8018, 8000, null, null);
            trans.Commit();
            // 8180 matches the amount and lies within the dates. 8181 is 7000, and 8182 on 10
            // April is after the end date, so neither is mapped.
            Assert.Equal("8180:8018,8181:0,8182:0", Database.Exec("SELECT string_agg(TranID || ':' || COALESCE(SIPID, 0), ',' ORDER BY TranID) FROM MFTran WHERE FoliID = 8018"));
        }

        [Fact]
        public void ModelPortfolio()
        {
            CommonLibBL bl = Seed();
            // A null ID gives a blank master row for a new model.
            DataRow master = bl.GetMasterRow(null);
            master["ModelName"] = "Aggressive";
            DataSet detail = new DataSet();
            detail.Tables.Add(Table("FundID,AlloPerc", new object[] { 8000, 70 }, new object[] { 8001, 30 }));

            // Saving the new model returns its ID, which the later save and the lookups use.
            int modelID = bl.SaveModelPortFolio(master, detail);
            DataTable funds = bl.GetModelPortFolio(modelID);
            // Fund 8000 comes first, with its 70 percent allocation and the AMC name joined in.
            Assert.Equal(new object[] { 8000, 70m, "Kappa Mutual Fund" }, new[] { funds.Rows[0]["FundID"], funds.Rows[0]["AlloPerc"], funds.Rows[0]["AMCName"] });
            Assert.Equal(2, funds.Rows.Count);
            master = bl.GetMasterRow(modelID);
            master["ModelName"] = "Liquid";
            detail.Tables[0].Rows[0].Delete();
            // Saving a loaded master returns the same model ID instead of creating another.
            Assert.Equal(modelID, bl.SaveModelPortFolio(master, detail));
            Assert.Equal("Liquid", One(bl.GetModelPortFolio(modelID), "FundID = 8001")["ModelName"]);
            Assert.True(bl.DeleteModelDetail(modelID));
            Assert.Empty(bl.GetModelPortFolio(modelID).Rows);
            // Once the details are gone, the string overload finds nothing to delete and returns
            // false.
            Assert.False(bl.DeleteModelDetail(modelID.ToString()));
        }

        [Fact]
        public void RecommendedFunds()
        {
            CommonLibBL bl = Seed();
            bl.SaveRecommendedFunds(Table("FundID,Remarks", new object[] { 8000, "Core" }, new object[] { 8001, "Parking" }));
            // A second save for fund 8000 replaces its remarks, as One below requires a single row
            // for that fund.
            bl.SaveRecommendedFunds(Table("FundID,Remarks", new object[] { 8000, "Core v2" }));

            int recoID = Convert.ToInt32(One(bl.GetRecoFund(null).Tables[0], "FundID = 8000")["RecoFundID"]);
            DataRow reco = One(bl.GetRecoFund(recoID).Tables[0], "");
            Assert.Equal(new object[] { "Core v2", "Kappa Mutual Fund", "Equity" }, new[] { reco["Remarks"], reco["AMCName"], reco["FundCateName"] });
            // The lower-case "kappa" still matches AMC 8000, which has the two recommended funds.
            Assert.Equal(2L, One(bl.GetAMCListInfo("kappa"), "AMCID = 8000")["RecoFundCount"]);
            bl.DeleteRecommendedFund(Table("RecoFundID", new object[] { recoID }));
            // The first delete goes by RecoFundID, this one by FundID column, and either removes
            // the fund.
            bl.DeleteRecommendedFund(Table("FundID", new object[] { 8001 }));
            Assert.Empty(bl.GetRecoFund("").Tables[0].Select("FundID IN (8000, 8001)"));
        }

        #endregion
    }
}
