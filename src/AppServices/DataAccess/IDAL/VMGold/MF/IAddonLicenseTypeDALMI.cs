using System.Data;

namespace Bralerio.AppServices.DataAccess.IDAL.VMGold.MF
{
    /// <summary>
    /// Add-on licences issued for multi-insurer modules.
    /// </summary>
    public interface IAddonLicenseTypeDALMI
    {
        DataRow GetAddonLicenseInfo(string encryptedLicenceKey);
        bool SaveAddonLicenseInfo(string scheType, string scheDeta, string nAVUpto);
    }
}
