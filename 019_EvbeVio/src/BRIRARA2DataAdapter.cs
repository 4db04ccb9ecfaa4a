/*
 * Recognises BRIRARA2 devices from an XML file or from a comma-separated device-info packet, and
 * handles the DEVINIT message that signs a device on. DEVINIT takes the device ID and two IPv4
 * addresses from the message. It builds an output folder named after the ID beneath the path from
 * DetermineOutputPath, and refuses any ID whose folder would resolve outside that base. A missing
 * folder is created and the device record is written. An existing folder is treated as a
 * reconnect: the newest batch and sub-batch XML files are read back, resumed if they have no end
 * time and ended otherwise.
 */
using System;

using System.Collections.Generic;



using System.Text;


using System.Net;

using System.IO;

using System.Data;

using DraviTia;

using System.Linq;
using System.Xml.Linq;

namespace EvbeVio
{
    class BRIRARA2DataAdapter : ELROLIADataAdapter
    {
        /// <summary>
        /// Both IsThisDeviceType overloads write this tag into DeviceType before comparing, so
        /// DeviceType holds it after either call, whether or not the input matches.
        /// </summary>
        private const string ExpectedDeviceType = "BRIRARA2";

        enum LearnData
        {
            DENSITY,
            ACF,
            MAG
        }

        int numberOfDspPackets = 0;

        /// <summary>
        /// Loads the file as XML and returns true as soon as any DeviceType element anywhere in the
        /// document equals the tag exactly, case included. A file that fails to load or parse is
        /// logged under the current DeviceID and gives false.
        /// </summary>
        public override bool IsThisDeviceType(string sFilePath)
        {

            //A file loaded from disk will never be an XFX xml file!
            try
            {
                DeviceType = ExpectedDeviceType;            

                //Look to see if this is a xml file first.  If not then exit.
                XDocument doc = XDocument.Load(sFilePath);
                

                IEnumerable<string> name = doc.Descendants("DeviceType").Select(devices => devices.Value);

                foreach (string d in name)
                {

                    if (d == DeviceType)
                        return true;
                }
            }
            catch (Exception exp)
            {
                FlexLog.WriteLine(exp.Message, FlexLog.LogLevel.ERROR, DeviceID);
                return false;
            }

            return false;
        }

        public override bool IsThisDeviceType(byte[] byDeviceInfoPacket)
        {
            try
            {
                DeviceType = ExpectedDeviceType;

                // For a packet such as "DEVINIT,An,DSP1,BRIRARA2,..." the split gives "BRIRARA2"
                // at index 3 as the type and "DSP1" at index 2 as the ID. DeviceID is only changed
                // on a match. A packet with fewer than four fields throws
                // IndexOutOfRangeException, which the catch logs and turns into false.
                string command = (Encoding.UTF8.GetString(byDeviceInfoPacket, 0, byDeviceInfoPacket.Length));
                char[] delimiters = new char[] { ',' };
                string[] cmd = command.Split(delimiters);
                if (cmd[3] == DeviceType)
                {
                    DeviceID = cmd[2];

                    return true;
                }


            }
            catch (Exception exp)
            {
                FlexLog.WriteLine(exp.Message, FlexLog.LogLevel.ERROR, DeviceID);
            }
            return false;
        }


        /// <summary>
        /// Returns the reply text for DEVINIT: "ACK;" on success, or a NAK echoing the whole
        /// incoming message for a short message, an ID that escapes the output base, a short IP
        /// field, or a failed directory create.
        /// </summary>
        protected override string HandleDevInitMessage(string messageIn, string[] msgElements)
        {
            //Command Structure = "DEVINIT,An,DSP1,BRIRARA2,203.0.113.10,203.0.113.11;", 6 Elements
            if (msgElements.Length < 6)
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad Message : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad Message : " + messageIn + ";";
            }

            // Index 2 is the device ID. It becomes the last folder name of sDeviceDirPath, so it
            // has to be set before the path is built.
            DeviceID = msgElements[2];

            FlexLog.WriteLine("HandleControlMessage : DEVINIT : " + DeviceID, FlexLog.LogLevel.INFORMATION, DeviceID);

            sDeviceDirPath = DetermineOutputPath();
            // A separator is ensured before the ID is appended, so "C:\out" plus "DSP1" gives
            // "C:\out\DSP1\" rather than "C:\outDSP1\".
            if (!sDeviceDirPath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                sDeviceDirPath += Path.DirectorySeparatorChar;
            }
            string sBaseDirPath = sDeviceDirPath;
            sDeviceDirPath += DeviceID;
            sDeviceDirPath += Path.DirectorySeparatorChar;

            // With base "/data/" and ID "../etc", the device path "/data/../etc/" resolves to
            // "/etc/". That does not start with "/data/", so a NAK is returned before any folder
            // is created or read.
            if (!IsPathUnderFolder(sBaseDirPath, sDeviceDirPath))
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad Device ID : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad Device ID : " + messageIn + ";";
            }

            FlexLog.WriteLine("File outpath will be " + sDeviceDirPath, FlexLog.LogLevel.INFORMATION, DeviceID);

            // Only the first four dot-separated parts are used and any extra parts are ignored.
            // byte.Parse throws on a part that is not a number from 0 to 255, and that exception
            // is not caught in this method.
            string[] ipParts = msgElements[4].Split(new char[] { '.' });
            if (ipParts.Length < 4)
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad IP Address 1 : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad IP Address 1 : " + messageIn + ";";
            }

            byte[] ipBytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                ipBytes[i] = byte.Parse(ipParts[i]);
            }
            IPAddress address = new IPAddress(ipBytes);
            // Each address is added only once, so repeating DEVINIT with the same addresses does
            // not grow IPAddresses.
            if (!IPAddresses.Contains(address))
            {
                IPAddresses.Add(address);
            }

            ipParts = msgElements[5].Split(new char[] { '.' });
            if (ipParts.Length < 4)
            {
                FlexLog.WriteLine("HandleControlMessage : DEVINIT : Bad IP Address 2 : " + messageIn, FlexLog.LogLevel.ERROR, DeviceID);
                return "NAK,DEVINIT : Bad IP Address 2 : " + messageIn + ";";
            }

            for (int i = 0; i < 4; i++)
            {
                ipBytes[i] = byte.Parse(ipParts[i]);
            }
            address = new IPAddress(ipBytes);
            if (!IPAddresses.Contains(address))
            {
                IPAddresses.Add(address);
            }

            DirectoryInfo destinationDir = new DirectoryInfo(sDeviceDirPath);

            // A missing folder means a first sign-on. If creating it fails, the exchange ends with
            // a NAK before SignedOn is set or WriteDeviceDatXML runs.
            if (destinationDir.Exists != true)
            {
                try
                {
                    destinationDir.Create();
                }
                catch (Exception e)
                {
                    FlexLog.WriteLine("Error HandleControlMessage : DEVINIT : dir create : " + e.Message, FlexLog.LogLevel.ERROR, DeviceID);
                    return "NAK,DEVINIT : Cannot create directory;";

                }
                SignedOn = DateTime.Now;



                WriteDeviceDatXML();
                System.Threading.Thread.Sleep(10); // Wait 10 ms   

            }
            else
            {
                // An existing folder means the device has signed on before. A failure in the batch
                // lookup clears dirExists, and the sub-batch lookup, which needs the batch folder,
                // is then skipped.
                bool dirExists = true;

                try
                {
                    string[] dirs = System.IO.Directory.GetDirectories(sDeviceDirPath);
                    if (dirs.Count() > 0)
                    {
                        // The subfolder with the latest creation time is taken as the last batch.
                        // The first XML file in it, in the order GetFiles returns, is read as its
                        // information file.
                        var dirsSorted = from dir in dirs orderby System.IO.Directory.GetCreationTime(dir) select dir;

                        String finalSubDir = dirsSorted.Last();
                        String[] files = System.IO.Directory.GetFiles(finalSubDir, "*.xml");

                        if (files.Count() > 0)
                        {
                            DataSet ds = new System.Data.DataSet();

                            // Read the batch xml and get the batch and FileName
                            ds.ReadXml(files[0]);

                            ParseBatchXml(ds);

                            // A batch with a null or empty BatchEndTime is resumed: its folder and
                            // file paths are restored and BatchDone is hooked to
                            // CurrentBatch_BatchDone. A batch with an end time is closed with End
                            // instead.
                            if (ActiveBatch.BatchEndTime == null || ActiveBatch.BatchEndTime.Equals(""))
                            {
                                ActiveBatch.sBatchDirPath = finalSubDir + Path.DirectorySeparatorChar;
                                ActiveBatch.sBatchInformationFilePath = files[0];
                                FlexLog.WriteLine(DeviceID + " :  Batch ReStarted : " + finalSubDir, FlexLog.LogLevel.INFORMATION, DeviceID);

                                ActiveBatch.BatchDone += new CABatchComplete(CurrentBatch_BatchDone);
                            }
                            else
                            {
                                ActiveBatch.End();
                            }
                        }




                    }
                }
                catch
                {
                    dirExists = false;
                    FlexLog.WriteLine(DeviceID + " : Cannot retrieve Last Batch Info", FlexLog.LogLevel.INFORMATION, DeviceID);
                }


                try
                {
                    // The newest-folder rule is applied again inside the batch folder to find the
                    // last sub-batch. Here the XML file with the latest creation time is chosen,
                    // not the first one listed.
                    if (dirExists && ActiveBatch != null)
                    {
                        string[] subDirs = Directory.GetDirectories(ActiveBatch.sBatchDirPath);
                        if (subDirs.Count() > 0)
                        {
                            var subDirsSorted = from subDir in subDirs orderby System.IO.Directory.GetCreationTime(subDir) select subDir;

                            String finalSubDir = subDirsSorted.Last();
                            String[] files = System.IO.Directory.GetFiles(finalSubDir, "*.xml");
                            String lastFileAccessed;

                            if (files.Count() > 0)
                            {
                                subDirsSorted = from file in files orderby System.IO.File.GetCreationTime(file) select file;
                                lastFileAccessed = subDirsSorted.Last();
                                DataSet ds = new System.Data.DataSet();

                                ds.ReadXml(lastFileAccessed);

                                ParseSubBatchXml(ds);

                                // As with the batch, a null or empty SubBatchEndTime resumes the
                                // sub-batch with its paths restored; otherwise the sub-batch is
                                // ended.
                                if (ActiveBatch.ActiveSubBatch.SubBatchEndTime == null || ActiveBatch.ActiveSubBatch.SubBatchEndTime.Equals(""))
                                {
                                    ActiveBatch.ActiveSubBatch.sSubBatchDirPath = finalSubDir + Path.DirectorySeparatorChar;
                                    ActiveBatch.ActiveSubBatch.sSubBatchInformationFilePath = lastFileAccessed;

                                    FlexLog.WriteLine(DeviceID + " : SubBatch ReStarted : " + finalSubDir, FlexLog.LogLevel.INFORMATION, DeviceID);
                                }
                                else
                                {
                                    ActiveBatch.ActiveSubBatch.End();
                                }

                            }


                        }
                    }
                }
                catch
                {
                    dirExists = false;
                    FlexLog.WriteLine(DeviceID + " : Cannot retrieve Last subBatch Info", FlexLog.LogLevel.INFORMATION, DeviceID);
                }
                // Failures in either lookup are only logged, so the reconnect still records
                // SignedOn, rewrites the device record and is acknowledged.
                SignedOn = DateTime.Now;



                WriteDeviceDatXML();


            }



            FlexLog.WriteLine("Device Connected : " + DeviceID, FlexLog.LogLevel.INFORMATION, DeviceID);

            return "ACK;";

        }

        /// <summary>
        /// Returns true only when sPath, once both paths are made absolute, is strictly longer than
        /// the folder and starts with it under an ordinal, case-insensitive comparison. The folder
        /// therefore does not count as under itself, and a path that GetFullPath rejects gives
        /// false. The caller passes the base with a trailing separator, so a sibling such as
        /// "/outer/" does not match base "/out/".
        /// </summary>
        private static bool IsPathUnderFolder(string sFolderPath, string sPath)
        {
            try
            {
                string sFullFolderPath = Path.GetFullPath(sFolderPath);
                string sFullPath = Path.GetFullPath(sPath);
                return sFullPath.Length > sFullFolderPath.Length
                    && sFullPath.StartsWith(sFullFolderPath, StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
