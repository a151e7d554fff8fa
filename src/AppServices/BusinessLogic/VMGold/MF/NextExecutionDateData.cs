/*
 * Computes SIP installment dates. GetSIPStartDate finds the first installment from a plan start
 * date and a preferred day, and the GetSIPNextDate overloads step a date forward by a frequency
 * code, optionally pinning it back to the preferred day. When the preferred day is missing from
 * the target month, the result rolls to the 1st of the next month: day 29 in a non-leap February,
 * day 30 or 31 in February, and day 31 in a 30-day month. When holiday checking is requested, each
 * stepping method creates a common-library DAL from the stored DataLib, loads the holiday table
 * and lets the DAL's CheckDate adjust the date.
 */
#region UsingDirectives
using System;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
#endregion

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    internal class NextExecutionDateData
    {
        #region Local Varibles
        /// <summary>
        /// Handed to every DAL factory made in CreateDALInstance; the constructor stores it without
        /// checking it.
        /// </summary>
        DataLib dataLibrary = null;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor to accept datalibrary input.
        /// </summary>
        /// <param name="datalib">Datalibrary variable.</param>
        internal NextExecutionDateData(DataLib datalib)
        {
            dataLibrary = datalib;
        }
        #endregion

        #region Get Method

        /// <summary>
        /// Steps one period forward from nextSIPDate with no day-of-month correction, so AddMonths
        /// clamps the day: 31 Jan plus 'M' gives 28 or 29 Feb, and later steps stay on that shorter
        /// day. 'T' steps a month, as in GetSIPStartDate. Unknown frequency codes leave the date
        /// unchanged before any holiday check.
        /// </summary>
        internal DateTime GetSIPNextDate(int fundID, DateTime nextSIPDate, char frequency,
            bool isConsiderSaturdaySundayHoliday, bool isConsiderHoliday)
        {
            DataTable holidayDateTable = null;
            ICommonLibDAL commonLibDAL = null;

            try
            {
                switch (frequency)
                {
                    case 'T':
                    case 'M': nextSIPDate = nextSIPDate.AddMonths(1); break;
                    case 'Q': nextSIPDate = nextSIPDate.AddMonths(3); break;
                    case 'H': nextSIPDate = nextSIPDate.AddMonths(6); break;
                    case 'Y': nextSIPDate = nextSIPDate.AddMonths(12); break;
                    case 'D': nextSIPDate = nextSIPDate.AddDays(1); break;
                    case 'F': nextSIPDate = nextSIPDate.AddDays(14); break;
                    case 'W': nextSIPDate = nextSIPDate.AddDays(7); break;
                }

                // Runs only on request; a new DAL is built and GetHoliday is called again on every
                // invocation.
                if (isConsiderHoliday)
                {
                    commonLibDAL = CreateDALInstance();
                    holidayDateTable = commonLibDAL.GetHoliday();
                    nextSIPDate = commonLibDAL.CheckDate(nextSIPDate, fundID, holidayDateTable, isConsiderSaturdaySundayHoliday);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                holidayDateTable = null;
                commonLibDAL = null;
            }
            return nextSIPDate;
        }

        internal DateTime GetSIPNextDateForSingle(int fundID, DateTime nextSIPDate, char frequency,
          bool isConsiderSaturdaySundayHoliday, bool isConsiderHoliday, int sipDay, int SIPcount, int TotalSIPCount)
        {
            DataTable holidayDateTable = null;
            ICommonLibDAL commonLibDAL = null;

            try
            {
                // A preferred day of 29 to 31 landing on the 1st means the previous step rolled
                // over from a short month, so the date is first moved back a month.
                if (sipDay > 28)
                {
                    if (nextSIPDate.Day == 1)
                        nextSIPDate = nextSIPDate.AddMonths(-1);
                }

                switch (frequency)
                {
                    case 'M': nextSIPDate = nextSIPDate.AddMonths(1); break;
                    case 'Q': nextSIPDate = nextSIPDate.AddMonths(3); break;
                    case 'H': nextSIPDate = nextSIPDate.AddMonths(6); break;
                    case 'Y': nextSIPDate = nextSIPDate.AddMonths(12); break;
                    case 'D': nextSIPDate = nextSIPDate.AddDays(1); break;
                    case 'F': nextSIPDate = nextSIPDate.AddDays(14); break;
                    case 'W': nextSIPDate = nextSIPDate.AddDays(7); break;
                }

                // The February rules and the 30-day-month rules below match those in the sipDay
                // overload of GetSIPNextDate.
                if (nextSIPDate.Month == 2)
                {
                    if (sipDay == 29 && !DateTime.IsLeapYear(nextSIPDate.Year))
                        nextSIPDate = new DateTime(nextSIPDate.Year, 3, 1);
                    else if (sipDay == 30 || sipDay == 31)
                    {
                        nextSIPDate = new DateTime(nextSIPDate.Year, 3, 1);
                    }
                    else
                    {
                        if (!(frequency == 'D' || frequency == 'F' || frequency == 'W'))
                        {
                            if (frequency == 'S')
                                nextSIPDate = new DateTime(nextSIPDate.Year, nextSIPDate.Month, sipDay);
                            else
                                nextSIPDate = new DateTime(nextSIPDate.Year, nextSIPDate.Month, sipDay);
                        }
                    }
                }
                else
                {
                    // Only April, June, September and November qualify, so Month + 1 stays within
                    // 1 to 12.
                    if ((nextSIPDate.Month == 4 || nextSIPDate.Month == 6 || nextSIPDate.Month == 9 || nextSIPDate.Month == 11) && sipDay == 31)
                        nextSIPDate = new DateTime(nextSIPDate.Year, nextSIPDate.Month + 1, 1);
                    else
                    {
                        if (!(frequency == 'D' || frequency == 'F' || frequency == 'W'))
                        {
                            nextSIPDate = new DateTime(nextSIPDate.Year, nextSIPDate.Month, sipDay);
                        }
                    }
                }

                if (isConsiderHoliday)
                {
                    commonLibDAL = CreateDALInstance();
                    holidayDateTable = commonLibDAL.GetHoliday();
                    nextSIPDate = commonLibDAL.CheckDate(nextSIPDate, fundID, holidayDateTable, isConsiderSaturdaySundayHoliday);
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                holidayDateTable = null;
                commonLibDAL = null;
            }
            return nextSIPDate;
        }
        /// <summary>
        /// Steps forward as in the five-argument overload, then pins the result to sipDay, rolling
        /// to the next month's 1st when that month is too short. The step-back at the 1st undoes an
        /// earlier roll-over, so later dates return to the preferred day. For month-based codes,
        /// sipDay must be 1 to 31, because 0 reaches the DateTime constructor and throws.
        /// </summary>
        internal DateTime GetSIPNextDate(int fundID, DateTime nextSIPDate, char frequency,
            bool isConsiderSaturdaySundayHoliday, bool isConsiderHoliday,int sipDay)
        {
            DataTable holidayDateTable = null;
            ICommonLibDAL commonLibDAL = null;

            try
            {
                // Day-based frequencies keep no fixed day of the month.
                if (frequency == 'D' || frequency == 'F' || frequency == 'W')
                    sipDay = 0;

                // Example: sipDay 31 with date 1 May, which was rolled from April. The date goes
                // back to 1 Apr, 'M' gives 1 May and pinning gives 31 May. Without the step-back,
                // 1 Jun would roll on to 1 Jul.
                if (sipDay > 28)
                {
                    if (nextSIPDate.Day == 1)
                        nextSIPDate = nextSIPDate.AddMonths(-1);
                }

                switch (frequency)
                {
                    case 'T':
                    case 'M': nextSIPDate = nextSIPDate.AddMonths(1); break;
                    case 'Q': nextSIPDate = nextSIPDate.AddMonths(3); break;
                    case 'H': nextSIPDate = nextSIPDate.AddMonths(6); break;
                    case 'Y': nextSIPDate = nextSIPDate.AddMonths(12); break;
                    case 'D': nextSIPDate = nextSIPDate.AddDays(1); break;
                    case 'F': nextSIPDate = nextSIPDate.AddDays(14); break;
                    case 'W': nextSIPDate = nextSIPDate.AddDays(7); break;
                }


                // Example: sipDay 30 from 30 Jan with 'M'. AddMonths clamps to 28 Feb, so this
                // branch yields 1 Mar. The next call steps back to 1 Feb, then forward to 1 Mar,
                // and pins 30 Mar.
                if (nextSIPDate.Month == 2)
                {
                    if (sipDay == 29 && !DateTime.IsLeapYear(nextSIPDate.Year))
                        nextSIPDate = new DateTime(nextSIPDate.Year, 3, 1);
                    else if (sipDay == 30 || sipDay == 31)
                    {
                        nextSIPDate = new DateTime(nextSIPDate.Year, 3, 1);
                    }
                    else
                    {
                        // Day-based codes keep the stepped date exactly as AddDays produced it.
                        if (!(frequency == 'D' || frequency == 'F' || frequency == 'W'))
                        {
                            nextSIPDate = new DateTime(nextSIPDate.Year, nextSIPDate.Month, sipDay);
                        }
                    }
                }
                else
                {
                    if ((nextSIPDate.Month == 4 || nextSIPDate.Month == 6 || nextSIPDate.Month == 9 || nextSIPDate.Month == 11) && sipDay == 31)
                        nextSIPDate = new DateTime(nextSIPDate.Year, nextSIPDate.Month + 1, 1);
                    else
                    {
                        if (!(frequency == 'D' || frequency == 'F' || frequency == 'W'))
                        {
                            nextSIPDate = new DateTime(nextSIPDate.Year, nextSIPDate.Month, sipDay);
                        }
                    }
                }

                if (isConsiderHoliday)
                {
                    commonLibDAL = CreateDALInstance();
                    holidayDateTable = commonLibDAL.GetHoliday();
                    nextSIPDate = commonLibDAL.CheckDate(nextSIPDate, fundID, holidayDateTable, isConsiderSaturdaySundayHoliday);
                }

            }
            catch
            {
                throw;
            }
            finally
            {
                holidayDateTable = null;
                commonLibDAL = null;
            }
            return nextSIPDate;
        }

        /// <summary>
        /// Returns the first installment on or after the plan start on the preferred day. If the
        /// start day is already past sipDay, it moves one period ahead before pinning. Example:
        /// start 20 Jan, sipDay 10, 'Q' gives 20 Apr and then 10 Apr. Start 5 Jan with sipDay 31
        /// gives 31 Jan. A sipDay of 0 returns the plan start unchanged. No holiday check is made
        /// here.
        /// </summary>
        internal DateTime GetSIPStartDate(DateTime planStartDate, int sipDay, char frequency)
        {
            // Every path that returns normally overwrites this value.
            DateTime sipStartDate = new DateTime(1900, 01, 01);
            int countMonth = 0;
            try
            {
                if (frequency == 'D' || frequency == 'F' || frequency == 'W')
                {
                    return planStartDate;
                }

                if (sipDay == 0)
                    sipStartDate = planStartDate;
                else
                {
                    if (planStartDate.Day > sipDay)
                    {
                        // Codes missing from this switch leave countMonth at 0, so they are pinned
                        // within the start month even when that day has already passed.
                        switch (frequency)
                        {
                            case 'H': countMonth = 6; break;
                            case 'S':
                            case 'T':
                            case 'M': countMonth = 1; break;
                            case 'Q': countMonth = 3; break;
                            case 'Y': countMonth = 12; break;
                        }
                        // Only Year and Month are read after this, so the day that AddMonths
                        // clamps does not matter.
                        planStartDate = planStartDate.AddMonths(countMonth);
                    }

                    if (planStartDate.Month == 2)
                    {
                        // In a leap year, day 29 stays as 29 Feb.
                        if (sipDay == 29)
                        {
                            if (!DateTime.IsLeapYear(planStartDate.Year))
                                sipStartDate = new DateTime(planStartDate.Year, 3, 1);
                            else
                                sipStartDate = new DateTime(planStartDate.Year, planStartDate.Month, sipDay);
                        }
                        else if (sipDay == 30 || sipDay == 31)
                            sipStartDate = new DateTime(planStartDate.Year, 3, 1);
                        else
                            sipStartDate = new DateTime(planStartDate.Year, planStartDate.Month, sipDay);
                    }
                    else
                        if ((planStartDate.Month == 4 || planStartDate.Month == 6 || planStartDate.Month == 9 || planStartDate.Month == 11) && sipDay == 31)
                            sipStartDate = new DateTime(planStartDate.Year, planStartDate.Month + 1, 1);
                        else
                            sipStartDate = new DateTime(planStartDate.Year, planStartDate.Month, sipDay);

                }
            }
            catch
            {
                throw;
            }

            return sipStartDate;
        }

        /// <summary>
        /// Unlike the stepping methods, this uses the holiday table the caller passes in, so one
        /// loaded table can serve many dates. It still creates a new DAL on each call.
        /// </summary>
        internal DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable, bool isConsiderSaturdaySundayHoliday)
        {
            ICommonLibDAL commonLibDAL = null;
            try
            {
                commonLibDAL = CreateDALInstance();
                return commonLibDAL.CheckDate(sipNextDate, fundID, holidayDateTable, isConsiderSaturdaySundayHoliday);
            }
            catch
            {
                throw;
            }
            finally
            {
                commonLibDAL = null;
            }
        }
        #endregion

        #region Common Method
        /// <summary>
        /// Builds a new factory and DAL on every call with nothing cached, all on the stored
        /// dataLibrary.
        /// </summary>
        private ICommonLibDAL CreateDALInstance()
        {
            CommonLibDALFactory commonLibDALFactory = null;

            try
            {
                // To initialise the Data Acccess Layer instance
                commonLibDALFactory = new CommonLibDALFactory(dataLibrary);
                return commonLibDALFactory.GetCommonLibDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                commonLibDALFactory = null;
            }
        }
        #endregion
    }
}
