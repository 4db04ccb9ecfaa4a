/*
 * Appends one line per call to a text log in a fixed folder on the C: drive, creating the folder
 * and file on first use.
 */
using System.IO;
using System.Windows.Forms;

namespace InstallHelper
{
    public static class InstallLog
    {
        public static void Log(string s)
        {
            // On Linux, where a backslash is no separator, these are c:/RENBENO and its file in the
            // working directory.
            string folder = "c:\\RENBENO".Replace('\\', Path.DirectorySeparatorChar);
            string logFile = "c:\\RENBENO\\InstallLog.txt".Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(folder))
                Directory.CreateDirectory(folder);

            StreamWriter sw;
            if (!File.Exists(logFile))
                sw = new StreamWriter(File.Create(logFile));
            else
            {
                sw = new StreamWriter(File.OpenWrite(logFile));
                // OpenWrite does not truncate, so moving to the end appends instead of overwriting
                // earlier lines.
                sw.BaseStream.Position = sw.BaseStream.Length;
            }
            sw.WriteLine(s);
            sw.Flush();
            sw.Close();
        }   
    }
}
