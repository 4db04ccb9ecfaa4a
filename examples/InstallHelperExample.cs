using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using InstallHelper;

namespace Examples
{
    /// <summary>
    /// installhelper LINE...: does the installer's part for 020 and the 008 installer window. Each LINE is
    /// appended to InstallLog (c:\RENBENO\InstallLog.txt, printed afterwards); a ProgressDialog goes through
    /// five steps a second apart; the Data Receiver's upgrade window (Designer1) is open for three seconds;
    /// then Installers.InstallHelper.Start tries to start the service and its result is printed.
    /// </summary>
    public static class InstallHelperExample
    {
        public static int Run(string[] args)
        {
            foreach (string line in args)
                InstallLog.Log(line);
            Console.Write(File.ReadAllText(Path.Combine("c:", "RENBENO", "InstallLog.txt")));

            ProgressDialog progress = new ProgressDialog();
            progress.StatusTitle = "Installing the Data Receiver";
            string[] steps = { "Stopping Service", "Copying files", "Registering the service", "Starting Service", "Done" };
            for (int i = 0; i < steps.Length; i++)
            {
                progress.UpdateStatus(steps[i], (i + 1) * 20);
                Console.WriteLine("progress: " + steps[i] + " " + (i + 1) * 20 + "%");
                Thread.Sleep(1000);
            }
            progress.Close();

            DataReceiverInstaller.Designer1 window = new DataReceiverInstaller.Designer1();
            System.Windows.Forms.Timer close = new System.Windows.Forms.Timer { Interval = 3000 };
            close.Tick += (sender, e) => window.Close();
            window.Shown += (sender, e) => { Console.WriteLine("upgrade window: " + window.Text); close.Start(); };
            Application.Run(window);

            Console.WriteLine("InstallHelper.Start: " + new Installers.InstallHelper().Start());
            return 0;
        }
    }
}
