using System;
using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DAL.VMGold.MF
{
    /// <summary>
    /// PostgreSQL data access of the mutual-fund common library. Its jobs are split into
    /// partial files by group.
    /// </summary>
    public partial class CommonLibDAL : ICommonLibDAL
    {
        #region Private Variables

        private DataLib dataLibrary = null;

        #endregion

        #region Constructor

        public CommonLibDAL(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region Holidays

        /// <summary>
        /// All holidays: HoliDate, and FundID (NULL when the day is a holiday for every fund).
        /// </summary>
        public DataTable GetHoliday()
        {
            try
            {
                return dataLibrary.FillDataTable("SELECT HoliDate, FundID FROM Holiday ORDER BY HoliDate");
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// The first day from sipNextDate on that is no holiday of the fund.
        /// </summary>
        public DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable)
        {
            return CheckDate(sipNextDate, fundID, holidayDateTable, false);
        }

        /// <summary>
        /// The first day from sipNextDate on that is no holiday of the fund, and no Saturday or
        /// Sunday when those count as holidays.
        /// </summary>
        public DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable, bool isConsiderSaturdaySundayHoliday)
        {
            DateTime checkDate = sipNextDate.Date;
            try
            {
                while ((isConsiderSaturdaySundayHoliday
                        && (checkDate.DayOfWeek == DayOfWeek.Saturday || checkDate.DayOfWeek == DayOfWeek.Sunday))
                    || IsHoliday(checkDate, fundID, holidayDateTable))
                {
                    checkDate = checkDate.AddDays(1);
                }
                return checkDate;
            }
            catch
            {
                throw;
            }
        }

        private bool IsHoliday(DateTime date, int fundID, DataTable holidayDateTable)
        {
            foreach (DataRow holiday in holidayDateTable.Rows)
            {
                if (Convert.ToDateTime(holiday["HoliDate"]).Date == date
                    && (holiday["FundID"] == DBNull.Value || Convert.ToInt32(holiday["FundID"]) == fundID))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion
    }
}
