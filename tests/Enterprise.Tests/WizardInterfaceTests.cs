using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Wizard_Interface;
using Xunit;

namespace Enterprise.Tests
{
    /// <summary>
    /// The connection wizard (028) and the installer helpers (020) under Xvfb. The wizard's log folder
    /// (C:/CAIMS on Linux) lies in a temporary working folder that every test enters and leaves.
    /// </summary>
    public class WizardInterfaceTests : IDisposable
    {
        static readonly string work = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "wizard-tests-" + Guid.NewGuid().ToString("N"))).FullName;
        readonly string startFolder = Directory.GetCurrentDirectory();

        /// <summary>The wizard's log folder is fixed where the logger is first used: in the working folder.</summary>
        static WizardInterfaceTests()
        {
            string before = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(work);
            SimpleLogger.writeLog("Wizard tests started.");
            Directory.SetCurrentDirectory(before);
        }

        public WizardInterfaceTests()
        {
            Directory.SetCurrentDirectory(work);
        }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(startFolder);
        }

        [Fact]
        public void WelcomeGoesOnWhenNoInserterAnswers()
        {
            Welcome welcome = new Welcome();
            Stopwatch watch = Stopwatch.StartNew();
            Assert.True(welcome.check());
            Assert.True(welcome.next());
            Assert.InRange(watch.ElapsedMilliseconds, 1500, 6000);
            welcome.Dispose();
        }

        [Fact]
        public void WizardWalksItsPagesWithNextAndBack()
        {
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(RepoRoot(), "stubs", "netsh") + ":" + path);
            Environment.SetEnvironmentVariable("NETSH_LOG", Path.Combine(work, "walk-netsh.log"));
            using (new ReceiverProcess(38010, false))
            {
                WizardMain main = new WizardMain(new string[0]);
                Form[] pages = Field<Form[]>(main, "pages");
                Button next = Field<Button>(main, "nextButton");
                Button back = Field<Button>(main, "back");
                main.Show();
                try
                {
                    Assert.IsType<Welcome>(Shown(main));
                    Assert.False(back.Enabled);
                    // the install check reads the licence state on entry: wait for the receiver's answer, as a user on Welcome does
                    Pump(() => Field<VELLENOInstallCheck>(main, "installCheck").LicenseCheck != 0, 30000);
                    next.PerformClick();
                    Assert.IsType<VELLENOInstallCheck>(Shown(main));
                    next.PerformClick();
                    Assert.IsType<NetworkDetector>(Shown(main));
                    back.PerformClick();
                    Assert.IsType<VELLENOInstallCheck>(Shown(main));
                    next.PerformClick();
                    NetworkDetector detector = Assert.IsType<NetworkDetector>(Shown(main));
                    Field<ListBox>(detector, "netadapters").SelectedItem = NetworkInterface.GetAllNetworkInterfaces().First(nic =>
                        nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet && nic.OperationalStatus == OperationalStatus.Up).Name;
                    next.PerformClick();
                    IPSetup ipSetup = Assert.IsType<IPSetup>(Shown(main));
                    Field<Control>(ipSetup, "ipAddress").Text = "127.0.0.6";
                    next.PerformClick();
                    Assert.False(next.Enabled);
                    Pump(() => next.Enabled, 30000);
                    next.PerformClick();
                    LogCollection logs = Assert.IsType<LogCollection>(Shown(main));
                    // a cancelled collection marks the step red; collected on a retry, NEXT marks it green
                    TreeView steps = Field<TreeView>(main, "steps");
                    CollectLogs(logs, null);
                    Assert.Equal(System.Drawing.Color.Red, steps.Nodes["9"].ForeColor);
                    CollectLogs(logs, Path.Combine(work, "walk-logs.zip"));
                    next.PerformClick();
                    Assert.IsType<Finish>(Shown(main));
                    Assert.Equal("FINISH", next.Text);
                    Assert.Equal(new[] { "Welcome", "VELLENO Check", "Network Adapter", "PC IP Address", "Log Collection" },
                        steps.Nodes.Cast<TreeNode>().Where(node => node.ForeColor == System.Drawing.Color.Green).Select(node => node.Text));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("PATH", path);
                    Environment.SetEnvironmentVariable("NETSH_LOG", null);
                    Directory.SetCurrentDirectory(work);
                    Field<DraviTia.CAClient>(pages[0], "client").ShutDown();
                    ((VELLENOInstallCheck)pages[1]).shutDown();
                    main.Hide();
                }
            }
        }

        [Fact]
        public void InstallCheckShowsTheDemoLicenceAndRequeriesAfterTheLicensingUtility()
        {
            string folder = Directory.CreateDirectory(Path.Combine(work, "licence")).FullName;
            using (new ReceiverProcess(38011, false))
            {
                Process wizard = StartWizard(folder, Directory.CreateDirectory(Path.Combine(folder, "registry")).FullName);
                try
                {
                    Xdotool("search --sync --onlyvisible --name \"^NEXT >$\" mousemove --window %1 10 10 click 1");
                    Xdotool("search --sync --onlyvisible --name \"Demo time remaining is 120 days\"");
                    Xdotool("search --sync --onlyvisible --name \"^Launch License Utility$\" mousemove --window %1 10 10 click 1");
                    Xdotool("search --sync --onlyvisible --name \"^Your PC currently has a demo license. Once the demo period expires\"");
                    string log = File.ReadAllText(Path.Combine(folder, "C:", "CAIMS", "ConnectionWizard.log"));
                    Assert.Contains("Launched License Utility.", log);
                    Assert.Contains("User launched licensing utility and started a demo period.", log);
                }
                finally
                {
                    if (!wizard.HasExited)
                        wizard.Kill();
                }
            }
        }

        [Fact]
        public void InstallCheckExitsWhenTheReceiverIsDownAndNotInstalled()
        {
            string folder = Directory.CreateDirectory(Path.Combine(work, "not-installed")).FullName;
            Process wizard = StartWizard(folder, Directory.CreateDirectory(Path.Combine(folder, "registry")).FullName);
            try
            {
                Xdotool("search --sync --onlyvisible --name \"^NEXT >$\" mousemove --window %1 10 10 click 1");
                Xdotool("search --sync --onlyvisible --name \"^Torlalor VELLENO Services Not Installed$\"");
                Xdotool("search --sync --onlyvisible --name \"^OK$\" mousemove --window %1 10 10 click 1");
                Assert.True(wizard.WaitForExit(15000));
                Assert.Equal(0, wizard.ExitCode);
                Assert.Contains("VELLENO is not installed. Wizard closing...", File.ReadAllText(Path.Combine(folder, "C:", "CAIMS", "ConnectionWizard.log")));
            }
            finally
            {
                if (!wizard.HasExited)
                    wizard.Kill();
            }
        }

        [Fact]
        public void NetworkDetectorListsAndRecommendsAWiredAdapterAndHostsTheHelper()
        {
            NetworkDetector detector = new NetworkDetector();
            List<bool> buttonEvents = new List<bool>();
            detector.buttonTime += whatToDo => buttonEvents.Add(whatToDo);
            detector.Show();
            try
            {
                Assert.True(detector.check());
                string[] wired = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet).Select(nic => nic.Name).ToArray();
                ListBox list = Field<ListBox>(detector, "netadapters");
                Assert.Equal(wired.OrderBy(n => n), list.Items.Cast<string>().OrderBy(n => n));
                Assert.True(detector.next());
                Assert.Contains(detector.getAdapter(), wired);

                Button identify = Field<Button>(detector, "identify");
                if (identify.Visible)
                {
                    identify.PerformClick();
                    AdapterHelper helper = detector.Controls.OfType<AdapterHelper>().Single();
                    Assert.True(helper.Visible);
                    Field<Button>(helper, "cancel").PerformClick();
                    Pump(() => buttonEvents.Count == 2, 3000);
                    Assert.Equal(new[] { false, true }, buttonEvents);
                    Assert.True(Field<Panel>(detector, "okpanel").Visible);
                }
            }
            finally
            {
                Directory.SetCurrentDirectory(work);
                detector.Dispose();
            }
        }

        [Fact]
        public void IPSetupRunsNetshAndVerifiesTheAddress()
        {
            string netshLog = Path.Combine(work, "netsh.log");
            string path = Environment.GetEnvironmentVariable("PATH");
            Environment.SetEnvironmentVariable("PATH", Path.Combine(RepoRoot(), "stubs", "netsh") + ":" + path);
            Environment.SetEnvironmentVariable("NETSH_LOG", netshLog);
            NetworkDetector detector = new NetworkDetector();
            IPSetup page = new IPSetup(detector);
            List<bool> buttonEvents = new List<bool>();
            page.IPButtonTime += whatToDo => buttonEvents.Add(whatToDo);
            detector.Show();
            page.Show();
            try
            {
                detector.check();
                string up = NetworkInterface.GetAllNetworkInterfaces().First(nic => nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet
                    && nic.OperationalStatus == OperationalStatus.Up).Name;
                Field<ListBox>(detector, "netadapters").SelectedItem = up;
                Assert.True(page.check());
                Field<Control>(page, "ipAddress").Text = "127.0.0.5";
                Field<Control>(page, "subnetMask").Text = "255.255.255.0";

                Assert.False(page.next());
                Pump(() => buttonEvents.Count == 2, 30000);
                Assert.Equal(new[] { false, true }, buttonEvents);
                Assert.True(page.next());
                Assert.Equal("netsh|int|ip|set|address|" + up + "|static|127.0.0.5|255.255.255.0", File.ReadAllText(netshLog).Trim());

                // an address edited after it was set is set again on NEXT
                Field<Control>(page, "ipAddress").Text = "127.0.0.7";
                Assert.False(page.next());
                Pump(() => buttonEvents.Count == 4, 30000);
                Assert.True(page.next());
                Assert.Equal("netsh|int|ip|set|address|" + up + "|static|127.0.0.7|255.255.255.0", File.ReadAllLines(netshLog).Last());
            }
            finally
            {
                Environment.SetEnvironmentVariable("PATH", path);
                Environment.SetEnvironmentVariable("NETSH_LOG", null);
                Directory.SetCurrentDirectory(work);
                page.Dispose();
                detector.Dispose();
            }
        }

        [Fact]
        public void LogCollectionZipsTheLogFolderIntoTheChosenFile()
        {
            SimpleLogger.writeLog("log collection test line");
            string zip = Path.Combine(work, "logs-" + Guid.NewGuid().ToString("N") + ".zip");
            LogCollection page = new LogCollection();
            int failed = 0;
            page.LogFailTreeTime += node => failed++;
            page.Show();
            try
            {
                Assert.True(page.check());
                CollectLogs(page, zip);

                Assert.Equal(0, failed);
                Assert.Equal("Log files were successfully saved. Please press NEXT to continue the wizard.", Field<Label>(page, "logStatus").Text);
                using (ZipArchive archive = new ZipArchive(File.OpenRead(zip)))
                {
                    ZipArchiveEntry entry = archive.GetEntry("ConnectionWizard.log");
                    using (StreamReader reader = new StreamReader(entry.Open()))
                        Assert.Contains("log collection test line", reader.ReadToEnd());
                }
                SimpleLogger.writeLog("written after reopen");
                SimpleLogger.closeUpShop();
                Assert.Contains("written after reopen", File.ReadAllText(Path.Combine(SimpleLogger.LogFolder, "ConnectionWizard.log")));
                SimpleLogger.reopen();
                Assert.True(page.next());
            }
            finally
            {
                page.Dispose();
            }
        }

        /// <summary>Presses the page's collect button and answers its save dialog with the file, or cancels it when the file is null.</summary>
        static void CollectLogs(LogCollection page, string zip)
        {
            SaveFileDialog dialog = Field<SaveFileDialog>(page, "saveLog");
            using (Timer answer = new Timer { Interval = 300 })
            {
                answer.Tick += (sender, e) =>
                {
                    answer.Stop();
                    if (zip == null)
                    {
                        Field<Button>(dialog, "cancelButton", typeof(FileDialog)).PerformClick();
                        return;
                    }
                    Field<ComboBox>(dialog, "fileNameComboBox", typeof(FileDialog)).Text = zip;
                    Field<Button>(dialog, "openSaveButton", typeof(FileDialog)).PerformClick();
                };
                answer.Start();
                Field<Button>(page, "collect").PerformClick();
            }
        }

        [Fact]
        public void FinishWritesTheShortcutsWhenTheWebIsInstalled()
        {
            string desktop = Directory.CreateDirectory(Path.Combine(work, "Desktop")).FullName;
            string programs = Path.Combine(work, "C:", "ProgramData", "Microsoft", "Windows", "Start Menu", "Programs");
            string startup = Directory.CreateDirectory(Path.Combine(programs, "Startup")).FullName;
            File.WriteAllText(Path.Combine(startup, "VELLENO Setup Wizard.lnk"), "");
            File.WriteAllText(Path.Combine(startup, "Other.lnk"), "");
            Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", desktop);
            Registry.LocalMachine.CreateSubKey(@"Software\CAI").SetValue("INSTALLWEB", "1");
            Finish page = new Finish();
            page.Show();
            try
            {
                Assert.True(page.check());
                Directory.SetCurrentDirectory(work);
                Assert.True(Field<Panel>(page, "checkBoxPanel").Visible);
                // iexplore.exe is not here; the test takes only the shortcuts.
                Field<CheckBox>(page, "launchVELLENO").Checked = false;

                Assert.True(page.next());
                string url = "URL=http://localhost/imsweb";
                Assert.Contains(url, File.ReadAllText(Path.Combine(desktop, "Torlalor VELLENO.url")));
                Assert.Contains(url, File.ReadAllText(Path.Combine(programs, "Torlalor Cynono", "Torlalor VELLENO.url")));
                Assert.Equal(new[] { "Other.lnk" }, Directory.GetFiles(startup).Select(Path.GetFileName));
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(@"Software\CAI");
                Environment.SetEnvironmentVariable("XDG_DESKTOP_DIR", null);
                Directory.SetCurrentDirectory(work);
                page.Dispose();
            }
        }

        [Fact]
        public void InstallLogAppendsProgressDialogShowsItsStatusAndTheUpgradeWindowOpens()
        {
            InstallHelper.InstallLog.Log("before");
            InstallHelper.InstallLog.Log("first line");
            InstallHelper.InstallLog.Log("second line");
            string[] lines = File.ReadAllLines(Path.Combine("c:", "RENBENO", "InstallLog.txt"));
            Assert.Equal(new[] { "first line", "second line" }, lines.Skip(lines.Length - 2));

            InstallHelper.ProgressDialog progress = new InstallHelper.ProgressDialog();
            InstallHelper.StatusDialog form = Field<InstallHelper.StatusDialog>(progress, "m_form");
            progress.StatusTitle = "Installing";
            progress.UpdateStatus("Copying files", 40);
            Assert.Equal("Copying files", (string)form.Invoke(new Func<string>(() => Field<Label>(form, "messageLabel").Text)));
            Assert.Equal(40, (int)form.Invoke(new Func<int>(() => Field<ProgressBar>(form, "progressBar").Value)));
            Assert.Equal("Installing", (string)form.Invoke(new Func<string>(() => form.Text)));
            progress.Close();
            Assert.True(Field<System.Threading.Thread>(progress, "m_thread").Join(5000));

            DataReceiverInstaller.Designer1 upgrade = new DataReceiverInstaller.Designer1();
            upgrade.Show();
            Assert.True(upgrade.Visible);
            Assert.Equal("Stopping Service", Field<Label>(upgrade, "labelMessage").Text);
            upgrade.Close();
        }

        static Form Shown(WizardMain main)
        {
            return Field<Form[]>(main, "pages").Single(page => page.Visible);
        }

        /// <summary>Starts the wizard program in its own process, folder and registry store.</summary>
        static Process StartWizard(string folder, string registry)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WizardInterface.exe") + "\"");
            start.UseShellExecute = false;
            start.WorkingDirectory = folder;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            return Process.Start(start);
        }

        static void Xdotool(string arguments)
        {
            using (Process xdotool = Process.Start(new ProcessStartInfo("timeout", "30 xdotool " + arguments) { UseShellExecute = false }))
            {
                xdotool.WaitForExit();
                Assert.Equal(0, xdotool.ExitCode);
            }
        }

        static void Pump(Func<bool> until, int milliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!until() && watch.ElapsedMilliseconds < milliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        static T Field<T>(object owner, string name, Type declaring = null)
        {
            FieldInfo field = (declaring ?? owner.GetType()).GetField(name, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            return (T)field.GetValue(owner);
        }

        static string RepoRoot()
        {
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(folder, "Enterprise.sln")))
                folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
            return folder;
        }
    }
}
