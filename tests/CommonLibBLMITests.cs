/*
 * Exercises CommonLibBLMI and its XIRR overloads against the shared PostgreSQL test database. Seed
 * inserts the common group, members, insurers, product group, products and agency with ON CONFLICT
 * DO NOTHING and returns a CommonLibBLMI on a new DataLib. Policy adds policies, IDTable builds
 * one-column ID tables, and Setting upserts MISett values; the tests then read these through the
 * business logic. Some tests check what the logic wrote with direct Database.Exec queries, and the
 * advisor XIRR case builds and drops its own schema.
 */
using System;
using System.Configuration;
using System.Data;
using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.VMGold;
using Bralerio.Shared.VMGold.MF;
using Xunit;

namespace Bralerio.Tests
{
    /// <summary>
    /// The multi-insurer business logic CommonLibBLMI and XIRRMI on PostgreSQL. IDs 3000-3999.
    /// </summary>
    [Collection("Database")]
    public class CommonLibBLMITests
    {
        /// <summary>
        /// Group 3000 (head 3001) with members 3001 and 3002, member 3003 alone; the LIC insurer 3000 and
        /// another 3001; product group 3000 and joint-life product 3000; agency 3000 (code AG1).
        /// </summary>
        private static CommonLibBLMI Seed()
        {
            // ProdGrouId is 3000 % 256 = 184, the value GetProductCategory returns later.
            // HeadMembID 3001 is what GetHeadMembId reads for G3000, and member 3003 has no group.
            Database.Exec("INSERT INTO GrouMast (GrouID, GrouCode, GrouName, HeadMembID) VALUES (3000, 'G3000', 'Rao Family', 3001) ON CONFLICT DO NOTHING;"
                + "INSERT INTO MembMast (MembID, GrouID, MembName, Gender, Addr1, City) VALUES (3001, 3000, 'Ravi Rao', 'M', '1 MG Road', 'Pune'),"
                + " (3002, 3000, 'Sita Rao', 'F', NULL, NULL), (3003, NULL, 'Anil Das', 'M', NULL, NULL) ON CONFLICT DO NOTHING;"
                + "INSERT INTO InsuMast (InsuID, InsuName, IsLIC) VALUES (3000, 'LIC', true), (3001, 'Other Life', false) ON CONFLICT DO NOTHING;"
                + "INSERT INTO ProdGrou (ProdGrouId, ProdGrouName) VALUES (3000 % 256, 'RTD') ON CONFLICT DO NOTHING;"
                + "INSERT INTO ProdMast (ProdID, InsuID, ProdName, ProdGrouId, IsJointLife) VALUES (3000, 3000, 'Jeevan Saathi', 3000 % 256, true),"
                + " (3001, 3001, 'Term Plan', NULL, false) ON CONFLICT DO NOTHING;"
                + "INSERT INTO AgenMast (AgenID, InsuID, AgenCode, AgenName) VALUES (3000, 3000, 'AG1', 'Rao Agency') ON CONFLICT DO NOTHING;");
            return new CommonLibBLMI(Database.NewDataLib());
        }

        private static void Policy(int poliKey, int insuID, int prodID, int membID, string commDate, int term, string extra = "")
        {
            // Every policy is under agency 3000 with status 'IF' and PremTerm equal to Term. A
            // non-empty extra supplies BeneMembID and IsVMPro, e.g. "3002, false" or "NULL, true".
            Database.Exec("INSERT INTO PoliMast (PoliKey, InsuID, PoliNumb, ProdID, MembID, AgenID, CommDate, Term, PremTerm, PoliStatCode" + (extra == "" ? "" : ", BeneMembID, IsVMPro")
                + ") VALUES (" + poliKey + ", " + insuID + ", 'P" + poliKey + "', " + prodID + ", " + membID + ", 3000, '" + commDate + "', " + term + ", " + term + ", 'IF'"
                + (extra == "" ? "" : ", " + extra) + ")");
        }

        /// <summary>
        /// With no IDs the table is empty but keeps its column, which the benefit report takes as
        /// an empty member list.
        /// </summary>
        private static DataTable IDTable(string column, params int[] ids)
        {
            DataTable table = new DataTable();
            table.Columns.Add(column, typeof(int));
            foreach (int id in ids) table.Rows.Add(id);
            return table;
        }

        private static void Setting(string name, string value)
        {
            // Upserts on SettName, so a later call overwrites the value; null writes SQL NULL.
            Database.Exec("INSERT INTO MISett (SettName, SettValue) VALUES ('" + name + "', " + (value == null ? "NULL" : "'" + value + "'")
                + ") ON CONFLICT (SettName) DO UPDATE SET SettValue = EXCLUDED.SettValue");
        }

        #region Features

        [Fact]
        public void NAVDatesNAVAndTicker()
        {
            CommonLibBLMI bl = Seed();
            Database.Exec("INSERT INTO MIFundMast (FundID, InsuID, FundName) VALUES (3000, 3000, 'Alpha Growth'), (3001, 3000, 'Beta Debt');"
                + "INSERT INTO MIFundNAV (FundID, NAVDate, NAV, ModiDate) VALUES (3000, '2026-03-02', 10.5, '2026-03-03 09:00'), (3000, '2026-02-27', 10.25, '2026-02-28 09:00'),"
                + " (3001, '2026-03-02', 22.1, '2026-03-03 10:00');"
                + "INSERT INTO MINAVTick (UserID, FundID) VALUES (3000, 3000), (3000, 3001);");

            Assert.True(bl.GetLastNAVDate() >= new DateTime(2026, 3, 2));
            // The last updated date follows ModiDate, not NAVDate; the newest is 10:00 on Mar 3.
            Assert.True(bl.GetLastUpdatedNAVDate() >= new DateTime(2026, 3, 3, 10, 0, 0));
            // Fund 3000 has no NAV on Mar 1, so the Feb 27 NAV of 10.25 is returned. Before any
            // NAV, the default 9 is returned.
            Assert.Equal(10.25, bl.GetNAV(3000, new DateTime(2026, 3, 1), 9));
            Assert.Equal(9, bl.GetNAV(3000, new DateTime(2026, 1, 1), 9));
            Assert.Equal("Alpha Growth : 10.5000, Beta Debt : 22.1000", bl.GetNavTicker(3000));
            DataRow alpha = bl.GetNAVTickerData(3000).Rows[0];
            // Rows[0] is fund 3000: 10.5 − 10.25 = 0.25.
            Assert.Equal(0.25m, alpha["NAVChange"]);
        }

        [Fact]
        public void BackupSettings()
        {
            CommonLibBLMI bl = Seed();
            Setting("BackPath", "/var/backups/bralerio");
            Setting("BackNoOfDays", "7");
            Setting("BackMode", "1");
            Setting("LastBackDate", null);

            Assert.Equal("/var/backups/bralerio", bl.GetBackupPath());
            Assert.Equal(7, bl.GetBackupNoOfDays());
            // Mode 1 with no LastBackDate means a backup is due.
            Assert.True(bl.TakeDataBackup());
        }

        [Fact]
        public void PolicyChecks()
        {
            CommonLibBLMI bl = Seed();
            // Policy 3100 is with insurer 3000 (IsLIC) and product 3000. Policy 3101 is with
            // insurer 3001, has no beneficiary and has IsVMPro true.
            Policy(3100, 3000, 3000, 3001, "2020-04-01", 20);
            Policy(3101, 3001, 3001, 3001, "2021-04-01", 10, "NULL, true");
            // Commission 3100 has no slab (SumFrom and SumTo NULL), while 3101 covers sums from 0
            // to 499999.99. Policy 3101 has survival benefits in 2024 and 2027 and a type-3
            // transaction in 2025.
            Database.Exec("INSERT INTO PremDepo (PremDepoID, PoliKey, DueDate, PremAmou) VALUES (3100, 3100, '2025-04-01', 5000), (3101, 3100, '2026-04-01', 5000);"
                + "INSERT INTO CommRateMast (CommID, ProdID, InsuID, WEFDate, CommRate) VALUES (3100, 3000, 3000, '2020-01-01', 25);"
                + "INSERT INTO CommRateMast (CommID, ProdID, InsuID, WEFDate, SumFrom, SumTo, CommRate) VALUES (3101, 3000, 3000, '2020-01-01', 0, 499999.99, 30);"
                + "INSERT INTO PoliSurvBene (PoliKey, DueDate, Amount) VALUES (3101, '2024-04-01', 20000), (3101, '2027-04-01', 20000);"
                + "INSERT INTO PoliTran (PoliKey, TranTypeID, TranDate, Amount) VALUES (3101, 3, '2025-01-10', 800);");
            DataTable deposit = new DataTable();
            deposit.Columns.Add("PoliKey", typeof(int));
            deposit.Columns.Add("DueDate", typeof(DateTime));
            deposit.Rows.Add(3100, new DateTime(2026, 4, 1));
            DataTable rate = new DataTable();
            rate.Columns.Add("CommID", typeof(int));
            rate.Columns.Add("ProdID", typeof(int));
            rate.Columns.Add("InsuID", typeof(int));
            rate.Columns.Add("WEFDate", typeof(DateTime));
            rate.Columns.Add("SumFrom", typeof(decimal));
            rate.Columns.Add("SumTo", typeof(decimal));
            rate.Rows.Add(DBNull.Value, 3000, 3000, new DateTime(2020, 1, 1));

            Assert.True(bl.IsJointLifeAvailable(3000));
            Assert.False(bl.IsJointLifeAvailable(3001));
            // Looked up by insurer and policy number; P3100 is not under insurer 3001.
            Assert.Equal(3100, bl.GetPolicyKey(3000, "P3100"));
            Assert.True(bl.IsPoliExistForInsu(3000));
            Assert.False(bl.IsPoliExistForInsu("P3100", 3001));
            Assert.True(bl.IsPremDepoOrRecordUpdated(3100));
            // The latest deposit due date of policy 3100 is returned. Policy 3101 has no deposits
            // and gets null.
            Assert.Equal(new DateTime(2026, 4, 1), bl.GetPolicyLastPremDepoDueDate(3100));
            Assert.Null(bl.GetPolicyLastPremDepoDueDate(3101));
            // Equals policy 3100's stored 2026-04-01 deposit, so one entry is found.
            Assert.Equal(1, bl.IsPremDepoEntryExist(deposit.Rows[0]));
            // A new rate (CommID NULL) without a slab equals commission 3100 in product, insurer
            // and date.
            Assert.True(bl.IsCommissionRateExist(rate.Rows[0]));
            rate.Rows[0]["CommID"] = 3100;
            // Carrying CommID 3100, the row is that rate itself and no duplicate.
            Assert.False(bl.IsCommissionRateExist(rate.Rows[0]));
            // Another slab of the same product and date is no duplicate; the same slab is.
            rate.Rows[0]["SumFrom"] = 500000m;
            Assert.False(bl.IsCommissionRateExist(rate.Rows[0]));
            rate.Rows[0]["SumFrom"] = 0m;
            rate.Rows[0]["SumTo"] = 499999.99m;
            Assert.True(bl.IsCommissionRateExist(rate.Rows[0]));
            // Till 2026-01-01 policy 3101 has the 2024-04-01 survival benefit (S) and the
            // 2025-01-10 transaction (W), in date order. The 2027 benefit is later and not
            // included, and with the flag false no rows come back.
            DataTable cashOut = bl.GetCashOutTillDate(3101, true, new DateTime(2026, 1, 1));
            Assert.Equal(new object[] { "S", "W" }, new object[] { cashOut.Rows[0]["CashOutType"], cashOut.Rows[1]["CashOutType"] });
            Assert.Equal(0, bl.GetCashOutTillDate(3101, false, new DateTime(2026, 1, 1)).Rows.Count);
            Assert.Equal(3000 % 256, Convert.ToInt32(bl.GetProductCategory(3000).Rows[0]["ProdGrouId"]));
        }

        [Fact]
        public void LICBenefitReports()
        {
            CommonLibBLMI bl = Seed();
            // Policy 3200 starts 2006-05-01 with a 20-year term, so its term ends 2026-05-01,
            // inside the April 2026 to March 2027 window; it names beneficiary 3002. Policy 3201
            // is with insurer 3001.
            Policy(3200, 3000, 3000, 3003, "2006-05-01", 20, "3002, false");
            Policy(3201, 3001, 3001, 3003, "2006-05-01", 20);
            Database.Exec("INSERT INTO PoliSurvBene (PoliKey, DueDate, Amount) VALUES (3200, '2026-05-01', 50000), (3200, '2031-05-01', 50000);");
            DataTable members = IDTable("MembID", 3003);
            DateTime from = new DateTime(2026, 4, 1), to = new DateTime(2027, 3, 31);

            // Only policy 3200 is with an IsLIC insurer, so one row.
            Assert.Single(bl.GetMembLICPolicies(members).Rows);
            DataTable beneficiaries = bl.GetLICMaturityBeneficiaryMembers(from, to, "AG1", "IF", members);
            Assert.Equal(3002, Convert.ToInt32(beneficiaries.Rows[0]["MembID"]));
            // No policy is under agency code AG9.
            Assert.Empty(bl.GetLICMaturityBeneficiaryMembers(from, to, "AG9", "", members).Rows);
            // Only the 2026-05-01 benefit of 50000 falls in the window; the 2031 one does not.
            DataTable benefits = bl.GetLICSurvivalBenefits(from, to, "", "", IDTable("MembID"), beneficiaries);
            Assert.Equal(50000m, Assert.Single(benefits.Select())["Amount"]);
        }

        [Fact]
        public void GroupsAndMembers()
        {
            CommonLibBLMI bl = Seed();
            Database.Exec("INSERT INTO CommBill (CommBillID, BillCode, AgenID) VALUES (3000, 'B-01', 3000) ON CONFLICT DO NOTHING;");

            // Group 3000 brings 3001 and 3002, and the member list adds 3003 and 3001 again. 3001
            // appears once, so three rows.
            DataTable groupMembers = bl.GetGroupMembersTable(IDTable("GrouID", 3000).DefaultView, IDTable("MembID", 3003, 3001).DefaultView);
            Assert.Equal(3, groupMembers.Select("MembID IN (3001, 3002, 3003)").Length);
            Assert.Equal(3001, bl.GetHeadMembId("G3000"));
            Assert.Equal("Rao Family", bl.GetGroupName("G3000"));
            Assert.Equal(3000, bl.GetCommBillId("B-01", 3000));
            // Bill B-01 belongs to agency 3000, so agency 3001 gets 0.
            Assert.Equal(0, bl.GetCommBillId("B-01", 3001));
            DataRow addressing = bl.GetCustomerAddressing(3001);
            // Member 3001 has gender M, giving the salutation Mr.
            Assert.Equal("Mr. Ravi Rao, Pune", addressing["Salutation"] + " " + addressing["MembName"] + ", " + addressing["City"]);
            Assert.Single(bl.GetAgencyData().Select("AgenCode = 'AG1'"));
        }

        [Fact]
        public void TempTablesAndNewIDsOnTheCallersConnection()
        {
            // The test holds its own DataLib so it can query the temp tables and run a transaction
            // on the same connection.
            var dataLib = Database.NewDataLib();
            var bl = new CommonLibBLMI(dataLib);
            DataTable ids = new DataTable();
            ids.Columns.Add("FundID", typeof(int));
            ids.Columns.Add("Name", typeof(string));
            ids.Rows.Add(1, "a");
            ids.Rows.Add(2, "b");
            ids.Rows.Add(3, "c");
            ids.DefaultView.RowFilter = "FundID > 1";
            Database.Exec("INSERT INTO CommBill (CommBillID, BillCode, AgenID) VALUES (3990, 'B-99', 3000) ON CONFLICT DO NOTHING;");

            string name = bl.CreateTempTable(dataLib.Connection, "#TempFund", ids, "FundID");
            IDbCommand count = dataLib.Connection.CreateCommand();
            count.CommandText = "SELECT COUNT(*) FROM " + name;
            // The DataTable overload copies all three rows, since the filter sits only on the
            // DefaultView; the count goes through the returned name.
            Assert.Equal(3L, count.ExecuteScalar());
            bl.CreateTempTable(dataLib.Connection, "TempFund", ids.DefaultView, "FundID");
            // The same command, still on the first returned name, now counts 2. The view overload
            // therefore replaced that table with the filtered rows, FundID 2 and 3.
            Assert.Equal(2L, count.ExecuteScalar());
            bl.CreateTempTable(dataLib.Connection, "TempFund", ids.DefaultView, new[] { "FundID", "Name" });
            count.CommandText = "SELECT string_agg(Name, '') FROM TempFund";
            // The overload with a column list also copies Name: "b" and "c" of the filtered rows.
            Assert.Equal("bc", count.ExecuteScalar());

            IDbTransaction transaction = dataLib.Connection.BeginTransaction();
            int first = bl.GetNewID(transaction);
            // IDs taken inside one transaction follow on by one, and the master ID lies above the
            // stored CommBillID 3990. After the rollback the next ID outside a transaction is
            // first again, so the increments were undone with it.
            Assert.Equal(first + 1, bl.GetNewID(transaction));
            Assert.True(bl.GetMasterNewID("CommBill", "CommBillID", transaction) > 3990);
            transaction.Rollback();
            Assert.Equal(first, bl.GetNewID(null));
        }

        [Fact]
        public void ApplicationAndDatabaseMetadata()
        {
            CommonLibBLMI bl = Seed();
            // CompMast is emptied so the single company name read back is this one.
            Database.Exec("DELETE FROM CompMast; INSERT INTO CompMast (CompName) VALUES ('Rao Advisors');"
                + "INSERT INTO SMSServ (IFAID, ServerKey, SenderID) VALUES (3000, 'k-3000', 'RAOADV');"
                + "INSERT INTO FlasFile (MIApplTypeID, FileName) VALUES (3000, 'FlashIntro'), (3000, '  '), (3000, NULL), (3000, 'Plans Flash');"
                + "INSERT INTO ScheConf (ScheConfID, ScheName, IsRepoInti) VALUES (3000, 'Renewals', true);"
                + "INSERT INTO ImpoStru (StruID, StruName) VALUES (3000, 'LIC premium file');"
                + "INSERT INTO DBVersion (MajoVer, MinoVer, BuilVer) VALUES (3, 1, 4);"
                + "INSERT INTO Theme (ThemName, ThemValue) VALUES ('MI3000', 'Blue') ON CONFLICT DO NOTHING;");
            Setting("VmproInstalled", "1");
            Setting("ClearDEForm", "0");

            Assert.Equal("Rao Advisors", bl.GetCompanyName());
            Assert.Equal("RAOADV", bl.GetServerKeynSenderID(3000).Rows[0]["SenderID"]);
            // Blank and NULL file names are dropped, and here the word Flash with its space is
            // taken out: FlashIntro gives Intro and "Plans Flash" gives Plans.
            Assert.Equal("Intro~Plans", bl.GetFlashFilesString(3000));
            Assert.True(bl.UpdateLastImportDate(3000, new DateTime(2026, 3, 1, 10, 30, 0)));
            Assert.Equal(new DateTime(2026, 3, 1, 10, 30, 0), Database.Exec("SELECT LastImpoDate FROM ImpoStru WHERE StruID = 3000"));
            Assert.True(bl.SaveTempScheduleConfig("<cfg/>", 3000));
            // No schedule 3999 exists, so false is returned.
            Assert.False(bl.SaveTempScheduleConfig("<cfg/>", 3999));
            Assert.True(bl.IsReportScheduleIntimation(3000));
            // VmproInstalled "1" reads as true and ClearDEForm "0" as false.
            Assert.True(bl.IsVmproInstalled());
            Assert.False(bl.ClearDEForm());
            Assert.Equal((short)3, bl.GetCurrentDBVersion().Rows[0]["MajoVer"]);
            Assert.NotNull(bl.GetMinDBVersion(3, 1, 4));
            Assert.NotNull(bl.GetCurrentCheckSum());
            Assert.NotNull(bl.GetCheckSumData());
            Assert.Single(bl.GetServerHostName().Rows);
            Assert.Single(bl.GetTheme().Tables[0].Select("ThemName = 'MI3000'"));
            Assert.NotNull(bl.GetLetterHead());
        }

        [Fact]
        public void MenuSwitchesAreStored()
        {
            CommonLibBLMI bl = Seed();

            Assert.True(bl.HideSMSAndPortfolioMenu(true));
            // Hiding both menus stores '1' under both names.
            Assert.Equal(2L, Database.Exec("SELECT COUNT(*) FROM MISett WHERE SettName IN ('HideSMSMenu', 'HidePortMenu') AND SettValue = '1'"));
            Assert.True(bl.HideSMSMenu(false));
            bl.HidePortFolioMenu(false);
            bl.ShowHideCustomerLoginMenu(true);
            // Ordered by SettName (HidePortMenu, HideSMSMenu, ShowCustLogiMenu): both menus shown
            // again give 0 and 0, and showing the customer login menu gives 1.
            Assert.Equal("001", Database.Exec("SELECT string_agg(SettValue, '' ORDER BY SettName) FROM MISett WHERE SettName IN ('HideSMSMenu', 'HidePortMenu', 'ShowCustLogiMenu')"));
        }

        [Fact]
        public void LicenceData()
        {
            CommonLibBLMI bl = Seed();

            bl.SaveSchemeData("addon-3000", "other", LicenseType.Addon);
            Assert.Equal("addon-3000", bl.GetSchemeData((int)LicenseType.Addon)["ScheInfo"]);
            // The scheme text finds the saved row, including its OtheInfo.
            Assert.Equal("other", bl.GetSchemeData("addon-3000")["OtheInfo"]);

            string info = bl.GetCustomerInfo("ck3000", "1234567890", "LIC-3000");
            // Equal inputs give equal text, while changing the serial or licence number changes
            // it.
            Assert.Equal(info, bl.GetCustomerInfo("ck3000", "1234567890", "LIC-3000"));
            Assert.NotEqual(info, bl.GetCustomerInfo("ck3000", "1234567891", "LIC-3000"));
            Assert.NotEqual(info, bl.GetCustomerInfo("ck3000", "1234567890", "LIC-3001"));

            // Behind the licence check: no registration value, or a value that is not a registration, gives no key.
            Database.SetRegistryValue("MSMP", null);
            Assert.ThrowsAny<System.Exception>(() => bl.GetLicenceKeySerialCode(LicenceApplication.InsureMagic_Pro));
            Database.SetRegistryValue("MSMP", "not a registration");
            try
            {
                Assert.ThrowsAny<System.Exception>(() => bl.GetLicenceKeySerialCode(LicenceApplication.InsureMagic_Pro));
            }
            finally
            {
                // Cleared again even when an assertion fails, so later tests do not read the bad
                // value.
                Database.SetRegistryValue("MSMP", null);
            }
        }

        [Fact]
        public void TrialCheckCountsPoliciesWithoutLicenceData()
        {
            CommonLibBLMI bl = Seed();
            // Without the application's licence data, the trial policy limit is what decides.
            Database.Exec("DELETE FROM SchemeData WHERE ScheID = " + (int)LicenseType.Application);
            int policies = Convert.ToInt32(Database.Exec("SELECT COUNT(*) FROM PoliMast"));
            // Tops the table up to exactly 24 policies: generate_series(3500, 3523 − policies)
            // yields 24 − policies rows, e.g. 5 existing give 3500..3518, 19 rows. At 24 there is
            // no overflow, and the 25th policy below causes one. When 24 or more already exist,
            // only the final check runs.
            if (policies < 24)
            {
                Database.Exec("INSERT INTO PoliMast (PoliKey, InsuID, PoliNumb, ProdID, MembID, CommDate, Term, PremTerm) "
                    + "SELECT k, 3001, 'D' || k, 3001, 3003, '2020-01-01', 10, 10 FROM generate_series(3500, 3500 + 23 - " + policies + ") k");
                Assert.False(bl.IsDemoOverFlow());
            }
            Database.Exec("INSERT INTO PoliMast (PoliKey, InsuID, PoliNumb, ProdID, MembID, CommDate, Term, PremTerm) VALUES (3599, 3001, 'D3599', 3001, 3003, '2020-01-01', 10, 10)");
            Assert.True(bl.IsDemoOverFlow());
        }

        [Fact]
        public void XIRROfPolicyMemberAndGroupThroughEveryOverload()
        {
            CommonLibBLMI bl = Seed();
            Database.Exec("INSERT INTO MembMast (MembID, GrouID, MembName) VALUES (3020, NULL, 'Xavier');"
                + "INSERT INTO GrouMast (GrouID, GrouCode, GrouName) VALUES (3020, 'G3020', 'Xavier Family'); UPDATE MembMast SET GrouID = 3020 WHERE MembID = 3020;"
                + "INSERT INTO MIFundMast (FundID, InsuID, FundName) VALUES (3020, 3001, 'Xavier Equity');");
            // Both policies belong to member 3020 under insurer 3001; 3021 has IsVMPro true.
            Policy(3020, 3001, 3001, 3020, "2023-01-01", 10);
            Policy(3021, 3001, 3001, 3020, "2023-01-01", 10, "NULL, true");
            Database.Exec("INSERT INTO PoliTran (PoliKey, FundID, TranTypeID, TranDate, Amount) VALUES (3020, 3020, 1, '2023-01-01', 1000),"
                + " (3020, 3020, 1, '2024-06-01', 1000), (3021, 3020, 1, '2023-01-01', 5000)");
            // Up to till, only the 2023-01-01 premiums lie within the period.
            DateTime till = new DateTime(2024, 1, 1), last = new DateTime(2024, 6, 1);
            var group = new CommonLibBLMI("", Database.NewDataLib());

            // With false the result matches policy 3020 alone, for the member and group 3020
            // alike: −1000 on 2023-01-01 against 1100 a year later is 10 percent. With true the
            // rate goes below 0, as policy 3021's 5000 premium joining would make it (−6000
            // against 1100).
            Assert.Equal(10, bl.GetXIRR(3001, 3020, 3020, 1100, false, till, till, true), 4);
            Assert.Equal(10, group.GetXIRR(3020, 1100, XIRRType.Group, false, till, till, true), 4);
            Assert.True(bl.GetXIRR(3020, 1100, XIRRType.Member, true, till, till, true) < 0);
            // Up to June 2024 the second 1000 premium also falls in the period. The policy
            // overload and the member overload with DateTime.Today and that date give the same
            // rate.
            Assert.Equal(bl.GetXIRR(3001, 3020, 0, 2300, false, last, true), bl.GetXIRR(3020, 2300, XIRRType.Member, false, DateTime.Today, last));
            double now = bl.GetXIRR(3001, 3020, 3020, 2500, false);
            Assert.True(now > 0);
            Assert.Equal(now, bl.GetXIRR(3020, 2500, XIRRType.Member, false));
            Assert.Equal(now, bl.GetXIRR(3020, 2500, XIRRType.Member, false, till));
            double tillNow = bl.GetXIRR(3001, 3020, 3020, 1500, false, till);
            Assert.Equal(tillNow, bl.GetXIRR(3020, 1500, XIRRType.Group, false, till, true));

            // An advisor's database is a schema holding the same tables; its name keeps its case.
            Database.Exec("DROP SCHEMA IF EXISTS \"Adv3000\" CASCADE; CREATE SCHEMA \"Adv3000\";"
                + "CREATE TABLE \"Adv3000\".PoliMast (LIKE PoliMast INCLUDING DEFAULTS); CREATE TABLE \"Adv3000\".PoliTran (LIKE PoliTran INCLUDING DEFAULTS);"
                + "CREATE TABLE \"Adv3000\".MembMast (LIKE MembMast INCLUDING DEFAULTS);"
                + "INSERT INTO \"Adv3000\".PoliMast SELECT * FROM PoliMast WHERE PoliKey = 3020;"
                + "INSERT INTO \"Adv3000\".PoliTran (PoliTranID, PoliKey, TranTypeID, TranDate, Amount) VALUES (1, 3020, 1, '2023-01-01', 1000);");
            var advisor = new CommonLibBLMI("Adv3000", Database.NewDataLib());
            // The schema holds only policy 3020's −1000 premium of 2023-01-01. Against 1210 a year
            // later, that is 1210 / 1000 − 1 = 21 percent.
            Assert.Equal(21, advisor.GetXIRR(3001, 3020, 0, 1210, false, till, true), 4);
            Database.Exec("DROP SCHEMA \"Adv3000\" CASCADE");
        }

        #endregion

        #region Rules

        [Fact]
        public void XIRRSolverKnownRateUnsortedFlowsAndOneSign()
        {
            CommonLibBLMI bl = Seed();
            // Member 3031 only ever pays a premium, so its flows have one sign.
            Database.Exec("INSERT INTO MembMast (MembID, GrouID, MembName) VALUES (3030, NULL, 'Solver'), (3031, NULL, 'One Sign');");
            Policy(3030, 3001, 3001, 3030, "2023-01-01", 10);
            Policy(3031, 3001, 3001, 3031, "2023-01-01", 10);
            // A premium, a withdrawal a year on, and a switch out and in on one day (they cancel).
            Database.Exec("INSERT INTO PoliTran (PoliKey, TranTypeID, TranDate, Amount) VALUES (3030, 3, '2024-01-01', 1100),"
                + " (3030, 4, '2023-03-01', -500), (3030, 1, '2023-01-01', 1000), (3030, 4, '2023-03-01', 500), (3031, 1, '2023-01-01', 1000)");

            // Known rate: -1000 and +1100 a year apart; the closing flow (value 0) is dated before the withdrawal.
            Assert.Equal(10, bl.GetXIRR(3030, 0, XIRRType.Member, false, DateTime.Today, new DateTime(2023, 6, 1)), 4);
            // Premiums only and no market value: no rate, as Financial decides.
            Assert.Equal(0, bl.GetXIRR(3031, 0, XIRRType.Member, false, DateTime.Today, new DateTime(2024, 1, 1)));
            // -1000 then +1210 two years on: 10 (percent), with flows given latest first.
            var values = new XIRRValues();
            values.Add(new XIRRValue(new DateTime(2025, 1, 1), 1210));
            values.Add(new XIRRValue(new DateTime(2023, 1, 1), -1000));
            // 1210 / 1000 = 1.21 = 1.1 × 1.1, so the yearly rate over two years is 10.
            Assert.Equal(10, new Financial().XIRR(values), 1);
        }

        [Fact]
        public void TakeDataBackupCodesZeroAndOne()
        {
            CommonLibBLMI bl = Seed();
            Assert.Equal("Bralerio Tests", ConfigurationManager.AppSettings["AppName"]);
            Setting("BackNoOfDays", "7");
            Setting("LastBackDate", null);

            // Mode 0 takes no backup here, while mode 1 with no last date does. With BackNoOfDays
            // 7, a backup 2 days ago is not yet due, but one 7 days ago is.
            Setting("BackMode", "0");
            Assert.False(bl.TakeDataBackup());
            Setting("BackMode", "1");
            Assert.True(bl.TakeDataBackup());
            Setting("LastBackDate", DateTime.Today.AddDays(-2).ToString("yyyy-MM-dd"));
            Assert.False(bl.TakeDataBackup());
            Setting("LastBackDate", DateTime.Today.AddDays(-7).ToString("yyyy-MM-dd"));
            Assert.True(bl.TakeDataBackup());
        }

        [Fact]
        public void NavTickerSeparators()
        {
            CommonLibBLMI bl = Seed();
            Database.Exec("INSERT INTO MIFundMast (FundID, InsuID, FundName) VALUES (3040, 3000, 'Only Fund');"
                + "INSERT INTO MIFundNAV (FundID, NAVDate, NAV) VALUES (3040, '2026-01-01', 12);"
                + "INSERT INTO MINAVTick (UserID, FundID) VALUES (3040, 3040);");

            // User 3041 has no ticker funds, so the ticker is empty, and a single fund needs no ",
            // " separator.
            Assert.Equal("", bl.GetNavTicker(3041));
            Assert.Equal("Only Fund : 12.0000", bl.GetNavTicker(3040));
        }

        #endregion
    }
}
