/*
 * Finds report files on disk and returns the newest ones. GetMostRecent calls the subclass's
 * GetAll, orders the result with its Sort, then keeps the first count items. ReportPathRetriever
 * lists files with one extension in a Reports folder and ranks them by numeric file name.
 * DayReportPathRetriever ranks "day" files by the timestamp in their names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace DBMDataModels.DataAccess
{
    public abstract class FilePathRetriever
    {
        public IEnumerable<FileInfo> GetMostRecent(int count)
        {
            var fileInfos = GetAll();
            var sortedFileInfos = Sort(fileInfos);
            return sortedFileInfos.Take(count);
        }

        public abstract IEnumerable<FileInfo> GetAll();

        protected abstract IEnumerable<FileInfo> Sort(IEnumerable<FileInfo> files);
    }

    internal class ReportPathRetriever : FilePathRetriever
    {
        /// <summary>
        /// Uses a Reports folder beside the entry assembly. If resolving that throws, it falls back
        /// to a folder under the common application data directory.
        /// </summary>
        internal static string _reportBasePath
        {
            get
            {
                try
                {
                    return Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "Reports");
                }
                catch
                {
                    return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    "Torlalor Cynono", "Reports");
                }
            }
        }
        private readonly string _fileExtension;

        public ReportPathRetriever(string fileExtension)
        {
            _fileExtension = fileExtension;
        }

        public override IEnumerable<FileInfo> GetAll()
        {
            var directoryInfo = new DirectoryInfo(_reportBasePath);
            // A missing folder yields an empty sequence rather than an exception, so GetMostRecent
            // then returns nothing.
            if (!directoryInfo.Exists)
                return Enumerable.Empty<FileInfo>();
            return directoryInfo.GetFiles("*." + _fileExtension);
        }


        protected override IEnumerable<FileInfo> Sort(IEnumerable<FileInfo> files)
        {
            // Descending order puts larger numbers first, so 12 comes before 3. Names that fail to
            // parse count as 0 and fall behind any positive number.
            return files.OrderByDescending(info =>
            {
                try
                {
                    return Int32.Parse(Path.GetFileNameWithoutExtension(info.Name));
                }
                catch
                {
                    return 0;
                }
            });
        }
    }

    internal class DayReportPathRetriever : ReportPathRetriever
    {
        public DayReportPathRetriever() : base("day") { }
        protected override IEnumerable<FileInfo> Sort(IEnumerable<FileInfo> files)
        {
            return files.OrderByDescending(info =>
            {
                try
                {
                    // The name must match month-day-year-hour-minute-second exactly. Names that do
                    // not match get DateTime.MinValue and sort last.
                    return DateTime.ParseExact(Path.GetFileNameWithoutExtension(info.Name),
                        "MM-dd-yyyy-HH-mm-ss",
                        CultureInfo.InvariantCulture);
                }
                catch
                {
                    return DateTime.MinValue;
                }
            });
        }
    }
}
