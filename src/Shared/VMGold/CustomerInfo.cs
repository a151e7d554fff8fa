/*
 * Packs and unpacks registration data with Security.Encrypt256 under the fixed KEY.
 * GetCustomerInfo encrypts "licenceKey~serialCode" with a caller key. It then appends "~" and that
 * caller key and encrypts the whole string again with KEY. GetLicenceKeySerialCode reads an
 * encrypted value from the local-machine registry and decrypts it with KEY. It takes the first '~'
 * field as the licence number and pairs it with a serial code that Licence computes from this
 * machine's hardware.
 */
using System;
using Microsoft.Win32;

namespace Bralerio.Shared.VMGold
{
    class CustomerInfo
    {
        private const string KEY = "KEY_PLACEHOLDER";
        /// <summary>
        /// LICENCE_KEY indexes both the split registry text and the returned array; SERIAL_CODE
        /// indexes only the returned array.
        /// </summary>
        private const int LICENCE_KEY = 0;
        private const int SERIAL_CODE = 1;
        private const string REGISTRATION_INFO_REGISTRY_PATH = "Software\\Microsoft\\Windows\\CurrentVersion";

        //      (For Customer Info need to be encrypted using secondary key along with primary key.
        //       so that only software that are encrypting and decrypting can be used on other machines)
        internal string GetCustomerInfo(string encryptkeyForCustomerInfo, string serialCode, string licenceKey)
        {
            String data = "";
            String encryptedData = "";
            Security security = null;
            try
            {
                security = new Security();

                data = licenceKey + "~" + serialCode;

                encryptedData = security.Encrypt256(encryptkeyForCustomerInfo, data);

                // Appending the caller key means a reader who decrypts with KEY finds the inner
                // layer's key after the last '~'.
                encryptedData = encryptedData + "~" + encryptkeyForCustomerInfo;

                encryptedData = security.Encrypt256(KEY, encryptedData);
            }
            catch
            {
                throw;
            }
            finally
            {
                security = null;
            }
            return encryptedData;
        }

        internal String[] GetLicenceKeySerialCode(string registrationInfoKeyName, LicenceApplication licenceApplication)
        {
            String encryptedData = "";
            String decryptedData = "";
            String registeredLicenceNumber = "";
            String calculatedSerialCode = "";
            String[] licenceKeySerialCode = null;

            Security security = null;
            Licence licence = null;

            RegistryKey isMachineRegistryLocalMachine = null;
            try
            {
                security = new Security();
                licenceKeySerialCode = new String[2];

                // OpenSubKey returns null when the path is missing, so the next line then throws
                // and the finally block has nothing to close.
                isMachineRegistryLocalMachine = Registry.LocalMachine.OpenSubKey(REGISTRATION_INFO_REGISTRY_PATH, true);

                encryptedData = (Convert.ToString(isMachineRegistryLocalMachine.GetValue(registrationInfoKeyName)));

                decryptedData = security.Decrypt256(KEY, encryptedData);

                // Only the text before the first '~' is used; if there is no '~', the whole
                // decrypted string is taken.
                registeredLicenceNumber = decryptedData.Split('~')[LICENCE_KEY];

                licence = new Licence(licenceApplication);

                // The serial code is computed from the current hardware, not read from the
                // registry, so the returned pair reflects this machine.
                calculatedSerialCode = licence.GetSerialCode();

                licenceKeySerialCode[LICENCE_KEY] = registeredLicenceNumber;

                licenceKeySerialCode[SERIAL_CODE] = calculatedSerialCode;
            }
            catch
            {
                throw;
            }
            finally
            {
                security = null;
                licence = null;
                if (isMachineRegistryLocalMachine != null)
                {
                    isMachineRegistryLocalMachine.Close();
                    isMachineRegistryLocalMachine = null;
                }
            }

            return licenceKeySerialCode;
        }
    }
}
