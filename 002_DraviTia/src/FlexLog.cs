using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using Microsoft.Win32;

namespace DraviTia
{
    /// <summary>
    /// The logger of the whole tree: console, daily file and an optional TCP log socket.
    /// </summary>
    public static class FlexLog
    {
        /// <summary>
        /// Levels by importance: a lower value is more important. The six values match LoggingVerbosity Level0..Level5.
        /// </summary>
        public enum LogLevel
        {
            Always = 0,
            ERROR = 1, Error = 1, E = 1, LOGERROR = 1, logERROR = 1, LOG_ERROR = 1, FLEXLOG_NORM_ERROR = 1, Exception = 1,
            Warning = 2, WARN = 2, WARNING = 2, W = 2, NOTIFY = 2,
            Info = 3, INFO = 3, I = 3, Information = 3, INFORMATION = 3, INFORMATIONAL = 3, logINFORMATION = 3, LOG_INFO = 3, INTERMEDIATE = 3,
            Debug = 4, DEBUG = 4, D = 4, LOG_DEBUG = 4, DEBUG_OUT = 4,
            VERBOSE = 5, FLEXLOG_NORM_VERBOSE = 5, MainTrace = 5, T = 5, DSP = 5, DMPKT = 5
        }

        private static readonly object sync = new object();
        public static bool ConsoleLogging = true;
        public static bool FileLogging;
        public static LogLevel Level = LogLevel.Always;
        public static string LogFileBasePath = Path.GetTempPath();
        private static TcpClient logSocket;

        public static void WriteLine(string msg, LogLevel lvl, string source)
        {
            if (lvl > Level)
                return;
            string line = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " [" + (int)lvl + "] " + source + ": " + msg;
            lock (sync)
            {
                if (ConsoleLogging)
                    Console.WriteLine(line);
                if (FileLogging)
                {
                    try
                    {
                        Directory.CreateDirectory(LogFileBasePath);
                        File.AppendAllText(Path.Combine(LogFileBasePath, "FlexLog_" + DateTime.Now.ToString("yyyyMMdd") + ".log"), line + Environment.NewLine);
                    }
                    catch (IOException) { }
                }
                if (logSocket != null)
                {
                    try
                    {
                        byte[] data = Encoding.UTF8.GetBytes(line + "\r\n");
                        logSocket.GetStream().Write(data, 0, data.Length);
                    }
                    catch (Exception)
                    {
                        logSocket.Close();
                        logSocket = null;
                    }
                }
            }
        }

        public static void WriteComms(string msg)
        {
            WriteLine(msg, LogLevel.DMPKT, "Comms");
        }

        /// <summary>
        /// Reads Console, FileLogging, LogLevel and LogFileBasePath under HKLM\regPath.
        /// </summary>
        public static void GetLogLevel(string regPath)
        {
            using (RegistryKey rk = Registry.LocalMachine.OpenSubKey(regPath))
            {
                if (rk == null)
                    return;
                ConsoleLogging = bool.Parse(rk.GetValue("Console", ConsoleLogging).ToString());
                FileLogging = bool.Parse(rk.GetValue("FileLogging", FileLogging).ToString());
                Level = ParseLevel(rk.GetValue("LogLevel", "Always").ToString());
                LogFileBasePath = rk.GetValue("LogFileBasePath", LogFileBasePath).ToString();
            }
        }

        /// <summary>
        /// Takes a level as "Level0".."Level5" or as a LogLevel name.
        /// </summary>
        public static LogLevel ParseLevel(string text)
        {
            LoggingVerbosity verbosity;
            if (Enum.TryParse(text, out verbosity))
                return (LogLevel)(int)verbosity;
            return (LogLevel)Enum.Parse(typeof(LogLevel), text, true);
        }

        public static void SetLoggingFromMessage(CALogConfigMessage msg)
        {
            Level = ParseLevel(msg.LoggingLevel);
            ConsoleLogging = msg.ConsoleLogging;
            FileLogging = msg.FileLogging;
            if (msg.FileLoggingPath != "")
                LogFileBasePath = msg.FileLoggingPath;
        }

        public static CAMessage BuildLoggingMessage()
        {
            return new CALogConfigMessage(OperationMode.Response, ConsoleLogging, FileLogging, ((LoggingVerbosity)(int)Level).ToString(), LogFileBasePath);
        }

        /// <summary>
        /// Sends every log line from now on to a TCP listener at host:port as well.
        /// </summary>
        public static void EnableSocket(string host, int port)
        {
            lock (sync)
            {
                if (logSocket != null)
                    logSocket.Close();
                logSocket = new TcpClient(host, port);
            }
        }
    }
}
