using System.Data;

namespace Bralerio.AppServices.IBridge.VMGold
{
    /// <summary>
    /// Reads the configuration settings of a user in an application.
    /// </summary>
    public interface IConfigurationSettingsBridge
    {
        /// <summary>
        /// The user's settings: SettMastID, SettValue.
        /// </summary>
        DataTable GetSettings(int userID, int applID);
    }
}

// Namespaces the business logic imports; the bridge types live in the parent namespaces.
namespace Bralerio.AppServices.IBridge.VMGold.ConfigurationSettings { }
