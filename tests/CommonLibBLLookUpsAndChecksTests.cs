/*
 * Exercises CommonLibBL against the shared PostgreSQL test database. Each test calls Seed for the
 * common AMC, funds, NAVs, group, members and folios. It then adds its own transactions through
 * Tran, or rate and settings rows through Database.Exec. Finally it calls the lookup,
 * duplicate-check, metadata, locking and licence methods and asserts on the DataTables, DataRows,
 * scalars and DBParameters they return. Seed's inserts use ON CONFLICT DO NOTHING, so seeding
 * again in a later test of the "Database" collection keeps one copy of each master row.
 */
using System;
using System.Data;
using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.VMGold.MF;
using Xunit;

namespace Bralerio.Tests
{
    /// <summary>
    /// CommonLibBL's look-ups, checks, metadata and licence data on PostgreSQL. IDs 6000-6999.
    /// </summary>
    [Collection("Database")]
    public class CommonLibBLLookUpsAndChecksTests : IDisposable
    {
        /// <summary>
        /// The test's data library, closed after the test so its connection goes back to the pool.
        /// </summary>
        private readonly DataLib dataLib = Database.NewDataLib();

        /// <summary>
        /// xUnit builds a new instance for each test and calls Dispose after it, so each test's
        /// DataLib lives for that test only.
        /// </summary>
        public void Dispose()
        {
            dataLib.Dispose();
        }

        /// <summary>
        /// Jan2 is the first NAV date of both seeded funds. Mar1 lies after every 2026-01-01
        /// effective date the tests insert, so lookups at Mar1 pick those newest rates.
        /// </summary>
        private static readonly DateTime Jan2 = new DateTime(2026, 1, 2), Mar1 = new DateTime(2026, 3, 1);

        /// <summary>
        /// AMC 6000 with funds 6000 (Alpha) and 6001 (Beta), NAVs of both in January 2026; group 6000 with
        /// members 6000 and 6001; folios 6000-6005 of member 6000, folio 6006 of member 6001.
        /// </summary>
        private CommonLibBL Seed()
        {
            // generate_series(6000, 6006) makes seven folios, numbered 'F' plus the ID (e.g.
            // F6003), and the CASE gives only 6006 to member 6001. Fund 6001's DefaExitLoad is
            // NULL, which EntryAndExitLoads reads back as 0.
            Database.Exec("INSERT INTO AMCMast (AMCID, AMCName) VALUES (6000, 'Rao AMC') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FundMast (FundID, AMCID, FundFullName, DefaExitLoad) VALUES (6000, 6000, 'Alpha 6000', 1), (6001, 6000, 'Beta 6000', NULL) ON CONFLICT DO NOTHING;"
                + "INSERT INTO NAVHist (FundID, NAVDate, NAV) VALUES (6000, '2026-01-02', 10), (6000, '2026-01-05', 10.5), (6001, '2026-01-02', 20) ON CONFLICT DO NOTHING;"
                + "INSERT INTO GrouMast (GrouID, GrouCode, GrouName) VALUES (6000, 'G6000', 'Rao') ON CONFLICT DO NOTHING;"
                + "INSERT INTO MembMast (MembID, GrouID, MembName) VALUES (6000, 6000, 'Asha Rao'), (6001, 6000, 'Ravi Rao') ON CONFLICT DO NOTHING;"
                + "INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) SELECT k, 6000, CASE WHEN k = 6006 THEN 6001 ELSE 6000 END, 'F' || k"
                + " FROM generate_series(6000, 6006) k ON CONFLICT DO NOTHING;");
            // The business object shares the test's DataLib, so its queries run on the connection
            // released in Dispose.
            return new CommonLibBL(dataLib);
        }

        /// <summary>
        /// A transaction of AMC 6000 with the given ID, folio, fund, type, date, amount, units and further columns.
        /// </summary>
        private static void Tran(int tranID, int foliID, int fundID, int tranTypeID, string date, decimal amount, decimal units, string columns = "", string values = "")
        {
            // IsInward is 0 for type 3 and 1 for any other type, and NAV is always 10. columns and
            // values must each begin with a comma and list the same columns in the same order,
            // e.g. ", DiviOpti" with ", 2".
            Database.Exec("INSERT INTO MFTran (TranID, AMCID, FoliID, FundID, TranTypeID, IsInward, TranDate, Amount, Units, NAV" + columns
                + ") VALUES (" + tranID + ", 6000, " + foliID + ", " + fundID + ", " + tranTypeID + ", " + (tranTypeID == 3 ? 0 : 1) + ", '" + date + "', "
                + amount + ", " + units + ", 10" + values + ")");
        }

        #region Features

        [Fact]
        public void NAVLookUpsAndTicker()
        {
            CommonLibBL bl = Seed();
            Tran(6000, 6000, 6000, 1, "2026-01-02", 1000, 100);
            Database.Exec("INSERT INTO NAVTick (UserID, FundID) VALUES (6000, 6000), (6000, 6001)");

            // Fund 6000 has NAVs on Jan 2 and Jan 5 only. The next NAV after Jan 2 is therefore
            // Jan 5, and after Jan 5 there is none, giving an empty table.
            DataRow next = bl.GetNextDayNAV(6000, Jan2).Rows[0];
            Assert.Equal(new DateTime(2026, 1, 5), next["NAVDate"]);
            Assert.Empty(bl.GetNextDayNAV(6000, new DateTime(2026, 1, 5)).Rows);
            // No NAV exists on Jan 4, so the Jan 2 NAV of 10 is returned; a date before any NAV
            // returns the passed default 9.
            Assert.Equal(10, bl.GetNAV(6000, new DateTime(2026, 1, 4), 9));
            Assert.Equal(9, bl.GetNAV(6000, new DateTime(2025, 1, 1), 9));
            Assert.Equal(Jan2, bl.GetLatestInwardTranDateAndNAV(6000, 6000).Rows[0]["TranDate"]);
            Assert.Equal(10.5m, bl.GetLatestNAVDateAndNAV(6000).Rows[0]["NAV"]);
            // Compared with >= because other tests may store later NAVs.
            Assert.True(bl.GetLastNAVDate() >= new DateTime(2026, 1, 5));
            // The ticker lists the funds in NAVTick for user 6000 as name, " : " and the NAV with
            // four decimals, joined by ", ".
            Assert.Equal("Alpha 6000 : 10.5000, Beta 6000 : 20.0000", bl.GetNavTicker(6000));
            DataTable ticker = bl.GetNAVTickerData(6000);
            // NAVChan is the latest NAV less the one before: 10.5 − 10 = 0.5. Fund 6001 has a
            // single NAV, so its change is DBNull.
            Assert.Equal(0.5m, ticker.Select("FundID = 6000")[0]["NAVChan"]);
            Assert.Equal(DBNull.Value, ticker.Select("FundID = 6001")[0]["NAVChan"]);
        }

        [Fact]
        public void EntryAndExitLoads()
        {
            CommonLibBL bl = Seed();
            // Three entry slabs: an open-ended 2.25% from 2025, then from 2026 1.5% up to 49999.99
            // and 1% from 50000. Exit load from 2026 is 1% up to 365 days, then 0.
            Database.Exec("INSERT INTO EntrLoad (FundID, TranTypeID, EffeFrom, AmouFrom, AmouTo, LoadPerc) VALUES (6000, 1, '2025-01-01', 0, NULL, 2.25),"
                + " (6000, 1, '2026-01-01', 0, 49999.99, 1.5), (6000, 1, '2026-01-01', 50000, NULL, 1);"
                + "INSERT INTO ExitLoad (FundID, EffeFrom, PeriFrom, PeriTo, LoadPerc) VALUES (6000, '2026-01-01', 0, 365, 1), (6000, '2026-01-01', 366, NULL, 0);");
            DateTime feb1 = new DateTime(2026, 2, 1);

            // The asserted order puts the 2026 slabs first, lower AmouFrom first, then the 2025
            // slab.
            Assert.Equal(new object[] { 1.5m, 1m, 2.25m }, Array.ConvertAll(bl.GetEntryLoad(6000, 1).Select(), r => r["LoadPerc"]));
            // On Feb 1 the 2026 slabs apply: 10000 falls in 0-49999.99 (1.5) and 60000 in 50000
            // upwards (1). In June 2025 only the 2025 slab exists (2.25), and in 2024 no slab is
            // in effect, giving 0.
            Assert.Equal(1.5m, bl.GetEntryLoad(6000, 1, 10000, feb1));
            Assert.Equal(1m, bl.GetEntryLoad(6000, 1, 60000, feb1));
            Assert.Equal(2.25m, bl.GetEntryLoad(6000, 1, 60000, new DateTime(2025, 6, 1)));
            Assert.Equal(0m, bl.GetEntryLoad(6000, 1, 60000, new DateTime(2024, 6, 1)));
            Assert.Equal(365, bl.GetExitLoad(6000).Rows[0]["PeriTo"]);
            // Fund 6000's DefaExitLoad of 1 is returned, while fund 6001's NULL comes back as 0.
            Assert.Equal(1m, bl.GetDefaultExitLoad(6000));
            Assert.Equal(0m, bl.GetDefaultExitLoad(6001));
        }

        [Fact]
        public void STTStampDutyAndMinimumSize()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO STTRate (TaxID, EffeFrom, STTRate) VALUES (6000, '2024-01-01', 0.001);"
                + "INSERT INTO StamDutyRate (EffeFrom, StamDutyRate) VALUES ('2020-07-01', 0.005) ON CONFLICT DO NOTHING;"
                + "INSERT INTO MiniSize (FundID, TranTypeID, EffeFrom, MiniAmou) VALUES (6000, 1, '2026-01-01', 5000);");

            // The STT rate starts in 2024, so a 2023 date returns the default 9. Stamp duty takes
            // no default: the day before 2020-07-01 gives 0.
            Assert.Equal(0.001m, bl.GetSTT(6000, Mar1, 9));
            Assert.Equal(9m, bl.GetSTT(6000, new DateTime(2023, 1, 1), 9));
            Assert.Equal(0.005m, bl.GetStampDutyRate(new DateTime(2020, 8, 1)));
            Assert.Equal(0m, bl.GetStampDutyRate(new DateTime(2020, 6, 30)));
            // The minimum size starts in 2026; in June 2025 the passed 500 is returned.
            Assert.Equal(5000m, bl.GetMinimumSize(6000, Mar1, 1, 500));
            Assert.Equal(500m, bl.GetMinimumSize(6000, new DateTime(2025, 6, 1), 1, 500));
        }

        [Fact]
        public void BrokerageAndReceivableMasters()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO BrokRateMast (FundID, TranTypeID, BrokFrom, BrokFromID, EffeFrom, BrokRate) VALUES (6000, 1, 1, 6000, '2026-01-01', 0.5);"
                + "INSERT INTO BrokOffeMast (FundID, TranTypeID, BrokFrom, BrokFromID, FoliID, EffeFrom, BrokRateOffe) VALUES"
                + " (6000, 1, 1, 6000, 6000, '2026-01-01', 0.4), (6000, 1, 1, 6000, NULL, '2026-01-01', 0.25);"
                + "INSERT INTO UpfrReceMast (FundID, EffeFrom, AmouFrom, AmouTo, UpfrRate) VALUES (6000, '2025-04-01', 0, NULL, 1),"
                + " (6000, '2026-01-01', 0, 100000, 0.8), (6000, '2026-01-01', 100000.01, NULL, 0.6);"
                + "INSERT INTO TrailReceMast (FundID, EffeFrom, PeriFrom, PeriTo, TrailRate) VALUES (6000, '2026-01-01', 0, 12, 0.5), (6000, '2026-01-01', 13, NULL, 0.3);");

            // BrokBillAmou is amount × rate / 100: 10000 × 0.5 / 100 = 50. BrokFromID 6001 has no
            // rate row, so its amount is 0.
            DBParameters rate = bl.GetBrokerageRate(Mar1, 6000, 1, 10000, 1, 6000);
            Assert.Equal(new object[] { 0.5m, 50m }, new[] { rate.Item("BrokRate").Value, rate.Item("BrokBillAmou").Value });
            Assert.Equal(0m, bl.GetBrokerageRate(Mar1, 6000, 1, 10000, 1, 6001).Item("BrokBillAmou").Value);
            // Folio 6000 has its own offered rate of 0.4: 10000 × 0.4 / 100 = 40.
            Assert.Equal(40m, bl.GetBrokerageOffered(Mar1, 6000, 1, 10000, 0, 1, 6000, 6000).Item("BrokOffeAmou").Value);
            // Folio 6001 has no row of its own and takes the row with NULL FoliID, 0.25. Here the
            // amount is 0 and 200 is passed instead; the asserted 5.25 equals 200 × 10.5 (fund
            // 6000's latest NAV) × 0.25 / 100.
            DBParameters offered = bl.GetBrokerageOffered(Mar1, 6000, 1, 0, 200, 1, 6000, 6001);
            Assert.Equal(new object[] { 0.25m, 5.25m }, new[] { offered.Item("BrokRateOffe").Value, offered.Item("BrokOffeAmou").Value });
            // At Mar1 only the 2026 upfront slabs (0.8 and 0.6) are returned, and in June 2025
            // only the 2025 slab. The trail rows start in 2026, so June 2025 gives none.
            Assert.Equal(new object[] { 0.8m, 0.6m }, Array.ConvertAll(bl.GetUpfrontReceivableMasterDetail(6000, Mar1).Select(), r => r["UpfrRate"]));
            Assert.Equal(1m, bl.GetUpfrontReceivableMasterDetail(6000, new DateTime(2025, 6, 1)).Rows[0]["UpfrRate"]);
            Assert.Equal(2, bl.GetTrailReceivableMasterDetail(6000, Mar1).Rows.Count);
            Assert.Empty(bl.GetTrailReceivableMasterDetail(6000, new DateTime(2025, 6, 1)).Rows);
        }

        [Fact]
        public void DuplicateAndUniquenessChecks()
        {
            CommonLibBL bl = Seed();
            Tran(6010, 6001, 6000, 1, "2026-02-01", 550.5m, 50);
            Tran(6011, 6001, 6000, 3, "2026-02-01", 200, 20);
            Database.Exec("INSERT INTO STPMast (STPID, AMCID, FoliID, FundIDFrom, FundIDTo, Frequency, StarDate, WithAmou, WithUnit) VALUES (6000, 6000, 6001, 6000, 6001, 'M', '2026-03-01', 1000, 25);"
                + "INSERT INTO SWPMast (SWPID, AMCID, FoliID, FundID, Frequency, StarDate, WithAmou) VALUES (6000, 6000, 6001, 6000, 'M', '2026-03-01', 1000);"
                + "INSERT INTO SIPMast (SIPID, AMCID, FoliID, FundID, Frequency, Amount, StarDate, SIPDay) VALUES (6000, 6000, 6001, 6000, 'M', 1000, '2026-03-01', 5);");
            DateTime feb1 = new DateTime(2026, 2, 1);
            // An entry row as a form would hold it; TranID stays NULL for a transaction not yet
            // saved.
            DataTable master = new DataTable();
            foreach (string column in new[] { "TranID", "FoliID", "FundID", "TranTypeID" }) master.Columns.Add(column, typeof(int));
            master.Columns.Add("TranDate", typeof(DateTime));
            master.Columns.Add("Amount", typeof(decimal));
            master.Columns.Add("Units", typeof(decimal));
            DataRow inward = master.Rows.Add(DBNull.Value, 6001, 6000, 1, feb1, 550.5m, 0m);
            DataRow outward = master.Rows.Add(DBNull.Value, 6001, 6000, 3, feb1, 0m, 20m);

            // The amount must match exactly: 550.5 finds tran 6010, but 550 does not.
            Assert.True(bl.CheckDuplicateRec(6000, 6001, feb1, 550.5, 1));
            Assert.False(bl.CheckDuplicateRec(6000, 6001, feb1, 550, 1));
            // With 0 as the excluded ID, STP 6000 counts as a duplicate, and passing 6000 excludes
            // that STP itself. With the last argument 2, the value 25 is compared, which equals
            // the stored WithUnit.
            Assert.True(bl.CheckDuplicateSTP(6000, 6001, 6000, 6001, Mar1, 1000, 0, 1));
            Assert.False(bl.CheckDuplicateSTP(6000, 6001, 6000, 6001, Mar1, 1000, 6000, 1));
            Assert.True(bl.CheckDuplicateSTP(6000, 6001, 6000, 6001, Mar1, 25, 0, 2));
            // Counts the fund's NAV rows on the date: one on Jan 2, none on Mar1.
            Assert.Equal(1, bl.CheckDuplicateNAVEntry(6000, Jan2));
            Assert.Equal(0, bl.CheckDuplicateNAVEntry(6000, Mar1));
            // A clash returns text containing the clashing ID 6000, and excluding 6000 gives "".
            // For the SIP the day matters too: SIPDay 5 clashes, 6 does not.
            Assert.Contains("6000", bl.CheckSWPDuplication(6000, 6001, 6000, Mar1, 1000, 0));
            Assert.Equal("", bl.CheckSWPDuplication(6000, 6001, 6000, Mar1, 1000, 6000));
            Assert.Contains("6000", bl.CheckSIPDuplication(6000, 6001, 6000, Mar1, 1000, 5, 0));
            Assert.Equal("", bl.CheckSIPDuplication(6000, 6001, 6000, Mar1, 1000, 6, 0));
            // The new inward row equals tran 6010 in folio, fund, type, date and amount. The call
            // reports it as a duplicate and returns its TranID.
            DBParameters unique = bl.CheckTransactionUniqueValidation(inward, MFTransaction.Inward, false);
            Assert.Equal(new object[] { true, 6010 }, new[] { unique.Item("isDuplicate").Value, unique.Item("TranID").Value });
            // Once the row carries TranID 6010 it is that transaction, so it is no longer a
            // duplicate.
            inward["TranID"] = 6010;
            Assert.Equal(false, bl.CheckTransactionUniqueValidation(inward, MFTransaction.Inward, false).Item("isDuplicate").Value);
            // The outward row, equal to tran 6011 in units, is no duplicate when checked as
            // Inward. Checked as Outward with the last argument true, the call throws the
            // application's Exception instead of returning.
            Assert.Equal(false, bl.CheckTransactionUniqueValidation(outward, MFTransaction.Inward, false).Item("isDuplicate").Value);
            Assert.Throws<Bralerio.AppServices.Exception.Exception>(() => bl.CheckTransactionUniqueValidation(outward, MFTransaction.Outward, true));
        }

        [Fact]
        public void FolioAndTransactionEntryChecks()
        {
            CommonLibBL bl = Seed();
            // TMP00006090 is the highest stored auto folio number. Folio 6002 is shared with
            // FundID NULL on channel 31 until June 30, and for fund 6001 on channel 32 with no end
            // date.
            Database.Exec("INSERT INTO FoliMast (FoliID, AMCID, MembID, FoliNumb) VALUES (6090, 6000, 6000, 'TMP00006090');"
                + "INSERT INTO FoliShar (FoliID, FundID, SaleChanID, EffeFrom, EffeTo) VALUES (6002, NULL, 31, '2026-01-01', '2026-06-30'), (6002, 6001, 32, '2026-01-01', NULL);");
            Tran(6020, 6002, 6000, 1, "2026-03-01", 1000, 100, ", DiviOpti", ", 2");
            // Tran 6021 on folio 6003 points back at folio 6002 through TranSharFoliID and carries
            // registration number R-6000.
            Tran(6021, 6003, 6000, 1, "2026-03-01", 1000, 100, ", TranSharFoliID, RegiTranNumb, DiviOpti", ", 6002, 'R-6000', 1");
            Tran(6022, 6003, 6000, 1, "2026-01-10", 500, 50, ", DiviOpti", ", 2");
            int saleChanID, shareFoliID;

            string folio = bl.GetAutoFolioNumber();
            // The auto number is "TMP" plus eight digits, above the 6090 already stored.
            Assert.True(folio.Length == 11 && folio.StartsWith("TMP") && int.Parse(folio.Substring(3)) > 6090);
            Assert.Equal(1, bl.GetTransactionsOfFolio(6002));
            Assert.Equal(0, bl.GetTransactionsOfFolio(6005));
            // Fund 6000 matches only the NULL-fund share (31), while fund 6001 gets its own row's
            // 32. After June 30 the NULL-fund share has ended, so nothing is found and the out
            // value is 0.
            Assert.True(bl.IsFolioShared(6002, 6000, Mar1, out saleChanID) && saleChanID == 31);
            Assert.True(bl.IsFolioShared(6002, 6001, Mar1, out saleChanID) && saleChanID == 32);
            Assert.False(bl.IsFolioShared(6002, 6000, new DateTime(2026, 7, 1), out saleChanID));
            Assert.Equal(0, saleChanID);
            // Tran 6020 is dated Mar1 on folio 6002 and fund 6000. Feb 15 therefore lies before it
            // and is back-dated, while Mar1 itself is not.
            Assert.True(bl.IsBackDatedTransaction(6002, 6000, new DateTime(2026, 2, 15)));
            Assert.False(bl.IsBackDatedTransaction(6002, 6000, Mar1));
            // Tran 6021 has the same date, amount, units and type and points at folio 6002, so its
            // folio 6003 is returned. An empty registration number also finds it, while R-9 finds
            // nothing and leaves 0.
            Assert.True(bl.IsFolioShareTransactionExist(6002, 6000, Mar1, 1000, 100, 1, "R-6000", out shareFoliID) && shareFoliID == 6003);
            Assert.True(bl.IsFolioShareTransactionExist(6002, 6000, Mar1, 1000, 100, 1, "", out shareFoliID));
            Assert.False(bl.IsFolioShareTransactionExist(6002, 6000, Mar1, 1000, 100, 1, "R-9", out shareFoliID));
            Assert.Equal(0, shareFoliID);
            // Up to Mar1 the transactions of folios 6002 and 6003 have DiviOpti 1 once (6021) and
            // 2 twice (6020, 6022), with counts as long. By Jan 31 only tran 6022 of Jan 10
            // counts, giving one row.
            DataTable dividend = bl.GetDividendTypeCount(6000, 6000, Mar1);
            Assert.Equal(new object[] { 1, 1L, 2, 2L }, new[] { dividend.Rows[0][0], dividend.Rows[0][1], dividend.Rows[1][0], dividend.Rows[1][1] });
            Assert.Single(bl.GetDividendTypeCount(6000, 6000, new DateTime(2026, 1, 31)).Rows);
        }

        [Fact]
        public void DBVersionAndIntegrity()
        {
            CommonLibBL bl = Seed();
            // For application 60.0.5 the 60.0.0 row applies, requiring 59.9.0; for 60.2.0 the
            // 60.1.0 row applies, requiring 60.0.0. The columns come back as short.
            Database.Exec("INSERT INTO DBVersion (MajoVer, MinoVer, BuilVer) VALUES (6, 0, 1);"
                + "INSERT INTO MinDBVersion (ApplMajoVer, ApplMinoVer, ApplBuilVer, MajoVer, MinoVer, BuilVer) VALUES (60, 0, 0, 59, 9, 0), (60, 1, 0, 60, 0, 0);");

            DataRow current = bl.GetCurrentDBVersion().Rows[0];
            Assert.Equal("6.0.1", current["MajoVer"] + "." + current["MinoVer"] + "." + current["BuilVer"]);
            Assert.Equal((short)9, bl.GetMinDBVersion(60, 0, 5).Rows[0]["MinoVer"]);
            Assert.Equal((short)60, bl.GetMinDBVersion(60, 2, 0).Rows[0]["MajoVer"]);
            // A fresh schema stores the checksum of its own structure; a changed structure no longer matches it.
            string checkSum = bl.GetCurrentCheckSum();
            Assert.Equal(32, checkSum.Length);
            Assert.Equal(checkSum, bl.GetCheckSumData());
            Database.Exec("ALTER TABLE DBVersion ADD COLUMN Altered int");
            Assert.NotEqual(bl.GetCheckSumData(), bl.GetCurrentCheckSum());
            // Dropped again so later tests see the structure the stored checksum matches.
            Database.Exec("ALTER TABLE DBVersion DROP COLUMN Altered");
            Assert.NotEqual("", bl.GetServerHostName().Rows[0]["HostName"]);
        }

        [Fact]
        public void FormLocking()
        {
            CommonLibBL bl = Seed();

            Assert.Equal("", bl.GetFormLocked(6000));
            // A lock taken by PC-6000 is not released by PC-6001. Only PC-6000's unlock clears it,
            // after which the details row is null.
            bl.LockUnlockForm(6000, "PC-6000", true);
            Assert.Equal("PC-6000", bl.GetLockFormDetails(6000)["MachName"]);
            bl.LockUnlockForm(6000, "PC-6001", false);
            Assert.Equal("PC-6000", bl.GetFormLocked(6000));
            bl.LockUnlockForm(6000, "PC-6000", false);
            Assert.Equal("", bl.GetFormLocked(6000));
            Assert.Null(bl.GetLockFormDetails(6000));
        }

        [Fact]
        public void SchemeDataAndLicenceRegister()
        {
            CommonLibBL bl = Seed();

            // A second save of the same LicenseType replaces the first: ScheInfo becomes
            // scheme-6001 and OtheInfo NULL. Looking up the old text then returns null.
            bl.SaveSchemeData("scheme-6000", "other-6000", LicenseType.Addon);
            bl.SaveSchemeData("scheme-6001", null, LicenseType.Addon);
            DataRow scheme = bl.GetSchemeData((int)LicenseType.Addon);
            Assert.Equal("scheme-6001", scheme["ScheInfo"]);
            Assert.True(scheme.IsNull("OtheInfo"));
            Assert.Equal((int)LicenseType.Addon, bl.GetSchemeData("scheme-6001")["ScheID"]);
            Assert.Null(bl.GetSchemeData("scheme-6000"));
            // An ID with no stored data still returns a row, with ScheInfo NULL, unlike the text
            // lookup.
            Assert.True(bl.GetSchemeData(6000).IsNull("ScheInfo"));
            Assert.True(bl.GetMFWELicenseRegister().Columns.Contains("SeriCode"));
        }

        [Fact]
        public void ThemeAndLetterHead()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO LettHead (LettHeadID, CompName, City) VALUES (6000, 'Rao Advisors 6000', 'Pune')");
            DataTable theme = new DataTable();
            theme.Columns.Add("ThemName", typeof(string));
            theme.Columns.Add("ThemValue", typeof(string));
            theme.Rows.Add("T6000Back", "White");
            theme.Rows.Add("T6000Font", "Arial");

            // The first save inserts both added rows. AcceptChanges marks them unchanged, so the
            // second save sees one modified row and one deleted row, leaving only T6000Back with
            // Blue.
            Assert.True(bl.SaveTheme(theme));
            theme.AcceptChanges();
            theme.Rows[0]["ThemValue"] = "Blue";
            theme.Rows[1].Delete();
            Assert.True(bl.SaveTheme(theme));
            DataRow[] saved = bl.GetTheme().Tables[0].Select("ThemName LIKE 'T6000%'");
            Assert.Equal("Blue", Assert.Single(saved)["ThemValue"]);
            Assert.Equal("Pune", Assert.Single(bl.GetLetterHead().Select("CompName = 'Rao Advisors 6000'"))["City"]);
        }

        [Fact]
        public void MobileSyncAndIFARequests()
        {
            CommonLibBL bl = Seed();
            Database.Exec("INSERT INTO IFADBList (IFADBID, DBName) VALUES (6000, 'ifa6000');"
                + "INSERT INTO IFALogiMast (IFAID, IFAName, EmaiID, IFADBID) VALUES (6000, 'Rao', 'rao6000@example.in', 6000), (6001, 'Sen', 'sen6001@example.in', NULL);");

            Assert.True(bl.SaveMobileData(6000));
            Assert.True(bl.SaveMobileData(6000));
            // Each save adds a request, so two calls give two rows.
            Assert.Equal(2, bl.GetMobileData(6000).Rows.Count);
            DataRow last = bl.GetLastRequestData(6000).Rows[0];
            // The single process row belongs to the last request. Its DateMo stays NULL until
            // UpdateDateMo sets it, and the update returns the changed row.
            DataRow process = Assert.Single(bl.GetLastRequestProcessData(6000).Select());
            Assert.Equal(last["RequID"], process["RequID"]);
            Assert.True(process.IsNull("DateMo"));
            Assert.False(bl.UpdateDateMo((int)process["RequProcID"]).Rows[0].IsNull("DateMo"));
            Assert.False(bl.GetLastRequestProcessData(6000).Rows[0].IsNull("DateMo"));
            // IFA 6001 has no requests and no IFADBID: its request table is empty and its DB name
            // comes back as "".
            Assert.Empty(bl.GetLastRequestData(6001).Rows);
            Assert.Equal("ifa6000", bl.GetIFADBName(6000).Rows[0]["DBName"]);
            Assert.Equal("", bl.GetIFADBName(6001).Rows[0]["DBName"]);
            Assert.Equal(6000, Assert.Single(bl.GetIFAID("ifa6000").Select())["IFAID"]);
        }

        [Fact]
        public void CustomerTransactionExtract()
        {
            CommonLibBL bl = Seed();
            Tran(6030, 6006, 6000, 1, "2026-01-02", 1000, 100);
            Tran(6031, 6006, 6001, 1, "2026-01-05", 2000, 100);
            Tran(6032, 6004, 6000, 1, "2026-01-02", 3000, 300);
            DataTable customers = new DataTable();
            customers.Columns.Add("MembID", typeof(int));
            customers.Rows.Add(6000);
            customers.Rows.Add(6001);
            // The RowFilter leaves only member 6001 in the view. Only folio 6006's trans 6030 and
            // 6031 come back, not 6032 on member 6000's folio 6004.
            customers.DefaultView.RowFilter = "MembID = 6001";

            DataTable data = bl.GetCustomerTransactionData(customers.DefaultView);
            Assert.Equal(new object[] { 6030, 6031 }, Array.ConvertAll(data.Select(), r => r["TranID"]));
            Assert.Equal("Beta 6000", data.Rows[1]["FundFullName"]);
        }

        #endregion

        #region Licences

        [Fact]
        public void AddonsAreUnlicensedUntilTheVendorIssuesThem()
        {
            CommonLibBL bl = Seed();
            // 6000 % 256 = 112 and 6001 % 256 = 113, the IDs looked for in the '~'-separated menu
            // lists below.
            Database.Exec("INSERT INTO AddoMenu (AddoMenuID, AddoMenuName) VALUES (6000 % 256, 'Insurance 6000'), (6001 % 256, 'Portfolio 6001') ON CONFLICT DO NOTHING");
            var addon = (AddonLicenseType)(6000 % 256);
            var addonMI = new AddonLicenseTypeBLMI(dataLib);

            Assert.Contains("112", bl.GetAddonMenu().Split('~'));
            Assert.Contains("113", bl.GetAddonMenu(false).Split('~'));
            // With true, add-on 112, which has no licence, is left out of the list.
            Assert.DoesNotContain("112", bl.GetAddonMenu(true).Split('~'));
            Assert.False(new AddonLicenseTypeBL(dataLib).IsAddonLicenseValid(addon));
            Assert.Null(addonMI.GetAddonLicenseInfo(addon));
            // Saving stores the three texts in AddonLice, yet the add-on still has no licence info
            // afterwards.
            Assert.True(addonMI.SaveAddonLicenseInfo("T6000", "stored-6000", "2026-03-31"));
            Assert.Equal("2026-03-31", Database.Exec("SELECT NAVUpto FROM AddonLice WHERE ScheDeta = 'stored-6000' AND ScheType = 'T6000'"));
            Assert.Null(addonMI.GetAddonLicenseInfo(addon));
        }

        [Fact]
        public void LicenceKeySerialCodeAndCustomerInfo()
        {
            CommonLibBL bl = Seed();

            string info = bl.GetCustomerInfo("ck6000", "S-6000", "LIC-6000");
            // Equal inputs give equal text, while a change of serial or licence number changes it.
            Assert.Equal(info, bl.GetCustomerInfo("ck6000", "S-6000", "LIC-6000"));
            Assert.NotEqual(info, bl.GetCustomerInfo("ck6000", "S-6001", "LIC-6000"));
            Assert.NotEqual(info, bl.GetCustomerInfo("ck6000", "S-6000", "LIC-6001"));

            // Behind the licence check: no registration value, or a value that is not a registration, gives no key.
            Database.SetRegistryValue("MSMQ", null);
            Assert.ThrowsAny<System.Exception>(() => bl.GetLicenceKeySerialCode());
            Database.SetRegistryValue("MSMQ", "not a registration");
            try
            {
                Assert.ThrowsAny<System.Exception>(() => bl.GetLicenceKeySerialCode());
            }
            finally
            {
                // Cleared again even when an assertion fails, so later tests do not read the bad
                // value.
                Database.SetRegistryValue("MSMQ", null);
            }
        }

        #endregion
    }
}
