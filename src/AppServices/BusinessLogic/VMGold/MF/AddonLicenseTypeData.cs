/*
 * Builds an encrypted lookup string for an add-on license and fetches the matching license row.
 * GetAddonLicenseInfo reads the current scheme through GetLicenseKey, which decrypts the scheme's
 * ScheInfo with KEY and keeps the text before the first '~'. It then joins that key and the add-on
 * name, encrypts the result with the same KEY, and passes it to the DAL returned by
 * CreateDALInstance. The DataLib given to the constructor serves both the scheme read and the DAL
 * factory.
 */
using System;
using System.Data;
using Bralerio.Shared.DataAccess;
using Bralerio.Shared.VMGold;
using Bralerio.AppServices.DataAccess.IDAL.VMGold.MF;
using Bralerio.AppServices.DataAccess.DALFactory.VMGold.MF;
using Bralerio.AppServices.Exception;
using Microsoft.Win32;

namespace Bralerio.AppServices.BusinessLogic.VMGold.MF
{
    internal class AddonLicenseTypeData
    {
        private const string REGISTRY_PATH = @"Software\Microsoft\Windows\CurrentVersion";
        private const string REGISTRY_KEY_NAME = @"MSMQ";
        /// <summary>
        /// Used both to decrypt the stored scheme info and to encrypt the query string, so a change
        /// here affects both steps.
        /// </summary>
        private const string KEY = "ENCRYPTION_KEY_PLACEHOLDER";

        private Bralerio.Shared.DataAccess.DataLib dataLibrary = null;

        internal AddonLicenseTypeData(DataLib datalib)
        {
            this.dataLibrary = datalib;
        }
        /// <summary>
        /// Get Add-ons License Information 
        /// </summary>
        /// <returns></returns>
        internal DataRow GetAddonLicenseInfo(AddonLicenseType addonType)
        {
            string schemeKey = "";
            Bralerio.Shared.Security securityClass = null;
            string licenseString = "";
            string qRYStr = "";
            IAddonLicenseTypeDAL addonLicenseTypeDAL = null;

            try
            {
                securityClass = new Bralerio.Shared.Security();
                schemeKey = this.GetLicenseKey(securityClass);
                // The add-on is named by its enum text, so scheme key K and add-on A give the
                // plain text "K~A". When ScheInfo is null, the key is empty and the text becomes
                // "~A".
                licenseString = schemeKey + "~" + addonType.ToString();
                qRYStr = securityClass.Encrypt256(KEY, licenseString);

                addonLicenseTypeDAL = this.CreateDALInstance();
                // The DAL receives only the encrypted string, not the plain scheme key or add-on
                // name.
                return addonLicenseTypeDAL.GetAddonLicenseInfo(qRYStr);
            }
            catch
            {
                throw;
            }
            finally
            {
                securityClass = null;
                addonLicenseTypeDAL = null;
            }
        }

        /// <summary>
        /// Get SchemeKey Licence Key
        /// </summary>
        /// <param name="securityClass"></param>
        /// <returns></returns>
        private string GetLicenseKey(Bralerio.Shared.Security securityClass)
        {
            string schemeKey = "";
            string[] arr;
            string scheInfo = "";
            DataRow drScheme = null;
            CommonLibBL commonLibBL = null;
            try
            {
                commonLibBL = new CommonLibBL(dataLibrary);
                drScheme = commonLibBL.GetSchemeData(1); //  get Current scheme
                // A null ScheInfo leaves schemeKey empty instead of failing. drScheme itself is
                // read without a null check, so GetSchemeData is expected to return a row.
                if (!drScheme.IsNull("ScheInfo")) //  if scheme info not null
                {
                    scheInfo = securityClass.Decrypt256(KEY, Convert.ToString(drScheme["ScheInfo"]));  //  decrypted scheme info
                    arr = scheInfo.Split(new char[]{'~'});  //  split the scheme info data
                    // Only the part before the first '~' is kept. Text with no '~' is returned
                    // whole.
                    schemeKey = arr[0];
                }
            }
            catch
            {
                throw;
            }
            finally
            {
                commonLibBL = null;
                drScheme = null;
                arr = null;
            }
            return schemeKey;
        }

        /// <summary>
        /// The factory method for the CommonLibDAL object.
        /// </summary>
        /// <returns></returns>
        private IAddonLicenseTypeDAL CreateDALInstance()
        {
            CommonLibDALFactory dalFactory = null;
            try
            {
                // A new factory is built on every call, so each license lookup asks it for a fresh
                // DAL object.
                dalFactory = new CommonLibDALFactory(this.dataLibrary);
                return dalFactory.GetAddonLicenseDAL();
            }
            catch
            {
                throw;
            }
            finally
            {
                dalFactory = null;
            }
        }
    }
}
