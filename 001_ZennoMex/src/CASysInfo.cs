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
            int sum = 0;
            ManagementObjectSearcher MyMOS = new ManagementObjectSearcher("select MACAddress from Win32_NetworkAdapterConfiguration Where IPEnabled = True");

            foreach (ManagementObject MyMO in MyMOS.Get())
            {
                string strmac = (string)MyMO.Properties["MACAddress"].Value;
                if (strmac != null)
                {
                    byte[] b = Encoding.ASCII.GetBytes(strmac);
                    foreach (byte bIter in b)
                    {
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
            ManagementObjectSearcher MyMOS = new ManagementObjectSearcher("select ProcessorID from Win32_Processor where ProcessorType = 3");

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
    }
}
