/*
 * Chooses a device data adapter for either a file path or a raw device info packet by trying
 * candidate adapters in a fixed order. Each candidate is created fresh and asked whether the input
 * belongs to its device type, and the first one that says yes is returned. Null comes back when no
 * candidate matches, or when any constructor or probe throws, in which case the exception message
 * is logged. The file-path overload tries six candidates; the packet overload tries five.
 */
using System;

namespace EvbeVio
{
    public class DeviceArbitrator
    {
        public DeviceDataAdapter GetDeviceClass(string sFilePath)
        {
            try
            {
                DeviceDataAdapter newAdapter = null;
                // The loop has no exit condition and ends only by returning. It returns either a
                // matching adapter or null from the default case once the index passes the last
                // candidate. Order decides the result: if two adapters would accept the same file,
                // the earlier case always wins.
                for (int i = 0; ; i++)
                {
                    switch (i)
                    {
                        case 0:
                            newAdapter = new ELROLIADataAdapter();
                            break;
                        case 1:
                            newAdapter = new ELROLIASimDataAdapter();
                            break;
                        case 2:
                            newAdapter = new DBMDataAdapter();
                            break;
                        case 3:
                            newAdapter = new BRIRARA2DataAdapter();
                            break;
                        case 4:
                            newAdapter = new i400DataAdapter();
                            break;
                        case 5:
                            newAdapter = new TITODataAdapter();
                            break;
                        default:
                            return null;
                    }
                    // Adapters that reject the input are dropped, and the next pass builds a new
                    // candidate.
                    if (newAdapter.IsThisDeviceType(sFilePath))
                    {
                        return newAdapter;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception from any candidate stops the search, so later candidates are not
                // tried.
                DraviTia.FlexLog.WriteLine("Get Device Class from file " + ex.Message, DraviTia.FlexLog.LogLevel.logERROR, "Device Arbitrator");
                return null;
            }
        }

        public DeviceDataAdapter GetDeviceClass(byte[] byDeviceInfoPacket)
        {
            try
            {
                DeviceDataAdapter newAdapter = null;
                for (int i = 0; ; i++)
                {
                    newAdapter = null;
                    switch (i)
                    {
                        case 0:
                            newAdapter = new ELROLIADataAdapter();
                            break;
                        case 1:
                            newAdapter = new ELROLIASimDataAdapter();
                            break;
                        case 2:
                            newAdapter = new DBMDataAdapter();
                            break;
                        case 3:
                            newAdapter = new BRIRARA2DataAdapter();
                            break;
                        case 4:
                            newAdapter = new i400DataAdapter();
                            break;
                        // Index 5 reaches here, so TITODataAdapter is never probed for packets.
                        default:
                            return null;
                    }
                    if (newAdapter.IsThisDeviceType(byDeviceInfoPacket))
                    {
                        return newAdapter;
                    }
                }
            }
            catch (Exception ex)
            {
                DraviTia.FlexLog.WriteLine("Get Device Class from message " + ex.Message, DraviTia.FlexLog.LogLevel.logERROR, "Device Arbitrator");
                return null;
            }
        }
    }
}
