/*
 * Turns machine hardware identifiers into integer checksums. Each public method reads identifier
 * strings, from WMI or, for the CPU on Unix, from /proc/cpuinfo. It then adds up the ASCII byte
 * value of every character. The sum ignores character order, so two identifiers with the same
 * characters in a different order give the same number. LinuxProcessorID is called only by the
 * Unix CPU path.
 */
using System.Text;
using System.Management;
using System.Security.Cryptography;

namespace ZennoMex
{
    /// <summary>
    /// 获取当前电脑系统信息
    /// </summary>
    public class CASysInfo
    {
        #region 绑定网卡MAC地址
        /// <summary>
        /// 绑定网卡MAC地址
        /// </summary>
        public static int GetCompositeMAC()
        {
            // The total runs across every IP-enabled adapter, so adding or removing an adapter
            // changes it, and with no such adapter it stays 0.
            int sum = 0;
            ManagementObjectSearcher MyMOS = new ManagementObjectSearcher("select MACAddress from Win32_NetworkAdapterConfiguration Where IPEnabled = True");

            foreach (ManagementObject MyMO in MyMOS.Get())
            {
                string strmac = (string)MyMO.Properties["MACAddress"].Value;
                // An adapter that reports no MAC adds nothing to the sum.
                if (strmac != null)
                {
                    byte[] b = Encoding.ASCII.GetBytes(strmac);
                    foreach (byte bIter in b)
                    {
                        // Example: the characters "0A" add 48 + 65 = 113.
                        sum = sum + bIter;
                    }
                }
            }
            return sum;
        }
        #endregion


        #region 绑定CPU信息
        /// <summary>
        /// 绑定CPU信息
        /// </summary>
        public static int GetCompositeCPU()
        {
            int sum = 0;
            // This branch returns before any WMI query is made.
            if (System.Environment.OSVersion.Platform == System.PlatformID.Unix)
            {
                // No WMI here: the processor's identity (vendor, family, model, stepping) from /proc/cpuinfo.
                foreach (byte bIter in Encoding.ASCII.GetBytes(LinuxProcessorID()))
                {
                    sum = sum + bIter;
                }
                return sum;
            }
            ManagementObjectSearcher MyMOS = new ManagementObjectSearcher("select ProcessorID from Win32_Processor where ProcessorType = 3");

            // If several processors match the query, their sums are added together.
            foreach (ManagementObject MyMO in MyMOS.Get())
            {
                string strcpu = (string)MyMO.Properties["ProcessorID"].Value;
                if (strcpu != null)
                {
                    byte[] b = Encoding.ASCII.GetBytes(strcpu);
                    foreach (byte bIter in b)
                    {
                        sum = sum + bIter;
                    }
                }
            }
            return sum;
        }
        #endregion

        private static string LinuxProcessorID()
        {
            StringBuilder id = new StringBuilder();
            foreach (string line in System.IO.File.ReadAllLines("/proc/cpuinfo"))
            {
                // A blank line ends the first processor's block in /proc/cpuinfo, so only the
                // first CPU's fields are read and none are repeated.
                if (line.Trim().Length == 0)
                    break;
                // The line is split at the first colon only, so values that contain colons stay
                // whole; matched values are appended without separators, in file order.
                string[] pair = line.Split(new[] { ':' }, 2);
                string key = pair[0].Trim();
                if (key == "vendor_id" || key == "cpu family" || key == "model" || key == "stepping" || key == "model name")
                    id.Append(pair[1].Trim());
            }
            return id.ToString();
        }
    }
}
