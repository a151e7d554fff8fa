/*
 * Computes a machine-bound serial code and a matching unlock code for a licensed application. The
 * constructor stores the LicenceApplication and calls SetCheckSum, which picks a ten-entry weight
 * table and an application-name prefix. GetSerialCode reads hardware IDs through SystemManagement
 * and cross-encrypts them with Security.Encrypt256. It then reduces the result by a weighted
 * character checksum to a 10-character code. GetUnlockCode encrypts the serial code, licence
 * number and report heading together and reduces them the same way to a 12-character code.
 * GetSerialCode overwrites checkSumMultiply with the default table, so GetUnlockCode restores the
 * application's table before computing its checksum.
 */
namespace Bralerio.Shared
{
    using System;
    using System.Management;

    internal class Licence
    {
        // Licence class is class to calculate serial code and unlock code

        // Instance variables
        private byte[] checkSumMultiply;
        /// <summary>
        /// Prefixed to the serial-code material, so the same hardware gives different serial codes
        /// under different names.
        /// </summary>
        private string applicationName;
        /// <summary>
        /// The table every serial code is computed with, whatever the application.
        /// </summary>
        private byte[] checkSumDefault;
        /// <summary>
        /// Kept so GetUnlockCode can reselect the application's table after GetSerialCode has
        /// replaced it.
        /// </summary>
        private LicenceApplication licenceApp;

        // Constructor
        internal Licence(LicenceApplication appl)
        {
            try
            {
                this.licenceApp = appl;
                this.SetCheckSum(appl);
            }
            catch
            {
                throw;
            }
        }

        internal void SetCheckSum(LicenceApplication appl)
        {
            // Standard is 82,53,137,25,3,68,9,96,1,44 for Fundz Magic
            try
            {
                this.checkSumDefault = new byte[] { 82, 53, 137, 25, 3, 68, 9, 96, 1, 44 }; // A sample checksum
                // Each case sets both the table and the name. Every table has ten entries, so the
                // weight m[i]*m[i]-Length in the loops always subtracts 10.
                switch (appl)
                {
                    case LicenceApplication.MutualFunds:
                        this.checkSumMultiply = new byte[] { 82, 53, 137, 25, 3, 68, 9, 96, 1, 44 }; // FM Standard
                        this.applicationName = "FundzMagic";
                        break;
                    case LicenceApplication.MutualFunds_Node:
                        this.checkSumMultiply = new byte[] { 28, 35, 173, 52, 31, 86, 6, 69, 7, 18 }; // FM Standard - Node
                        this.applicationName = "FundzMagic";
                        break;
                    case LicenceApplication.MutualFunds_Laptop:
                        this.checkSumMultiply = new byte[] { 56, 70, 8, 26, 15, 43, 12, 138, 14, 9 }; // FM Standard - Laptop
                        this.applicationName = "FundzMagic";
                        break;
                    case LicenceApplication.MutualFunds_Express:
                        this.checkSumMultiply = new byte[] { 87, 60, 142, 32, 7, 52, 15, 78, 26, 48 }; // FM Express
                        this.applicationName = "FundzMagic";
                        break;
                    case LicenceApplication.InsureMagic_Std:
                        this.checkSumMultiply = new byte[] { 76, 65, 123, 36, 9, 43, 14, 82, 3, 37 }; // IM Std
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.InsureMagic_Std_Node:
                        this.checkSumMultiply = new byte[] { 62, 28, 159, 89, 47, 38, 15, 78, 6, 24 }; // IM Std - Node
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.InsureMagic_Pro:
                        this.checkSumMultiply = new byte[] { 80, 61, 127, 32, 11, 39, 18, 78, 7, 41 }; // IM Pro
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.InsureMagic_Pro_Node:
                        this.checkSumMultiply = new byte[] { 68, 22, 165, 83, 53, 32, 21, 72, 12, 18 }; // IM Pro - Node
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.InsureMagic_Plus:
                        this.checkSumMultiply = new byte[] { 66, 75, 117, 42, 21, 34, 43, 69, 57, 7 }; // IM Plus
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.InsureMagic_Plus_Node:
                        this.checkSumMultiply = new byte[] { 72, 83, 141, 37, 56, 5, 24, 52, 95, 18 }; // IM Plus - Node
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.InsureMagic_Std_Laptop:
                        this.checkSumMultiply = new byte[] { 78, 57, 134, 29, 16, 63, 13, 91, 6, 40 }; // IM Standard - Laptop
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.InsureMagic_Plus_Laptop:
                        this.checkSumMultiply = new byte[] { 24, 39, 169, 56, 28, 90, 2, 72, 18, 36 }; // IM Plus - Laptop
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.InsureMagic_Pro_Laptop:
                        this.checkSumMultiply = new byte[] { 52, 75, 3, 30, 11, 93, 28, 142, 47, 62 }; // IM Pro - Laptop
                        this.applicationName = "MultiInsurer";
                        break;
                    case LicenceApplication.WealthMagic_Std:
                        this.checkSumMultiply = new byte[] { 83, 26, 105, 12, 67, 9, 54, 38, 92, 46 }; // WM Standard
                        this.applicationName = "WealthMagic";
                        break;
                    case LicenceApplication.WealthMagic_Pro:
                        this.checkSumMultiply = new byte[] { 42, 8, 79, 17, 36, 95, 24, 138, 59, 63 }; // WM Professional
                        this.applicationName = "WealthMagic";
                        break;
                    case LicenceApplication.WealthMagic_Con:
                        this.checkSumMultiply = new byte[] { 74, 85, 145, 47, 38, 12, 51, 27, 64, 95 }; // WM Consultant
                        this.applicationName = "WealthMagic";
                        break;
                    // Any value not listed above gets the default table and the FundzMagic name,
                    // without an error.
                    default:
                        this.checkSumMultiply = this.checkSumDefault;
                        this.applicationName = "FundzMagic";
                        break;
                }
            }
            catch
            {
                throw;
            }
        }

        internal string GetSerialCode()
        {
            // Description : Reads the mother board serial no and processor serial no of this machine
            // and builds the serial code from them.

            string serialCode = null;
            // Never filled from hardware in this method; it stays null until it takes the
            // motherboard value below.
            string hdSerialNumber = null;
            string mbSerialNumber = null;
            string prSerialNumber = null;
            SystemManagement sysManagement = null;

            try
            {
                try
                {
                    sysManagement = new SystemManagement();

                    try
                    {
                        // A failed WMI read becomes null, so the fallback steps below decide what
                        // happens.
                        mbSerialNumber = sysManagement.GetMotherboardSerialNumber();
                    }
                    catch (Exception)
                    {
                        mbSerialNumber = null;
                    }

                    try
                    {
                        prSerialNumber = sysManagement.GetProcessorSerialNumber();
                    }
                    catch (Exception)
                    {
                        prSerialNumber = null;
                    }

                    // Because hdSerialNumber is always null here, this throws exactly when the
                    // motherboard read failed or returned nothing.
                    if (hdSerialNumber == null && mbSerialNumber == null)
                    {
                        throw new Exception("Your hardware configuration is not compatible to run this Bralerio Application on your system.");
                    }

                    if (prSerialNumber == null)
                    {
                        // A missing processor ID falls back to the motherboard value, so the
                        // processor argument passed below is never null.
                        prSerialNumber = hdSerialNumber == null ? mbSerialNumber : hdSerialNumber;
                    }

                    if (mbSerialNumber == null)
                    {
                        mbSerialNumber = hdSerialNumber;
                    }

                    if (hdSerialNumber == null)
                    {
                        // Copies the motherboard value in, so the hd and mb arguments passed below
                        // are always equal.
                        hdSerialNumber = mbSerialNumber;
                    }

                    serialCode = this.GetSerialCode(hdSerialNumber, mbSerialNumber, prSerialNumber);
                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                sysManagement = null;
            }

            // Return the serial code back to the code
            return serialCode;
        }

        internal string GetSerialCode(string hdSerial, string mbSerial, string prSerial)
        {
            // Description : Encrypts the hardware serial numbers with each other, builds a checksum
            // from the result and returns a 10 digit serial code.

            string serialCode = null;
            Security secure = null;

            try
            {
                try
                {
                    // Any missing part yields null rather than a partial code.
                    if (hdSerial == null || mbSerial == null || prSerial == null)
                    {
                        return null;
                    }

                    // Variable declaration
                    int checkSum = 0;
                    int i = 1;
                    int sum = 1;
                    int serial = 0;

                    // Create security object
                    secure = new Security();

                    // The application name starts the material. Three encryptions follow, each
                    // written as (key, value): (mb, hd), (pr, mb) and (hd, pr).
                    serialCode = this.applicationName;

                    try
                    {
                        serialCode += secure.Encrypt256(mbSerial, hdSerial);
                    }
                    catch
                    {
                        // Encrypt256 throws when the key is unusable, for example when a non-ASCII
                        // character makes the 24-character key longer than 24 UTF-8 bytes.
                        // EncryptNoSpecialChars drops such characters from the key and encrypts
                        // again.
                        serialCode += this.EncryptNoSpecialChars(mbSerial, hdSerial);
                    }

                    try
                    {
                        serialCode += secure.Encrypt256(prSerial, mbSerial);
                    }
                    catch
                    {
                        serialCode += this.EncryptNoSpecialChars(prSerial, mbSerial);
                    }

                    try
                    {
                        serialCode += secure.Encrypt256(hdSerial, prSerial);
                    }
                    catch
                    {
                        serialCode += this.EncryptNoSpecialChars(hdSerial, prSerial);
                    }

                    // Serial codes always use the default table. This overwrites the field that
                    // GetUnlockCode later needs, which is why that method calls SetCheckSum again.
                    this.checkSumMultiply = this.checkSumDefault;

                    // Index i cycles through 1..Length-1, so entry 0 is never used. Each character
                    // adds its code times m[i]*m[i]-Length: an entry of 20 gives 400-10 = 390, so
                    // 'A' (65) adds 25350. The int total wraps on overflow in an unchecked context
                    // and can turn negative.
                    foreach (char ch in serialCode.ToCharArray())
                    {
                        int temp = (int)ch;
                        temp *= this.checkSumMultiply[i] * this.checkSumMultiply[i] - this.checkSumMultiply.Length;
                        checkSum += temp;
                        i++;
                        if (i == this.checkSumMultiply.Length)
                        {
                            i = 1;
                        }
                    }

                    // The checksum text is encrypted with hdSerial as the key, and only this
                    // Base64 result feeds the two-digit suffix.
                    serialCode = secure.Encrypt256(hdSerial, checkSum.ToString());

                    // Get the first 8 characters and add a number at the end
                    foreach (char ch in serialCode.ToCharArray())
                    {
                        // sum starts at 1, so it ends one above the total of the Base64 character
                        // codes.
                        sum += ch;
                    }

                    // Adds the character codes of sum's decimal digits; for example, 4321 gives
                    // 52+51+50+49 = 202. Each digit code is at least 48, so serial always has at
                    // least two digits.
                    foreach (char ch in sum.ToString().ToCharArray())
                    {
                        serial += ch;
                    }

                    // Ten characters: the first eight of the checksum text plus the first two of
                    // serial, so checksum 123456789 with serial 202 gives "1234567820". A checksum
                    // text shorter than eight characters makes Substring throw.
                    serialCode = checkSum.ToString().Substring(0, 8) + serial.ToString().Substring(0, 2);
                }
                catch
                {
                    throw;
                }
            }
            finally
            {
                secure = null;
            }

            return serialCode;
        }

        internal string GetUnlockCode(string serialCode, string licenseNumber, string reportHeading)
        {
            // Description : Builds the unlock code from the serial code, the licence number and
            // the report heading.

            string unlockCode = null;
            // Variable declaration
            int checkSum = 0;
            int i = 1;
            int sum = 0;
            Security secure = null;

            try
            {
                // Any null argument yields null instead of an unlock code.
                if (serialCode == null || licenseNumber == null || reportHeading == null)
                {
                    return null;
                }

                // Create security object
                secure = new Security();

                unlockCode = "";

                // Send the licensenumber a the key and serial code as the value
                unlockCode += secure.Encrypt256(licenseNumber, serialCode);
                // Send the reportheading(in upper case) a the key and serial code as the value
                unlockCode += secure.Encrypt256(serialCode, reportHeading.ToUpper());
                // Send the serial code  as the key and licensenumber as the value
                unlockCode += secure.Encrypt256(serialCode, licenseNumber);


                // Restores the application's own weights, which GetSerialCode replaced with the
                // default table, so the checksum below depends on the product.
                this.SetCheckSum(this.licenceApp);

                // The same weighted checksum as in the serial-code path, with i again cycling
                // through 1..Length-1.
                foreach (char ch in unlockCode.ToCharArray())
                {
                    int temp = (int)ch;
                    temp *= this.checkSumMultiply[i] * this.checkSumMultiply[i] - this.checkSumMultiply.Length;
                    checkSum += temp;
                    i++;

                    if (i == this.checkSumMultiply.Length)
                    {
                        i = 1;
                    }
                }

                sum = 0;
                // A plain sum of the Base64 character codes, starting from zero. Three Encrypt256
                // outputs give at least 72 characters, each with code 43 or more, so the sum
                // always has at least four digits.
                foreach (char ch in unlockCode.ToCharArray())
                {
                    sum += ch;
                }

                // Twelve characters: the first eight of the checksum text plus the first four of
                // sum. A checksum text shorter than eight characters makes Substring throw.
                unlockCode = checkSum.ToString().Substring(0, 8) + sum.ToString().Substring(0, 4);
            }
            catch
            {
                throw;
            }
            finally
            {
                secure = null;
            }

            return unlockCode;
        }

        /// <summary>
        /// Keeps only the key characters found in seedKeyBase, so "AB_12" becomes "AB12", then
        /// encrypts strValue unchanged. A key with none of these characters throws "Invalid Key.".
        /// All kept characters are ASCII, so the 24-character key Encrypt256 builds is 24 bytes.
        /// </summary>
        internal string EncryptNoSpecialChars(string strKey, string strValue)
        {
            // Description : Encrypt with just AlphaNumerics and Some Special Characters
            // Created Date : 02/01/05

            string seedKeyBase = "ABCDEFGHIJKLMNOPQRSTUVWXYZ abcdefghijklmnopqrstuvwxyz1234567890!@#$%^&*?~-=+";
            string tempKey = "";
            int tempIndex = 0;
            Security secure = null;
            string outputString = "";
            try
            {
                // Check each character in key
                foreach (char ch in strKey.ToCharArray())
                {
                    tempIndex = seedKeyBase.IndexOf(ch);
                    //  If Found append the character
                    if (tempIndex >= 0)
                    {
                        tempKey += ch.ToString();
                    }
                }

                // If there are only special characters in the key, throw exeption
                if (tempKey == "")
                {
                    throw new Exception("Invalid Key.");
                }

                secure = new Security();

                outputString = secure.Encrypt256(tempKey, strValue);
            }
            catch
            {
                throw;
            }
            finally
            {
                secure = null;
            }
            return outputString;
        }
    }
}
