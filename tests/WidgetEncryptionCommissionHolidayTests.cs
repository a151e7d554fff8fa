/*
 * Checks four services against the collection's database and the file system. Widget templates are
 * saved, mapped to a user, read back and deleted in turn. Files go through an encrypt and decrypt
 * round trip with a password string. Commission receivable rows are saved and then updated by
 * their generated ID, and the next execution date is moved past holidays read through the common
 * DAL.
 */
using System;
using System.Data;
using System.IO;
using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.Shared;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Xunit;

namespace Bralerio.Tests
{
    [Collection("Database")]
    public class WidgetEncryptionCommissionHolidayTests
    {
        [Fact]
        public void WidgetTemplateIsSavedMappedReadAndDeleted()
        {
            // User 71 and widgets 501 and 502 must exist before they can be mapped.
            Database.Exec("INSERT INTO UserMaster (UserID, UserName) VALUES (71, 'Asha');"
                + "INSERT INTO WidgetMaster (WidgID, WidgName) VALUES (501, 'AUM'), (502, 'SIP Book');");
            var widgetBL = new WidgetBL(Database.NewDataLib());
            int tempID = widgetBL.SaveTemplateMaster("Home");
            var widgets = new DataTable();
            widgets.Columns.Add("WidgID", typeof(int));
            // 502 goes in before 501, and the details below come back in that order, not sorted by
            // widget ID.
            widgets.Rows.Add(502);
            widgets.Rows.Add(501);

            Assert.True(widgetBL.SaveWidgTempMapp(widgets, tempID, 1, 71));

            Assert.Equal(tempID, widgetBL.GetWidgetTemplateID(71));
            DataTable details = widgetBL.GetWidgetTempDeta(tempID);
            Assert.Equal(new object[] { "SIP Book", "AUM" }, new object[] { details.Rows[0]["WidgName"], details.Rows[1]["WidgName"] });
            Assert.Contains(widgetBL.GetUserList().Select("UserID = 71"), r => (string)r["UserName"] == "Asha");
            Assert.Single(widgetBL.GetAllTemplate().Select("TempID = " + tempID));
            // Removing the mappings makes GetWidgetTemplateID return 0 for the user. The template
            // itself is deleted after its mappings.
            widgetBL.DeleteUserWidgetMapp(tempID);
            Assert.Equal(0, widgetBL.GetWidgetTemplateID(71));
            widgetBL.DeleteTemplate(tempID);
            Assert.Empty(widgetBL.GetAllTemplate().Select("TempID = " + tempID));
        }

        [Fact]
        public void EncryptedAndDecryptedFilesReplaceLongerOnes()
        {
            var security = new Security();
            string plain = Path.GetTempFileName(), encrypted = Path.GetTempFileName(), restored = Path.GetTempFileName();
            File.WriteAllText(plain, new string('x', 100));
            security.EncryptFile256("Asha", plain, encrypted);
            security.DecryptFile256("Asha", encrypted, restored);
            // The second plain text is shorter than the first, so the encrypted and restored files
            // left by the first round must be cut down. Any leftover bytes would follow "short" in
            // the restored file.
            File.WriteAllText(plain, "short");

            security.EncryptFile256("Asha", plain, encrypted);
            security.DecryptFile256("Asha", encrypted, restored);

            Assert.Equal("short", File.ReadAllText(restored));
        }

        [Fact]
        public void CommissionReceivableIsSavedThenUpdated()
        {
            var rows = new DataTable();
            rows.Columns.Add("PoliKey", typeof(int));
            rows.Columns.Add("DueDate", typeof(DateTime));
            rows.Columns.Add("PremAmou", typeof(decimal));
            rows.Columns.Add("CommRate", typeof(decimal));
            rows.Columns.Add("CommAmou", typeof(decimal));
            rows.Rows.Add(9001, new DateTime(2026, 4, 1), 10000m, 5m, 500m);
            var commissionBL = new CommissionCalculatorBLMI(Database.NewDataLib());

            commissionBL.SaveCommissionRecievable(rows);
            // The save assigns the ID, so it is read back by PoliKey. Convert.ToInt32 accepts
            // whatever integer type ExecuteScalar boxes.
            int commReceID = Convert.ToInt32(Database.Exec("SELECT CommReceID FROM CommRece WHERE PoliKey = 9001"));
            var update = new DataTable();
            update.Columns.Add("CommReceID", typeof(int));
            update.Columns.Add("CommRate", typeof(decimal));
            update.Columns.Add("CommAmou", typeof(decimal));
            update.Rows.Add(commReceID, 7.5m, 750m);
            commissionBL.UpdateCommissionRecievable(update);

            Assert.Equal(750m, Database.Exec("SELECT CommAmou FROM CommRece WHERE PoliKey = 9001"));
        }

        [Fact]
        public void CheckDateMovesPastHolidaysAndCountedWeekends()
        {
            // Friday 14 Aug 2026 is a holiday of fund 12 only; 15 Aug (Saturday) is one of every fund.
            Database.Exec("INSERT INTO Holiday (HoliDate, FundID) VALUES ('2026-08-14', 12), ('2026-08-15', NULL)");
            var nextExecutionDate = new NextExecutionDate(Database.NewDataLib());
            // Holidays are read once and passed into each CheckDate call.
            DataTable holidays = new CommonLibDALFactory(Database.NewDataLib()).GetCommonLibDAL().GetHoliday();

            // For fund 12 both the 14th and the 15th are holidays, so the date moves to Sunday the
            // 16th; without the last argument the weekend is not skipped. Fund 13 has no holiday
            // on the 14th and keeps that date. With the last argument true, Sunday is passed over
            // as well, giving Monday the 17th.
            Assert.Equal(new DateTime(2026, 8, 16), nextExecutionDate.CheckDate(new DateTime(2026, 8, 14), 12, holidays));
            Assert.Equal(new DateTime(2026, 8, 14), nextExecutionDate.CheckDate(new DateTime(2026, 8, 14), 13, holidays));
            Assert.Equal(new DateTime(2026, 8, 17), nextExecutionDate.CheckDate(new DateTime(2026, 8, 14), 12, holidays, true));
        }
    }
}
