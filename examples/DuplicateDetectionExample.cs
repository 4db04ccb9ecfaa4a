using System;
using System.IO;
using System.Linq;
using System.Threading;
using DuplicateDetection;
using Microsoft.Win32;

namespace Examples
{
    /// <summary>
    /// duplicates [--central HOST:PORT] [--items-limit N] BATCH.txt...: writes the duplicate-detection settings,
    /// takes the detector from DuplicateFactory (local, or the central server's client), submits each line of
    /// each batch file as one check's MICR, prints clear/duplicate for each and completes the batch.
    /// </summary>
    static class DuplicateDetectionExample
    {
        public static int Run(string[] args)
        {
            RegistryKey settings = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\DuplicateDetect");
            string central = OptionValue(args, "--central");
            settings.SetValue("CentralDuplicateDetect", central != null);
            if (central != null)
            {
                settings.SetValue("server", central.Split(':')[0]);
                settings.SetValue("port", central.Split(':')[1]);
            }
            if (OptionValue(args, "--items-limit") != null)
                settings.SetValue("itemsLimit", OptionValue(args, "--items-limit"));
            settings.Close();

            DuplicateDetection.DuplicateDetection detection = DuplicateFactory.GetDuplicateDetection();
            int answered = 0;
            detection.DocumentClear += doc =>
            {
                Console.WriteLine("batch {0} item {1} {2}: clear", doc.BatchNumber, doc.SequenceNumber, string.Join(" ", doc.key));
                Interlocked.Increment(ref answered);
            };
            detection.DuplicateDetected += dup =>
            {
                Console.WriteLine("batch {0} item {1} {2}: DUPLICATE of batch {3} item {4}", dup.NewDoc.BatchNumber,
                    dup.NewDoc.SequenceNumber, string.Join(" ", dup.NewDoc.key), dup.OldDoc.BatchNumber, dup.OldDoc.SequenceNumber);
                Interlocked.Increment(ref answered);
            };
            detection.InitComplete();
            for (int wait = 0; !detection.IsReady && wait < 100; wait++)
                Thread.Sleep(100);
            Console.WriteLine((central != null ? "central server " + central : "local detection") + ", ready: " + detection.IsReady);

            string[] files = args.Where((a, i) => !a.StartsWith("--") && (i == 0 || !args[i - 1].StartsWith("--"))).ToArray();
            uint sequence = 0;
            int submitted = 0;
            for (int batch = 1; batch <= files.Length; batch++)
            {
                foreach (string micr in File.ReadAllLines(files[batch - 1]).Where(l => l.Trim() != ""))
                {
                    var doc = new ProcessedDocument
                    {
                        key = micr.Split(' '),
                        processed = DateTime.Now,
                        SequenceNumber = ++sequence,
                        BatchNumber = batch,
                        AppInstance = Environment.MachineName
                    };
                    if (detection.SubmitDocument(doc))
                        submitted++;
                }
                for (int wait = 0; answered < submitted && wait < 100; wait++)
                    Thread.Sleep(100);
                detection.BatchComplete();
                Console.WriteLine("batch {0} complete", batch);
            }
            int result = answered == submitted && submitted > 0 ? 0 : 1;
            // The central client's connection thread has no shutdown call: the host ends the process.
            if (central != null)
                Environment.Exit(result);
            return result;
        }

        static string OptionValue(string[] args, string name)
        {
            int i = Array.IndexOf(args, name);
            return i >= 0 && i + 1 < args.Length ? args[i + 1] : null;
        }
    }
}
