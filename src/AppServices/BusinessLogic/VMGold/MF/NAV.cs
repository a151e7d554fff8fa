/*
 * Builds a single line of text listing each fund's full name and NAV for a user, from rows the DAL
 * returns, with a fresh DAL created per call from the DataLib given at construction.
 */
using System;

using System.Data;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    internal class NAV
    {
        private DataLib dataLibrary = null;
        internal NAV(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        /// <summary>
        /// Joins the rows in the DAL's order as "FundFullName : NAV", putting ", " before every
        /// entry but the first, so two rows give "A : 10.5, B : 22" and no rows give an empty
        /// string.
        /// </summary>
        internal string GetNavTicker(object userID)
        {
            DataTable navTickerDataTable = null;
            string navTickerString = "";
            ICommonLibDAL commonLibDAL = null;
            try
            {
                commonLibDAL = CreateDALInstance();
                navTickerDataTable = commonLibDAL.GetNAVTicker(userID);

                foreach (DataRow eachRow in navTickerDataTable.Rows)
                {
                    if (navTickerString.Trim() != "")
                    {
                        navTickerString += ", ";
                    }
                    navTickerString += eachRow["FundFullName"] + " : " + eachRow["NAV"];
                }
                return navTickerString;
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
        /// Creates a new factory and DAL on each call; exceptions propagate unchanged.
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
    }
}
