/*
 * The wizard's log: one time-stamped line per writeLog, appended to a file in the log folder that
 * LogCollection zips. closeUpShop closes the file so it can be read or the program can end; reopen
 * opens it again for appending. Lines written while it is closed are dropped.
 */
using System;
using System.IO;

namespace Wizard_Interface
{
    public static class SimpleLogger
    {
        /// <summary>
        /// C:\CAIMS. On Linux, where a backslash is no separator, it is C:/CAIMS in the folder the wizard
        /// was started in.
        /// </summary>
        public static readonly string LogFolder = Path.GetFullPath(@"C:\CAIMS".Replace('\\', Path.DirectorySeparatorChar));

        private static readonly object padlock = new object();
        private static StreamWriter writer;

        static SimpleLogger()
        {
            reopen();
        }

        public static void writeLog(string message)
        {
            lock (padlock)
            {
                if (writer == null)
                    return;
                writer.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "  " + message);
                writer.Flush();
            }
        }

        public static void closeUpShop()
        {
            lock (padlock)
            {
                if (writer != null)
                {
                    writer.Close();
                    writer = null;
                }
            }
        }

        public static void reopen()
        {
            lock (padlock)
            {
                if (writer != null)
                    return;
                Directory.CreateDirectory(LogFolder);
                writer = new StreamWriter(Path.Combine(LogFolder, "ConnectionWizard.log"), true);
            }
        }
    }
}
