/*
 * Builds the mutual-fund data-access objects for one DataLib given at construction. Each Get call
 * returns a new instance of the concrete class behind its interface. All instances from one
 * factory share that DataLib, and so share the connection WidgetDAL takes from it.
 */
using Bralerio.AppServices.DataAccess.DAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF
{
    /// <summary>
    /// Makes the mutual-fund DAL objects, each a new one on the caller's DataLib.
    /// </summary>
    public class CommonLibDALFactory
    {
        private DataLib dataLibrary = null;

        public CommonLibDALFactory(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        public ICommonLibDAL GetCommonLibDAL()
        {
            return new CommonLibDAL(dataLibrary);
        }

        public IWidgetDAL GetWidgetDAL()
        {
            return new WidgetDAL(dataLibrary);
        }

        public IAddonLicenseTypeDAL GetAddonLicenseDAL()
        {
            return new AddonLicenseTypeDAL(dataLibrary);
        }
    }
}
