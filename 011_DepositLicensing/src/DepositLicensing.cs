using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Security.Cryptography;
using ZennoMex;
using CumminsLicensing;

namespace DepositLicensing
{
    /// <summary>
    /// License object for CAR/LAR engine.  Accessed as a Singleton
    /// </summary>
    public class DepositLicense
    {
        const int keyLength = 17;

        internal const int DEMODURATION = 120;
        internal const int DEMO_CHECK_COUNT = 25000;
        const int CHECK_EXPIRATION = 3;
        const double WARNINGLEVEL = 0.10;
        const double GRACELEVEL = -0.05;

        public enum CarLarState { Normal, ApproachingQuota, GracePeriod, Expired };
        public delegate void QuotaHandler();
        QuotaHandler quotaHandler;
        public event QuotaHandler QuotaEvent
        {
            add { quotaHandler += value; }
            remove { quotaHandler -= value; }
        }

        enum Features
        {
            basic = 0,
            ICL = 1,
            c10000 = 10,
            c25000 = 11,
            c125000 = 12,
            c187500 = 13,
            c250000 = 14,
            c500000 = 15,
            c1000000 = 16,
            c2500000 = 17,
            c5000000 = 18,
            c12500000 = 19,
            c25000000 = 20,
            c50000000 = 21,
            c75000000 = 22,
            c100000000 = 23,
            c50000 = 24,
            c75000 = 25,
            c100000 = 26,
            c10000000 = 27,
            c15000000 = 28,
            c20000000 = 29
        };

        static DepositLicense instance;
        DepositKey key = new DepositKey();
        bool demoMode = false;

        public double WarningLevel
        {
            get { return WARNINGLEVEL; }
        }

        public bool DemoMode
        {
            get { return demoMode; }
        }

        public bool BasicEnabled
        {
            get { return key.Basic || demoMode; }
        }

        public bool ICLEnabled
        {
            get { return key.ICL || demoMode; }
        }

        public int RemainingChecks
        {
            get
            {
                if (key.RemainingChecks > 0)
                    return key.RemainingChecks;
                return 0;
            }
        }

        public int PurchasedChecks
        {
            get { return key.PurchasedChecks; }
        }

        public int DemoDaysRemaining
        {
            get
            {
                double daysRemaining = DEMODURATION - DateTime.Now.Subtract(key.DemoStartDate).TotalDays;
                if (daysRemaining > 0)
                    return (int)daysRemaining;
                else
                    return 0;
            }
        }

        public CarLarState EngineStatus
        {
            get
            {
                if (key.PurchasedChecks == 0)
                {
                    return CarLarState.Expired;
                }
                else
                {
                    double percentageChecksRemaining = (double)key.RemainingChecks / (double)key.PurchasedChecks;
                    if (percentageChecksRemaining > WARNINGLEVEL)
                        return CarLarState.Normal;
                    else if (percentageChecksRemaining > 0)
                        return CarLarState.ApproachingQuota;
                    else if (percentageChecksRemaining > GRACELEVEL)
                        return CarLarState.GracePeriod;
                    else
                        return CarLarState.Expired;
                }
            }
        }

        public static DepositLicense License
        {
            get
            {
                if (instance == null) instance = new DepositLicense();
                return instance;
            }
        }

        private DepositLicense()
        {
            if (!key.FileExists && !key.RegistryExists)
            {
                CreateAndSaveDemoKey();
            }

            if (!key.loadKey())
            {
                Console.WriteLine("Missing or corrupt license key");
                destoryKey("Missing or corrupt license key");
            }

            if (key.SystemID != CASysInfo.GetCompositeCPU())
            {
                Console.WriteLine("CPU ID mismatch");
                destoryKey("CPU ID mismatch");
            }

            if (key.Basic)
            {

                if (key.BlockPurchases.Count > 0)
                {
                    DateTime latestPurchaseDate = key.BlockPurchases[0].PurchaseDate;
                    foreach (PurchaseBlock block in key.BlockPurchases)
                    {
                        if (latestPurchaseDate < block.PurchaseDate)
                            latestPurchaseDate = block.PurchaseDate;
                    }

                    if (latestPurchaseDate.AddYears(CHECK_EXPIRATION) < DateTime.Now)
                    {
                        key.RemainingChecks = 0;
                        key.PurchasedChecks = 0;
                    }
                }   
            }
            else if (DateTime.Now.Subtract(key.DemoStartDate).TotalDays < DEMODURATION)
            {
                demoMode = true;
            }

            if (demoMode)
            {
                if (DateTime.Now.AddHours(5) < key.LastExecuteDate ||
                    DateTime.Now.AddHours(5) < key.DemoStartDate)
                {
                    Console.WriteLine("Date has been tampered with. Destroying license key.");
                    destoryKey("The date has been tampered with.");
                    demoMode = false;
                }
            }

            saveLicense();
        }

        private void destoryKey(string reason)
        {
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "licenseError.txt"), reason);
            key.RemainingChecks = 0;
            key.PurchasedChecks = 0;
            key.DemoStartDate = DateTime.MinValue;
            key.LastExecuteDate = DateTime.Now;
            key.SystemID = CASysInfo.GetCompositeCPU();
            key.RequestCode = "";
            key.Basic = false;
            key.ICL = false;
            key.BlockPurchases.Clear();
            key.SaveKey();
            Console.WriteLine("Destroyed the license key: " + reason);
        }

        public string GetRequestKey()
        {
            if (key.RequestCode == "")
            {
                byte[] RequestKey = new byte[keyLength];
                CumminsSSLicensing.GetAuthrizationRequestCode(RequestKey, keyLength, true);

                key.RequestCode = Encoding.ASCII.GetString(RequestKey).Substring(0, 16);

                key.SaveKey();
            }

            return key.RequestCode;
        }

        public void decrementDocuments()
        {
            key.RemainingChecks--;
            if ((double)key.RemainingChecks / (double)key.PurchasedChecks <= WARNINGLEVEL)
            {
                if (quotaHandler != null)
                    quotaHandler();
            }
        }

        public void saveLicense()
        {
            key.LastExecuteDate = DateTime.Now;
            key.SaveKey();
        }

        public AuthorizationResults AuthorizeCode(string code)
        {

            AuthorizationResults results = new AuthorizationResults();

            if (code.Length != 16)
                return results;
            if (key.RequestCode.Length != 16)
                return results;

            byte[] requestKey = new byte[keyLength];
            Encoding.ASCII.GetBytes(code, 0, 16, requestKey, 0);

            byte[] requestCode = new byte[keyLength];
            Encoding.ASCII.GetBytes(key.RequestCode, 0, 16, requestCode, 0);

            bool returnCode = CumminsSSLicensing.OkToStart(requestCode, requestKey, keyLength);

            if (returnCode)
            {
                results.codeAccepted = true;
                ulong bitMask = 0;
                CumminsSSLicensing.GetFeatureMask(requestKey, keyLength, ref bitMask);

                if (key.Basic || IsFeatureEnabled(bitMask, Features.basic))
                {
                    if (!key.Basic)
                    {
                        key.RemainingChecks = 0;
                        key.PurchasedChecks = 0;
                    }
                    demoMode = false;

                    if (IsFeatureEnabled(bitMask, Features.basic))
                    {
                        key.Basic = true;
                        results.featuresAdded.Add("Basic Application");
                    }
                    if (IsFeatureEnabled(bitMask, Features.ICL))
                    {
                        key.ICL = true;
                        results.featuresAdded.Add("ICL Creation");
                    }

                    int incrementCount = 0;
                    if (IsFeatureEnabled(bitMask, Features.c10000))
                        incrementCount += 10000;
                    if (IsFeatureEnabled(bitMask, Features.c25000))
                        incrementCount += DEMO_CHECK_COUNT;
                    if (IsFeatureEnabled(bitMask, Features.c125000))
                        incrementCount += 125000;
                    if (IsFeatureEnabled(bitMask, Features.c187500))
                        incrementCount += 187500;
                    if (IsFeatureEnabled(bitMask, Features.c250000))
                        incrementCount += 250000;
                    if (IsFeatureEnabled(bitMask, Features.c500000))
                        incrementCount += 500000;
                    if (IsFeatureEnabled(bitMask, Features.c1000000))
                        incrementCount += 1000000;
                    if (IsFeatureEnabled(bitMask, Features.c2500000))
                        incrementCount += 2500000;
                    if (IsFeatureEnabled(bitMask, Features.c5000000))
                        incrementCount += 5000000;
                    if (IsFeatureEnabled(bitMask, Features.c12500000))
                        incrementCount += 12500000;
                    if (IsFeatureEnabled(bitMask, Features.c25000000))
                        incrementCount += 25000000;
                    if (IsFeatureEnabled(bitMask, Features.c50000000))
                        incrementCount += 50000000;
                    if (IsFeatureEnabled(bitMask, Features.c75000000))
                        incrementCount += 75000000;
                    if (IsFeatureEnabled(bitMask, Features.c100000000))
                        incrementCount += 100000000;
                    if (IsFeatureEnabled(bitMask, Features.c50000))
                        incrementCount += 50000;
                    if (IsFeatureEnabled(bitMask, Features.c75000))
                        incrementCount += 75000;
                    if (IsFeatureEnabled(bitMask, Features.c100000))
                        incrementCount += 100000;
                    if (IsFeatureEnabled(bitMask, Features.c10000000))
                        incrementCount += 10000000;
                    if (IsFeatureEnabled(bitMask, Features.c15000000))
                        incrementCount += 15000000;
                    if (IsFeatureEnabled(bitMask, Features.c20000000))
                        incrementCount += 20000000;
                    results.checksAdded = incrementCount;
                    if (incrementCount > 0)
                    {
                        if (key.RemainingChecks >= 0)
                            key.RemainingChecks += incrementCount;
                        else
                            key.RemainingChecks = incrementCount;

                        key.PurchasedChecks = key.RemainingChecks;
                        key.BlockPurchases.Add(new PurchaseBlock(incrementCount, DateTime.Now));
                    }

                    key.RequestCode = "";
                    key.SystemID = ZennoMex.CASysInfo.GetCompositeCPU();
                    key.LastExecuteDate = DateTime.Now;
                    key.SaveKey();

                }
                else
                {
                    if (!key.Basic && !IsFeatureEnabled(bitMask, Features.basic))
                    {
                        CreateAndSaveDemoKey();
                        demoMode = true;
                        results.demoRenewed = true;
                    }
                }
            }

            return results;
        }

        bool IsFeatureEnabled(ulong bitMask, Features feature)
        {
            return (bitMask & (ulong)Math.Pow(2, (double)feature)) != 0;
        }


        public void CreateAndSaveDemoKey()
        {
            key.LastExecuteDate = DateTime.Now;
            key.SystemID = ZennoMex.CASysInfo.GetCompositeCPU();
            key.RequestCode = "";
            key.DemoStartDate = DateTime.Now;
            key.RemainingChecks = DEMO_CHECK_COUNT;
            key.PurchasedChecks = DEMO_CHECK_COUNT;
            key.Basic = false;
            key.ICL = false;

            key.SaveKey();
        }
       
    }
    public class AuthorizationResults
    {
        public bool codeAccepted = false;
        public int checksAdded = 0;
        public bool demoRenewed = false;
        public List<String> featuresAdded = new List<String>();
    }
}
