using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// Add-on licences issued for mutual funds.
    /// </summary>
    public interface IAddonLicenseTypeDAL
    {
        DataRow GetAddonLicenseInfo(string encryptedLicenceKey);
    }
}
