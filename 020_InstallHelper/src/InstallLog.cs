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
            // On Linux, where a backslash is no separator, the folder is c:/RENBENO in the working
            // directory, which is where MONO_IOMAP maps the file paths below.
            if (!Directory.Exists("c:\\RENBENO".Replace('\\', Path.DirectorySeparatorChar)))
                Directory.CreateDirectory("c:\\RENBENO".Replace('\\', Path.DirectorySeparatorChar));

            StreamWriter sw;
            if (!File.Exists("c:\\RENBENO\\InstallLog.txt"))
                sw = new StreamWriter(File.Create("c:\\RENBENO\\InstallLog.txt"));
            else
            {
                sw = new StreamWriter(File.OpenWrite("c:\\RENBENO\\InstallLog.txt"));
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
