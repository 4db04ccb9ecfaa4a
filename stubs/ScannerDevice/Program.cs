// Command line of the scanner-device stand-in (see ScannerDevice.cs).
using System;
using System.Collections.Generic;
using System.Threading;

namespace ScannerDeviceStandIn
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 7)
            {
                Console.Error.WriteLine("usage: ScannerDevice.exe HOST PORT DEVICE_ID BRIRARA2|ELROLIA|i400|LCSSIM CONTROL_IP DATA_IP [--count] [--cancel-pocket SUB] FRONT.tif BACK.tif ...");
                Console.Error.WriteLine("  signs on to the receiver, answers its commands and scans the TIFF files on STARTCOUNTING (--count: once at once;\n  --cancel-pocket SUB: the pocket of that sub-batch is cancelled, not validated).");
                return 2;
            }
            ScannerDevice device = new ScannerDevice(args[2], args[3], args[0], int.Parse(args[1]), args[4], args[5]);
            bool countNow = false;
            for (int i = 6; i < args.Length; i++)
            {
                if (args[i] == "--count")
                    countNow = true;
                else if (args[i] == "--cancel-pocket")
                    device.CancelPocketInSubBatch = int.Parse(args[++i]);
                else
                    device.ImageFiles.Add(args[i]);
            }
            device.Log += line => Console.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " " + line);
            string reply = device.Connect();
            if (!reply.StartsWith("ACK"))
            {
                Console.WriteLine("refused: " + reply);
                return 1;
            }
            if (countNow)
                device.RunBatch(int.MaxValue);
            // keep answering the receiver until the process is ended
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
