/*
 * Reads identifying details of the local machine. Host name and addresses come through DNS, while
 * adapter MAC addresses, processor IDs and disk serial numbers come through WMI queries, which
 * need Windows. Each WMI method walks the instances of one WMI class, disposing each object after
 * reading it and the class at the end.
 */
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Management;

namespace EVDANO.Common
{
    public class SystemInfo
    {
        /// <summary>
        /// 获取主机名
        /// </summary>
        /// <returns></returns>
        public static string GetLocalHostName()
        {
            string name = Dns.GetHostName();
            return name;
        }

        /// <summary>
        /// 获取Ipv4地址
        /// </summary>
        /// <returns></returns>
        public static List<IPAddress> GetLocalIPv4()
        {
            // Resolves the machine's own name and keeps every address whose family is not IPv6.
            // The list is empty when the host resolves only to IPv6 addresses.
            IPHostEntry localhost = Dns.GetHostEntry(GetLocalHostName());
            var list = new List<IPAddress>();
            foreach (var address in localhost.AddressList)
            {
                if (address.AddressFamily != AddressFamily.InterNetworkV6)
                {
                    list.Add(address);
                }
            }
            return list;
        }

        /// <summary>
        /// 获取Mac地址
        /// </summary>
        /// <returns></returns>
        public static List<string> GetLocalMac()
        {
            //获取网卡硬件地址
            var mc = new ManagementClass("Win32_NetworkAdapterConfiguration");
            ManagementObjectCollection moc = mc.GetInstances();
            var list = new List<string>();
            foreach (ManagementObject mo in moc)
            {
                // IPEnabled is a boolean whose ToString gives "True" or "False", so only adapters
                // with IP bound contribute a MAC address.
                if (mo["IPEnabled"].ToString() == "True")
                {
                    string mac = mo["MacAddress"].ToString();
                    list.Add(mac);
                }
                mo.Dispose();
            }
            mc.Dispose();
            return list;
        }

        /// <summary>
        /// 获取CUPID
        /// </summary>
        /// <returns></returns>
        public static List<string> GetCupID()
        {
            var mc = new ManagementClass("Win32_Processor");
            ManagementObjectCollection moc = mc.GetInstances();
            var list = new List<string>();
            foreach (var i in moc)
            {
                // ToString throws NullReferenceException if a processor reports no ProcessorId.
                var strCupID = ((ManagementObject)i).Properties["ProcessorId"].Value.ToString();
                list.Add(strCupID);
                ((ManagementObject)i).Dispose();
            }
            mc.Dispose();
            return list;
        }

        /// <summary>
        /// 获取硬盘ID
        /// </summary>
        /// <returns></returns>
        public static List<string> GetHDID()
        {
            var cl = new ManagementClass("Win32_DiskDrive");
            var moc = cl.GetInstances();
            var hdID = new List<string>();
            foreach (var i in moc)
            {
                // The cast keeps a missing SerialNumber as a null entry instead of throwing,
                // unlike the processor query.
                string strHDID = (string)((ManagementObject)i).Properties["SerialNumber"].Value;
                hdID.Add(strHDID);
                ((ManagementObject)i).Dispose();
            }
            cl.Dispose();
            return hdID;
        }

    }
}
