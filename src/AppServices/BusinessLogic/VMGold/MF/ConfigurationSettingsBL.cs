using System.Data;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.IBridge.VMGold;
using Bralerio.Shared.DataAccess;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    /// <summary>
    /// The user's configuration settings (accounting policy and the like), behind the
    /// configuration-settings bridge.
    /// </summary>
    internal class ConfigurationSettingsBL : IConfigurationSettingsBridge
    {
        private DataLib dataLibrary = null;

        internal ConfigurationSettingsBL(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        /// <summary>
        /// The user's settings in the application: SettMastID, SettValue.
        /// </summary>
        public DataTable GetSettings(int userID, int applID)
        {
            ICommonLibDAL commonLibDAL = null;
            try
            {
                commonLibDAL = new CommonLibDALFactory(dataLibrary).GetCommonLibDAL();
                return commonLibDAL.GetUserSettings(userID, applID);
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
    }
}
