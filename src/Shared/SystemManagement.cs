namespace Bralerio.Shared
{
    using System;
    using System.Management;

    /// <summary>
    /// Each getter returns the first non-null value WMI enumerates, or null when there is none, and
    /// wraps any WMI error. Licence.GetSerialCode treats an error the same as null.
    /// </summary>
    internal class SystemManagement
    {
        // Reads hardware serial numbers through WMI to identify the computer
        // that this application is currently running on.
        internal SystemManagement()
        {
        }

        /// <overloads>
        /// Returns the serial number of hard drive devices installed in the computer by using WMI(Window's Management Instrumentation) via Win32_PhysicalMedia.
        /// </overloads>
        /// <summary>
        /// Returns the serial number of hard drive devices installed in the computer by using WMI(Window's Management Instrumentation) via Win32_PhysicalMedia.
        /// </summary>
        /// <returns>hard drive device Serial Numbers</returns>
        internal string GetHardDiskSerialNumber()
        {
            ManagementObjectSearcher moSearcher;
            ManagementObjectCollection moCollection;
            string returnValue = null;

            try
            {
                moSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_PhysicalMedia");
                moCollection = moSearcher.Get();

                // On machines with several disks, the chosen disk depends on WMI's enumeration
                // order.
                foreach (ManagementObject mo in moCollection)
                {
                    if (mo["SerialNumber"] != null)
                    {
                        //Remove spaces
                        returnValue = mo["SerialNumber"].ToString().Trim();
                        break;
                    }
                }

                return returnValue;
            }
            catch (Exception e)
            {
                throw new Exception("System exception occured in Security" + e.Message, e);
            }
        }

        /// <summary>
        /// Returns the serial number of mother board devices installed in the computer by using WMI(Window's Management Instrumentation) via Win32_BaseBoard.
        /// </summary>
        /// <returns>Motherboard Serial Number</returns>
        internal string GetMotherboardSerialNumber()
        {
            ManagementObjectSearcher moSearcher;
            ManagementObjectCollection moCollection;
            string returnValue = null;

            try
            {
                moSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_BaseBoard");
                moCollection = moSearcher.Get();

                foreach (ManagementObject mo in moCollection)
                {
                    if (mo["SerialNumber"] != null)
                    {
                        //Remove spaces
                        returnValue = mo["SerialNumber"].ToString().Trim();

                        // The product string is appended to the serial number; serial "ABC1" with
                        // product "X9" gives "ABC1X9".
                        if (mo["Product"] != null)
                        {
                            returnValue += mo["Product"].ToString().Trim();
                        }

                        break;
                    }
                }

                return returnValue;
            }
            catch (Exception e)
            {
                throw new Exception("System exception occured in Security" + e.Message, e);
            }
        }

        /// <summary>
        /// Returns the serial number of processorsinstalled in the device in the computer by using WMI(Window's Management Instrumentation) via Win32_Processor.
        /// </summary>
        /// <returns>Processor ID</returns>
        internal string GetProcessorSerialNumber()
        {
            ManagementObjectSearcher moSearcher;
            ManagementObjectCollection moCollection;
            string returnValue = null;

            try
            {
                moSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_Processor");
                moCollection = moSearcher.Get();

                foreach (ManagementObject mo in moCollection)
                {
                    // On multi-processor machines, only the first enumerated ProcessorId is used.
                    if (mo["ProcessorId"] != null)
                    {
                        //Remove spaces
                        returnValue = mo["ProcessorId"].ToString().Trim();
                        break;
                    }
                }

                return returnValue;
            }
            catch (Exception e)
            {
                throw new Exception("System exception occured in Security" + e.Message, e);
            }
        }
    }
}
