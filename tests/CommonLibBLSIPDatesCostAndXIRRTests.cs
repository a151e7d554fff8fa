/*
 * Integration tests that check CommonLibBL's mutual fund results against rows written to a real
 * database. Each test calls Seed to insert groups, members, funds, folios, NAVs, transactions, SIP
 * and STP plans and holidays, then gets a CommonLibBL built on this instance's DataLib. Some tests
 * insert more rows of their own before asserting. The tests then compare holiday-adjusted dates,
 * FIFO lots, unit balances, average cost, stored fund returns, generated SIP and STP rows, and
 * XIRR percentages against hand-worked figures. The Column helper turns a whole DataTable column
 * into one comma-joined string, so a single assertion checks every row and its order.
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
    /// CommonLibBL's mutual fund calculations: holidays and SIP dates, FIFO lots,
    /// average cost and fund returns, back-dated SIP/STP rows, XIRR. IDs 7000-7999.
    /// </summary>
    [Collection("Database")]
    public class CommonLibBLSIPDatesCostAndXIRRTests : IDisposable
    {
        /// <summary>
        /// Valuation date for most cost and XIRR checks. It is the last NAV date seeded for funds
        /// 7001 and 7002, so folio 7001's 40 units at NAV 14 give the closing value of 560 passed
        /// to GetXIRR.
        /// </summary>
        private static readonly DateTime Valuation = new DateTime(2018, 6, 1);
        /// <summary>
        /// xUnit makes a new class instance for each test, so each test gets its own DataLib.
        /// Seed's CommonLibBL and the direct FillDataTable queries share it.
        /// </summary>
        private readonly DataLib dataLib = Database.NewDataLib();

        public void Dispose()
        {
            // Runs after each test, so the DataLib opened for that test is released when the test
            // ends.
            dataLib.Dispose();
        }

        /// <summary>
        /// Group 7000 (members 7001, 7002) and group 7001 (members 7003, 7004); AMC 7000; equity fund
        /// 7001 (category 1, type 'Q'), liquid fund 7002 (category 2, type 'N'), fund 7003 (NAVs only).
        /// Folio 7001 (member 7001, fund 7001): buys 100 @10 and 80 @11, dividend reinvestment (type 4)
        /// 10 @12, redemption 150 @13 on 2018-01-01; 40 units @14 = 560 on 2018-06-01.
        /// Folio 7002 (member 7002, fund 7002): 1000 in, 1030 out, nothing held.
        /// Folio 7005 (member 7003): SIP 7001 on the 15th from 2017-01-15 (February posted), STP 7001.
        /// Holidays: 2017-04-10 of fund 7002, 2017-05-01 of fund 7001.
        /// </summary>
        private CommonLibBL Seed()
        {
            // Every insert ends with ON CONFLICT DO NOTHING, so calling Seed again when the rows
            // already exist leaves them as they are instead of failing on duplicate keys. Fund
            // 7003's NAVs (a 0 on 2018-04-30 and a drop to 6 on 2018-05-25) feed
            // FundReturnsPerPeriod. The UserSett rows give user 7001 the value '1' and user 7002
            // '0' for setting 15, which GetCalculateOnFIFOBasisFlag reads.
            Database.Exec("INSERT INTO GrouMast (GrouID, GrouCode, GrouName) VALUES (7000, 'G7000', 'Iyer Family'), (7001, 'G7001', 'Shah Family') ON CONFLICT DO NOTHING;"
                + "INSERT INTO MembMast (MembID, GrouID, MembName, ShorName) VALUES (7001, 7000, 'Asha Iyer', 'Asha'), (7002, 7000, 'Ravi Iyer', 'Ravi'),"
                + " (7003, 7001, 'Meena Shah', 'Meena'), (7004, 7001, 'Kiran Shah', 'Kiran') ON CONFLICT DO NOTHING;"
                + "INSERT INTO AMCMast (AMCID, AMCName, AMCShorName) VALUES (7000, 'Sun AMC', 'SUN') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FundType (FundTypeID, FundTypeName, EquiType) VALUES (7001, 'Equity', 'Q'), (7002, 'Debt', 'N') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FundMast (FundID, AMCID, FundFullName, FundShorName, FundCateID, FundTypeID, FundClasID) VALUES"
                + " (7001, 7000, 'Sun Equity Fund', 'SEF', 1, 7001, 1), (7002, 7000, 'Sun Liquid Fund', 'SLF', 2, 7002, 2), (7003, 7000, 'Sun Index Fund', 'SIF', 1, 7001, 1) ON CONFLICT DO NOTHING;"
                + "INSERT INTO DistMast (DistID, DistName, ARN) VALUES (7001, 'Sun Dist', 'ARN-7001') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) VALUES (7001, 7000, 7001, 'F7001'), (7002, 7000, 7002, 'F7002'), (7003, 7000, 7004, 'F7003'),"
                + " (7004, 7000, 7004, 'F7004'), (7005, 7000, 7003, 'F7005'), (7006, 7000, 7003, 'F7006'), (7007, 7000, 7004, 'F7007') ON CONFLICT DO NOTHING;"
                + "INSERT INTO NAVHist (FundID, NAVDate, NAV) VALUES (7001, '2017-01-02', 10), (7001, '2017-03-01', 10.5), (7001, '2017-06-01', 11), (7001, '2017-09-01', 12),"
                + " (7001, '2017-12-01', 12.5), (7001, '2018-01-01', 13), (7001, '2018-06-01', 14), (7002, '2017-01-02', 100), (7002, '2017-12-01', 103), (7002, '2018-06-01', 104),"
                + " (7003, '2015-06-01', 9), (7003, '2017-06-01', 10), (7003, '2018-03-01', 10), (7003, '2018-04-30', 0), (7003, '2018-05-25', 6), (7003, '2018-06-01', 12) ON CONFLICT DO NOTHING;"
                + "INSERT INTO MFTran (TranID, AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount, NAV, DistID, BrokRate, SIPID) VALUES"
                + " (7001, 7000, 7001, 7001, 1, 1, '2017-01-02', 100, 1000, 10, 7001, 0.5, NULL), (7002, 7000, 7001, 7001, 1, 1, '2017-06-01', 80, 880, 11, 7001, 0.5, NULL),"
                + " (7003, 7000, 7001, 7001, 4, 1, '2017-09-01', 10, 120, 12, NULL, NULL, NULL), (7004, 7000, 7001, 7001, 3, 0, '2018-01-01', 150, 1950, 13, NULL, NULL, NULL),"
                + " (7005, 7000, 7002, 7002, 1, 1, '2017-01-02', 10, 1000, 100, NULL, NULL, NULL), (7006, 7000, 7002, 7002, 3, 0, '2017-12-01', 10, 1030, 103, NULL, NULL, NULL),"
                + " (7010, 7000, 7005, 7001, 2, 1, '2017-02-15', 50, 500, 10, NULL, NULL, 7001) ON CONFLICT DO NOTHING;"
                + "INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, EntrLoad, StarDate, EndDate, SIPDay, DistID) VALUES"
                + " (7001, 7000, 7005, 7001, 'M', 500, 0, '2017-01-15', '2017-12-15', 15, 7001) ON CONFLICT DO NOTHING;"
                + "INSERT INTO STPMast (STPID, AMCID, FoliID, FundIDFrom, FundIDTo, Frequency, StarDate, EndDate, ExitLoad, WithAmou, WithUnit, WithBasi) VALUES"
                + " (7001, 7000, 7005, 7001, 7002, 'M', '2017-03-10', '2017-05-10', 0, 260, 0, 1) ON CONFLICT DO NOTHING;"
                + "INSERT INTO Holiday (HoliID, HoliDate, FundID) VALUES (7001, '2017-04-10', 7002), (7002, '2017-05-01', 7001) ON CONFLICT DO NOTHING;"
                + "INSERT INTO UserSett (UserID, ApplID, SettMastID, SettValue) VALUES (7001, 1, 15, '1'), (7002, 1, 15, '0') ON CONFLICT DO NOTHING;");
            // Built on the same DataLib the tests query directly, so rows that UpdateFundReturns
            // writes to FundRetu are read back through it.
            return new CommonLibBL(dataLib);
        }

        private static DateTime D(int year, int month, int day)
        {
            return new DateTime(year, month, day);
        }

        /// <summary>
        /// The column's values, dates as MM-dd, joined by commas.
        /// </summary>
        private static string Column(DataTable table, string column)
        {
            // Dates drop their year and print as MM-dd. Other values go through Convert.ToString,
            // so decimals keep their stored scale (such as 30.0000) and DBNull prints as an empty
            // string, which is how an unset PropDate shows up as a gap between commas.
            return string.Join(",", table.Rows.Cast<DataRow>().Select(row => row[column] is DateTime ? ((DateTime)row[column]).ToString("MM-dd") : Convert.ToString(row[column])));
        }

        /// <summary>
        /// SIP plans as the SIP posting screen lists them, with the names it shows.
        /// </summary>
        private DataTable SIPPlans(params int[] sipIDs)
        {
            // The distributor is LEFT JOINed because plans inserted by later tests have no DistID;
            // an inner join would drop them. The integer IDs are joined into the IN list, and
            // ORDER BY SIPID fixes the plan order that the expected date strings follow.
            return dataLib.FillDataTable("SELECT s.*, g.GrouCode, m.ShorName, a.AMCShorName, a.AMCName, f.FundShorName, f.FundFullName, o.FoliNumb,"
                + " 'SIP ' || s.SIPID AS \"SIP Master\", d.ARN FROM SIPMast s JOIN FoliMast o ON o.FoliID = s.FoliID JOIN MembMast m ON m.MembID = o.MembID"
                + " JOIN GrouMast g ON g.GrouID = m.GrouID JOIN AMCMast a ON a.AMCID = s.AMCID JOIN FundMast f ON f.FundID = s.FundID"
                + " LEFT JOIN DistMast d ON d.DistID = s.DistID WHERE s.SIPID IN (" + string.Join(",", sipIDs) + ") ORDER BY s.SIPID");
        }

        #region Features

        [Fact]
        public void HolidaysAndSIPScheduleDates()
        {
            CommonLibBL bl = Seed();
            // Holiday rows are fetched once and passed to CheckDate, so every CheckDate call below
            // works from this same table.
            DataTable holidays = bl.GetHoliday();

            // DataTable.Select with a #date# literal confirms the seeded holiday is among
            // GetHoliday's rows and is tied to fund 7002.
            Assert.Single(holidays.Select("HoliDate = #2017-04-10# AND FundID = 7002"));
            // 8 Apr 2017 is a Saturday. With true it moves past Sunday the 9th and Monday the
            // 10th, fund 7002's holiday, to 11 Apr. With false the same date comes back unchanged.
            Assert.Equal(D(2017, 4, 11), bl.CheckDate(D(2017, 4, 8), 7002, holidays, true));
            Assert.Equal(D(2017, 4, 8), bl.CheckDate(D(2017, 4, 8), 7002, holidays, false));
            // The 10 Apr holiday belongs to fund 7002 only, so for fund 7001 that Monday stays as
            // it is.
            Assert.Equal(D(2017, 4, 10), bl.CheckDate(D(2017, 4, 10), 7001, holidays, true));
            // 10 Mar plus a month is 10 Apr, the fund 7002 holiday, so the default call returns 11
            // Apr.
            Assert.Equal(D(2017, 4, 11), bl.GetSIPNextDate(7002, D(2017, 3, 10), 'M'));
            // With the defaults, fund 7001's 15 Apr is returned although it is a Saturday. Passing
            // true, true moves it to Monday 17 Apr, while true, false keeps it.
            Assert.Equal(D(2017, 4, 15), bl.GetSIPNextDate(7001, D(2017, 3, 15), 'M'));
            Assert.Equal(D(2017, 4, 17), bl.GetSIPNextDate(7001, D(2017, 3, 15), 'M', true, true));
            Assert.Equal(D(2017, 4, 15), bl.GetSIPNextDate(7001, D(2017, 3, 15), 'M', true, false));
            // Day 10 has already passed on 20 Jan. The quarterly start comes back as 10 Apr, three
            // months on from 10 Jan.
            Assert.Equal(D(2017, 4, 10), bl.GetSIPStartDate(D(2017, 1, 20), 10, 'Q'));
        }

        [Fact]
        public void FIFOLotsAndUnitAvailability()
        {
            CommonLibBL bl = Seed();

            // The three-argument call counts the 1 Jan redemption of 150. It empties lot 7001's
            // 100 and takes 50 of lot 7002's 80, leaving 30 of that lot and the dividend
            // reinvestment's 10.
            DataTable lots = bl.CalculateFIFO(7001, 7001, D(2018, 1, 1));
            Assert.Equal("7002,7003", Column(lots, "TranID"));
            Assert.Equal("30.0000,10.0000", Column(lots, "Units"));
            // The lot row carries the distributor name reached through tran 7002's DistID 7001.
            Assert.Equal("Sun Dist", lots.Rows[0]["DistName"]);
            // Table 0 holds the inward rows (two buys and the reinvestment) and table 1 the
            // outward redemption, each with its original units.
            DataSet inOut = bl.GetInwardOutwardData(7001, 7001, D(2018, 1, 1));
            Assert.Equal("100.0000,80.0000,10.0000", Column(inOut.Tables[0], "Units"));
            Assert.Equal("150.0000", Column(inOut.Tables[1], "Units"));
            // 100 + 80 + 10 - 150 = 40 units held on 1 Jan 2018 when filtered by AMC 7000.
            Assert.Equal(40m, bl.GetAvailableUnits(7000, 7001, 7001, D(2018, 1, 1), 0, 0));
            // Passing 7004, the redemption's TranID, as the fifth argument gives 190, the inward
            // total without that redemption.
            Assert.Equal(190m, bl.GetAvailableUnits(0, 7001, 7001, D(2018, 1, 1), 7004, 0));
            // On a date before any transaction the result equals the sixth argument, 7.
            Assert.Equal(7m, bl.GetAvailableUnits(0, 7001, 7001, D(2016, 1, 1), 0, 7));
            // User 7001's setting is '1' and gives true. User 7002's '0' and user 7003, who has no
            // row, both give false.
            Assert.True(bl.GetCalculateOnFIFOBasisFlag(7001, 1));
            Assert.False(bl.GetCalculateOnFIFOBasisFlag(7002, 1));
            Assert.False(bl.GetCalculateOnFIFOBasisFlag(7003, 1));
        }

        [Fact]
        public void AverageCostAndFundReturns()
        {
            CommonLibBL bl = Seed();

            // Newest first over the 40 units held: 10 units costing 120, then 30 of the 80 @11.
            Assert.Equal(11.25, bl.GetAVGCost(7001, 7001, Valuation), 6);
            // Folio 7002 holds no units after its redemption, and its average cost comes back as
            // 0.
            Assert.Equal(0, bl.GetAVGCost(7002, 7002, Valuation));
            bl.UpdateFundReturns();
            DataRow returns = dataLib.FillDataTable("SELECT * FROM FundRetu WHERE FundID = 7001").Rows[0];
            // Fund 7001 went from NAV 11 on 2017-06-01 to 14 on 2018-06-01: (14 / 11 - 1) x 100 =
            // 27.27. The period is exactly one year, so the absolute and annualised figures agree.
            Assert.Equal(new object[] { 14m, Valuation, 27.27m, 27.27m },
                new object[] { returns["CurrNAV"], returns["CurrNAVDate"], returns["Abs1Year"], returns["Anu1Year"] });
        }

        [Fact]
        public void BackDatedSIPAndSTPTransactions()
        {
            CommonLibBL bl = Seed();
            // One ProgressTask is shared by both SIP calls and the STP call below.
            ProgressTask progress = new ProgressTask();

            // 15 Jan is a Sunday, 15 Feb is posted already, 15 Apr is a Saturday.
            DataTable sip = bl.GetSIPTranscations(MFDEMasters.SIP, SIPPlans(7001), D(2017, 1, 1), D(2017, 6, 30), progress);
            Assert.Equal("01-16,03-15,04-17,05-15,06-15", Column(sip, "TranDate"));
            // PropDate is filled only where the instalment date was moved: Sunday 15 Jan and
            // Saturday 15 Apr.
            Assert.Equal("01-15,,04-15,,", Column(sip, "PropDate"));
            // Index counts instalments from the plan start, so the posted February instalment
            // leaves a gap at 2.
            Assert.Equal("1,3,4,5,6", Column(sip, "Index"));
            // 500 divided by the latest NAV on or before each date: 500 / 10 = 50 until 1 Mar, 500
            // / 10.5 = 47.6190 from March, and 500 / 11 = 45.4545 from 1 Jun.
            Assert.Equal("50,47.6190,47.6190,47.6190,45.4545", Column(sip, "Units"));
            Assert.Equal("2,2,2,2,2", Column(sip, "EntrMode"));
            Assert.Equal(100, progress.CounterValue);
            DataTable posting = bl.GetSIPTranscations(MFDEMasters.SIP, SIPPlans(7001), D(2017, 5, 1), D(2017, 5, 31), progress, true);
            // With the trailing true and a May window, only the 15 May instalment comes back, and
            // its EntrMode is 3 instead of 2.
            Assert.Equal("05-15|3", Column(posting, "TranDate") + "|" + Column(posting, "EntrMode"));

            // STP plans are read straight from STPMast; unlike SIPPlans, no joined names are
            // added.
            DataTable plans = dataLib.FillDataTable("SELECT * FROM STPMast WHERE STPID = 7001");
            // Tables[0] holds the inward rows for the target fund and Tables[1] the outward rows
            // from the source fund.
            DataSet stp = bl.GetSTPTranscations(MFDEMasters.STP, plans, D(2017, 1, 1), D(2017, 12, 31), progress, false);
            DataTable inward = stp.Tables[0], outward = stp.Tables[1];
            // 10 Apr is a holiday of the target fund 7002.
            Assert.Equal("03-10,04-11,05-10", Column(outward, "TranDate"));
            // The inward PropDate keeps the planned dates, including 10 Apr, although the transfer
            // went through on 11 Apr.
            Assert.Equal("03-10,04-10,05-10", Column(inward, "PropDate"));
            // The first outward row has type 7 and comes from fund 7001: 260 / 10.5 = 24.7619
            // units. PrevUnits 50 equals the posted 15 Feb instalment, folio 7005's only earlier
            // holding in fund 7001.
            Assert.Equal("7,7001,260.00,24.7619,50", string.Join(",", new[] { "TranTypeID", "FundID", "Amount", "Units", "PrevUnits" }.Select(c => Convert.ToString(outward.Rows[0][c]))));
            // The matching inward row has type 6 into fund 7002: 260 / 100 = 2.60 units at fund
            // 7002's NAV of 100.
            Assert.Equal("6,7002,260.00,2.60", string.Join(",", new[] { "TranTypeID", "FundID", "Amount", "Units" }.Select(c => Convert.ToString(inward.Rows[0][c]))));
        }

        [Fact]
        public void FolioFundXIRRToAValuationDate()
        {
            CommonLibBL bl = Seed();

            Assert.Equal(37.9030, bl.GetXIRR(7000, 7001, 7001, 560, Valuation, 0), 4);
            // The overload that takes a bool instead of the trailing int gives the same rate for
            // the same flows.
            Assert.Equal(37.9030, bl.GetXIRR(0, 7001, 7001, 560, Valuation, true), 4);
            Assert.Equal(-63.6336, bl.GetXIRR(7000, 7001, 7001, 560, Valuation, 1), 4);
            // The window's Sunday end (31 Dec) reaches Monday, taking in the redemption of 1 Jan.
            Assert.Equal(392.0067, bl.GetXIRRForSIP(7000, 7001, 7001, 560, Valuation, 0, D(2017, 6, 1), D(2017, 12, 31)), 4);
            // Without a valuation date, the result is only checked to be below the rate at
            // Valuation.
            Assert.True(bl.GetXIRR(7000, 7001, 7001, 560) < 37.9);
        }

        [Fact]
        public void FolioFundXIRRUpToATillDate()
        {
            CommonLibBL bl = Seed();

            // 190 units @12.5 on 31 Dec 2017, before the redemption.
            Assert.Equal(33.5341, bl.GetXIRR(7000, 7001, 7001, 2375, D(2017, 12, 31), D(2017, 12, 31), true), 4);
            // The overload with a leading bool gives the same rate to the same till date.
            Assert.Equal(33.5341, bl.GetXIRR(true, 0, 7001, 7001, 2375, D(2017, 12, 31), D(2017, 12, 31), true), 4);
        }

        [Fact]
        public void MemberXIRR()
        {
            CommonLibBL bl = Seed();

            // Member 7001 has only folio 7001, so the member rate equals that folio's rate.
            Assert.Equal(37.9030, bl.GetXIRR(7001, 560, XIRRType.Member, Valuation, Valuation), 4);
            // Member 7002's folio bought 1000 on 2 Jan 2017 and redeemed 1030 on 1 Dec 2017, 333
            // days later, with no closing value: 1.03^(365/333) - 1 = 3.2930%.
            Assert.Equal(3.2930, bl.GetXIRR(true, 7002, 0, XIRRType.Member, Valuation, Valuation), 4);
        }

        [Fact]
        public void MemberXIRRVariants()
        {
            CommonLibBL bl = Seed();

            // Folio 7002 is all redeemed, so leaving redeemed units out leaves folio 7001 alone.
            Assert.Equal(37.9030, bl.GetXIRR(true, true, 7000, 560, XIRRType.Group, Valuation, Valuation), 4);
            // A trailing 2 leaves only fund 7002's flows (TranIDs 7005 and 7006, as
            // XIRRCashFlowTables shows), giving folio 7002's 3.2930.
            Assert.Equal(3.2930, bl.GetXIRR(true, 7000, 0, XIRRType.Group, Valuation, Valuation, 2), 4);
            // The rates are compared to six decimal places, with no valuation date on either side.
            Assert.Equal(bl.GetXIRR(7001, 560, XIRRType.Member, true), bl.GetXIRR(7000, 560, XIRRType.Group, false), 6);
        }

        [Fact]
        public void GroupXIRR()
        {
            CommonLibBL bl = Seed();

            // Both folios' flows are combined with the closing 560, which gives a rate between
            // folio 7001's 37.9030 and folio 7002's 3.2930.
            Assert.Equal(25.3457, bl.GetXIRR(7000, 560, XIRRType.Group, Valuation, Valuation, true), 4);
            // A trailing 1 keeps only fund 7001's flows, so the result is folio 7001's rate.
            Assert.Equal(37.9030, bl.GetXIRR(true, 7000, 560, XIRRType.Group, Valuation, Valuation, true, 1), 4);
        }

        [Fact]
        public void MultiMemberFundTypeAndAdHocXIRR()
        {
            CommonLibBL bl = Seed();
            // A hand-built FoliID/FundID pair table that limits the realized XIRR and cash-flow
            // queries to folio 7002 in fund 7002.
            DataTable pairs = new DataTable();
            pairs.Columns.Add("FoliID", typeof(int));
            pairs.Columns.Add("FundID", typeof(int));
            pairs.Rows.Add(7002, 7002);

            // Members passed as a comma-separated list give the same rate as group 7000 as a
            // whole.
            Assert.Equal(25.3457, bl.GetXIRR(true, false, "7001,7002", 560, XIRRType.Member, Valuation, Valuation, true), 4);
            // 'Q' is the EquiType of fund type 7001 and 'N' that of 7002. Each call gives the rate
            // of the one folio whose fund has that type.
            Assert.Equal(37.9030, bl.GetXIRR(true, true, 7000, 560, 'Q', 0, XIRRType.Group, Valuation, Valuation), 4);
            Assert.Equal(3.2930, bl.GetXIRR(true, true, 7000, 0, 'N', 7002, XIRRType.Group, Valuation, Valuation, 2), 4);
            // The characters '1' and '2' match the fund categories of 7001 and 7002 and give the
            // same rates as the type filters above.
            Assert.Equal(37.9030, bl.GetXIRR(7000, true, 560, Valuation, Valuation, 7001, '1'), 4);
            Assert.Equal(3.2930, bl.GetXIRR(7000, true, 0, Valuation, Valuation, 0, '2', 2), 4);
            Assert.Equal(25.3457, bl.GetXIRR("7001,7002", "0", 0, 7000, 0, Valuation, Valuation, 560, false, 2), 4);
            // Realized: the pair's flows alone, closed with nothing at today's date.
            Assert.Equal(3.2930, bl.GetXIRR(true, true, 0, 0, 0, 7000, Valuation, pairs), 4);
        }

        [Fact]
        public void XIRRCashFlowTables()
        {
            CommonLibBL bl = Seed();
            DataTable pairs = new DataTable();
            pairs.Columns.Add("FoliID", typeof(int));
            pairs.Columns.Add("FundID", typeof(int));
            pairs.Rows.Add(7002, 7002);

            // All four fund 7001 transactions of folio 7001 come back, in TranID order.
            Assert.Equal("7001,7002,7003,7004", Column(bl.GetXIRRDataForGroup(true, true, 7000, 0, XIRRType.Group, Valuation, Valuation, true), "TranID"));
            Assert.Equal("7005,7006", Column(bl.GetXIRRDataForGroup(true, 7000, 0, XIRRType.Group, Valuation, Valuation, true, 2), "TranID"));
            // The string overload for folio and fund 7002 returns that folio's buy and redemption.
            Assert.Equal("7005,7006", Column(bl.GetXIRRDataForFolioFund("7002", "7002", 7002, 0, 0, Valuation, false, 1), "TranID"));
            // Only the pair table's folio 7002 flows come back: the inward buy, then the outward
            // redemption.
            Assert.Equal("1,0", Column(bl.GetXIRRDataRealizedForGroup(true, true, 0, 0, 0, 7000, Valuation, pairs), "IsInward"));
            // Of the rows dated between 1 Jun and 31 Dec 2017, only folio 7001's buy and
            // reinvestment come back with these arguments; folio 7002's redemption of 1 Dec is not
            // among them.
            Assert.Equal("06-01,09-01", Column(bl.GetXIRRDataPeriodic(false, 0, 0, 0, 7000, 0, D(2017, 12, 31), D(2017, 6, 1), 1), "TranDate"));
        }

        #endregion

        #region Rules

        [Fact]
        public void XIRRSigns()
        {
            CommonLibBL bl = Seed();
            // Folio 7003: 1000 in and a reinvested dividend (type 4, inward); folio 7004: 1000 in and
            // a paid dividend of 50 (type 4, outward) on the valuation day.
            Database.Exec("INSERT INTO MFTran (TranID, AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount) VALUES"
                + " (7011, 7000, 7003, 7001, 1, 1, '2017-01-01', 100, 1000), (7012, 7000, 7003, 7001, 4, 1, '2017-07-01', 5, 55),"
                + " (7013, 7000, 7004, 7001, 1, 1, '2017-01-01', 100, 1000), (7014, 7000, 7004, 7001, 4, 0, '2018-01-01', 0, 50) ON CONFLICT DO NOTHING;");

            // Inward paid in (negative), the closing market value received (positive): 1000 -> 1100
            // in 365 days is 10%. The reinvestment nets to nothing.
            Assert.Equal(10, bl.GetXIRR(7000, 7003, 7001, 1100, D(2018, 1, 1), 0), 6);
            // An outward type 4 counts twice: 50 + 50 + 1000.
            Assert.Equal(10, bl.GetXIRR(7000, 7004, 7001, 1000, D(2018, 1, 1), 0), 6);
            // The closing value counts on the date given: 1100 two years on is 4.88%.
            Assert.Equal(4.8809, bl.GetXIRR(7000, 7003, 7001, 1100, D(2019, 1, 1), 0), 4);
        }

        [Fact]
        public void FIFOAcrossLotsAndTheLiquidFundDay()
        {
            CommonLibBL bl = Seed();

            // The redemption of 150 on 1 Jan empties the lot of 100 and takes 50 of the 80. A liquid
            // fund (category 2) counts that day's redemption; other funds stop the day before.
            Assert.Equal("30.0000,10.0000", Column(bl.CalculateFIFO(7001, 7001, D(2018, 1, 1), 0, 2), "Units"));
            // With category 1 the redemption on the end date is not yet counted, so all three lots
            // stay whole.
            Assert.Equal("100.0000,80.0000,10.0000", Column(bl.CalculateFIFO(7001, 7001, D(2018, 1, 1), 0, 1), "Units"));
            // The four-argument call with no category also leaves the 1 Jan redemption out, unlike
            // the three-argument call in FIFOLotsAndUnitAvailability.
            Assert.Equal("100.0000,80.0000,10.0000", Column(bl.CalculateFIFO(7001, 7001, D(2018, 1, 1), 0), "Units"));
            // SIP instalments due and not posted join the lots: 15 Jan and 15 Mar beside the posted 15 Feb.
            DataTable sipLots = bl.CalculateFIFO(7005, 7001, D(2017, 3, 20), 0, 1);
            Assert.Equal("01-15,02-15,03-15", Column(sipLots, "TranDate"));
            // Instalments generated here carry TranID 0; only the posted one has its own TranID,
            // 7010.
            Assert.Equal("0,7010,0", Column(sipLots, "TranID"));
            // 500 / 10 = 50 for January, and 500 / 10.5 = 47.6190 for 15 Mar. The unposted 15 Jan
            // keeps its Sunday date here, while GetSIPTranscations gives 16 Jan.
            Assert.Equal("50.0000,50.0000,47.6190", Column(sipLots, "Units"));
        }

        [Fact]
        public void FIFOPutsAnUnpostedSIPInstalmentOnItsSIPDay()
        {
            CommonLibBL bl = Seed();
            // From 10 Jul on the 14th, posted 14 Jul and 14 Aug; 14 Sep is a holiday of fund 7003.
            Database.Exec("INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, EntrLoad, StarDate, EndDate, SIPDay) VALUES"
                + " (7003, 7000, 7005, 7003, 'M', 1000, 0, '2017-07-10', '2017-12-14', 14) ON CONFLICT DO NOTHING;"
                + "INSERT INTO MFTran (TranID, AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount, SIPID) VALUES"
                + " (7030, 7000, 7005, 7003, 2, 1, '2017-07-14', 100, 1000, 7003), (7031, 7000, 7005, 7003, 2, 1, '2017-08-14', 100, 1000, 7003) ON CONFLICT DO NOTHING;"
                + "INSERT INTO Holiday (HoliID, HoliDate, FundID) VALUES (7003, '2017-09-14', 7003) ON CONFLICT DO NOTHING;");

            // On 12 Sep the 14 Sep instalment is not yet due, so only the two posted instalments
            // are lots.
            Assert.Equal("07-14,08-14", Column(bl.CalculateFIFO(7005, 7003, D(2017, 9, 12), 0, 2), "TranDate"));
            // By 20 Sep the unposted instalment joins, moved from fund 7003's holiday on 14 Sep to
            // 15 Sep.
            Assert.Equal("07-14,08-14,09-15", Column(bl.CalculateFIFO(7005, 7003, D(2017, 9, 20), 0, 2), "TranDate"));
        }

        [Fact]
        public void SIPDatesPastHolidaysAndMonthEnds()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, EntrLoad, StarDate, EndDate, SIPDay) VALUES"
                + " (7002, 7000, 7006, 7001, 'M', 1000, 0, '2017-01-31', '2017-12-31', 31) ON CONFLICT DO NOTHING;");

            // February 2017 has no 30th, so day 30 starts on 1 Mar. In leap year 2016, day 29 fits
            // in February.
            Assert.Equal(D(2017, 3, 1), bl.GetSIPStartDate(D(2017, 2, 10), 30, 'M'));
            Assert.Equal(D(2016, 2, 29), bl.GetSIPStartDate(D(2016, 2, 5), 29, 'M'));
            // April has no 31st, so day 31 after 5 Apr starts on 1 May.
            Assert.Equal(D(2017, 5, 1), bl.GetSIPStartDate(D(2017, 4, 5), 31, 'M'));
            // With both flags false, the next date after 31 Jan is 28 Feb. GetSIPTranscations
            // below puts that instalment on 1 Mar instead.
            Assert.Equal(D(2017, 2, 28), bl.GetSIPNextDate(7001, D(2017, 1, 31), 'M', false, false));
            // Day 31 falls on 1 Mar after February and on 1 May after April; 1 May is a holiday of fund 7001.
            DataTable sip = bl.GetSIPTranscations(MFDEMasters.SIP, SIPPlans(7002), D(2017, 1, 1), D(2017, 6, 30), new ProgressTask());
            Assert.Equal("01-31,03-01,03-31,05-02,05-31", Column(sip, "TranDate"));
            Assert.Equal(",,,05-01,", Column(sip, "PropDate"));
            // A weekly plan keeps its weekday past 30-day months; 'T' steps a month, as GetSIPStartDate takes it.
            Database.Exec("INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, EntrLoad, StarDate, EndDate, SIPDay) VALUES"
                + " (7010, 7000, 7006, 7001, 'W', 1000, 0, '2017-03-31', '2017-04-30', 31), (7011, 7000, 7006, 7001, 'T', 1000, 0, '2017-01-10', '2017-03-31', 10) ON CONFLICT DO NOTHING;");
            sip = bl.GetSIPTranscations(MFDEMasters.SIP, SIPPlans(7010, 7011), D(2017, 1, 1), D(2017, 6, 30), new ProgressTask());
            // Rows come plan by plan, not in date order. The weekly plan steps seven days from
            // Friday 31 Mar to 28 Apr, and 'T' gives 10 Jan, 10 Feb and 10 Mar.
            Assert.Equal("03-31,04-07,04-14,04-21,04-28,01-10,02-10,03-10", Column(sip, "TranDate"));
        }

        [Fact]
        public void SpecificDaySIPsGoThroughEachMonthsDaysPlanByPlan()
        {
            CommonLibBL bl = Seed();
            // Days 5 and 20 to 10 Mar; days 7 and 30 (30 Feb falls on 1 Mar); five days in March. 5 Feb, 5 Mar and 2 Apr are Sundays.
            Database.Exec("INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, EntrLoad, StarDate, EndDate, SIPDay, SIPDay2, SIPDay3, SIPDay4, SIPDay5) VALUES"
                + " (7020, 7000, 7006, 7001, 'S', 1000, 0, '2017-01-05', '2017-03-10', 5, 20, NULL, NULL, NULL), (7021, 7000, 7006, 7001, 'S', 1000, 0, '2017-01-07', '2017-04-20', 7, 30, NULL, NULL, NULL),"
                + " (7022, 7000, 7006, 7001, 'S', 1000, 0, '2017-03-02', '2017-04-05', 2, 9, 16, 23, 27) ON CONFLICT DO NOTHING;"
                + "INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, EntrLoad, StarDate, EndDate, SIPDay) VALUES"
                + " (7023, 7000, 7006, 7003, 'M', 1000, 0, '2016-12-12', '2017-12-12', 12), (7024, 7000, 7006, 7001, 'M', 1000, 0, '2016-12-15', '2017-12-15', 15) ON CONFLICT DO NOTHING;");

            // From 10 Jan: each plan goes on from the day it reached on 10 Jan, not from the plan before it.
            DataTable sip = bl.GetSIPTranscations(MFDEMasters.SIP, SIPPlans(7020, 7021, 7022), D(2017, 1, 10), D(2017, 4, 30), new ProgressTask());
            // Plan 7020: 20 Jan, Sunday 5 Feb to 6 Feb, 20 Feb, Sunday 5 Mar to 6 Mar. Plan 7021:
            // 30 Jan, 7 Feb, 30 Feb as 1 Mar, 7 Mar, 30 Mar, 7 Apr. Plan 7022: five March days,
            // then Sunday 2 Apr to 3 Apr. Each plan stops at its end date.
            Assert.Equal("01-20,02-06,02-20,03-06,01-30,02-07,03-01,03-07,03-30,04-07,03-02,03-09,03-16,03-23,03-27,04-03", Column(sip, "TranDate"));
            // Fund 7001 has no price before 2 Jan 2017: its row does not take fund 7003's.
            sip = bl.GetSIPTranscations(MFDEMasters.SIP, SIPPlans(7023, 7024), D(2016, 12, 1), D(2016, 12, 31), new ProgressTask());
            // Fund 7003 has NAV 9 from 2015-06-01 for its December row, and fund 7001's row gets
            // 0.
            Assert.Equal("9,0", Column(sip, "NAV"));
        }

        [Fact]
        public void STPAmountAndUnitBasis()
        {
            CommonLibBL bl = Seed();
            // Exit load 1%: NAV 10.5 is paid at 10.395. Plan 7002 moves 20 units, plan 7003 an amount of 500.
            Database.Exec("INSERT INTO STPMast (STPID, AMCID, FoliID, FundIDFrom, FundIDTo, Frequency, StarDate, EndDate, ExitLoad, WithAmou, WithUnit, WithBasi) VALUES"
                + " (7002, 7000, 7006, 7001, 7002, 'M', '2017-03-10', '2017-03-10', 1, 0, 20, 2), (7003, 7000, 7006, 7001, 7002, 'M', '2017-03-10', '2017-03-10', 1, 500, 0, 1) ON CONFLICT DO NOTHING;");
            DataTable plans = dataLib.FillDataTable("SELECT * FROM STPMast WHERE STPID IN (7002, 7003) ORDER BY STPID");

            DataSet stp = bl.GetSTPTranscations(MFDEMasters.STP, plans, D(2017, 1, 1), D(2017, 12, 31), new ProgressTask(), false);
            string[] columns = { "SystematicID", "Amount", "Units", "NAV", "NettNAV", "TranLoadAmou" };
            // Plan 7002: 20 units x 10.395 = 207.90, with a load of 20 x 10.5 x 1% = 2.10. Plan
            // 7003: 500 / 10.395 = 48.1000 units, with a load of 48.1 x 10.5 x 1% = 5.05, while
            // its amount stays 500.
            Assert.Equal(new[] { "7002,207.90,20.0000,10.5,10.3950,2.10", "7003,500.00,48.1000,10.5,10.3950,5.05" },
                stp.Tables[1].Rows.Cast<DataRow>().Select(row => string.Join(",", columns.Select(c => Convert.ToString(row[c])))));
            // The inward units are the outward amount over fund 7002's NAV of 100: 207.90 / 100
            // and 500 / 100.
            Assert.Equal("2.079,5.00", Column(stp.Tables[0], "Units"));
        }

        [Fact]
        public void DailySTPGetsARowForEachDayItsDateWasMovedBy()
        {
            CommonLibBL bl = Seed();
            // Monday 10 Apr 2017 is a holiday of the target fund 7002: its transfer moves to 11 Apr beside that day's own.
            Database.Exec("INSERT INTO STPMast (STPID, AMCID, FoliID, FundIDFrom, FundIDTo, Frequency, StarDate, EndDate, ExitLoad, WithAmou, WithUnit, WithBasi) VALUES"
                + " (7004, 7000, 7007, 7001, 7002, 'D', '2017-04-06', '2017-04-11', 0, 100, 0, 1), (7005, 7000, 7007, 7001, 7002, 'M', '2017-05-10', '2017-05-10', 0, 100, 0, 1) ON CONFLICT DO NOTHING;");
            DataTable plans = dataLib.FillDataTable("SELECT * FROM STPMast WHERE STPID IN (7004, 7005) ORDER BY STPID");

            DataSet stp = bl.GetSTPTranscations(MFDEMasters.STP, plans, D(2017, 1, 1), D(2017, 12, 31), new ProgressTask(), false);

            // The monthly plan after it has one row a date.
            Assert.Equal("04-06,04-07,04-11,04-11,05-10", Column(stp.Tables[1], "TranDate"));
            Assert.Equal("04-06,04-07,04-11,04-11,05-10", Column(stp.Tables[0], "TranDate"));
            // Each day has one row proposed for it: the second row of 11 Apr is that day's own.
            Assert.Equal("04-06,04-07,04-10,04-11,05-10", Column(stp.Tables[1], "PropDate"));
            // The inward and outward tables agree row for row on both the actual and the proposed
            // dates.
            Assert.Equal("04-06,04-07,04-10,04-11,05-10", Column(stp.Tables[0], "PropDate"));
        }

        [Fact]
        public void AverageCostTakesBonusUnitsAtZeroCost()
        {
            CommonLibBL bl = Seed();
            // 100 @10, a bonus of 100 (type 5, NAV 12), 50 @12 for 600, 130 redeemed: 120 held.
            Database.Exec("INSERT INTO MFTran (TranID, AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Units, Amount, NAV) VALUES"
                + " (7020, 7000, 7007, 7001, 1, 1, '2017-01-02', 100, 1000, 10), (7021, 7000, 7007, 7001, 5, 1, '2017-06-01', 100, 0, 12),"
                + " (7022, 7000, 7007, 7001, 1, 1, '2017-09-01', 50, 600, 12), (7023, 7000, 7007, 7001, 3, 0, '2017-12-01', 130, 1625, 12.5) ON CONFLICT DO NOTHING;");
            // Lots for GetAVGCostNew, newest first, matching what GetAVGCost walks from the
            // database for folio 7007.
            DataTable lots = new DataTable();
            lots.Columns.Add("Units", typeof(decimal));
            lots.Columns.Add("NAV", typeof(decimal));
            lots.Columns.Add("TranTypeID", typeof(int));
            lots.Rows.Add(50m, 12m, 1);
            lots.Rows.Add(100m, 12m, 5);
            lots.Rows.Add(100m, 10m, 1);

            // Newest first: the 600 paid, then 70 of the bonus units at no cost (not 70 x 12).
            Assert.Equal(5, bl.GetAVGCost(7007, 7001, Valuation), 6);
            // 600 paid for 50 units, plus 70 bonus units at no cost: 600 / 120 = 5, though the
            // bonus row carries NAV 12.
            Assert.Equal(5, bl.GetAVGCostNew(lots, 120m), 6);
        }

        [Fact]
        public void FundReturnsPerPeriod()
        {
            CommonLibBL bl = Seed();

            bl.UpdateFundReturns();
            // Fund 7003 at 12 on 2018-06-01: a week back 6 (annualised beyond the cap, stored 0); a
            // month back the NAV of 30 Apr is 0; three months back 10 over 92 days; six months back
            // only the NAV of a year before; three years back 9 over 1096 days; none five years back.
            DataRow returns = dataLib.FillDataTable("SELECT * FROM FundRetu WHERE FundID = 7003").Rows[0];
            string[] columns = { "Abs1Week", "Anu1Week", "Abs1Month", "Anu1Month", "Abs3Month", "Anu3Month", "Abs6Month", "Anu6Month",
                                 "Abs1Year", "Anu1Year", "Abs3Year", "Anu3Year", "Abs5Year", "Anu5Year" };
            // Three months: 12 / 10 gives 20% absolute, and 1.2^(365/92) - 1 = 106.13% annualised.
            // Three years: 12 / 9 gives 33.33%, and (4/3)^(365/1096) - 1 = 10.05%. The five-year
            // columns are DBNull, which Convert.ToString turns into empty strings.
            Assert.Equal("100.00,0.00,0.00,0.00,20.00,106.13,20.00,20.00,20.00,20.00,33.33,10.05,,",
                string.Join(",", columns.Select(c => Convert.ToString(returns[c]))));
        }

        #endregion
    }
}
