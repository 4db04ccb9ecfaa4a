using System;
using System.Globalization;
using System.Text;
using Microsoft.Win32;
using DraviTia;
using ZennoMex;

namespace DataReceiver
{
    /// <summary>
    /// The receiver's licence: how many devices may connect, or the demo period.
    /// It is kept in HKLM\SOFTWARE\LanviTo\VELLENO\Receiver\Licensing, value "Key": name=value pairs
    /// (NamedValueCollectionEX) encrypted with ZennoMex.Encryption and bound to this machine by
    /// SystemID = CASysInfo.GetCompositeCPU(). A key a client sends (CALicenseMessage) counts only if it
    /// decodes that way, names this machine and grants at least one connection (ConnectionLimit).
    /// Without one the receiver runs the demo from its first start: one device for DEMO_DURATION days,
    /// then no connection left and batches refused.
    /// </summary>
    class Licensing
    {
        private const string LICENSE_KEY_PATH = @"SOFTWARE\LanviTo\VELLENO\Receiver\Licensing";
        private const int DEMO_DURATION = 120; // days, as the deposit licence's demo
        private const int DEMO_CONNECTIONS = 1;

        private static readonly object sync = new object();
        private static Licensing instance;

        public static Licensing Instance
        {
            get
            {
                lock (sync)
                {
                    if (instance == null)
                        instance = new Licensing();
                    return instance;
                }
            }
        }

        public int ConnectionLimit { get; private set; }
        public bool DemoMode { get; private set; }
        public int DemoDurationRemaining { get; private set; }

        /// <summary>Reads the stored licence; on the first start the demo begins.</summary>
        public void CheckLicensing()
        {
            byte[] stored = null;
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(LICENSE_KEY_PATH))
            {
                if (rk != null)
                    stored = rk.GetValue("Key") as byte[];
            }
            if (stored == null)
            {
                NamedValueCollectionEX demo = new NamedValueCollectionEX();
                demo["SystemID"] = CASysInfo.GetCompositeCPU().ToString();
                demo["DemoStartDate"] = DateTime.Now.ToString(CultureInfo.InvariantCulture);
                stored = Encryption.EncryptBlock(Encoding.ASCII.GetBytes(demo.ToString()));
                Save(stored);
            }
            Apply(Decode(stored));
        }

        /// <summary>Takes a licence key from a client; a key that does not count changes nothing.</summary>
        public void SetLicensing(byte[] key)
        {
            NamedValueCollectionEX values = Decode(key);
            int connections;
            if (values == null || !int.TryParse(values["ConnectionLimit"], out connections) || connections < 1)
            {
                FlexLog.WriteLine("Licence key refused", FlexLog.LogLevel.Always, "Data Receiver");
                return;
            }
            Save(key);
            Apply(values);
        }

        // the name=value pairs of a key, or null unless it decrypts and names this machine
        private static NamedValueCollectionEX Decode(byte[] key)
        {
            if (key == null || key.Length == 0)
                return null;
            try
            {
                string codes = Encoding.ASCII.GetString(Encryption.DecryptBlock(key)).Trim('\0');
                NamedValueCollectionEX values = NamedValueCollectionEX.FromString(codes);
                if (values["SystemID"] != CASysInfo.GetCompositeCPU().ToString())
                    return null;
                return values;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void Apply(NamedValueCollectionEX values)
        {
            int connections;
            if (values != null && int.TryParse(values["ConnectionLimit"], out connections) && connections > 0)
            {
                ConnectionLimit = connections;
                DemoMode = false;
                DemoDurationRemaining = 0;
                return;
            }
            double daysLeft = 0;
            DateTime demoStart;
            if (values != null && DateTime.TryParse(values["DemoStartDate"], CultureInfo.InvariantCulture, DateTimeStyles.None, out demoStart))
                daysLeft = DEMO_DURATION - (DateTime.Now - demoStart).TotalDays;
            DemoMode = daysLeft > 0;
            DemoDurationRemaining = DemoMode ? (int)Math.Ceiling(daysLeft) : 0;
            ConnectionLimit = DemoMode ? DEMO_CONNECTIONS : 0;
        }

        private static void Save(byte[] key)
        {
            using (RegistryKey rk = Registry.LocalMachine.CreateSubKey(LICENSE_KEY_PATH))
            {
                rk.SetValue("Key", key, RegistryValueKind.Binary);
            }
        }
    }
}
