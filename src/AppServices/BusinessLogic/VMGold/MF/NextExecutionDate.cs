/*
 * Passes a SIP date, a fund and a holiday table to the common DAL's CheckDate and returns the date
 * it gives back, adding no logic of its own. Each call builds a fresh DAL from the DataLib given
 * at construction, so that handle is the only state the class keeps.
 */
using System;

using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    public class NextExecutionDate
    {
        #region Private Variables

        private DataLib dataLibrary = null;

        #endregion

        #region Constructor

        public NextExecutionDate(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        #endregion

        #region Public Functions
        /// <summary>
        /// Uses the DAL overload without the weekend flag, leaving weekend handling to that
        /// overload's own rule.
        /// </summary>
        public DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable)
        {
            ICommonLibDAL commonLibDAL = null;
            try
            {
                commonLibDAL = CreateDALInstance();
                return commonLibDAL.CheckDate(sipNextDate, fundID, holidayDateTable);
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

        /// <summary>
        /// Forwards isConsiderSaturdaySundayHoliday unchanged, so how Saturday and Sunday are
        /// treated is decided entirely by the DAL.
        /// </summary>
        public DateTime CheckDate(DateTime sipNextDate, int fundID, DataTable holidayDateTable, bool isConsiderSaturdaySundayHoliday)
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
        #region Private Functions

        /// <summary>
        /// A new factory is built for each call; exceptions from building it or from the lookup
        /// reach the caller unchanged.
        /// </summary>
        private ICommonLibDAL CreateDALInstance()
        {
            CommonLibDALFactory factory = null;
            try
            {
                factory = new CommonLibDALFactory(dataLibrary);
                return factory.GetCommonLibDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                factory = null;
            }
        }
        #endregion
    }
}
