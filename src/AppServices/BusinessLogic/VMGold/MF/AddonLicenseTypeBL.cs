/*
 * Decides whether an add-on type is licensed by asking AddonLicenseTypeData for its licence row.
 * It creates a new data object for each lookup and passes the DataLib from its constructor to it.
 */
namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    using System.Data;
    using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
    using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
    using Bralerio.Shared.DataAccess;
    using Bralerio.Shared.VMGold;

    // Description: This class provides business logic for add-on licence information.
    public class AddonLicenseTypeBL
    {
        DataLib dataLibrary = null;

        public AddonLicenseTypeBL(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }
        #region InterfaceMethodDefination
        /// <summary>
        /// Returns the row from AddonLicenseTypeData unchanged, and any exception reaches the
        /// caller as thrown.
        /// </summary>
        public DataRow GetAddonLicenseInfo(AddonLicenseType addonType)
        {
            AddonLicenseTypeData addonLicenseTypeData = null;
            try
            {
                addonLicenseTypeData = new AddonLicenseTypeData(dataLibrary);
                return addonLicenseTypeData.GetAddonLicenseInfo(addonType);
            }
            catch
            {
                throw;
            }
            finally
            {
                addonLicenseTypeData = null;
            }
        }
        /// <summary>
        /// True exactly when GetAddonLicenseInfo returns a row; the row's contents are never
        /// inspected. A failed lookup propagates as an exception instead of yielding false.
        /// </summary>
        public bool IsAddonLicenseValid(AddonLicenseType addonType)
        {
            bool isValid = false;
            DataRow addonLicenseInfo = null;
            try
            {
                addonLicenseInfo = this.GetAddonLicenseInfo(addonType);
                if (addonLicenseInfo != null)
                {
                    isValid = true;
                }
            }
            catch
            {
                throw;
            }
            return isValid;
        }


        #endregion
    }
}
