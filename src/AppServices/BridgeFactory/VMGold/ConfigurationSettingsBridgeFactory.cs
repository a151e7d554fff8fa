using System;
using Bralerio.AppServices.BusinessLogic.VMGold.MF;
using Bralerio.AppServices.IBridge.VMGold;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;

namespace Bralerio.AppServices.BridgeFactory.VMGold
{
    /// <summary>
    /// Makes the configuration-settings bridges, each on the caller's DataLib.
    /// </summary>
    public class ConfigurationSettingsBridgeFactory
    {
        private DataLib dataLibrary = null;

        public ConfigurationSettingsBridgeFactory(DataLib datalib)
        {
            dataLibrary = datalib;
        }

        /// <summary>
        /// The bridge of the settings group: AccountingPolicyLib reads the user's settings.
        /// </summary>
        public IConfigurationSettingsBridge GetConfigurationSettingsBridge(VMGoldConfigurationSettings configurationSettings)
        {
            switch (configurationSettings)
            {
                case VMGoldConfigurationSettings.AccountingPolicyLib:
                    return new ConfigurationSettingsBL(dataLibrary);
                default:
                    throw new ArgumentOutOfRangeException("configurationSettings");
            }
        }
    }
}

// Namespaces the business logic imports; the bridge factories live in the parent namespaces.
namespace Bralerio.AppServices.BridgeFactory.VMGold.ConfigurationSettings { }
