using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using DraviTia;

namespace EvbeVio
{
    /// <summary>
    /// Loads the stored files of a device whose device file names it "DBM". The files have the
    /// ELROLIA layout (device, batch and sub-batch XML, .dat image packets); DBM never connects
    /// live, so it takes no device info packet.
    /// </summary>
    class DBMDataAdapter : ELROLIADataAdapter
    {
        private const string ExpectedDeviceType = "DBM";

        public override bool IsThisDeviceType(string sFilePath)
        {
            try
            {
                DeviceType = ExpectedDeviceType;
                XDocument doc = XDocument.Load(sFilePath);
                IEnumerable<string> name = doc.Descendants("DeviceType").Select(devices => devices.Value);
                foreach (string d in name)
                {
                    if (d == DeviceType)
                        return true;
                }
            }
            catch (Exception exp)
            {
                FlexLog.WriteLine(exp.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return false;
        }

        public override bool IsThisDeviceType(byte[] byDeviceInfoPacket)
        {
            return false;
        }
    }
}
