/*
 * Looks up and saves add-on licence data for the MI product through IAddonLicenseTypeDALMI. A
 * lookup first reads scheme data row 1, decrypts its ScheInfo with KEY and takes the part before
 * the first '~' as the licence key. It then encrypts "licenceKey~AddonTypeName" with the same KEY
 * and passes the ciphertext to the DAL. The DAL is created lazily on first use and kept in a field
 * for the life of the instance. Failures that are not already the application's Exception type are
 * wrapped in it, with the method name in the message.
 */
namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    using System;
    using System.Data;
    using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
    using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
    using Bralerio.Shared;
    using Bralerio.Shared.DataAccess;
    using Bralerio.Shared.VMGold;

    // Description: This class provides business logic for add-on licence information of the MI product.
    public class AddonLicenseTypeBLMI
    {
        private const string REGISTRY_PATH = "Software\\Microsoft\\Windows\\CurrentVersion";
        private const string REGISTRY_KEY_NAME = "MSMP";
        private const string KEY = "KEY_PLACEHOLDER";
        /// <summary>
        /// Filled by CreateDALInstance; null until the first lookup or save.
        /// </summary>
        private IAddonLicenseTypeDALMI iAddonLicenseTypeDALMI = null;
        DataLib dataLibrary = null;

        public AddonLicenseTypeBLMI(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }

        #region InterfaceMethodDefination
        public DataRow GetAddonLicenseInfo(AddonLicenseType addonType)
        {
            string outputLicenseKey = "";
            Security secure = null;
            string plainLicenseInfo = "";
            string encryptedLicenseInfo = "";
            try
            {
                secure = new Security();
                //get the license key from scheme data table
                outputLicenseKey = GetLicenseKey(secure);
                // addonType.ToString() gives the enum member's name. Renaming a member therefore
                // changes the text that is encrypted, and the DAL receives a different string.
                plainLicenseInfo = outputLicenseKey + "~" + addonType.ToString();
                // Encrypt256 uses a fixed key and IV here, so the same licence key and add-on name
                // always produce the same string for the DAL.
                encryptedLicenseInfo = secure.Encrypt256(KEY, plainLicenseInfo);
                // Must run before the DAL call below, because iAddonLicenseTypeDALMI starts out
                // null.
                CreateDALInstance();
                return iAddonLicenseTypeDALMI.GetAddonLicenseInfo(encryptedLicenseInfo);

            }
            catch (Bralerio.AppServices.Exception.Exception exp)
            {
                throw exp;
            }
            catch (System.Exception exp)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.AddonLicenseTypeBL.GetAddonLicenseInfo()" + exp.Message, exp);
            }
        }

        private String GetLicenseKey(Security securityClass)
        {
            String serialCode = "";
            String[] licenseKeySerialCode = null;
            String data = "";
            DataRow licenseKeySerialInfo = null;
            CommonLibBL commonLibBL = new CommonLibBL(dataLibrary);

            try
            {
                licenseKeySerialInfo = commonLibBL.GetSchemeData(1);
                // With no ScheInfo, the method returns an empty serial code instead of failing.
                if (!licenseKeySerialInfo.IsNull("ScheInfo"))
                {
                    data = securityClass.Decrypt256(KEY, Convert.ToString(licenseKeySerialInfo["ScheInfo"]));
                    // The decrypted text is '~'-separated and only the first field is used; for
                    // example, "ABC123~x" yields "ABC123".
                    licenseKeySerialCode = data.Split('~');
                    serialCode = licenseKeySerialCode[0];
                }
            }
            catch (System.Exception exp)
            {
                // Any failure here, decryption errors included, reaches the caller as the
                // application's Exception with this method named.
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.AddonLicenseTypeBL.GetLicenseKey()" + exp.Message, exp);
            }
            return serialCode;
        }
        public bool SaveAddonLicenseInfo(string scheType, string scheDeta, string nAVUpto)
        {

            try
            {

                CreateDALInstance();
                // The arguments go to the DAL as given, and the DAL's own flag is returned.
                return iAddonLicenseTypeDALMI.SaveAddonLicenseInfo(scheType, scheDeta, nAVUpto);

            }
            catch (Bralerio.AppServices.Exception.Exception exp)
            {
                throw exp;
            }
            catch (System.Exception exp)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.AddonLicenseTypeBL.SaveAddonLicenseInfo()" + exp.Message, exp);
            }
        }

        #endregion
        private void CreateDALInstance()
        {
            try
            {
                // Only the first call builds the DAL; later calls reuse the cached one.
                if (iAddonLicenseTypeDALMI == null)
                {
                    CommonLibDALFactoryMI commonLibDALFactory = new CommonLibDALFactoryMI(dataLibrary);
                    iAddonLicenseTypeDALMI = commonLibDALFactory.GetAddonLicenseDAL();
                }
            }
            catch (System.Exception exp)
            {
                throw new Bralerio.AppServices.Exception.Exception("SYSTEM EXCEPTION Occured in Bralerio.AppServices.BusinessLogic.VMGold.MI.AddonLicenseTypeBL.CreateDALInstance()" + exp.Message, exp);
            }
        }
    }
}
