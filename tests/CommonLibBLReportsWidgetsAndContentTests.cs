/*
 * Integration tests run CommonLibBL against a PostgreSQL database and check both what its methods
 * return and the rows they leave behind. Each test first calls Seed, which inserts a shared AMC,
 * fund, group, folio and user fixture and returns a CommonLibBL bound to the class-wide DataLib.
 * The test then adds its own rows through Database.Exec, calls the business methods, and asserts
 * on the returned tables or on single values read back with Database.Exec. P turns alternating
 * name and value arguments into DBParameters for the methods that take them, and Rows reads a
 * whole query into a DataTable over the shared connection. The book-profit widget tests build a
 * CommonLibBL on a fresh DataLib instead of the seeded one.
 */
using System;
using System.Data;
using System.Linq;
using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold.MF;
using Xunit;

namespace Bralerio.Tests
{
    /// <summary>
    /// CommonLibBL's fund information, widgets, reports, onboarding and app content on PostgreSQL. IDs 9000-9999.
    /// </summary>
    [Collection("Database")]
    public class CommonLibBLReportsWidgetsAndContentTests
    {
        /// <summary>
        /// One connection for the tests of this file, which run one at a time.
        /// </summary>
        private static readonly DataLib Lib = Database.NewDataLib();

        /// <summary>
        /// AMC 9000 with funds 9000 (NAV 10.5 on 1 Jun 2025, 11 on 2 Jun 2025) and 9001; group 9000
        /// (Iyer Family) with members 9001 (folio 9001) and 9002 (folio 9002); user 9000.
        /// </summary>
        private static CommonLibBL Seed()
        {
            // Every insert ends in ON CONFLICT DO NOTHING, so each test can call Seed on a
            // database that already holds these rows, and the existing rows stay as they are.
            // Member 9001's PAN is stored in lower case, and the PDF password test expects it back
            // upper-cased.
            Database.Exec("INSERT INTO AMCMast (AMCID, AMCName) VALUES (9000, 'Nine AMC') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FundCate VALUES (9000, 'Equity') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FundMast (FundID, AMCID, FundFullName, FundCateID) VALUES (9000, 9000, 'Nine Equity Fund', 9000),"
                + " (9001, 9000, 'Nine Debt Fund', 9000) ON CONFLICT DO NOTHING;"
                + "INSERT INTO NAVHist VALUES (9000, '2025-06-01', 10.5), (9000, '2025-06-02', 11) ON CONFLICT DO NOTHING;"
                + "INSERT INTO GrouMast (GrouID, GrouCode, GrouName, HeadMembID) VALUES (9000, 'G9000', 'Iyer Family', 9001) ON CONFLICT DO NOTHING;"
                + "INSERT INTO MembMast (MembID, GrouID, MembName, MembBirtDate, PAN) VALUES (9001, 9000, 'Kiran Iyer', '1980-05-10', 'abcde9001f'),"
                + " (9002, 9000, 'Lata Iyer', '1985-01-20', 'PQRSX9002K') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) VALUES (9001, 9000, 9001, 'F9001'), (9002, 9000, 9002, 'F9002') ON CONFLICT DO NOTHING;"
                + "INSERT INTO UserMaster (UserID, UserName) VALUES (9000, 'Iyer Advisor') ON CONFLICT DO NOTHING;");
            // The returned object uses the shared Lib, so its reads go through the same connection
            // that Rows uses.
            return new CommonLibBL(Lib);
        }

        /// <summary>
        /// Arguments alternate name, value, name, value, so P("UserID", 9000, "ReportID", 9022)
        /// yields two parameters. With an odd count the last name has no value, and reading
        /// nameValues[i + 1] throws IndexOutOfRangeException. A non-string in a name slot throws
        /// InvalidCastException from the cast.
        /// </summary>
        private static DBParameters P(params object[] nameValues)
        {
            var parameters = new DBParameters();
            // The index steps by 2, so each pass uses one pair, and the parameters keep the order
            // they were given in.
            for (int i = 0; i < nameValues.Length; i += 2) parameters.Add(new DBParameter((string)nameValues[i], nameValues[i + 1]));
            return parameters;
        }

        /// <summary>
        /// Used where a check needs whole rows; the Database.Exec checks in this class compare a
        /// single value.
        /// </summary>
        private static DataTable Rows(string sql)
        {
            return Lib.FillDataTable(sql);
        }

        /// <summary>
        /// Fact-sheet lookup, ISIN matching, index change and watch-list deletion all use the one
        /// seeded AMC and fund 9000.
        /// </summary>
        [Fact]
        public void FundFactSheetsExchangeSchemesIndicesAndWatchList()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO FundFactSheet VALUES (9000, '2025-05-31', '/fs/nine-eq.pdf');"
                + "INSERT INTO ExchScheMast (ExchScheID, ISIN, ExchScheCode, ExchScheName, FundID) VALUES (9019, 'INF900A01019', 'NINEQ-G', 'Nine Equity Growth', 9000);"
                + "INSERT INTO IndeHist VALUES ('SENSEX', '2025-06-01', 80000), ('SENSEX', '2025-06-02', 79200);"
                + "INSERT INTO WatchList VALUES (9000, 9000), (9000, 9001)");

            // Fact sheets are filtered by the AMCID parameter and come back with the AMC name
            // joined in.
            DataTable factSheets = bl.GetFundFactSheet(P("AMCID", 9000));
            Assert.Equal("/fs/nine-eq.pdf", factSheets.Rows.Cast<DataRow>().Single()["FactSheetPath"]);
            Assert.Equal("Nine AMC", factSheets.Rows[0]["AMCName"]);
            // The second ISIN matches no scheme, and the Single call below confirms it adds no row
            // to the result.
            DataTable schemes = bl.GetExchangeSchemesDetails(new[] { "INF900A01019", "INF900XXXXXX" });
            Assert.Equal("Nine Equity Fund", schemes.Rows.Cast<DataRow>().Single()["FundFullName"]);
            // SENSEX moves from 80000 to 79200 over the two seeded days. Change is 79200 - 80000 =
            // -800, ChangePerc is -800 / 80000 × 100 = -1, and IndeValue is the later reading.
            DataRow sensex = bl.GetSensexNiftyData().Select("IndeName = 'SENSEX'").Single();
            Assert.Equal(new object[] { 79200m, -800m, -1m }, new[] { sensex["IndeValue"], sensex["Change"], sensex["ChangePerc"] });
            // The first delete returns true because the row existed. The repeat returns false
            // because that user and fund pair is already gone, and fund 9001 stays on the list.
            Assert.True(bl.DeleteWatchListFund(9000, 9000));
            Assert.False(bl.DeleteWatchListFund(9000, 9000));
            Assert.Equal(9001, Database.Exec("SELECT FundID FROM WatchList WHERE UserID = 9000"));
        }

        /// <summary>
        /// Saving a bank name that differs only in letter case must not add a second row, and the
        /// first spelling is the one kept.
        /// </summary>
        [Fact]
        public void OtherInvestmentBankIsAddedOnceThenDeleted()
        {
            CommonLibBL bl = Seed();
            bl.SaveBankForOtherInvestment("Canara Bank");
            bl.SaveBankForOtherInvestment("canara bank");

            // The filter compares in lower case, so it would catch both spellings if a second row
            // had been added.
            DataRow[] banks = bl.GetBankDetailsForOtherInvestment().Rows.Cast<DataRow>()
                .Where(r => ((string)r["IssuedByName"]).ToLower() == "canara bank").ToArray();
            Assert.Equal("Canara Bank", Assert.Single(banks)["IssuedByName"]);
            // Deleting by the stored IssuedByID must remove that row, so the lookup by the same ID
            // finds nothing.
            bl.DeleteBankFromOtherInvestment(Convert.ToInt32(banks[0]["IssuedByID"]));
            Assert.Empty(bl.GetBankDetailsForOtherInvestment().Select("IssuedByID = " + banks[0]["IssuedByID"]));
        }

        [Fact]
        public void BookProfitStopLossWidgetStoresCostReturnAndXIRR()
        {
            // Folio 9001 bought 100 units for 1000 a year before the last NAV (11); on that NAV date it sold
            // 20 units for 300 and was paid a dividend of 50: 300 + 50 + 880 = 1230 a year after 1000.
            Seed();
            // TranTypeID 1 rows are inward purchases, 2 an outward sale and 3 a dividend carrying
            // no units. BookProfStopLoss gives folio 9001 targets of 25 and 10 in fund 9000.
            Database.Exec("INSERT INTO MFTran (AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount) VALUES"
                + " (9000, 9001, 9000, 1, 1, '2024-06-02', 100, 1000), (9000, 9001, 9000, 2, 0, '2025-06-02', 20, 300),"
                + " (9000, 9001, 9000, 3, 0, '2025-06-02', 0, 50);"
                + "INSERT INTO BookProfStopLoss VALUES (9001, 9000, 25, 10)");

            // The builder returns nothing the test uses. Its output is read back from
            // BookProfStopLossWidg.
            new CommonLibBL(Database.NewDataLib()).GetDataForBookProfitStopLossWidget(9000, 1);

            DataRow widget = Rows("SELECT * FROM BookProfStopLossWidg WHERE FoliID = 9001").Rows.Cast<DataRow>().Single();
            // 80 units remain at NAV 11, giving a market value of 880, and the cost is the 80/100
            // share of 1000, which is 800. AbsRet 23 is (300 + 50 + 880 - 1000) / 1000 × 100. XIRR
            // equals AbsRet because the flows span exactly 365 days. BookProfitAt and StopLossAt
            // are the seeded 25 and 10, and AsOnDate is the last NAV date.
            Assert.Equal(new object[] { 9001, 800m, 880m, 25m, 10m, 23m, 23m, new DateTime(2025, 6, 2) },
                new[] { widget["MembID"], widget["CostAmount"], widget["MarketValue"], widget["BookProfitAt"], widget["StopLossAt"],
                    widget["AbsRet"], widget["XIRR"], widget["AsOnDate"] });
        }

        [Fact]
        public void BookProfitWidgetCostFollowsTheFIFOSettingAndBonusOnlyHoldingsReturn100()
        {
            // Folio 9004 (fund 9001, NAV 12) bought 100 units for 1000, then 100 for 1200, and sold 100:
            // 1100 at the plain average cost, 1200 on FIFO (the newer lot is left). Folio 9005 holds only
            // 10 bonus units, at no cost.
            Seed();
            // The UserSett row gives user 9036 a setting of '1'. Calling the widget for 9036
            // instead of 9000 is what turns folio 9004's cost to FIFO.
            Database.Exec("INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) VALUES (9004, 9000, 9001, 'F9004'), (9005, 9000, 9001, 'F9005');"
                + "INSERT INTO NAVHist VALUES (9001, '2025-06-02', 12);"
                + "INSERT INTO MFTran (AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount) VALUES"
                + " (9000, 9004, 9001, 1, 1, '2024-06-02', 100, 1000), (9000, 9004, 9001, 1, 1, '2024-12-02', 100, 1200),"
                + " (9000, 9004, 9001, 2, 0, '2025-01-02', 100, 1150), (9000, 9005, 9000, 5, 1, '2025-01-02', 10, 0);"
                + "INSERT INTO BookProfStopLoss VALUES (9004, 9001, 20, 5), (9005, 9000, 20, 5);"
                + "INSERT INTO UserSett VALUES (9036, 1, 15, '1')");
            // Both widget runs write the same folio's row, so this query is read after each run.
            const string sql = "SELECT CostAmount FROM BookProfStopLossWidg WHERE FoliID = 9004";

            new CommonLibBL(Database.NewDataLib()).GetDataForBookProfitStopLossWidget(9000, 1);
            // Average cost: 200 units cost 2200, or 11 a unit, so the 100 units left cost 1100.
            Assert.Equal(1100m, Database.Exec(sql));
            new CommonLibBL(Database.NewDataLib()).GetDataForBookProfitStopLossWidget(9036, 1);
            // FIFO: the sale uses up the first 100-unit lot bought at 10, leaving the lot that
            // cost 1200.
            Assert.Equal(1200m, Database.Exec(sql));
            DataRow bonus = Rows("SELECT * FROM BookProfStopLossWidg WHERE FoliID = 9005").Rows[0];
            // The 10 bonus units of fund 9000 at NAV 11 are worth 110. With a cost of zero, the
            // expected AbsRet is 100 and XIRR is 0.
            Assert.Equal(new object[] { 0m, 110m, 100m, 0m }, new[] { bonus["CostAmount"], bonus["MarketValue"], bonus["AbsRet"], bonus["XIRR"] });
        }

        /// <summary>
        /// A folio whose units have all been sold must have its widget row removed on the next run.
        /// </summary>
        [Fact]
        public void BookProfitWidgetDropsTheRowOfAHoldingSoldOut()
        {
            Seed();
            // The INSERT prefix is kept in a constant so the later sale goes into MFTran with the
            // same column list.
            const string tran = "INSERT INTO MFTran (AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount) VALUES ";
            Database.Exec("INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) VALUES (9006, 9000, 9001, 'F9006');"
                + tran + "(9000, 9006, 9000, 1, 1, '2025-02-28', 50, 500); INSERT INTO BookProfStopLoss VALUES (9006, 9000, 20, 5)");
            const string sql = "SELECT count(*) FROM BookProfStopLossWidg WHERE FoliID = 9006";

            new CommonLibBL(Database.NewDataLib()).GetDataForBookProfitStopLossWidget(9000, 1);
            // In PostgreSQL count(*) returns a 64-bit integer, hence the long literal.
            Assert.Equal(1L, Database.Exec(sql));
            // Selling all 50 units brings the holding to zero.
            Database.Exec(tran + "(9000, 9006, 9000, 2, 0, '2025-03-03', 50, 520)");
            new CommonLibBL(Database.NewDataLib()).GetDataForBookProfitStopLossWidget(9000, 1);
            // The rerun removes the row that the first run wrote for this folio.
            Assert.Equal(0L, Database.Exec(sql));
        }

        [Fact]
        public void ScheduledReportIsSavedReadAndItsLinkChecked()
        {
            CommonLibBL bl = Seed();
            // Without a ScheRepoID the call inserts a schedule and returns its new ID.
            int id = bl.SaveScheduleReportMangData(P("UserID", 9000, "ReportID", 9022, "GrouID", 9000, "Frequency", "M",
                "NextDate", new DateTime(2026, 9, 1), "EmaiID", "a@iyer.in"));

            // Passing the ID back updates that row in place and returns the same ID, so the
            // frequency, next date and e-mail take the second set of values.
            Assert.Equal(id, bl.SaveScheduleReportMangData(P("ScheRepoID", id, "UserID", 9000, "ReportID", 9022, "GrouID", 9000,
                "Frequency", "Q", "NextDate", new DateTime(2026, 10, 1), "EmaiID", "b@iyer.in")));
            // Reading by user yields exactly one schedule, with the group name joined in.
            DataRow report = bl.GetScheduleReportMangData(P("UserID", 9000)).Tables[0].Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { id, "Iyer Family", "Q", "b@iyer.in" },
                new[] { report["ScheRepoID"], report["GrouName"], report["Frequency"], report["EmaiID"] });
            // A schedule saved without LinkActive starts with its link active. After the column is
            // cleared directly, the check reports false.
            Assert.True(bl.CheckScheduledLinkStatus(P("ScheRepoID", id)));
            Database.Exec("UPDATE ScheRepoMang SET LinkActive = false WHERE ScheRepoID = " + id);
            Assert.False(bl.CheckScheduledLinkStatus(P("ScheRepoID", id)));
        }

        [Fact]
        public void ScheduledReportLinkIsSavedAndAnUnknownReportIsNotUpdated()
        {
            CommonLibBL bl = Seed();
            // This schedule has no group and is created with its link inactive.
            int id = bl.SaveScheduleReportMangData(P("UserID", 9040, "ReportID", 9022, "Frequency", "M", "LinkActive", false));

            Assert.False(bl.CheckScheduledLinkStatus(P("ScheRepoID", id)));
            // An update that omits LinkActive leaves the stored false in place.
            Assert.Equal(id, bl.SaveScheduleReportMangData(P("ScheRepoID", id, "UserID", 9040, "ReportID", 9022, "Frequency", "Q")));
            Assert.False(bl.CheckScheduledLinkStatus(P("ScheRepoID", id)));
            // Only an explicit LinkActive of true turns the link back on.
            bl.SaveScheduleReportMangData(P("ScheRepoID", id, "UserID", 9040, "ReportID", 9022, "Frequency", "Q", "LinkActive", true));
            Assert.True(bl.CheckScheduledLinkStatus(P("ScheRepoID", id)));
            // An ID that matches no stored schedule makes the save return 0.
            Assert.Equal(0, bl.SaveScheduleReportMangData(P("ScheRepoID", id + 1000, "UserID", 9040, "ReportID", 9022, "Frequency", "Q")));
        }

        [Fact]
        public void ReportMailBacksAreQueuedChartedAndMarkedSent()
        {
            CommonLibBL bl = Seed();
            // Member 9002 has two purchases in folio 9002: 50 units for 500 before the cut-off
            // date and 10 units for 120 after it.
            Database.Exec("INSERT INTO MFTran (AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount) VALUES"
                + " (9000, 9002, 9000, 1, 1, '2025-01-10', 50, 500), (9000, 9002, 9000, 1, 1, '2026-01-10', 10, 120)");
            // The customer view and the mailing list are in-memory tables with one column each.
            var customers = new DataTable();
            customers.Columns.Add("MembID", typeof(int));
            customers.Rows.Add(9002);
            var mailingList = new DataTable();
            mailingList.Columns.Add("EmaiID");
            mailingList.Rows.Add("m@iyer.in");

            // With 31 Dec 2025 as the date, only the earlier purchase counts. The result is 1, and
            // a type C row is queued in RepoMailBack for report 9023.
            Assert.Equal(1, bl.ValidateTransCountForComprehensivePortfolio(9000, "ifa@iyer.in", "lata@iyer.in", false, "v", "o", 9000, 9023,
                customers.DefaultView, new DateTime(2025, 12, 31), null, true, mailingList, true));
            int mailBackID = Convert.ToInt32(Database.Exec("SELECT MailBackID FROM RepoMailBack WHERE ReportID = 9023"));
            // The mailing-list address is copied into RepoMailBackList under the queued
            // MailBackID.
            Assert.Equal("m@iyer.in", Database.Exec("SELECT EmaiID FROM RepoMailBackList WHERE MailBackID = " + mailBackID));
            DataRow chart = bl.GetDataForComprehensivePortfolioChart().Select("MailBackID = " + mailBackID).Single();
            // The chart value is the 50 units held at that date times NAV 11, which is 550, under
            // the seeded Equity category.
            Assert.Equal(new object[] { 9002, "Equity", 550m }, new[] { chart["CustID"], chart["FundCateName"], chart["MarketValue"] });

            // The caller's WHERE text may be a bare condition or start with WHERE.
            Assert.Equal(2, bl.ValidateTransCountForSystranlist(9000, "ifa@iyer.in", null, false, "v", "o", 9000, 9024, "FoliID = 9002", 1));
            // The WHERE form with a date condition matches only the 2026 purchase, so the count is
            // 1.
            Assert.Equal(1, bl.ValidateTransCountForSystranlist(9000, "ifa@iyer.in", null, false, "v", "o", 9000, 9024,
                " WHERE MembID = 9002 AND TranDate > '2025-12-31'", 1));
            // With 9 as the last argument, the two matching transactions fall short: the result is
            // 0 and no S row is added for this call.
            Assert.Equal(0, bl.ValidateTransCountForSystranlist(9000, "ifa@iyer.in", null, false, "v", "o", 9000, 9024, "FoliID = 9002", 9));
            // The profit-and-loss list is queued only above the count given.
            Assert.Equal(2, bl.ValidateTransCountForProfLossFolioist(9000, "ifa@iyer.in", null, false, "v", "o", 9000, 9025, "FoliID = 9002", 2));
            // Both calls return 2, but the order listing below shows only one P row queued.
            Assert.Equal(2, bl.ValidateTransCountForProfLossFolioist(9000, "ifa@iyer.in", null, false, "v", "o", 9000, 9025, "FoliID = 9002", 1));
            // In MailBackID order, RepoMailBack holds one C row counting 1, two S rows counting 2
            // and 1, and one P row counting 2.
            Assert.Equal("C1,S2,S1,P2", string.Join(",", Rows("SELECT RepoType, TranCount FROM RepoMailBack WHERE ReportID BETWEEN 9023 AND 9025"
                + " ORDER BY MailBackID").Rows.Cast<DataRow>().Select(r => r[0].ToString() + r[1])));

            // The status 'S' and the report file name are stored together on the queued mail-back.
            bl.UpdateReportMailBackStatus(mailBackID, 'S', "/r/9023.pdf");
            Assert.Equal("S/r/9023.pdf", Database.Exec("SELECT Status || ReportFileName FROM RepoMailBack WHERE MailBackID = " + mailBackID));
            // Once its status is S, the mail-back no longer appears among the chart rows.
            Assert.Empty(bl.GetDataForComprehensivePortfolioChart().Select("MailBackID = " + mailBackID));
        }

        [Fact]
        public void ReportOptionsLetterheadAndPDFPassword()
        {
            CommonLibBL bl = Seed();
            // Only a Header letterhead is stored for user 9000.
            Database.Exec("INSERT INTO SubBrokLettHead (UserID, LettHeadType, CompName, City) VALUES (9000, 'Header', 'Iyer Sub Broker', 'Chennai')");
            var options = new DataTable();
            options.Columns.Add("MenuID", typeof(int));
            options.Columns.Add("OptiName");
            options.Columns.Add("OptiValue");
            options.Rows.Add(9024, "Sort", "Name");
            options.Rows.Add(9024, "ShowXIRR", "Y");

            // Saving the same options a second time must replace the values rather than add
            // duplicates.
            Assert.True(bl.SaveReportOptions(options));
            options.Rows[0]["OptiValue"] = "Value";
            Assert.True(bl.SaveReportOptions(options));
            // Two options remain, and Sort holds the changed value. ShowXIRR comes back first
            // although Sort was added first.
            Assert.Equal("ShowXIRR=Y,Sort=Value", string.Join(",", bl.GetReportOptions(9024).Rows.Cast<DataRow>().Select(r => r["OptiName"] + "=" + r["OptiValue"])));
            Assert.Equal("Iyer Sub Broker", bl.GetLetterHead_Subbroker(9000, "Header").Rows[0]["CompName"]);
            // Asking for a Footer returns no rows; the Header is not used in its place.
            Assert.Empty(bl.GetLetterHead_Subbroker(9000, "Footer").Rows);
            // With member 0, both members of group 9000 are returned, each PAN upper-cased, so the
            // lower-case seed comes back as ABCDE9001F.
            Assert.Equal("ABCDE9001F,PQRSX9002K", string.Join(",", bl.GetPDFPassword(9000, 0).Rows.Cast<DataRow>().Select(r => r["PDFPassword"])));
            // A member ID narrows the result to that member's single row.
            Assert.Equal("PQRSX9002K", bl.GetPDFPassword(9000, 9002).Rows.Cast<DataRow>().Single()["PDFPassword"]);
        }

        [Fact]
        public void OnboardingLookUpsAndEkyc()
        {
            CommonLibBL bl = Seed();
            // Two branches share the bank name and the city Zedpur, and the pin code maps to the
            // same city.
            Database.Exec("INSERT INTO BankIFSC VALUES ('NINE0009001', 'Nine Bank', 'Adyar', NULL, 'Zedpur', 'Tamil Nadu'),"
                + " ('NINE0009002', 'Nine Bank', 'Guindy', NULL, 'Zedpur', 'Tamil Nadu');"
                + "INSERT INTO PinCodeMast VALUES (909001, 'Zedpur', 'Tamil Nadu');"
                + "INSERT INTO EkycLogi VALUES (9000, 'iyer', 's3cret', true);"
                + "INSERT INTO MembBSERegi VALUES (9001, 'B9001')");

            // The IFSC search ignores case: "nine" matches both codes.
            Assert.Equal(2, bl.GetIFSCCityData("IFSC", "nine").Tables[0].Rows.Count);
            // The city search on "zed" returns a single row even though two branches are in
            // Zedpur.
            Assert.Equal("Tamil Nadu", bl.GetIFSCCityData("City", "zed").Tables[0].Rows.Cast<DataRow>().Single()["State"]);
            Assert.Equal("Zedpur", bl.GetCityStateDeta(909001).Rows[0]["City"]);
            // The password is read from IFA 9000's EkycLogi row.
            Assert.Equal("s3cret", bl.GetEkycPassword(P("IFAID", 9000)).Tables[0].Rows[0]["EkycPassword"]);
            // The save returns the stored row, so the caller gets the member and status without a
            // second read.
            DataRow saved = bl.SaveEkycDetails(P("IFAID", 9000, "MembID", 9001, "PAN", "ABCDE9001F", "EkycStatus", "Verified", "EkycRefeNumb", "R-9")).Tables[0].Rows[0];
            Assert.Equal(new object[] { 9001, "Verified" }, new[] { saved["MembID"], saved["EkycStatus"] });
            // IFA 9000's EkycLogi row carries true. IFA 9001 has no row, yet the method still
            // returns a row, with false.
            Assert.Equal(true, bl.GetIFAIsRegistered(P("IFAID", 9000)).Tables[0].Rows[0]["IsRegistered"]);
            Assert.Equal(false, bl.GetIFAIsRegistered(P("IFAID", 9001)).Tables[0].Rows[0]["IsRegistered"]);
            // A MembBSERegi row exists only for member 9001.
            Assert.True(bl.IsMembBSERegistrar(9001));
            Assert.False(bl.IsMembBSERegistrar(9002));
        }

        [Fact]
        public void RiskProfileIsUpdatedAndReadForTheGroup()
        {
            CommonLibBL bl = Seed();
            var profiles = new DataTable();
            profiles.Columns.Add("MembID", typeof(int));
            profiles.Columns.Add("RiskScore", typeof(int));
            profiles.Columns.Add("RiskProfName");
            // Only member 9001 is profiled, and member 9002 is left without a profile.
            profiles.Rows.Add(9001, 70, "Aggressive");

            // The update stamps RiskProfDate with today's date.
            Assert.True(bl.RiskProfileDetailsUpdate(profiles));
            // Reading by group returns both members with 9001 first, and nulls for the member
            // without a profile.
            DataTable group = bl.RiskProfileDetailsGet(P("GrouID", 9000)).Tables[0];
            Assert.Equal(new object[] { 70, "Aggressive", DateTime.Today }, new[] { group.Rows[0]["RiskScore"], group.Rows[0]["RiskProfName"], group.Rows[0]["RiskProfDate"] });
            Assert.Equal(DBNull.Value, group.Rows[1]["RiskScore"]);
            // Reading by member returns only that member.
            Assert.Equal(9001, bl.RiskProfileDetailsGet(P("MembID", 9001)).Tables[0].Rows.Cast<DataRow>().Single()["MembID"]);
        }

        [Fact]
        public void HealthCheckReadsInvestorsAndKeepsTheLatestCheck()
        {
            CommonLibBL bl = Seed();
            // Member 9003 belongs to no group and holds 10 units of fund 9000.
            Database.Exec("INSERT INTO MembMast (MembID, MembName, MembBirtDate) VALUES (9003, 'Mohan Rao', '1970-01-01');"
                + "INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) VALUES (9003, 9000, 9003, 'F9003');"
                + "INSERT INTO MFTran (AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount) VALUES (9000, 9003, 9000, 1, 1, '2025-01-10', 10, 100)");

            // The first check is saved with an explicit date, 1 Jan 2025.
            Assert.True(bl.SaveHealthCheckData(P("MembID", 9003, "ChecDate", new DateTime(2025, 1, 1), "HealScore", 55, "HealResult", "Fair")));
            // The second save gives no ChecDate, and the check is dated today.
            Assert.True(bl.SaveHealthCheckData(P("MembID", 9003, "HealScore", 72, "HealResult", "Good")));
            DataRow investor = bl.GetInvestorDataforHealthCheck().Tables[0].Select("MembID = 9003").Single();
            // Age is a plain year difference because the birthday is 1 January. The market value
            // is 10 × 11 = 110, and the later check, dated today with score 72, is the one
            // reported.
            Assert.Equal(new object[] { DateTime.Today.Year - 1970, 110m, DateTime.Today, 72m },
                new[] { investor["Age"], investor["MarketValue"], investor["LastChecDate"], investor["LastHealScore"] });
        }

        [Fact]
        public void BannerIsAddedEditedAndDeleted()
        {
            CommonLibBL bl = Seed();
            // Menu 9028 is inserted so the banner's menu name can be joined.
            Database.Exec("INSERT INTO WMPROMenuMast (MenuID, MenuName) VALUES (9028, 'Offers')");

            // ID 0 inserts a new banner, and 9000 in the ninth argument is stored as CBy.
            Assert.True(bl.EditUpdateBannerDeta(0, "Diwali", "Festive", "Offer", 0, null, "/b/d.png", 0, 9000, 0));
            // The insert returns only success, so the new ID is found by banner name.
            int id = Convert.ToInt32(bl.GetBannerDeta(0).Select("BannerName = 'Diwali'").Single()["BannerID"]);
            // Editing the existing ID changes the name and menu and records 9 as MBy.
            Assert.True(bl.EditUpdateBannerDeta(id, "Diwali 2", "Festive", "Offer", 9028, "http://x/d", "/b/d2.png", 1, 0, 9));
            // An unknown banner ID returns false.
            Assert.False(bl.EditUpdateBannerDeta(9999, "None", null, null, 0, null, null, 0, 0, 9));
            DataRow banner = bl.GetBannerDeta(id).Rows.Cast<DataRow>().Single();
            // CBy keeps 9000 from the insert, while MBy is 9.
            Assert.Equal(new object[] { "Diwali 2", "Offers", 9000, 9 }, new[] { banner["BannerName"], banner["MenuName"], banner["CBy"], banner["MBy"] });
            bl.DeleteBannerDetail(id);
            // After the delete, the banner is no longer returned by its ID.
            Assert.Empty(bl.GetBannerDeta(id).Rows);
        }

        [Fact]
        public void PosterIsAddedEditedAndDeleted()
        {
            CommonLibBL bl = Seed();
            // ID 0 inserts a poster with CBy 9000, and its ID is then looked up by description.
            Assert.True(bl.EditUpdatePosterMaster(0, "New year", "/p/ny.png", 0, 9000, 0));
            int id = Convert.ToInt32(bl.GetPosterDeta(0).Select("PosterDesc = 'New year'").Single()["PosterID"]);

            // Editing sets the description, image, SystemPoster 1 and MBy 9.
            Assert.True(bl.EditUpdatePosterMaster(id, "New year 2026", "/p/ny2.png", 1, 0, 9));
            // An unknown poster ID returns false.
            Assert.False(bl.EditUpdatePosterMaster(9999, "None", null, 0, 0, 9));
            DataRow poster = bl.GetPosterDeta(id).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "New year 2026", "/p/ny2.png", 1, 9 }, new[] { poster["PosterDesc"], poster["PosterImage"], poster["SystemPoster"], poster["MBy"] });
            bl.DeletePosterDetail(id);
            // After the delete, the poster is no longer returned by its ID.
            Assert.Empty(bl.GetPosterDeta(id).Rows);
        }

        [Fact]
        public void ThemeLauncherLogosAndDomain()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO ThemeMast VALUES (9000, 'Blue', 'Subject to market risks');"
                + "INSERT INTO WMPRODomain VALUES (9000, 'iyer-wealth', 'https://iyer.example.in')");

            // BottText is read from theme 9000's ThemeMast row.
            Assert.Equal("Subject to market risks", bl.GetThemeMasterData(9000).Rows[0]["BottText"]);
            // ID 0 creates a logo and launcher image pair, with 9000 as creator.
            Assert.True(bl.EditUpdateLaucherData(0, "/l/9-logo.png", "/l/9-lau.png", 9000, 0, 9000, 0));
            int logoID = Convert.ToInt32(bl.GetLauncherData(0).Select("LogoImage = '/l/9-logo.png'").Single()["LogoID"]);
            // The edit replaces both images and records 8 as the logo modifier and 9 as the
            // launcher modifier, while LogoCBy keeps 9000.
            Assert.True(bl.EditUpdateLaucherData(logoID, "/l/9-logo2.png", "/l/9-lau2.png", 0, 8, 0, 9));
            DataRow launcher = bl.GetLauncherData(logoID).Rows[0];
            Assert.Equal(new object[] { "/l/9-lau2.png", 9000, 8, 9 }, new[] { launcher["LauImage"], launcher["LogoCBy"], launcher["LogoMBy"], launcher["LauMBy"] });
            // A second logo of the same type replaces the first, leaving one Panel row with the
            // later path.
            Assert.True(bl.UpdateAdminPanelLogo("Panel", "/a/1.png"));
            Assert.True(bl.UpdateAdminPanelLogo("Panel", "/a/2.png"));
            Assert.Equal("/a/2.png", bl.GetWMPROLogo().Select("LogoType = 'Panel'").Single()["LogoPath"]);
            // The domain URL is read from WMPRODomain for domain 9000.
            Assert.Equal("https://iyer.example.in", bl.GetWMPRODomain().Tables[0].Select("DomainID = 9000").Single()["DomainURL"]);
        }

        [Fact]
        public void MenuIsCustomisedAndListed()
        {
            CommonLibBL bl = Seed();
            // An existing menu 9031 is inserted with order 1.
            Database.Exec("INSERT INTO WMPROMenuMast (MenuID, MenuName, MenuOrde) VALUES (9031, 'Reports', 1)");

            // An existing ID updates the name, icon, MenuView 0 and MBy 9.
            Assert.True(bl.EditUpdateMenuCustomization(9031, "My Reports", "All reports", "/i/r.png", 0, 9, 0));
            // ID 0 adds a new menu named Goals.
            Assert.True(bl.EditUpdateMenuCustomization(0, "Goals", "Goal planner", "/i/g.png", 9000, 0, 1));
            // An unknown menu ID returns false.
            Assert.False(bl.EditUpdateMenuCustomization(9999, "None", null, null, 0, 9, 1));
            DataRow menu = bl.GetWMProMenuMast(9031).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "My Reports", "/i/r.png", 0, 9 }, new[] { menu["MenuName"], menu["MenuIcon"], menu["MenuView"], menu["MBy"] });
            DataTable list = bl.GetWMPROMenuList();
            // The menu list shows the updated MenuView.
            Assert.Equal(0, list.Select("MenuID = 9031").Single()["MenuView"]);
            Assert.Single(list.Select("MenuName = 'Goals'"));
        }

        [Fact]
        public void WidgetsLayoutsAndPresetTemplates()
        {
            CommonLibBL bl = Seed();
            // Widget 9032 belongs to template 9032, Starter, through one mapping row.
            Database.Exec("INSERT INTO WidgetMaster (WidgID, WidgName) VALUES (9032, 'AUM');"
                + "INSERT INTO WidgTempMast VALUES (9032, 'Starter'); INSERT INTO WidgTempMapp VALUES (9032, 9032, 1, 9000)");

            // The saved WidgetTitle is stored as WidgName.
            Assert.True(bl.SaveWidgetMaster(new WidgetMaster { WidgetTitle = "Birthdays", WidgetSetting = "{\"days\":7}", CBy = 9000 }));
            int widgID = Convert.ToInt32(bl.GetWidget(0).Select("WidgName = 'Birthdays'").Single()["WidgID"]);
            // Editing sets WidgTitle, the thumbnail and MBy, while WidgName keeps the original
            // title.
            Assert.True(bl.EditUpdateWidgetSettings(widgID, "Client birthdays", "{}", 0, 9, "/w/b.png"));
            DataRow widget = bl.GetWidget(widgID).Rows[0];
            Assert.Equal(new object[] { "Birthdays", "Client birthdays", "/w/b.png", 9 }, new[] { widget["WidgName"], widget["WidgTitle"], widget["WidgThumb"], widget["MBy"] });

            // The layout has type 2 and its widgets in the order given.
            Assert.True(bl.SaveLayoutMaster(new Layout_AppConfig_Master { LayoutName = "Sub", LayoutType = 2, WidgetIDs = new[] { widgID, 9032 }, CBy = 9000 }));
            DataSet layouts = bl.GetLayout();
            object layoID = layouts.Tables[0].Select("LayoName = 'Sub'").Single()["LayoID"];
            // WidgOrde follows the order of the WidgetIDs array.
            Assert.Equal(new object[] { widgID, 9032 }, layouts.Tables[1].Select("LayoID = " + layoID, "WidgOrde").Select(r => r["WidgID"]).ToArray());
            // The new widget is listed for layout type 2 at order 1, but not for type 1.
            Assert.Equal(1, bl.GetWidgetList(2).Select("WidgID = " + widgID).Single()["WidgOrde"]);
            Assert.Empty(bl.GetWidgetList(1).Select("WidgID = " + widgID));

            // The template becomes a preset layout named Starter that holds widget 9032.
            bl.InsertLayoutTemplate(9032);
            DataSet presets = bl.GetPresetLayoutData();
            object presetID = presets.Tables[0].Select("LayoName = 'Starter'").Single()["LayoID"];
            Assert.Equal(9032, presets.Tables[1].Select("LayoID = " + presetID).Single()["WidgID"]);
            // The layout saved above is not among the presets.
            Assert.Empty(presets.Tables[0].Select("LayoID = " + layoID));
        }

        [Fact]
        public void DeviceIDsAndWhatsAppLog()
        {
            CommonLibBL bl = Seed();
            // Two saves for the same group must leave a single GCMID, the later one.
            bl.UpdateDeviceGCMID(P("GrouID", 9000, "GCMID", "gcm-a"));
            bl.UpdateDeviceGCMID(P("GrouID", 9000, "GCMID", "gcm-b"));
            bl.UpdateAdvisorDeviceID(P("UserID", 9000, "DeviceID", "dev-9"));
            bl.SaveWhatsAppLog(P("GrouID", 9000, "MobiNumb", "9800009000", "Message", "Your SIP is due"));

            Assert.Equal("gcm-b", Database.Exec("SELECT GCMID FROM InveDevi WHERE GrouID = 9000"));
            // The advisor's device ID is returned for user 9000, and user 9001 gets no rows.
            Assert.Equal("dev-9", bl.GetDeviceIdOfAdvisor(9000).Rows[0]["DeviceID"]);
            Assert.Empty(bl.GetDeviceIdOfAdvisor(9001).Rows);
            Assert.Equal("Your SIP is due", Database.Exec("SELECT Message FROM WhatsAppLog WHERE MobiNumb = '9800009000'"));
        }

        [Fact]
        public void SOARequestsAreRaisedAndRead()
        {
            CommonLibBL bl = Seed();
            // The new request's ID comes back as a string, which is why it is parsed before the
            // lookup.
            string first = bl.AddSOARequest(P("UserID", 9034, "MembID", 9001, "PAN", "ABCDE9001F", "EmaiID", "kiran@iyer.in",
                "FromDate", new DateTime(2024, 4, 1), "ToDate", new DateTime(2025, 3, 31)));
            // The second request is raised without dates.
            string second = bl.AddSOARequest(P("UserID", 9034, "MembID", 9002, "PAN", "PQRSX9002K", "EmaiID", "lata@iyer.in"));

            // A new request has status P and keeps the ToDate it was given.
            DataRow request = bl.GetSOARequestStatus(P("SOAReqeID", int.Parse(first))).Rows.Cast<DataRow>().Single();
            Assert.Equal(new object[] { "Kiran Iyer", "P", new DateTime(2025, 3, 31) }, new[] { request["MembName"], request["ReqeStatus"], request["ToDate"] });
            // Listing by user puts the later request first.
            Assert.Equal(second + "," + first, string.Join(",", bl.GetSOARequestStatus(P("UserID", 9034)).Rows.Cast<DataRow>().Select(r => r["SOAReqeID"])));
            // The login details come back as a single row carrying the second request's address.
            Assert.Equal("lata@iyer.in", bl.GetSOARequestLogiDeta(P("UserID", 9034)).Tables[0].Rows.Cast<DataRow>().Single()["EmaiID"]);
        }

        [Fact]
        public void CAMS360SecurityAnswersAreSavedAndReplaced()
        {
            CommonLibBL bl = Seed();
            var cams = new DataSet();
            // The answers go in the DataSet's first table.
            DataTable answers = cams.Tables.Add();
            answers.Columns.Add("QuesID", typeof(int));
            answers.Columns.Add("Question");
            answers.Columns.Add("Answer");
            answers.Rows.Add(9001, "First school?", "St Xavier");
            answers.Rows.Add(9002, "Pet name?", "Tom");

            Assert.True(bl.SaveCAMS360SecurityAnswers(cams));
            answers.Rows[1]["Answer"] = "Bruno";
            // The second save replaces the answer for QuesID 9002 instead of adding a row.
            Assert.True(bl.SaveCAMS360SecurityAnswers(cams));
            // Sorted by QuesID, the answers read St Xavier then Bruno.
            Assert.Equal("St Xavier,Bruno", string.Join(",", bl.GetCAMS360SecurityAnswers().Select("QuesID IN (9001, 9002)", "QuesID").Select(r => r["Answer"])));
        }

        [Fact]
        public void GoogleDriveFlagAWSSettingsAndImportPasswords()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO AWSConf VALUES (9000, 'bucket-9', 'AKIA-9', 'secret-9', 'ap-south-1');"
                + "INSERT INTO ImpoFilePass VALUES (9000, 'KARVY', 'k@9'), (9000, 'CAMS', 'c@9')");

            // Setting the flag succeeds for user 9000 and returns false for 9999, which has no
            // UserMaster row.
            Assert.True(bl.UpdateGoogleDriveConfigured(true, 9000));
            Assert.False(bl.UpdateGoogleDriveConfigured(true, 9999));
            Assert.Equal(true, Database.Exec("SELECT IsGDriveConfigured FROM UserMaster WHERE UserID = 9000"));
            Assert.Equal("bucket-9", bl.GetAWSData(P("IFAID", 9000)).Tables[0].Rows[0]["BucketName"]);
            // The import passwords come back with CAMS before KARVY, although KARVY was inserted
            // first.
            Assert.Equal("CAMS=c@9,KARVY=k@9", string.Join(",", bl.GetImportFilePassword(9000).Rows.Cast<DataRow>().Select(r => r["FileType"] + "=" + r["FilePassword"])));
        }
    }
}
