// Stand-in for the CAR/LAR service (not in the tree) that 010 ARServiceConnection reaches on ServicePorts.CARLAR.
// CarLarStart makes a client's stream ready (answered CarLarReady), CarLarStop ends it. Each Document of a
// started client is queued; a worker reads the front TIFF and answers a CarLarResult: the courtesy and legal
// amount are the amount text the image carries in its ImageDescription tag, read as the engine stand-in in
// stubs/orbocapi reads it (digits and one point, thousands commas dropped: "$1,250.00" is 1250.00; none gives an
// empty amount with confidence 0), and the image quality failures are
// measured on the whole document ("Document: UNREADABLE", "TOODARK" above half dark pixels, "TOOBRIGHT" below
// 0.5 %). CarLarStream Flush drops the client's queued documents, IsEmpty is answered Empty or NotEmpty.
// Run: CarLarService.exe [PORT]   (default 5160; stops on Enter or end of input)
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using BitMiracle.LibTiff.Classic;
using DraviTia;

namespace CarLarService
{
    public class CarLarService
    {
        private readonly CAHost host;
        private readonly List<KeyValuePair<CAClientConnection, Document>> queue = new List<KeyValuePair<CAClientConnection, Document>>();
        private readonly HashSet<CAClientConnection> started = new HashSet<CAClientConnection>();
        private bool running = true;

        public CarLarService(int port)
        {
            host = new CAHost(port);
            host.MessageReceived += OnMessage;
            new Thread(Work) { IsBackground = true, Name = "CAR/LAR worker" }.Start();
        }

        public void ShutDown()
        {
            lock (queue)
            {
                running = false;
                Monitor.Pulse(queue);
            }
            host.ShutDown();
        }

        private CAMessage OnMessage(CAClientConnection client, CAMessage msg)
        {
            lock (queue)
            {
                switch (msg.Type)
                {
                    case CAMessageType.CarLarStart:
                        started.Add(client);
                        return new CarLarReady(OperationMode.Response, true);
                    case CAMessageType.CarLarStop:
                        started.Remove(client);
                        queue.RemoveAll(item => item.Key == client);
                        return null;
                    case CAMessageType.Document:
                        if (started.Contains(client))
                        {
                            queue.Add(new KeyValuePair<CAClientConnection, Document>(client, (Document)msg));
                            Monitor.Pulse(queue);
                        }
                        return null;
                    case CAMessageType.CarLarStream:
                        if (((CarLarStream)msg).info == CarLarStream.Info.Flush)
                            queue.RemoveAll(item => item.Key == client);
                        if (((CarLarStream)msg).info != CarLarStream.Info.IsEmpty)
                            return null;
                        return new CarLarStream(OperationMode.Response,
                            queue.Any(item => item.Key == client) ? CarLarStream.Info.NotEmpty : CarLarStream.Info.Empty);
                }
            }
            return null;
        }

        private void Work()
        {
            while (true)
            {
                KeyValuePair<CAClientConnection, Document> item;
                lock (queue)
                {
                    while (running && queue.Count == 0)
                        Monitor.Wait(queue);
                    if (!running)
                        return;
                    item = queue[0];
                }
                Document doc = item.Value;
                string amount;
                List<string> failures = Inspect(doc.FrontImage, out amount);
                float confidence = amount == "" ? 0f : 95f;
                Console.WriteLine("{0}: amount \"{1}\"{2}", doc.SequenceNumber, amount, failures.Count > 0 ? ", " + string.Join(", ", failures) : "");
                var result = new CarLarResult(OperationMode.Response, doc.Currency, doc.Denomination, doc.DocType, doc.SequenceNumber, doc.Serial,
                    doc.FrontImage, null, doc.PocketNumber, amount, confidence, amount, confidence, failures.ToArray());
                lock (queue)
                {
                    // a flush while the document was read drops its result
                    if (!queue.Remove(item))
                        continue;
                }
                try
                {
                    item.Key.Send(result);
                }
                catch (Exception e)
                {
                    Console.WriteLine("result not sent: " + e.Message);
                }
            }
        }

        private static List<string> Inspect(byte[] image, out string amount)
        {
            amount = "";
            var failures = new List<string>();
            try
            {
                using (Tiff tiff = Tiff.ClientOpen("front", "r", new MemoryStream(image ?? new byte[0]), new TiffStream()))
                {
                    FieldValue[] description = tiff.GetField(TiffTag.IMAGEDESCRIPTION);
                    Match match = description == null ? Match.Empty : Regex.Match(description[0].ToString(), @"\d[\d,]*(\.[\d,]*)?");
                    amount = match.Success ? match.Value.Replace(",", "") : "";

                    int width = tiff.GetField(TiffTag.IMAGEWIDTH)[0].ToInt(), height = tiff.GetField(TiffTag.IMAGELENGTH)[0].ToInt();
                    int[] raster = new int[width * height];
                    tiff.ReadRGBAImage(width, height, raster);
                    double dark = raster.Count(pixel => Tiff.GetR(pixel) + Tiff.GetG(pixel) + Tiff.GetB(pixel) < 384) / (double)raster.Length;
                    if (dark > 0.5)
                        failures.Add("Document: TOODARK");
                    else if (dark < 0.005)
                        failures.Add("Document: TOOBRIGHT");
                }
            }
            catch
            {
                failures.Add("Document: UNREADABLE");
            }
            return failures;
        }

        static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : (int)ServicePorts.CARLAR;
            var service = new CarLarService(port);
            Console.WriteLine("CAR/LAR service on port " + port);
            Console.In.ReadLine();
            service.ShutDown();
            return 0;
        }
    }
}
