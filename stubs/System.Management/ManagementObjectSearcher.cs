// Stand-in for the Windows WMI assembly System.Management, which Mono does not implement.
// It answers the three WMI classes SystemManagement.cs asks for from this machine's identity:
// Win32_BaseBoard and Win32_PhysicalMedia from /etc/machine-id, Win32_Processor from /proc/cpuinfo.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace System.Management
{
    /// <summary>Runs a "SELECT * FROM class" query against this machine.</summary>
    public class ManagementObjectSearcher
    {
        private readonly string className;

        public ManagementObjectSearcher(string queryString)
        {
            className = queryString.Split(' ').Last().Trim();
        }

        public ManagementObjectCollection Get()
        {
            var properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            string machineId = ReadFirstLine("/etc/machine-id");
            switch (className.ToLowerInvariant())
            {
                case "win32_baseboard":
                    properties["SerialNumber"] = machineId;
                    properties["Product"] = ReadFirstLine("/sys/class/dmi/id/board_name");
                    break;
                case "win32_physicalmedia":
                    properties["SerialNumber"] = machineId;
                    break;
                case "win32_processor":
                    properties["ProcessorId"] = ProcessorId();
                    break;
            }
            return new ManagementObjectCollection(properties.Values.Any(v => v != null) ? new[] { new ManagementObject(properties) } : new ManagementObject[0]);
        }

        private static string ReadFirstLine(string path)
        {
            return File.Exists(path) ? File.ReadAllLines(path).FirstOrDefault() : null;
        }

        /// <summary>The processor's identifying fields of /proc/cpuinfo, joined without spaces.</summary>
        private static string ProcessorId()
        {
            if (!File.Exists("/proc/cpuinfo")) return null;
            string[] keys = { "vendor_id", "cpu family", "model", "stepping", "CPU implementer", "CPU variant", "CPU part", "CPU revision" };
            var values = File.ReadAllLines("/proc/cpuinfo").TakeWhile(l => l.Trim().Length > 0)
                .Select(l => l.Split(':')).Where(p => p.Length == 2 && keys.Contains(p[0].Trim()))
                .Select(p => p[1].Trim().Replace(" ", ""));
            string id = string.Concat(values);
            return id.Length == 0 ? null : id;
        }
    }

    /// <summary>The objects a query found.</summary>
    public class ManagementObjectCollection : IEnumerable
    {
        private readonly ManagementObject[] items;

        internal ManagementObjectCollection(ManagementObject[] items)
        {
            this.items = items;
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    /// <summary>One WMI object: its properties by name.</summary>
    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties;

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get { object value; return properties.TryGetValue(propertyName, out value) ? value : null; }
        }
    }
}
