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
                Console.Error.WriteLine("usage: ScannerDevice.exe HOST PORT DEVICE_ID BRIRARA2|ELROLIA|i400|LCSSIM CONTROL_IP DATA_IP [--count] [--cancel-pocket SUB] [--note CUR DENOM SERIAL | --check MICR] FRONT.tif BACK.tif ...");
                Console.Error.WriteLine("  signs on to the receiver, answers its commands and scans the TIFF files on STARTCOUNTING (--count: once at once;\n  --cancel-pocket SUB: the pocket of that sub-batch is cancelled, not validated; --note/--check: what the document of the\n  image pair that follows is: a note of DENOM 1, 2, 5, 10, 20, 50 or 100 (e.g. --note USD 20 AB12345678C) or a check\n  (e.g. --check 'T011000015T 1234567890O 0001'); a pair with neither is a check whose MICR ends in its sequence number).");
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
                else if (args[i] == "--note")
                {
                    device.Documents.Add(new[] { args[i + 1], args[i + 2], args[i + 3] });
                    i += 3;
                }
                else if (args[i] == "--check")
                    device.Documents.Add(new[] { args[++i] });
                else
                {
                    // a front image with no --note/--check before it
                    if (device.ImageFiles.Count % 2 == 0 && device.Documents.Count == device.ImageFiles.Count / 2)
                        device.Documents.Add(null);
                    device.ImageFiles.Add(args[i]);
                }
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
