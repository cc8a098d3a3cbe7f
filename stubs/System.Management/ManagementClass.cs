// Stand-in for Windows' WMI (Windows Management Instrumentation, System.Management), which this
// machine lacks. Only the members that EVDANO.Common calls are here, and the three WMI classes it
// asks for are answered from what Linux tells: network interfaces, /proc/cpuinfo and /sys/block.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace System.Management
{
    /// <summary>
    /// A WMI class such as Win32_Processor; GetInstances lists its instances on this machine.
    /// </summary>
    public class ManagementClass : IDisposable
    {
        private readonly string className;

        public ManagementClass(string path)
        {
            className = path;
        }

        public ManagementObjectCollection GetInstances()
        {
            switch (className)
            {
                case "Win32_NetworkAdapterConfiguration":
                    return new ManagementObjectCollection(NetworkAdapters());
                case "Win32_Processor":
                    return new ManagementObjectCollection(Processors());
                case "Win32_DiskDrive":
                    return new ManagementObjectCollection(DiskDrives());
                default:
                    throw new NotSupportedException("Invalid class " + className);
            }
        }

        public void Dispose()
        {
        }

        // One instance per interface other than loopback, its address written as Windows does.
        private static IEnumerable<ManagementObject> NetworkAdapters()
        {
            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if (nic.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                var mo = new ManagementObject();
                mo.Properties.Add("MacAddress", string.Join(":", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2"))));
                mo.Properties.Add("IPEnabled", nic.GetIPProperties().UnicastAddresses.Count > 0);
                yield return mo;
            }
        }

        // Bits 0 to 31 of CPUID leaf 1's EDX, by the names /proc/cpuinfo gives them on x86.
        private static readonly string[] EdxFlags = ("fpu vme de pse tsc msr pae mce cx8 apic - sep mtrr pge mca cmov pat pse36 pn " +
            "clflush - dts acpi mmx fxsr sse sse2 ss ht tm ia64 pbe").Split(' ');

        // One instance per physical processor. On x86 ProcessorId is CPUID leaf 1's EDX and EAX, as
        // Windows gives it; on Arm it is the main ID register made from the CPU fields.
        private static IEnumerable<ManagementObject> Processors()
        {
            var seen = new HashSet<string>();
            foreach (string block in File.ReadAllText("/proc/cpuinfo").Split(new[] { "\n\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                var fields = new Dictionary<string, string>();
                foreach (string line in block.Split('\n').Where(l => l.Contains(':')))
                {
                    fields[line.Substring(0, line.IndexOf(':')).Trim()] = line.Substring(line.IndexOf(':') + 1).Trim();
                }
                string physicalId;
                fields.TryGetValue("physical id", out physicalId);
                if (!fields.ContainsKey("processor") || !seen.Add(physicalId ?? ""))
                {
                    continue;
                }
                long id;
                if (fields.ContainsKey("cpu family"))
                {
                    long family = long.Parse(fields["cpu family"]), model = long.Parse(fields["model"]);
                    long eax = long.Parse(fields["stepping"]) | (model & 0xF) << 4 | Math.Min(family, 0xF) << 8
                        | (model >> 4) << 16 | Math.Max(family - 0xF, 0) << 20;
                    string[] flags = (fields.ContainsKey("flags") ? fields["flags"] : "").Split(' ');
                    long edx = 0;
                    for (int bit = 0; bit < EdxFlags.Length; bit++)
                    {
                        if (flags.Contains(EdxFlags[bit]))
                        {
                            edx |= 1L << bit;
                        }
                    }
                    id = edx << 32 | eax;
                }
                else
                {
                    id = Hex(fields, "CPU implementer") << 24 | Hex(fields, "CPU variant") << 20 | 0xFL << 16
                        | Hex(fields, "CPU part") << 4 | Hex(fields, "CPU revision");
                }
                var mo = new ManagementObject();
                mo.Properties.Add("ProcessorId", id.ToString("X16"));
                yield return mo;
            }
        }

        private static long Hex(Dictionary<string, string> fields, string name)
        {
            string value;
            return fields.TryGetValue(name, out value) ? Convert.ToInt64(value, value.StartsWith("0x") ? 16 : 10) : 0;
        }

        // One instance per disk in /sys/block other than loop and RAM devices, with its serial
        // where the system gives one.
        private static IEnumerable<ManagementObject> DiskDrives()
        {
            foreach (string dir in Directory.GetDirectories("/sys/block").OrderBy(d => d))
            {
                string name = Path.GetFileName(dir);
                if (name.StartsWith("loop") || name.StartsWith("ram") || name.StartsWith("zram"))
                {
                    continue;
                }
                string serial = new[] { "serial", "device/serial" }.Select(f => Path.Combine(dir, f))
                    .Where(File.Exists).Select(f => File.ReadAllText(f).Trim()).FirstOrDefault(s => s.Length > 0);
                var mo = new ManagementObject();
                mo.Properties.Add("SerialNumber", serial);
                yield return mo;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> items;

        internal ManagementObjectCollection(IEnumerable<ManagementObject> items)
        {
            this.items = items.ToList();
        }

        public IEnumerator GetEnumerator()
        {
            return items.GetEnumerator();
        }
    }

    public class ManagementObject : IDisposable
    {
        public ManagementObject()
        {
            Properties = new PropertyDataCollection();
        }

        public PropertyDataCollection Properties { get; private set; }

        public object this[string propertyName]
        {
            get { return Properties[propertyName].Value; }
        }

        public void Dispose()
        {
        }
    }

    public class PropertyDataCollection
    {
        private readonly Dictionary<string, PropertyData> items = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        public PropertyData this[string propertyName]
        {
            get { return items[propertyName]; }
        }

        internal void Add(string propertyName, object value)
        {
            items.Add(propertyName, new PropertyData { Value = value });
        }
    }

    public class PropertyData
    {
        public object Value { get; internal set; }
    }
}
