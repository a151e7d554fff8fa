/*
 * Lists add-on menu IDs as a '~'-separated string, split by whether each ID has a licence row.
 * Both overloads fetch the add-on menu table through a DAL built by CreateDALInstance. They cast
 * each non-null AddoMenuID to AddonLicenseType and ask AddonLicenseTypeBL for its licence row. The
 * parameterless overload keeps the IDs that have no licence row, GetAddonMenu(true) keeps the IDs
 * that have one, and GetAddonMenu(false) returns the parameterless result. The DataLib given to
 * the constructor is handed to every BL and factory built here.
 */
namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    // Description: This class provides business logic for determining and extracting the list of all available addons
    using System;
    using System.Data;
    using Bralerio.Shared.DataAccess;
    using Bralerio.Shared.VMGold;
    using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
    using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;

    internal class Addon
    {
        /// <summary>
        /// Set only by the constructor and passed on to each licence lookup and DAL factory this
        /// class creates.
        /// </summary>
        DataLib dataLibrary = null;

        internal Addon(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }
        internal string GetAddonMenu()
        {
            // Grows by "id~" for each kept row; callers get an empty string when no row qualifies.
            string addonMenuData = "";
            DataTable addonMenu = null;
            AddonLicenseTypeBL addonLicenseInfo = new AddonLicenseTypeBL(dataLibrary);
            DataRow addonLicenseRow = null;
            AddonLicenseType addonType = (AddonLicenseType)0;
            ICommonLibDAL iCommonLibDAL = null;
            try
            {
                iCommonLibDAL = CreateDALInstance();
                addonMenu = iCommonLibDAL.GetAddonMenu();
                foreach (DataRow dataRow in addonMenu.Rows)
                {
                    // Rows with a null AddoMenuID skip the lookup. The ID is converted to the enum
                    // by its integer value, so table IDs must match AddonLicenseType numbers.
                    if (dataRow["AddoMenuID"] != System.DBNull.Value)
                    {
                        addonType = (AddonLicenseType)Convert.ToInt32(dataRow["AddoMenuID"]);
                        addonLicenseRow = addonLicenseInfo.GetAddonLicenseInfo(addonType);
                    }

                    // A null licence row marks the add-on as unlicensed, so its ID is listed; for
                    // example, unlicensed IDs 3 and 7 give "3~7~".
                    if (addonLicenseRow == null)
                    {
                        addonMenuData = addonMenuData + Convert.ToString(dataRow["AddoMenuID"]) + "~";
                    }
                }
                if (addonMenuData.Length > 0)
                {
                    // Drops the trailing '~', so "3~7~" becomes "3~7". The length check stops
                    // Substring from getting a negative length on an empty string.
                    addonMenuData = addonMenuData.Substring(0, addonMenuData.Length - 1);
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                iCommonLibDAL = null;
            }
            return addonMenuData;
        }
        internal string GetAddonMenu(bool isInstalled)
        {
            string addonMenuData = "";
            DataTable addonMenu = null;
            AddonLicenseTypeBL addonLicenseInfo = new AddonLicenseTypeBL(dataLibrary);
            DataRow addonLicenseRow = null;
            AddonLicenseType addonType = (AddonLicenseType)0;
            ICommonLibDAL iCommonLibDAL = null;
            try
            {
                if (isInstalled)
                {
                    iCommonLibDAL = CreateDALInstance();
                    addonMenu = iCommonLibDAL.GetAddonMenu();

                    foreach (DataRow dataRow in addonMenu.Rows)
                    {
                        if (dataRow["AddoMenuID"] != System.DBNull.Value)
                        {
                            addonType = (AddonLicenseType)Convert.ToInt32(dataRow["AddoMenuID"]);
                            addonLicenseRow = addonLicenseInfo.GetAddonLicenseInfo(addonType);
                        }

                        // The inverse of the parameterless overload: only IDs whose licence row
                        // exists are kept.
                        if (addonLicenseRow != null)
                        {
                            addonMenuData = addonMenuData + Convert.ToString(dataRow["AddoMenuID"]) + "~";
                        }

                    }
                    if (addonMenuData.Length > 0)
                    {
                        addonMenuData = addonMenuData.Substring(0, addonMenuData.Length - 1);
                    }
                }
                else
                {
                    // The not-installed view reuses the parameterless overload, which lists the
                    // unlicensed IDs.
                    addonMenuData = this.GetAddonMenu();
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                iCommonLibDAL = null;
            }
            return addonMenuData;
        }
        /// <summary>
        /// Builds a new factory and DAL on every call; nothing is cached between calls.
        /// </summary>
        private ICommonLibDAL CreateDALInstance()
        {

            CommonLibDALFactory commonLibDALFactory = null;
            try
            {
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
    }
}
