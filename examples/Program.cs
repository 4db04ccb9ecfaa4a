using System;

namespace Examples
{
    /// <summary>
    /// Each library's example does the host's part for one job: mono examples/bin/Examples.exe COMMAND ARGS.
    /// </summary>
    static class Program
    {
        static int Main(string[] args)
        {
            string command = args.Length > 0 ? args[0] : "";
            string[] rest = args.Length > 0 ? System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(args, 1)) : args;
            switch (command)
            {
                case "dravitia": return DraviTiaExample.Run(rest);
                case "import": return ImportExample.Run(rest);
                case "report": return CalroRioReportsExample.Run(rest);
                case "serviceconnection": return ServiceConnectionExample.Run(rest);
                case "icl": return IclExample.Run(rest);
                case "brirara": return BriraraApiExample.Run(rest);
                case "tiff": return PribeDexExample.Run(rest);
                case "vdocs": return PribeDexExample.RunVirtualDocs(rest);
                case "genericdata": return GenericDataExample.Run(rest);
                case "batch": return DBMDataModelsExample.Run(rest);
                case "endorse": return DBMDataModelsExample.RunEndorse(rest);
                case "profiles": return DrataTixExample.Run(rest);
                case "licensing": return DepositLicensingExample.Run(rest);
                case "duplicates": return DuplicateDetectionExample.Run(rest);
                case "deposit": return DepositProcessingExample.Run(rest);
                case "engine": return EngineExample.Run(rest);
                case "ls-scan": return LsScannerExample.Run(rest);
                case "installhelper": return InstallHelperExample.Run(rest);
                case "bankdeposit": return DepositExample.Run(rest);
                default:
                    Console.Error.WriteLine("usage: Examples.exe dravitia [port] | import FOLDER OUTDIR [DATABASETYPE [OUTFILETYPE [IMAGEOUTTYPE [COMPRESSION [URL|CONNECTION]]]]] | icl ITEMS OUT.icl [INI] | report OUTDIR ROWS.xml [SECOND.xml] [PORT] | serviceconnection [PORT] | tiff RAW.tif STRIPS.tif OUTDIR | vdocs OUTDIR [ORIGINAL.tif] | genericdata ITEMS.txt OUT.xml | batch CHECKS.txt BATCHID [PROFILE] | endorse BATCHID OUTDIR | profiles [EXPORTDIR] | licensing [status|use N|request|authorize CODE] | duplicates [--central HOST:PORT] [--items-limit N] BATCH.txt... | deposit JOB ... (scanners, classic, receipt, amount, comms, brirara) | brirara [HOST] [PORT] | engine [--host HOST] CHECK.tif... | ls-scan OUTDIR [ENDORSEMENT] | installhelper LINE... | bankdeposit profiles|run|sftp|mail ...");
                    return 2;
            }
        }
    }
}
