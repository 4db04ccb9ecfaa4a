/*
 * Drives a remote check image analysis engine for a deposit system. connect prepares the engine's
 * folder and config file, opens one session, builds the default profile and any XML profiles into
 * ProfilesHash, then starts a background worker thread. Callers queue checks with scanCheck. The
 * worker dequeues each check, reformats its MICR line, sends image and MICR with the selected
 * profile, and parks it in checksInTransit under its image name until getResults matches the reply
 * by document name and raises CheckEvent. The running flag is shared by the caller's thread, the
 * worker and Watchdog, and DisconnectedEvent fires when the worker loop ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Xml;
using System.Drawing;


using DalriDor;
using DalriDor.Results;
using DalriDor.Types;

using System.Threading;

namespace DepositProcessing
{
    /// <summary>
    /// Holds one engine session at a time. m_OnlineEltalinInst is created by connect and then used by
    /// the worker thread, so connect must succeed before queued checks are sent or any result comes
    /// back. Each instance owns its own queue, in-transit map and profile table; nothing is static.
    /// </summary>
    class CheckScanner
    {
        /// <summary>
        /// Keeps an image's name, its raw MICR text and its bytes together, so the same data can be
        /// handed back in ProcessedCheck once the engine replies. imageName is the key used to find
        /// the check again in checksInTransit.
        /// </summary>
        private class Check
        {
            /// <summary>
            /// Must be unique among checks in transit, because it is both the checksInTransit key
            /// and the name the reply is matched on. A duplicate still in transit makes
            /// checksInTransit.Add throw; the send loop catches that and reports the check through
            /// CheckEvent as unprocessed.
            /// </summary>
            public string imageName;
            public string micr;
            /// <summary>
            /// Always the bytes the caller passed in. The TIFF re-encoding used for large images is
            /// applied only to a local copy that is sent, so CheckEvent handlers always receive
            /// these original bytes.
            /// </summary>
            public byte[] imageData;
        }

        /// <summary>
        /// reason is the text perror returns for the worker's last return code when its loop ends.
        /// </summary>
        public delegate void DisconnectedEventHandler(string reason);

        /// <summary>
        /// Raised once from the worker thread after its loop exits, whether the loop ended through
        /// disconnect or because the queue-depth call threw. Handlers run on that worker thread.
        /// </summary>
        public event DisconnectedEventHandler DisconnectedEvent;
        //this delegate and event are specifically for disconnects.

        public delegate void CheckEventHandler(ProcessedCheck check);

        /// <summary>
        /// Raised on the worker thread for every check that leaves the queue. It carries the
        /// engine's results when a reply is matched, or only name, MICR and bytes when sending
        /// fails.
        /// </summary>
        public event CheckEventHandler CheckEvent;
        //this delegate and event are for processed checks.

        public event AmountRecognitionReady CarLarReady;

        /// <summary>
        /// Called once each time a worker thread starts, before its first poll of the engine, after
        /// connect has run InitEltalin. Subscribers can take this as the sign that checks may now be
        /// queued.
        /// </summary>
        public void onCarLarReady()
        {
            // Without this test, an event with no subscribers would throw NullReferenceException
            // on the worker thread before its loop starts.
            if (CarLarReady != null)
            {
                CarLarReady();
            }
        }


        /// <summary>
        /// Replaced by a new client on every connect. Its GetFd result is passed as the first
        /// argument to every engine call in this class, so all calls act on the most recently
        /// opened session.
        /// </summary>
        private DalriDor.Orbocar m_OnlineEltalinInst = null;
        /// <summary>
        /// Filled by scanCheck on the caller's thread and drained by the worker thread.
        /// cancelChecks empties it, so checks not yet dequeued are dropped without any CheckEvent.
        /// </summary>
        private Queue<Check> checks;
        /// <summary>
        /// Maps image name to checks the engine accepted but has not yet answered. getResults
        /// removes an entry when its reply arrives, and OutstandingCheckCount reports how many are
        /// left.
        /// </summary>
        private Dictionary<string, Check> checksInTransit;

        /// <summary>
        /// Argument order is routing number, check digit, aux on-us, account number. For example,
        /// routing 12345678, check digit 9, aux 1001 and account 555 give 123456789..1001.555..,
        /// which RemoveInvalidEltalinCharacters leaves as it is.
        /// </summary>
        private const string EltalinMicrTemplate = "{0}{1}..{2}.{3}..";
        /// <summary>
        /// A relative name, so it resolves against the current directory, which SetGlobalState
        /// switches to the engine bin folder before loading and saving it.
        /// </summary>
        private const string ConfigFile = "orboreg.xml";
        /// <summary>
        /// Name of the profile the worker looks up for each check. Null, or a name missing from
        /// ProfilesHash, falls back to default-eltalin. Keys are XML file names with .xml and double
        /// quotes removed.
        /// </summary>
        private string iquaProfile = null;
        /// <summary>
        /// Makes InitEltalin do its setup once per session. disconnect clears it, so the next connect
        /// rebuilds the default profile and reloads every XML profile.
        /// </summary>
        private bool initialized;
        /// <summary>
        /// The worker thread. startOCR creates a new one only when none exists or the previous one
        /// has finished, so two workers never drain the queue at the same time.
        /// </summary>
        private Thread ocrJob;
        /// <summary>
        /// True from a successful open until disconnect or a worker failure. It is the loop
        /// condition of both the worker and Watchdog, IsConnected exposes it, and connect refuses
        /// to open a second session while it is set.
        /// </summary>
        private bool running;
        /// <summary>
        /// Set only around the blocking orbocar_open call. A connect made from another thread
        /// during that time throws instead of killing engine processes or opening a second session.
        /// </summary>
        private bool connecting;
        /// <summary>
        /// The default profile. InitEltalin fills it from fixed parameters and stores it under
        /// default-eltalin. It is created once per instance, so a reconnect configures the same object
        /// again.
        /// </summary>
        private s_aiqadoc_cnfg aiqadoc = new s_aiqadoc_cnfg();
        /// <summary>
        /// Profile name to configuration, holding default-eltalin plus one entry per XML file loaded.
        /// disconnect clears it; otherwise the next InitEltalin would hit Hashtable.Add's
        /// duplicate-key exception on default-eltalin.
        /// </summary>
        private Hashtable ProfilesHash = new Hashtable();

        public bool IsConnected
        {
            // Reports running. It turns false as soon as disconnect begins or the worker's
            // queue-depth call throws, before DisconnectedEvent is raised.
            get { return running; }
        }

        public int OutstandingCheckCount
        {
            // Counts only checks the engine accepted and has not answered. Checks still waiting in
            // the queue are not included.
            get { return checksInTransit.Count; }
        }

        /// <summary>
        /// The worker reads this for every check it sends. A change applies to checks dequeued
        /// afterwards, not to checks already in transit.
        /// </summary>
        public string IquaProfile
        {
            get { return iquaProfile; }
            set { iquaProfile = value; }
        }

        /// <summary>
        /// Only creates the two collections. No engine work happens until connect.
        /// </summary>
        public CheckScanner()
        {
            checks = new Queue<Check>();
            checksInTransit = new Dictionary<string, Check>();
        }

        /// <summary>
        /// Drops only checks the worker has not dequeued yet. Checks already in transit still
        /// produce replies through CheckEvent.
        /// </summary>
        public void cancelChecks()
        {
            lock (checks)
            {
                Console.WriteLine("Cleared " + checks.Count + " checks in the orbograph queue");
                checks.Clear();
            }
        }

        /// <summary>
        /// Returns the engine's code from opening the session, 0 on success, and throws
        /// InvalidOperationException when a session is already open or opening. On success it sets
        /// running, builds profiles and starts the worker in that order, so the profiles are built
        /// before the worker's first send reads ProfilesHash.
        /// </summary>
        public int connect(string ip, bool isFlatFile)
        {
            int iRetcode = 0;

            // In flat-file mode the engine processes are stopped first, but only when no session
            // is open or opening, so this call never kills a live session's engine. Any failure
            // from KillActive is swallowed.
            if (isFlatFile && !connecting && !running)
            {
                try
                {
                    KillActive();
                }
                catch { }
            }
            // A failure while preparing the engine folder or rewriting its config is only logged
            // with its stack trace. The open is still attempted with whatever configuration is
            // already on disk.
            try
            {
                SetGlobalState();
            }
            catch (Exception e)
            {
                Console.WriteLine( e.StackTrace );
            }   
            
            // The test and the setting of connecting are separate steps, so only the worker and
            // the open itself see the flag change. Once the open returns, running is set only if
            // the returned code is 0.
            if (!connecting && !running)
            {
                m_OnlineEltalinInst = new Orbocar();

                connecting = true;
                // Opens the session with the host address given by the caller and the fixed
                // strings shown. A nonzero return leaves running false, so connect can simply be
                // called again.
                iRetcode = m_OnlineEltalinInst.orbocar_open(ip, "6000", "YOUR_ORBOCAR_CUSTOMER_ID", "YOUR_ORBOCAR_LICENSE_KEY", "7.2");
                connecting = false;
            }
            else
                throw new System.InvalidOperationException();
            // After a failed open the code is printed and returned without starting a worker, so
            // nothing is taken from the queue.
            if (iRetcode != 0)
            {
                printError(iRetcode);
                return iRetcode;
            }

            running = true;
            // Runs before startOCR so the profiles it builds are in ProfilesHash before the worker
            // sends its first check.
            InitEltalin();
            startOCR();
            if (UseWatchdog)
            {
                Thread wot = new Thread(Watchdog);
                wot.Start();
            }

            return iRetcode;
        }

        public bool UseWatchdog { get; set; }
        /// <summary>
        /// While Watchdog runs, the host must set this back to true at least once a second.
        /// Watchdog clears it on every pass and calls disconnect on the first pass that finds it
        /// false, including the very first pass.
        /// </summary>
        public bool WDreset { get; set; }

        /// <summary>
        /// Polls WDreset once a second while running is true. The first time it finds WDreset false
        /// it calls disconnect and returns, which also ends the worker loop through the shared
        /// running flag.
        /// </summary>
        private void Watchdog()
        {
            while (running)
            {
                if (WDreset)
                {
                    WDreset = false;
                    Thread.Sleep(1000);
                    continue;
                }
                else 
                {
                    disconnect();
                    return;
                }

            }
        }

        /// <summary>
        /// Kills the first process whose name contains p_termin, then takes a fresh process list
        /// every 100 ms until no process name contains A2IARCPg. If nothing matches p_termin it
        /// returns at once. The wait has no time limit, and the caller's thread is blocked for the
        /// whole wait.
        /// </summary>
        public void KillActive()
        {
            Process[] pPA = Process.GetProcesses();
            // FirstOrDefault stops at the first match, so each call kills at most one process.
            // Contains compares names case-sensitively.
            Process procToKill = pPA.FirstOrDefault(p => p.ProcessName.Contains("p_termin"));
            if (procToKill != null)
            {
                procToKill.Kill();
                bool orbokillstate;
                do
                {
                    pPA = Process.GetProcesses();
                    // A new snapshot is taken on every pass because a Process array does not
                    // refresh itself. The loop ends only when a snapshot contains no matching
                    // name.
                    orbokillstate = pPA.Where(p => p.ProcessName.Contains("A2IARCPg")).Count() == 0;
                    Thread.Sleep(100);
                } while (orbokillstate == false);
            }
            return;
        }

        /// <summary>
        /// Picks the engine bin folder, makes it the process's current directory and rewrites path
        /// entries in its config so they point at this installation. The folder next to the entry
        /// assembly wins over the fixed absolute folder. If neither exists, the current directory
        /// and the config are left unchanged.
        /// </summary>
        private void SetGlobalState()
        {
            DirectoryInfo targetDir = null;
            // Assembly.GetEntryAssembly returns null when the process is started from unmanaged
            // code. The resulting exception here is logged by connect, and the open still goes
            // ahead.
            DirectoryInfo appDir = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Orbograph", "Engine", "bin"));
            DirectoryInfo deviceDir = new DirectoryInfo(@"C:\Orbograph\Engine\bin");
            if( appDir.Exists )
            {
                targetDir = appDir;
            }
            else if( deviceDir.Exists )
            {
                targetDir = deviceDir;
            }
            if (targetDir != null)
            {
                // Opens and at once closes each file in the folder, skipping any that cannot be
                // opened. Nothing is read, and no handle stays open after the loop.
                foreach (FileInfo engFile in targetDir.GetFiles())
                {
                    try
                    {
                        using (Stream strm = engFile.OpenRead()) { }
                    }
                    catch
                    {
                    }
                }
                // Changing the current directory affects the whole process. Every relative path
                // resolved later, including ConfigFile just below, is taken from this folder.
                Directory.SetCurrentDirectory(targetDir.FullName);
                XmlDocument xDoc = new XmlDocument();
                // With a null resolver, loading the config does not fetch external DTDs or
                // entities.
                xDoc.XmlResolver = null;
                xDoc.Load(ConfigFile);
                XmlNode root = xDoc.DocumentElement;
                // Each path must exist and its node must have at least one attribute. Otherwise an
                // exception ends the method before Save, and the file on disk stays unchanged.
                XmlNode child = root.SelectSingleNode("common/root_dir");
                // Three levels above the bin folder, with a trailing backslash. For a bin folder
                // three levels below D:\Deposit this gives D:\Deposit\, and the two orbotool paths
                // below are built on it.
                string rootDir = targetDir.Parent.Parent.Parent.FullName + "\\";
                // root_dir is written as a relative path to that same three-levels-up folder,
                // while the entries below get absolute paths.
                child.Attributes[0].Value = @"..\..\..\";
                child = root.SelectSingleNode("orbocar/path");
                child.Attributes[0].Value = targetDir.FullName;
                child = root.SelectSingleNode("orbocar/icl");
                // Both icl entries are emptied on every connect, whatever they held before.
                child.Attributes[0].Value = "";
                child = root.SelectSingleNode("orbocar/icl2");
                child.Attributes[0].Value = "";
                child = root.SelectSingleNode("orbotool/path");
                child.Attributes[0].Value = rootDir + @"Orbograph\Api\Orbotool\Bin\";
                child = root.SelectSingleNode("orbotool/dbpath");
                child.Attributes[0].Value = rootDir + @"Orbograph\Orbotool\orbodb.txt";
                // Writes the edited file back into the bin folder, so the rewritten paths stay on
                // disk for later runs and for the engine.
                xDoc.Save(ConfigFile);
            }
        }
        /// <summary>
        /// Only enqueues. The check is sent the next time the worker finds the queue non-empty, and
        /// the caller learns the outcome through CheckEvent. The array is stored by reference, so
        /// changing it before it is sent changes what is sent.
        /// </summary>
        public void scanCheck(string imageName, string micr, byte[] imageData)
        {
            Check check = new Check();
            check.imageName = imageName;
            check.micr = micr;
            check.imageData = imageData;
            lock (checks)
            {
                checks.Enqueue(check);
            }
        }

        /// <summary>
        /// Clears running first so the worker and Watchdog loops stop at their next test, then
        /// closes the session, stops the engine processes and drops all profiles. It needs the
        /// client that connect created. checksInTransit is not cleared, so OutstandingCheckCount
        /// still counts unanswered checks afterwards.
        /// </summary>
        public void disconnect()
        {
            running = false;
            initialized = false;
            m_OnlineEltalinInst.orbocar_close(m_OnlineEltalinInst.GetFd());
            // Blocks the caller until the engine process named in KillActive is gone.
            KillActive();
            ProfilesHash.Clear();
        }

        /// <summary>
        /// A finished Thread cannot be restarted, so a new one is created whenever the previous one
        /// has ended. The IsAlive test keeps a second worker from running beside a live one.
        /// </summary>
        private void startOCR()
        {
            if (ocrJob == null || !ocrJob.IsAlive)
            {
                ocrJob = new Thread(beginOCR);
                ocrJob.Name = "Eltalin send/recv";
                ocrJob.Start();
            }
        }

        /// <summary>
        /// Builds default-eltalin from fixed values, switches the session to IQA pipe mode, then loads
        /// every *.xml file in the IQUA folder as a named profile. Returns 0 if already initialized
        /// or when it completes. If either profile call fails, the error is printed and returned
        /// before initialized is set, so the next connect tries again.
        /// </summary>
        int InitEltalin()
        {
            if (initialized)
                return 0;

            int iRetcode = 0;

            // The default profile asks for amount recognition with no separate analysis field, in
            // detailed mode, with automatic detection and the speed performance setting.
            e_IQAField reco = e_IQAField.E_IQAF_AMOUNT;
            e_IQAField analysis = e_IQAField.E_IQAF_NONE;
            e_IQAMode mode = e_IQAMode.E_IQAM_DETAILED;
            uint u32_report_mask = 0x50; //80

            // One filter serves the whole default profile: mask bit 0x1 and a threshold of 50.
            s_aiqa_filter filter = new s_aiqa_filter();
            filter.filter_mask = 0x1;
            filter.iqa_threshold = 50;
            iRetcode = m_OnlineEltalinInst.SetAiqadocByParameters(aiqadoc, filter, mode, e_IQADetectionMode.E_IQADM_AUTO, e_IQAPerformanceMode.E_IQAP_SPEED, reco, analysis, u32_report_mask);
            if (iRetcode != 0)
            {
                printError(iRetcode);
                return iRetcode;
            }
            iRetcode = 0;
            // Called after SetAiqadocByParameters because it takes the same aiqadoc that call has
            // just filled.
            iRetcode = m_OnlineEltalinInst.SetAiqadocConfiguration(aiqadoc, 1);
            if (iRetcode != 0)
            {
                printError(iRetcode);
                return iRetcode;
            }
            // Written after the two calls, so the stored default profile carries detailed mode
            // when the worker sends it.
            aiqadoc.iqa_mode = mode;
            // Unlike the two calls above, a failure here does not return early. The default
            // profile is still stored and the XML profiles are still loaded.
            iRetcode = m_OnlineEltalinInst.SetRunMode(RunMode.PIPE_MODE_IQA);
            if (iRetcode != 0)
            {
                printError(iRetcode);
                running = false;
            }
            // default-eltalin is the fixed key the worker falls back to when IquaProfile is null or
            // not in the table.
            ProfilesHash.Add("default-eltalin", aiqadoc);

            // Profiles come from an IQUA folder next to the entry assembly, not from the engine
            // folder SetGlobalState made current. If the folder is missing, only default-eltalin
            // exists.
            DirectoryInfo assemblyDir = new DirectoryInfo(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "IQUA"));
            if (assemblyDir.Exists)
            {
                foreach (FileInfo iquaXmlFile in assemblyDir.GetFiles("*.xml"))
                {
                    // The return code is not checked. A file that fails to parse is logged inside
                    // BuildIQUAProfile and adds no profile, while the other files still load.
                    BuildIQUAProfile(iquaXmlFile);
                }
            }

            initialized = true;
            return 0;
        }
        
        /// <summary>
        /// Turns one XML file into an engine configuration and stores it in ProfilesHash under the
        /// file name, replacing any earlier entry of that name. Top-level Quality adds image
        /// quality detectors, UsabilityFields adds one field slot per recognised child, and Options
        /// sets flag bits. Returns 0 when the profile is stored, or -999 when any exception occurs,
        /// in which case nothing is stored.
        /// </summary>
        int BuildIQUAProfile(FileInfo file)
        {
            // -999 remains only when an exception skips the assignments at the end.
            int iRetcode = -999;
            try
            {

                //Create the bare iqadoc we're going to add fields to.
                s_aiqadoc_cnfg templateIQADoc = new s_aiqadoc_cnfg();

                //Need to load the XML file into a document so we can read it.
                XmlDocument xDoc = new XmlDocument();

                // A reader with a null resolver keeps the load from fetching external DTDs or
                // entities named in the profile file.
                XmlTextReader xNonValidatingReader = new XmlTextReader(file.FullName);
                xNonValidatingReader.XmlResolver = null;

                try
                {
                    xDoc.Load(xNonValidatingReader);
                }
                finally
                {
                    xNonValidatingReader.Close();
                }

                //Now we have the document. Loop through the tags until we find the Fields node.
                int iFields = 0;

                string MinAmountTemp = "";
                string ThresholdTemp = "";
                string ModeTemp = "";

                // Defaults before parsing: detailed mode, and recognition disabled for every
                // field. The car and micr usability fields clear their own bits, and amount is
                // cleared again after the loop whatever the file holds.
                templateIQADoc.iqa_mode = e_IQAMode.E_IQAM_DETAILED;
                templateIQADoc.iqa_reco_disabled_mask = e_IQAField.E_IQAF_AMOUNT | e_IQAField.E_IQAF_LEGAL_AMOUNT | e_IQAField.E_IQAF_MICR | e_IQAField.E_IQAF_PAYEE | e_IQAField.E_IQAF_PAYER | e_IQAField.E_IQAF_SIGNATURE | e_IQAField.E_IQAF_QUALITY | e_IQAField.E_IQAF_DATE | e_IQAField.E_IQAF_ENDORSEMENT;

                // Only direct children of the root are examined, in document order, and unknown
                // element names are ignored. Quality writes into fields_buf[iFields] and then
                // advances iFields, so its detectors keep a slot of their own.
                int EltalinDollarValue = -1;
                foreach (XmlNode node in xDoc.DocumentElement.ChildNodes)
                {
                    string element = node.Name.ToString();
                    switch (element)
                    {
                        // Each child of Quality names a detector in its first attribute, and its
                        // second attribute picks filter bit 0x2 when it is exactly True and 0x1
                        // otherwise. detectorIndex counts every child with a recognised name, with
                        // or without values, and ends up as num_active_detectors.
                        case "Quality":
                            int detectorIndex = 0;
                            templateIQADoc.iqa_field_mask += (int)e_IQAField.E_IQAF_QUALITY;
                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_QUALITY;
                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;

                            if (node.HasChildNodes.Equals(true))
                            {
                                foreach (XmlNode Params in node)
                                {
                                    // Each child must be an element with its name in the first
                                    // attribute. A text or comment child has null Attributes, and
                                    // the exception that follows aborts the whole file, so no
                                    // profile is stored.
                                    string QualityDetail = Params.Attributes[0].Value;
                                    switch (QualityDetail)
                                    {
                                        // The detector cases follow one pattern: set that name's
                                        // detector_type code, detailed processing and the number
                                        // of metric thresholds used; copy recognised child
                                        // elements into iqa_threshold, metric_thresholds or
                                        // parameters; then choose bit 0x2 or 0x1 from the second
                                        // attribute. An element with no children only uses up a
                                        // slot.
                                        case "backside_excessive_spot":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 2097152;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                // Set to 1, matching the single metric_threshold
                                                // element this case reads.
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode backSideExcessiveSpotValues in Params)
                                                {
                                                    if (backSideExcessiveSpotValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = backSideExcessiveSpotValues.InnerText;
                                                        // int.Parse throws FormatException on empty or
                                                        // non-numeric text. That aborts the whole file, not
                                                        // just this value.
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (backSideExcessiveSpotValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = backSideExcessiveSpotValues.InnerText;
                                                        // Int16.Parse limits metric thresholds to -32768
                                                        // through 32767. A larger value throws
                                                        // OverflowException and the file yields no profile.
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                // Attributes[1] must exist, or the file aborts. The
                                                // comparison is case-sensitive, so true or TRUE
                                                // selects bit 0x1 exactly as False does.
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            // Advanced even when the element had no children. An
                                            // empty detector element still counts toward
                                            // num_active_detectors, and its slot keeps default
                                            // values.
                                            detectorIndex++;
                                            break;
                                        // Reads two metric thresholds and two parameters. The
                                        // parameters go into the detector's parameters array, not
                                        // its filter.
                                        case "backside_long_streaks":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 1048576;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 2;
                                                foreach (XmlNode backSideLongStreaksValues in Params)
                                                {
                                                    if (backSideLongStreaksValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = backSideLongStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (backSideLongStreaksValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = backSideLongStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (backSideLongStreaksValues.Name.Equals("metric_threshold2"))
                                                    {
                                                        ThresholdTemp = backSideLongStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (backSideLongStreaksValues.Name.Equals("param1"))
                                                    {
                                                        ThresholdTemp = backSideLongStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].parameters[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (backSideLongStreaksValues.Name.Equals("param2"))
                                                    {
                                                        ThresholdTemp = backSideLongStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].parameters[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Same single-threshold layout as backside_excessive_spot,
                                        // with its own detector_type code.
                                        case "backside_too_bright":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 524288;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode backSideTooBrightValues in Params)
                                                {
                                                    if (backSideTooBrightValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = backSideTooBrightValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (backSideTooBrightValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = backSideTooBrightValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Same single-threshold layout again, with its own
                                        // detector_type code.
                                        case "backside_too_dark":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 262144;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode backSideTooDarkValues in Params)
                                                {
                                                    if (backSideTooDarkValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = backSideTooDarkValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (backSideTooDarkValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = backSideTooDarkValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }

                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // One metric threshold plus one parameter, stored in
                                        // parameters[0].
                                        case "carbon_strip":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 32768;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode carbonStripValues in Params)
                                                {
                                                    if (carbonStripValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = carbonStripValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (carbonStripValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = carbonStripValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (carbonStripValues.Name.Equals("param1"))
                                                    {
                                                        ThresholdTemp = carbonStripValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].parameters[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Up to eight metric thresholds: metric_threshold1 to
                                        // metric_threshold8 map to indexes 0 to 7. An element that
                                        // is left out keeps its entry's previous value, while
                                        // metric_threshold_num still says 8.
                                        case "dogs_ear":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 512;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 8;
                                                foreach (XmlNode dogsEarValues in Params)
                                                {
                                                    if (dogsEarValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (dogsEarValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (dogsEarValues.Name.Equals("metric_threshold2"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (dogsEarValues.Name.Equals("metric_threshold3"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[2] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (dogsEarValues.Name.Equals("metric_threshold4"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[3] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (dogsEarValues.Name.Equals("metric_threshold5"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[4] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (dogsEarValues.Name.Equals("metric_threshold6"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[5] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (dogsEarValues.Name.Equals("metric_threshold7"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[6] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (dogsEarValues.Name.Equals("metric_threshold8"))
                                                    {
                                                        ThresholdTemp = dogsEarValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[7] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Single metric threshold, with the same layout as the
                                        // other spot and brightness detectors.
                                        case "excessive_spot":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 8192;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode excessiveSpot in Params)
                                                {
                                                    if (excessiveSpot.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = excessiveSpot.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (excessiveSpot.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = excessiveSpot.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Four metric thresholds, metric_threshold1 to
                                        // metric_threshold4, mapped to indexes 0 to 3.
                                        case "framing_error":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 4096;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 4;
                                                foreach (XmlNode framingErrorValues in Params)
                                                {
                                                    if (framingErrorValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = framingErrorValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (framingErrorValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = framingErrorValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (framingErrorValues.Name.Equals("metric_threshold2"))
                                                    {
                                                        ThresholdTemp = framingErrorValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (framingErrorValues.Name.Equals("metric_threshold3"))
                                                    {
                                                        ThresholdTemp = framingErrorValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[2] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (framingErrorValues.Name.Equals("metric_threshold4"))
                                                    {
                                                        ThresholdTemp = framingErrorValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[3] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Differs from the usual pattern: it reads only
                                        // iqa_threshold, sets no metric_threshold_num, always uses
                                        // bit 0x1 whatever the second attribute says, and sets
                                        // profile flag 32, the same bit the BackSideImage option
                                        // sets.
                                        case "front_rear":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 16384;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                foreach (XmlNode frontRearValues in Params)
                                                {
                                                    if (frontRearValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = frontRearValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                templateIQADoc.flags |= 32;
                                            }
                                            if (EltalinDollarValue > 0)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                            }
                                            detectorIndex++;
                                            break;
                                        // Same layout as backside_long_streaks: two metric
                                        // thresholds and two parameters.
                                        case "long_streaks":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 128;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 2;
                                                foreach (XmlNode longStreaksValues in Params)
                                                {
                                                    if (longStreaksValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = longStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (longStreaksValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = longStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (longStreaksValues.Name.Equals("metric_threshold2"))
                                                    {
                                                        ThresholdTemp = longStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (longStreaksValues.Name.Equals("param1"))
                                                    {
                                                        ThresholdTemp = longStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].parameters[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (longStreaksValues.Name.Equals("param2"))
                                                    {
                                                        ThresholdTemp = longStreaksValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].parameters[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Reads only metric_threshold1 and stores it as a full int
                                        // in filter.metric_threshold1 instead of
                                        // metric_thresholds, so values outside the Int16 range are
                                        // accepted. It always sets bit 0x2 and never reads the
                                        // second attribute.
                                        case "max_compressed_size":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 131072;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode maxCompressedSizeValues in Params)
                                                {
                                                    if (maxCompressedSizeValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = maxCompressedSizeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold1 = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                            }
                                            if (EltalinDollarValue > 0)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                            }
                                            detectorIndex++;
                                            break;
                                        // Two metric thresholds with the usual True/other choice
                                        // between bits 0x2 and 0x1.
                                        case "max_size":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 32;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 2;
                                                foreach (XmlNode maxSizeValues in Params)
                                                {
                                                    if (maxSizeValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = maxSizeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (maxSizeValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = maxSizeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (maxSizeValues.Name.Equals("metric_threshold2"))
                                                    {
                                                        ThresholdTemp = maxSizeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Same handling as max_compressed_size: a full-int
                                        // metric_threshold1 and bit 0x2 always.
                                        case "min_compressed_size":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 65536;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode minCompressedSizeValues in Params)
                                                {
                                                    if (minCompressedSizeValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = minCompressedSizeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold1 = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                            }
                                            if (EltalinDollarValue > 0)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                            }
                                            detectorIndex++;
                                            break;
                                        // Two metric thresholds, like max_size, with its own
                                        // detector_type code.
                                        case "min_size":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 16;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 2;
                                                foreach (XmlNode minSizeValues in Params)
                                                {
                                                    if (minSizeValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = minSizeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (minSizeValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = minSizeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (minSizeValues.Name.Equals("metric_threshold2"))
                                                    {
                                                        ThresholdTemp = minSizeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Reads only iqa_threshold and always uses bit 0x1, like
                                        // front_rear, but sets no profile flag.
                                        case "piggy_back":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 8;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                foreach (XmlNode piggyBackValues in Params)
                                                {
                                                    if (piggyBackValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = piggyBackValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                            }
                                            if (EltalinDollarValue > 0)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                            }
                                            detectorIndex++;
                                            break;
                                        // Two metric thresholds with the usual choice between bits
                                        // 0x2 and 0x1.
                                        case "skew":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 64;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 2;
                                                foreach (XmlNode skewValues in Params)
                                                {
                                                    if (skewValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = skewValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (skewValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = skewValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (skewValues.Name.Equals("metric_threshold2"))
                                                    {
                                                        ThresholdTemp = skewValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Single metric threshold, usual pattern.
                                        case "too_bright":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 4;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode tooBrightValues in Params)
                                                {
                                                    if (tooBrightValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = tooBrightValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (tooBrightValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = tooBrightValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Single metric threshold, usual pattern, with its own
                                        // detector_type code.
                                        case "too_dark":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 2;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 1;
                                                foreach (XmlNode tooDarkValues in Params)
                                                {
                                                    if (tooDarkValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = tooDarkValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (tooDarkValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = tooDarkValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Up to eight metric thresholds mapped to indexes 0 to 7,
                                        // as in dogs_ear.
                                        case "torn_edges":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 2048;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_threshold_num = 8;
                                                foreach (XmlNode tornEdgesValues in Params)
                                                {
                                                    if (tornEdgesValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                    if (tornEdgesValues.Name.Equals("metric_threshold1"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[0] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (tornEdgesValues.Name.Equals("metric_threshold2"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[1] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (tornEdgesValues.Name.Equals("metric_threshold3"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[2] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (tornEdgesValues.Name.Equals("metric_threshold4"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[3] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (tornEdgesValues.Name.Equals("metric_threshold5"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[4] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (tornEdgesValues.Name.Equals("metric_threshold6"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[5] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (tornEdgesValues.Name.Equals("metric_threshold7"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[6] = Int16.Parse(ThresholdTemp);
                                                    }
                                                    if (tornEdgesValues.Name.Equals("metric_threshold8"))
                                                    {
                                                        ThresholdTemp = tornEdgesValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.metric_thresholds[7] = Int16.Parse(ThresholdTemp);
                                                    }
                                                }
                                                if (Params.Attributes[1].Value.Equals("True"))
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x2;
                                                }
                                                else
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                                }
                                                if (EltalinDollarValue > 0)
                                                {
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                    templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                                }
                                            }
                                            detectorIndex++;
                                            break;
                                        // Reads only iqa_threshold and always uses bit 0x1, like
                                        // piggy_back.
                                        case "upside_down":
                                            if (Params.HasChildNodes)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].detector_type = 256;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                foreach (XmlNode upsideDownValues in Params)
                                                {
                                                    if (upsideDownValues.Name.Equals("iqa_threshold"))
                                                    {
                                                        ThresholdTemp = upsideDownValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x1;
                                            }
                                            if (EltalinDollarValue > 0)
                                            {
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.min_amount_threshold = EltalinDollarValue;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[detectorIndex].filter.filter_mask |= 0x4;
                                            }
                                            detectorIndex++;
                                            break;
                                    }
                                }
                            }
                            // Records how many detector slots this Quality element used. For
                            // example, children too_dark, skew and one unrecognised name give 2.
                            // It is stored in the slot iFields points at.
                            templateIQADoc.fields_buf[iFields].num_active_detectors = detectorIndex;
                            iFields++;
                            break;
                        // Reads the first attribute as an integer. An element without attributes
                        // is skipped, and non-numeric text throws and aborts the file.
                        case "Min_Dollar_Amount":
                            if (node.Attributes.Count > 0)
                            {
                                EltalinDollarValue = int.Parse(node.Attributes[0].Value);
                            }
                            break;
                        // Each child names a field in its first attribute and takes the next
                        // fields_buf slot. The slot gets its field bit in iqa_field_mask, its
                        // type, speed mode and a fixed detector count, and any Min_Dollar_Amount
                        // and Threshold children are copied to every detector in it. Unrecognised
                        // names take no slot.
                        case "UsabilityFields":
                            if (node.HasChildNodes.Equals(true))
                            {

                                foreach (XmlNode Usage in node)
                                {
                                    // MinAmountTemp holds the field name here and is reused below
                                    // for amounts. Each child must be an element with an
                                    // attribute, or the file aborts as with Quality.
                                    MinAmountTemp = Usage.Attributes[0].Value;
                                    switch (MinAmountTemp)
                                    {
                                        // The amount field gets three detectors of types 1, 4 and
                                        // 2, and its recognition is turned back on by clearing its
                                        // bit from iqa_reco_disabled_mask.
                                        case "car":
                                            templateIQADoc.iqa_field_mask |= e_IQAField.E_IQAF_AMOUNT;
                                            templateIQADoc.iqa_reco_disabled_mask &= ~e_IQAField.E_IQAF_AMOUNT;
                                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_AMOUNT;
                                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;
                                            // Fixed at 3 even when Usage has no children. In that
                                            // case the block below is skipped and the three
                                            // detector slots keep default values.
                                            templateIQADoc.fields_buf[iFields].num_active_detectors = 3;
                                            if (Usage.HasChildNodes)
                                            {
                                                foreach (XmlNode carValues in Usage)
                                                {
                                                    if (carValues.Name.Equals("Min_Dollar_Amount"))
                                                    {
                                                        MinAmountTemp = carValues.InnerText;
                                                        // A value of 0 or less adds nothing. A positive
                                                        // value sets min_amount_threshold and bit 0x4 on all
                                                        // three detectors; for example, a Min_Dollar_Amount
                                                        // of 500 gives min_amount_threshold 500 on detectors
                                                        // 0, 1 and 2.
                                                        if (int.Parse(MinAmountTemp) > 0)
                                                        {
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[2].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[2].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                        }
                                                    }

                                                    // Copied to iqa_threshold on all three detectors. If
                                                    // Threshold appears twice, the later one wins.
                                                    if (carValues.Name.Equals("Threshold"))
                                                    {
                                                        ThresholdTemp = carValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[2].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }

                                                }

                                                // Set after the loop, so these types and bit 0x1
                                                // apply whether or not Min_Dollar_Amount or
                                                // Threshold appeared. The |= keeps bit 0x4 if it was
                                                // set above.
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].detector_type = 1;

                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].detector_type = 4;

                                                templateIQADoc.fields_buf[iFields].detectors_buf[2].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[2].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[2].detector_type = 2;
                                            }
                                            // Moves to the next slot even when Usage had no
                                            // children, so every recognised field uses exactly one
                                            // slot.
                                            iFields++;
                                            break;
                                        // Same three-detector layout as car, but its recognition
                                        // stays disabled in iqa_reco_disabled_mask, because only
                                        // car and micr clear their bits.
                                        case "lar":
                                            templateIQADoc.iqa_field_mask |= e_IQAField.E_IQAF_LEGAL_AMOUNT;
                                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_LEGAL_AMOUNT;
                                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;
                                            templateIQADoc.fields_buf[iFields].num_active_detectors = 3;
                                            if (Usage.HasChildNodes)
                                            {
                                                foreach (XmlNode larValues in Usage)
                                                {
                                                    if (larValues.Name.Equals("Min_Dollar_Amount"))
                                                    {
                                                        MinAmountTemp = larValues.InnerText;
                                                        if (int.Parse(MinAmountTemp) > 0)
                                                        {
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[2].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[2].filter.filter_mask |= 0x4;
                                                        }
                                                    }

                                                    if (larValues.Name.Equals("Threshold"))
                                                    {
                                                        ThresholdTemp = larValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[2].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].detector_type = 1;

                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].detector_type = 4;

                                                templateIQADoc.fields_buf[iFields].detectors_buf[2].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[2].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[2].detector_type = 2;
                                            }
                                            iFields++;
                                            break;
                                        // One detector of type 1. The minimum amount and threshold
                                        // apply to it alone.
                                        case "payee":
                                            templateIQADoc.iqa_field_mask |= e_IQAField.E_IQAF_PAYEE;
                                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_PAYEE;
                                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;
                                            templateIQADoc.fields_buf[iFields].num_active_detectors = 1;

                                            if (Usage.HasChildNodes)
                                            {
                                                foreach (XmlNode payeeValues in Usage)
                                                {
                                                    if (payeeValues.Name.Equals("Min_Dollar_Amount"))
                                                    {
                                                        MinAmountTemp = payeeValues.InnerText;
                                                        if (int.Parse(MinAmountTemp) > 0)
                                                        {
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                        }
                                                    }

                                                    if (payeeValues.Name.Equals("Threshold"))
                                                    {
                                                        ThresholdTemp = payeeValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].detector_type = 1;
                                            }
                                            iFields++;
                                            break;
                                        // Two detectors, types 1 and 1024, sharing the same
                                        // minimum amount and threshold.
                                        case "payer":
                                            templateIQADoc.iqa_field_mask |= e_IQAField.E_IQAF_PAYER;
                                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_PAYER;
                                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;
                                            templateIQADoc.fields_buf[iFields].num_active_detectors = 2;

                                            if (Usage.HasChildNodes)
                                            {
                                                foreach (XmlNode payerValues in Usage)
                                                {
                                                    if (payerValues.Name.Equals("Min_Dollar_Amount"))
                                                    {
                                                        MinAmountTemp = payerValues.InnerText;
                                                        if (int.Parse(MinAmountTemp) > 0)
                                                        {
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                        }
                                                    }

                                                    if (payerValues.Name.Equals("Threshold"))
                                                    {
                                                        ThresholdTemp = payerValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }

                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].detector_type = 1;

                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].detector_type = 1024;

                                            }
                                            iFields++;
                                            break;
                                        // One detector of type 1024. MICR recognition is turned
                                        // back on by clearing its disabled bit, as car does for
                                        // amount.
                                        case "micr":
                                            templateIQADoc.iqa_field_mask |= e_IQAField.E_IQAF_MICR;
                                            templateIQADoc.iqa_reco_disabled_mask &= ~e_IQAField.E_IQAF_MICR;
                                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_MICR;
                                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;
                                            templateIQADoc.fields_buf[iFields].num_active_detectors = 1;

                                            if (Usage.HasChildNodes)
                                            {
                                                foreach (XmlNode micrValues in Usage)
                                                {
                                                    if (micrValues.Name.Equals("Min_Dollar_Amount"))
                                                    {
                                                        MinAmountTemp = micrValues.InnerText;
                                                        if (int.Parse(MinAmountTemp) > 0)
                                                        {
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                        }
                                                    }

                                                    if (micrValues.Name.Equals("Threshold"))
                                                    {
                                                        ThresholdTemp = micrValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].detector_type = 1024;
                                            }
                                            iFields++;
                                            break;
                                        // One detector of type 1. Recognition stays disabled for
                                        // this field.
                                        case "signature":
                                            templateIQADoc.iqa_field_mask |= e_IQAField.E_IQAF_SIGNATURE;
                                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_SIGNATURE;
                                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;
                                            templateIQADoc.fields_buf[iFields].num_active_detectors = 1;

                                            if (Usage.HasChildNodes)
                                            {
                                                foreach (XmlNode signatureValues in Usage)
                                                {
                                                    if (signatureValues.Name.Equals("Min_Dollar_Amount"))
                                                    {
                                                        MinAmountTemp = signatureValues.InnerText;
                                                        if (int.Parse(MinAmountTemp) > 0)
                                                        {
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                        }
                                                    }

                                                    if (signatureValues.Name.Equals("Threshold"))
                                                    {
                                                        ThresholdTemp = signatureValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].detector_type = 1;
                                            }
                                            iFields++;
                                            break;
                                        // Two detectors, types 1 and 1024, the same pair payer
                                        // uses.
                                        case "date":
                                            templateIQADoc.iqa_field_mask |= e_IQAField.E_IQAF_DATE;
                                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_DATE;
                                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;
                                            templateIQADoc.fields_buf[iFields].num_active_detectors = 2;

                                            if (Usage.HasChildNodes)
                                            {
                                                foreach (XmlNode dateValues in Usage)
                                                {
                                                    if (dateValues.Name.Equals("Min_Dollar_Amount"))
                                                    {
                                                        MinAmountTemp = dateValues.InnerText;
                                                        if (int.Parse(MinAmountTemp) > 0)
                                                        {
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                        }
                                                    }

                                                    if (dateValues.Name.Equals("Threshold"))
                                                    {
                                                        ThresholdTemp = dateValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }

                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].detector_type = 1;

                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[1].detector_type = 1024;
                                            }
                                            iFields++;
                                            break;
                                        // One detector of type 1, the same as payee and signature.
                                        case "endorsement":
                                            templateIQADoc.iqa_field_mask |= e_IQAField.E_IQAF_ENDORSEMENT;
                                            templateIQADoc.fields_buf[iFields].field_type = e_IQAField.E_IQAF_ENDORSEMENT;
                                            templateIQADoc.fields_buf[iFields].perf_mode = e_IQAPerformanceMode.E_IQAP_SPEED;
                                            templateIQADoc.fields_buf[iFields].num_active_detectors = 1;

                                            if (Usage.HasChildNodes)
                                            {
                                                foreach (XmlNode endorsementValues in Usage)
                                                {
                                                    if (endorsementValues.Name.Equals("Min_Dollar_Amount"))
                                                    {
                                                        MinAmountTemp = endorsementValues.InnerText;
                                                        if (int.Parse(MinAmountTemp) > 0)
                                                        {
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x4;
                                                            templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.min_amount_threshold = int.Parse(MinAmountTemp);
                                                        }
                                                    }

                                                    if (endorsementValues.Name.Equals("Threshold"))
                                                    {
                                                        ThresholdTemp = endorsementValues.InnerText;
                                                        templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.iqa_threshold = int.Parse(ThresholdTemp);
                                                    }
                                                }

                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].proc_mode = e_IQAMode.E_IQAM_DETAILED;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].filter.filter_mask |= 0x1;
                                                templateIQADoc.fields_buf[iFields].detectors_buf[0].detector_type = 1;

                                            }
                                            iFields++;
                                            break;
                                    }
                                }
                            }
                            break;

                        // Options are matched by element name, not by attribute, and the text must
                        // be exactly Enabled, case-sensitive. Any other text leaves the flags as
                        // they were.
                        case "Options":
                            if (node.HasChildNodes.Equals(true))
                            {
                                foreach (XmlNode Options in node)
                                {
                                    //Options are disabled by default, so only an option
                                    //that is enabled needs to be set.

                                    ModeTemp = Options.Name;
                                    switch (ModeTemp)
                                    {
                                        // Enabled always sets 128 and 512 together; this element
                                        // cannot set only one of them.
                                        case "CrossFieldLogic":
                                            if (Options.InnerText.Equals("Enabled"))
                                            {
                                                templateIQADoc.flags |= 128; //our flag mask, setting a cross field logic option
                                                templateIQADoc.flags |= 512;
                                            }
                                            break;
                                        case "InternalLogic":
                                            if (Options.InnerText.Equals("Enabled"))
                                            {
                                                templateIQADoc.flags |= 256;
                                            }
                                            break;
                                        // Sets the same bit 32 that a front_rear quality detector
                                        // sets, so either one turns it on.
                                        case "BackSideImage":
                                            if (Options.InnerText.Equals("Enabled"))
                                            {
                                                templateIQADoc.flags |= 32;
                                            }
                                            break;
                                        // Sets bit 2048 only; no detector case touches this bit.
                                        case "FEDModeofQuality":
                                            if (Options.InnerText.Equals("Enabled"))
                                            {
                                                templateIQADoc.flags |= 2048;
                                            }
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                }

                // Bits 16 and 64 are set on every profile built from a file, whatever it contains.
                // Amount recognition is re-enabled unconditionally, so even a file without a car
                // field keeps it on.
                templateIQADoc.flags |= 16;
                templateIQADoc.flags |= 64;
                templateIQADoc.iqa_reco_disabled_mask &= ~e_IQAField.E_IQAF_AMOUNT;

                // The key is the file name with every .xml and every double quote removed; for
                // example, Retail.xml gives Retail. Replace is case-sensitive, so a file the *.xml
                // search returns as RETAIL.XML keeps the extension in its key.
                string template = file.Name;
                template = template.Replace(".xml", "");
                template = template.Replace("\"", "");
                // An existing key is replaced rather than raising an error. A file named
                // default-eltalin.xml therefore replaces the built-in default profile.
                if (!ProfilesHash.ContainsKey(template))
                {
                    ProfilesHash.Add(template, templateIQADoc);
                    iRetcode = 0;
                }
                else
                {
                    ProfilesHash.Remove(template);
                    ProfilesHash.Add(template, templateIQADoc);
                    iRetcode = 0;
                }


            }
            catch (Exception ex)
            {
                // Any parse, format or attribute error ends up here. It is written without a
                // newline, no profile is stored, and -999 is returned.
                Console.Write("Error building IQUA profiles: " + ex.Message);
            }
            return iRetcode;
        }

        /// <summary>
        /// Worker loop. Each pass reads the engine's queue figures, sends queued checks while the
        /// watermark stays below the reported queue length, then collects replies while the
        /// watermark exceeds size, and repeats until the watermark is 0 before sleeping 200 ms. It
        /// ends when running is false and then reports the last return code through
        /// DisconnectedEvent.
        /// </summary>
        private void beginOCR()
        {
            // running is set by connect before this thread starts and is not set again here, so
            // a disconnect or a failed run mode ends the loop at its first test.
            byte[] imageData = null;
            int fd = 0;
            int watermark = 0;
            int tmpQueueLen = 0;
            int size = 0;
            int iRetcode = 0;
            string check_file_name;
            // The same fixed identifier is passed with every send, and user_id and reqId are
            // always empty.
            string osf_id = "ExampleCorp";
            string user_id = "";
            string reqId = "";

            // Handlers run on this thread, and the first poll waits until they return.
            onCarLarReady();

            while (running)
            {
                // Repeats without sleeping while the engine reports a nonzero watermark, so a busy
                // engine is polled back to back.
                do
                {
                    try
                    {
                        // Fills tmpQueueLen and size, which bound the send loop and the receive
                        // loop below.
                        iRetcode = m_OnlineEltalinInst.orbocar_get_dpm(m_OnlineEltalinInst.GetFd(), out fd, ref tmpQueueLen, ref size);
                    }
                    catch (Exception e)
                    {
                        // The only path by which the worker stops itself. errorcode takes the
                        // number after '=' in the message, or 0, for DisconnectedEvent. The loop
                        // then exits after one more 200 ms sleep.
                        iRetcode = errorcode(e);
                        running = false;
                        break;
                    }
                    // At least one check is sent whenever the queue is non-empty. More follow
                    // while the watermark read after each send stays below tmpQueueLen.
                    if (checks.Count > 0)
                    {
                        do
                        {
                            Check current;
                            lock (checks)
                            {
                                if (checks.Count == 0)
                                    break;
                                current = checks.Dequeue();
                            }
                            check_file_name = current.imageName;
                            // Images of 1,048,576 bytes or more are re-encoded as TIFF before
                            // sending, and smaller ones go as they are. If decoding fails,
                            // compress hands back the original bytes.
                            if (current.imageData.Length >= 1048576)
                            {
                                imageData = compress(current.imageData);
                            }
                            else
                            {
                                imageData = current.imageData;
                            }
                            try
                            {
                                s_aiqadoc_cnfg templateAIQADoc;
                                // The profile is looked up for every check, so an IquaProfile
                                // change applies from the next check, and an unknown name quietly
                                // uses default-eltalin.
                                if (iquaProfile != null && ProfilesHash.ContainsKey(iquaProfile))
                                {
                                    templateAIQADoc = (s_aiqadoc_cnfg)ProfilesHash[iquaProfile];
                                }
                                else
                                {
                                    templateAIQADoc = (s_aiqadoc_cnfg)ProfilesHash["default-eltalin"];
                                }
                                // An unparsable MICR gives an empty string, and the check is still
                                // sent with that empty MICR.
                                string omicr = ConvertToEltalinMicr(current.micr);
                                // Sent under the image name. getResults expects the reply's
                                // docname to equal this name so it can find the check in
                                // checksInTransit.
                                iRetcode = m_OnlineEltalinInst.orbocar_aiqa_send_with_micr(m_OnlineEltalinInst.GetFd(), check_file_name, imageData, imageData.Length, omicr, osf_id, "", 0, user_id, reqId, AppType.APP_TYPE_CHECK, (int[])null, 0, (string)null, (string)null, templateAIQADoc);
                                // 0 means the engine accepted the check and a reply will follow.
                                // Any other code returns the check at once through CheckEvent with
                                // no analysis results.
                                if (iRetcode == 0)
                                {
                                    checksInTransit.Add(current.imageName, current); //needed for cid
                                }
                                else if (CheckEvent != null)
                                {
                                    CheckEvent(new ProcessedCheck(current.imageName, current.micr, current.imageData));
                                }
                            }
                            catch (Exception e)
                            {
                                // If preparing or sending throws, the check is reported as
                                // unprocessed and the send burst ends. Checks still queued wait
                                // for the next pass.
                                Console.WriteLine(e.Message);
                                // Prints the message, then the engine's text for any error number
                                // after '=' in it.
                                printError(e.Message);
                                if (CheckEvent != null)
                                {
                                    CheckEvent( new ProcessedCheck(current.imageName, current.micr, current.imageData));
                                }
                                break;
                            }
                            // The watermark read after each send decides whether the burst
                            // continues. With tmpQueueLen 4, sending goes on while the engine
                            // reports 0 to 3 and stops at 4 or when the queue runs empty.
                            iRetcode = m_OnlineEltalinInst.orbocar_get_watermark(m_OnlineEltalinInst.GetFd(), out watermark);
                        } while (watermark < tmpQueueLen && checks.Count > 0);
                    }
                    // Replies are collected only while something is in transit. Each getResults
                    // call handles at most one reply, and the loop repeats while the watermark is
                    // above size.
                    if (checksInTransit.Count > 0)
                    {
                        do
                        {
                            getResults();
                            iRetcode = m_OnlineEltalinInst.orbocar_get_watermark(m_OnlineEltalinInst.GetFd(), out watermark);
                            // A failed watermark read is only printed, and the loop condition
                            // still uses watermark.
                            if( iRetcode != 0 )
                            {
                                printError(iRetcode);
                            }
                        } while (watermark > size);
                    }
                } while (watermark > 0);
                // The pause between passes once the watermark reaches 0. When idle, this limits
                // polling to about five passes a second.
                Thread.Sleep(200);
            }
            // printError(int) calls the engine's perror. If that throws, the code is reset to 0,
            // so the disconnect message describes 0.
            try
            {
                if (iRetcode != 0)
                {
                    printError(iRetcode);
                }
            }
            catch
            {
                iRetcode = 0;
            }
            // Raised on every exit, both after disconnect and after a failure. The reason is the
            // text for the last return code, which may come from a send or a watermark read rather
            // than from what ended the loop.
            if (DisconnectedEvent != null)
            {
                DisconnectedEvent(perror(iRetcode));
            }
            running = false;
        }

        /// <summary>
        /// Rebuilds a MICR line in the engine's layout from the fields ICLBuilder.MICRLine parses
        /// out, then strips symbol characters. A line made only of '?' characters is first replaced
        /// by a fixed line, so an unreadable MICR still gives a value of the usual shape. Returns
        /// an empty string if parsing or formatting throws.
        /// </summary>
        string ConvertToEltalinMicr(string micrLine)
        {
            string eltalinMicr = string.Empty;

            try
            {
                if (micrLine.All(c => c == '?'))
                {
                    micrLine = ":000000000: 00000<";
                }
                // The MICRLine constructor does the parsing. Any exception from it, including one
                // for a null line, is caught below.
                ICLBuilder.MICRLine myMicr = new ICLBuilder.MICRLine(micrLine);

                // The dots in the template survive RemoveInvalidEltalinCharacters, so the field
                // positions hold even when a field is empty. For example, routing 12345678, digit
                // 9, an empty aux on-us and account 555 give 123456789...555.., with three dots in
                // a row.
                eltalinMicr = string.Format(EltalinMicrTemplate, myMicr.RoutingNumber, myMicr.CheckDigit, myMicr.AuxOnUs, myMicr.AccountNumber);

                eltalinMicr = RemoveInvalidEltalinCharacters(eltalinMicr);
            }
            catch (Exception)
            {
                // The line that failed is logged, and the empty result is returned.
                Console.WriteLine("Cannot parse orbograph micr line:" + micrLine);
            }

            return eltalinMicr;
        }

        /// <summary>
        /// Deletes every &lt;, :, =, ? and space by splitting on them and joining the pieces. For
        /// example, 1234:56 7&lt; becomes 1234567, while dots and digits pass through unchanged.
        /// </summary>
        string RemoveInvalidEltalinCharacters(string micr)
        {
            char[] wrongChars = { '<', ':', '=', '?', ' ' };

            string correctedMicr = string.Join(string.Empty, micr.Split( wrongChars ) );

            return correctedMicr;
        }

        /// <summary>
        /// Receives at most one reply, retrying up to five times 50 ms apart while the engine
        /// returns 34 or 35. It then hands the first result's check to CheckEvent and removes that
        /// check from checksInTransit. Any other nonzero code is printed and the check stays in
        /// transit. Only EltalinCarException is caught here; other exceptions pass up to beginOCR.
        /// </summary>
        void getResults()
        {
            int iRetcode = 0;

            try
            {
                s_advres[] pAdv = null;
                string[] pRets = null;
                int rsplen = 0;
                s_aiqares_doc pDoc = new s_aiqares_doc();
                int retry = 0;
                string check_file_name = "";

                while (retry < 5)
                {
                    iRetcode = m_OnlineEltalinInst.orbocar_aiqa_adv_multi_recv(m_OnlineEltalinInst.GetFd(), out pAdv, out pRets, 0, out rsplen, 0, pDoc, 0);
                    // After five such codes the loop ends with iRetcode still 34 or 35, and that
                    // code is printed as an error below.
                    if (iRetcode == 34 || iRetcode == 35)
                    {
                        retry++;
                        Thread.Sleep(50);
                        continue;
                    }
                    else if (iRetcode == 0)
                    {
                        retry = 6;
                        break;
                    }
                    else
                    {
                        break;
                    }
                }
                if (iRetcode == 0)
                {
                    // A successful call with no result array returns without touching
                    // checksInTransit.
                    if (pAdv != null)
                    {
                        // Only the first entry's docname is used to find the check.
                        check_file_name = pAdv[0].docname;
                    }
                    else
                    {
                        return;
                    }
                    if (CheckEvent != null)
                    {
                        // If the reply names a check that is not in transit, no event is raised.
                        Check check;
                        if (checksInTransit.TryGetValue(check_file_name, out check))
                        {
                            // The engine's results are joined with the MICR text and the original
                            // image bytes kept at send time.
                            CheckEvent(new ProcessedCheck(pAdv, pRets, check.micr, check.imageData, pDoc));
                        }
                    }
                    // Removed even when nobody subscribes to CheckEvent, so OutstandingCheckCount
                    // still goes down.
                    checksInTransit.Remove(check_file_name);
                }
                else
                {
                    printError(iRetcode);
                }
            }
            catch (EltalinCarException ex)
            {
                printError(ex.Message);
            }
        }

        /// <summary>
        /// Writes the message, then treats the text between the first and second '=' as an engine
        /// error number and prints its description. For example, "send failed = 12" prints that
        /// text and then perror(12). A message with no '=' or no number prints only the message.
        /// </summary>
        public void printError(string exceptionMessage)
        {
            try
            {
                Console.WriteLine(exceptionMessage);
                printError(System.Convert.ToInt32(exceptionMessage.Split('=')[1].Trim()));
            }
            catch { }
        }

        /// <summary>
        /// Writes the engine's description of errno to the console.
        /// </summary>
        public void printError(int errno)
        {
            Console.WriteLine(perror(errno));
        }

        /// <summary>
        /// Parses the message the same way as printError(string) but returns the number. It returns
        /// 0 when there is no '=' or no integer after it.
        /// </summary>
        int errorcode(Exception e)
        {
            try
            {
                return System.Convert.ToInt32(e.Message.Split('=')[1].Trim());
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Returns the text the engine library gives for errno through orbocar_perror.
        /// </summary>
        public string perror(int errno)
        {
            string pbuff;
            int ret = DalriDor.Orbocar.orbocar_perror(errno, out pbuff, 2048);
            return pbuff;
        }

        /// <summary>
        /// Re-encodes the image as TIFF with System.Drawing's default TIFF settings and returns
        /// those bytes. If the bytes cannot be decoded or saved, it writes a console message and
        /// returns the original array. The sizes are never compared, so the result can be larger
        /// than the input.
        /// </summary>
        private byte[] compress(byte[] imageBytes)
        {
            byte[] result = imageBytes;

            try
            {
                using (MemoryStream sourceStream = new MemoryStream(imageBytes))
                { 
                    using (MemoryStream tiffStream = new MemoryStream())
                    {
                        // Image.FromStream needs its source stream open while the image is in use.
                        // The nested usings keep sourceStream open until Save has finished.
                        using (Image source = Image.FromStream(sourceStream))
                        {
                            source.Save(tiffStream, System.Drawing.Imaging.ImageFormat.Tiff);
                            result = tiffStream.ToArray();
                        }
                    }
                }
            }
            catch
            {
                Console.WriteLine("Could not compress image.");
            }
            return result;
        }
    }
}
