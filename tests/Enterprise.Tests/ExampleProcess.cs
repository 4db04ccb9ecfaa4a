using System;
using System.Diagnostics;
using System.IO;

namespace Enterprise.Tests
{
    /// <summary>
    /// Runs the examples program as its own process, from a copy of Examples.exe in a fresh folder with its own
    /// registry store: the deposit licence is a singleton kept beside the entry assembly and in HKLM, the IQA
    /// profiles are read beside it, and the serial jobs need the pty modem-line shim preloaded.
    /// </summary>
    sealed class ExampleProcess : IDisposable
    {
        public readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        readonly string registry = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public string Run(string args, string preload = null, int timeoutMs = 60000)
        {
            string bin = Path.GetDirectoryName(typeof(ExampleProcess).Assembly.Location);
            File.Copy(Path.Combine(bin, "Examples.exe"), Path.Combine(Folder, "Examples.exe"), true);
            // the IQA profiles are read beside the entry assembly
            Directory.CreateDirectory(Path.Combine(Folder, "IQUA"));
            foreach (string profile in Directory.GetFiles(Path.Combine(bin, "IQUA")))
                File.Copy(profile, Path.Combine(Folder, "IQUA", Path.GetFileName(profile)), true);
            var start = new ProcessStartInfo("mono", "Examples.exe " + args)
            {
                WorkingDirectory = Folder, UseShellExecute = false, RedirectStandardOutput = true
            };
            start.EnvironmentVariables["MONO_PATH"] = bin;
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registry;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            if (preload != null)
                start.EnvironmentVariables["LD_PRELOAD"] = preload;
            using (Process run = Process.Start(start))
            {
                var output = run.StandardOutput.ReadToEndAsync();
                if (!run.WaitForExit(timeoutMs))
                    run.Kill();
                return output.Result;
            }
        }

        /// <summary>A file of the source tree, found upwards from the test assembly.</summary>
        public static string TreeFile(string relative)
        {
            for (var dir = new DirectoryInfo(Path.GetDirectoryName(typeof(ExampleProcess).Assembly.Location)); dir != null; dir = dir.Parent)
                if (File.Exists(Path.Combine(dir.FullName, relative)) || Directory.Exists(Path.Combine(dir.FullName, relative)))
                    return Path.Combine(dir.FullName, relative);
            throw new FileNotFoundException(relative);
        }

        public void Dispose()
        {
            Directory.Delete(Folder, true);
            Directory.Delete(registry, true);
        }
    }
}
