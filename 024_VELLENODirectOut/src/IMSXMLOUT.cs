/*
 * Runs a loop on the background thread that the base class starts, taking each queued DataSet and
 * writing it as an XML file named after the DataSet. The file goes in the output root read from
 * the registry.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Microsoft.Win32;
using DraviTia;
using System.Threading;

namespace VELLENODirectOut
{
    class IMSXMLOUT : VELLENODirectOut
    {

        /// <summary>
        /// this event gets called when there is an input OUT
        /// that has finished and needs to be output
        /// </summary>
        public override event OutputComplete Out;
        protected override void WriteThreadMain()
        {
            while (true)
            {
                try
                {
				    FlexLog.WriteLine("Write Queue Thread blocking", FlexLog.LogLevel.FLEXLOG_NORM_VERBOSE, "VELLENODirectOut");
				    // Blocks until Write enqueues a DataSet, so the loop idles rather than spins.
				    DataSet ds = WriteQueue.Dequeue();
				    FlexLog.WriteLine("Write Queue Thread deuque complete", FlexLog.LogLevel.FLEXLOG_NORM_VERBOSE, "VELLENODirectOut");

                    // The key is read again for each DataSet, so a changed output root applies to
                    // the next file.
                    RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Inserter\\Database");
			        string outdir = key.GetValue("DBFreeOutputRoot", @"C:\DBFreeOut").ToString();
			        key.Close();


                    // For example, a DataSet named Batch1 with the default root becomes
                    // C:\DBFreeOut\Batch1.xml.
                    outdir = Path.Combine(outdir, ds.DataSetName + ".xml");

                    ds.WriteXml(outdir);
                }
                catch(Exception ex)
                {
                    // Errors are logged and the loop continues, so one bad DataSet does not stop
                    // later writes.
                    FlexLog.WriteLine("XML Direct Out Error writing XML " + ex.Message, FlexLog.LogLevel.FLEXLOG_NORM_ERROR, "XMLDirectOut");
                }
            }

        }


    }
}
