/*
 * Decides whether a scanner make and model may be used, based on a list of approved scanners read
 * from scanners.xml in the executing assembly's folder. The list is loaded on first access to
 * ApprovedScanners and then cached. If the file cannot be read or parsed, four built-in entries
 * are used, and the code tries to write them out as a new file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using CAInterfaces;

namespace DepositProcessing.Devices
{
    public class ScannerManager : IScannerManager
    {
        private IEnumerable<Scanner> _approvedScanners;

        public IEnumerable<Scanner> ApprovedScanners
        {
            // The first access loads the list, and later accesses reuse the cached result.
            get { return _approvedScanners ?? (_approvedScanners = InitializeScannerList()); }
        }

        public bool IsScannerApproved(string make, string model)
        {
            // Any entry flagged IsGenericRanger approves every make and model. Otherwise both make
            // and model must exactly match a single entry, using case-sensitive ordinal string
            // comparison.
            if (ApprovedScanners.Any(scanner => scanner.IsGenericRanger))
            {
                return true;
            }
            // ReSharper disable PossibleNullReferenceException
            return ApprovedScanners.Any(scanner => scanner.Make == make && scanner.Model == model);
            // ReSharper restore PossibleNullReferenceException
        }

        private static IEnumerable<Scanner> InitializeScannerList()
        {
            var assemblyLocation = Assembly.GetExecutingAssembly().Location;
            var assemblyPath = Path.GetDirectoryName(assemblyLocation);

            // Resolved against the assembly's folder, not the working directory.
            var scannerFile = Path.Combine(assemblyPath, "scanners.xml");
            var serializer = new XmlSerializer(typeof(List<Scanner>));

            try
            {
                // DTDs are refused and no resolver is set, so the reader does not fetch external
                // content while parsing.
                var readerSettings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var fileStream = File.OpenRead(scannerFile))
                using (var xmlReader = XmlReader.Create(fileStream, readerSettings))
                {
                    return (IEnumerable<Scanner>) serializer.Deserialize(xmlReader);
                }
            }
            catch (Exception ex)
            {
                // Any failure, such as a missing or malformed file, is logged and falls through to
                // the built-in list.
                Console.WriteLine(ex);
            }

            /* Without a scanners.xml file, fall back to the scanners that were
             * previously allowed and write them out as the new scanners.xml file.
             */
            var hardCode = new List<Scanner>
                               {
                                   new Scanner
                                           {
                                               Name = "WELVANIX LS40",
                                               CanEndorse = true,
                                               Make = "WELVANIX Electronics",
                                               Model = "LS40"
                                           },
                                   new Scanner
                                           {
                                               Name = "WELVANIX LS100",
                                               CanEndorse = true,
                                               Make = "WELVANIX Electronics",
                                               Model = "LS100/7_13"
                                           },
                                   new Scanner
                                           {
                                               Name = "WELVANIX LS150",
                                               CanEndorse = true,
                                               Make = "WELVANIX Electronics",
                                               Model = "LS150"
                                           },
                                   new Scanner
                                           {
                                               Name = "WELVANIX LS515",
                                               CanEndorse = true,
                                               Make = "WELVANIX Electronics",
                                               Model = "LS515/6"
                                           }
                               };

            try
            {
                // CreateNew throws if scanners.xml already exists, for example when a malformed
                // file is left in place. That exception and any write failure are ignored, and the
                // built-in list is still returned.
                using (var fileStream = File.Open(scannerFile, FileMode.CreateNew))
                {
                    serializer.Serialize(fileStream, hardCode);
                }
            }
            catch { }
            return hardCode;
        }
    }
}
