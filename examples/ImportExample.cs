using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using EvbeVio;
using Microsoft.Win32;
using VELLENODataBase;

namespace Examples
{
    /// <summary>
    /// import FOLDER OUTDIR [DatabaseType [OUTFileType [ImageOutType [ImageOutCompression [URL|ConnectionString]]]]]
    /// The data inserter's part (the inserter is not in the tree): writes its settings, opens the back end through
    /// DatabaseArbitrator and loads every device folder of a receiver output folder through 019's adapters:
    /// device file, batches, sub-batches with their image packets and lists, then completes each batch.
    /// Defaults: IMSDBFree, IMSNESTEDXMLOUT, JPEG, 70. OUTDIR is DBFreeOutputRoot and the image storage path.
    /// </summary>
    static class ImportExample
    {
        const string DatabaseKey = "SOFTWARE\\LanviTo\\VELLENO\\Inserter\\Database";

        public static int Run(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: Examples.exe import FOLDER OUTDIR [IMSDBFree|VELLENOWebDB|IMSMSSQL|IMSODBCDB2 [IMSNESTEDXMLOUT|IMSXMLOUT|IMSELAVONOUT|NONE [JPEG|PNG|TIFF|G4TIFF|MPTIFF|MPG4TIFF|NONE [COMPRESSION [URL|CONNECTIONSTRING]]]]]");
                return 2;
            }
            string folder = Path.GetFullPath(args[0]);
            string outDir = Path.GetFullPath(args[1]);
            string databaseType = args.Length > 2 ? args[2] : "IMSDBFree";
            string outFileType = args.Length > 3 ? args[3] : "IMSNESTEDXMLOUT";
            Configure(outDir, databaseType, outFileType, args.Length > 4 ? args[4] : "JPEG", args.Length > 5 ? args[5] : "70", args.Length > 6 ? args[6] : "");

            // the adapters retry the connection for as long as it fails: see first that the back end answers
            VELLENODatabase database = DatabaseArbitrator.GetDatabaseConnection();
            Console.WriteLine("back end " + database.GetType().Name + (database.Connected ? " connected" : " not connected"));
            if (!database.Connected)
            {
                Environment.Exit(1);
            }

            int batches = 0;
            foreach (string deviceDir in Directory.GetDirectories(folder).OrderBy(d => d))
            {
                batches += ImportDevice(deviceDir);
            }
            // only the database free back end writes DirectOut files
            int outputs = databaseType.ToUpper() != "IMSDBFREE" ? 0 : batches * (outFileType.ToUpper() == "IMSELAVONOUT" ? 2 : outFileType.ToUpper() == "NONE" ? 0 : 1);
            bool written = WaitForOutput(outDir, outputs);
            Console.WriteLine(batches + " batches completed, " + (written ? "output written to " : "output missing in ") + outDir);
            // the exit code tells whether the output was written
            Environment.Exit(written ? 0 : 1);
            return 0;
        }

        static void Configure(string outDir, string databaseType, string outFileType, string imageType, string compression, string connection)
        {
            Directory.CreateDirectory(outDir);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(DatabaseKey))
            {
                key.SetValue("DatabaseType", databaseType);
                key.SetValue("OUTFileType", outFileType);
                key.SetValue("ImageOutType", imageType);
                key.SetValue("ImageOutCompression", compression);
                key.SetValue("DBFreeOutputRoot", outDir);
                key.SetValue("DBFreeInterimPath", Path.Combine(outDir, "interim"));
                key.SetValue("ConnectionString", connection);
                key.SetValue("URL", connection);
                key.SetValue("username", Environment.UserName);
                key.SetValue("password", "");
                key.SetValue("domainname", Environment.UserDomainName);
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Inserter\\StoragePath"))
            {
                key.SetValue("DocumentStoragePath", outDir);
            }
        }

        static int ImportDevice(string deviceDir)
        {
            string deviceFile = Path.Combine(deviceDir, Path.GetFileName(deviceDir) + ".xml");
            DeviceDataAdapter adapter = File.Exists(deviceFile) ? new DeviceArbitrator().GetDeviceClass(deviceFile) : null;
            if (adapter == null)
            {
                Console.WriteLine("no device adapter for " + deviceDir);
                return 0;
            }
            Load(adapter, deviceFile);
            Console.WriteLine("device " + adapter.GetDeviceName() + " (" + adapter.GetDeviceType() + ")");
            int batches = 0;

            // ticket batch files stand beside the device file and hold their sub-batches and tickets
            foreach (string batchFile in Directory.GetFiles(deviceDir, "*.xml").Where(f => f != deviceFile).OrderBy(f => f))
            {
                if (Load(adapter, batchFile))
                {
                    Complete("FlushBatchInfo", adapter.FlushBatchInfo);
                    batches++;
                }
            }

            // receiver layout: a folder per batch holding its batch file and a folder per sub-batch
            foreach (string batchDir in Directory.GetDirectories(deviceDir).OrderBy(d => d))
            {
                string batchFile = Directory.GetFiles(batchDir, "*.xml").FirstOrDefault(f => InfoTable(f) == "Batch");
                if (batchFile == null)
                {
                    continue;
                }
                Load(adapter, batchFile);
                foreach (string subDir in Directory.GetDirectories(batchDir).OrderBy(d => d))
                {
                    string[] files = Directory.GetFiles(subDir).Where(f => f.EndsWith(".xml") || f.EndsWith(".dat"))
                        .OrderBy(f => Ticks(f)).ThenBy(f => f).ToArray();
                    string subFile = files.FirstOrDefault(f => f.EndsWith(".xml") && InfoTable(f) == "SubBatch");
                    if (subFile == null)
                    {
                        continue;
                    }
                    Load(adapter, subFile);
                    foreach (string file in files.Where(f => f != subFile))
                    {
                        Load(adapter, file);
                    }
                    Close(adapter, subFile);
                    Complete("FlushSubBatchInfo", adapter.FlushSubBatchInfo);
                }
                Close(adapter, batchFile);
                Complete("FlushBatchInfo", adapter.FlushBatchInfo);
                batches++;
            }
            return batches;
        }

        // the receiver names packets and lists by the time they came: <ticks>.dat, valid<ticks>.xml, ...
        static long Ticks(string file)
        {
            long ticks;
            long.TryParse(new string(Path.GetFileNameWithoutExtension(file).Where(char.IsDigit).ToArray()), out ticks);
            return ticks;
        }

        // the first table of a receiver XML file names its kind
        static string InfoTable(string file)
        {
            XElement first = XDocument.Load(file).Root.Elements().FirstOrDefault();
            return first == null ? "" : first.Name.LocalName;
        }

        static bool Load(DeviceDataAdapter adapter, string file)
        {
            bool loaded = adapter.LoadFile(file);
            if (!loaded)
            {
                Console.WriteLine("  LoadFile false: " + Path.GetFileName(file));
            }
            return loaded;
        }

        // a batch or sub-batch that the receiver left without an end time is ended now
        static void Close(DeviceDataAdapter adapter, string infoFile)
        {
            if (!adapter.LoadFile(infoFile))
            {
                adapter.FinalizeFile(infoFile);
            }
        }

        static void Complete(string name, Action flush)
        {
            try
            {
                flush();
            }
            catch (Exception ex)
            {
                Console.WriteLine("  " + name + ": " + ex.Message);
            }
        }

        // the writer works on its own thread: wait until the expected files are there and no longer grow
        static bool WaitForOutput(string outDir, int expected)
        {
            long last = -1;
            for (int i = 0; i < 100; i++)
            {
                FileInfo[] files = new DirectoryInfo(outDir).GetFiles().Where(f => f.Extension == ".xml" || f.Extension == ".ciff").ToArray();
                long size = files.Sum(f => f.Length);
                if (files.Length >= expected && files.All(f => f.Length > 0) && size == last)
                {
                    return true;
                }
                last = size;
                Thread.Sleep(200);
            }
            return false;
        }
    }
}
