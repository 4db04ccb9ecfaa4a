/*
 * Turns each queued DataSet of captured notes and checks into two binary files, one per item type,
 * made of fixed-width records whose text is EBCDIC-encoded. A background loop dequeues a DataSet,
 * CleanData strips rows marked invalid together with their image rows, and BuildNovaFile is then
 * called once for notes and once for checks. BuildNovaFile builds the whole file in a MemoryStream
 * in a fixed order: a 288-byte header, then one marshaled Nova record per valid item with that
 * item's raw image bytes right after it, then a 42-byte trailer carrying the item count. The
 * output folder and the capture site name are read from the same local-machine registry key, with
 * defaults when the values are absent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using DraviTia;
using System.Data.Odbc;
using Microsoft.Win32;
using System.Runtime.InteropServices;


namespace VELLENODirectOut
{
    /// <summary>
    /// Overrides the base writer's thread body; the nested structs at the end describe the byte
    /// layouts that the writer methods produce.
    /// </summary>
    internal class VELLENOFensalioOut : VELLENODirectOut
    {
        public override event OutputComplete Out;

        /// <summary>
        /// One EBCDIC encoder shared by every writer method. It is a single-byte code page, so each
        /// character becomes exactly one byte, and a string padded to N characters fills an N-byte
        /// field exactly.
        /// </summary>
        private System.Text.Encoding ebcdic = Encoding.GetEncoding("IBM500");        

        /// <summary>
        /// Runs forever on the writer thread. Any exception from dequeuing or from building either
        /// file is swallowed so the loop keeps going, and the true or false results of
        /// BuildNovaFile are not checked.
        /// </summary>
        protected override void WriteThreadMain()
        {
            while ( true )
            {
                try
                {
                    // WriteQueue comes from the base class; each DataSet taken here is fully
                    // processed before the next one is dequeued.
                    DataSet d = WriteQueue.Dequeue();

                    // Cleaning has to come before building so that invalid rows and their images
                    // never reach either file; the DataSet is edited in place.
                    CleanData(ref d);

                    // Notes are written before checks, and each call produces its own file; when
                    // no valid items of a type exist, the file still gets a header and a trailer
                    // with a count of 0.
                    BuildNovaFile(d, "Notes");
                    BuildNovaFile(d, "Checks");
                }
                catch { }
            }
        }

        /// <summary>
        /// Removes every Notes and Checks row whose Valid column equals 0, along with each Images
        /// row whose ImageID matches that row's ImageID. Select returns an array snapshot, so
        /// removing rows from the table while iterating that array does not disturb the loop. The
        /// two try blocks are independent: an exception partway through the notes, such as a
        /// missing table or column, still lets the checks pass run, and rows removed before the
        /// exception stay removed.
        /// </summary>
        private void CleanData(ref DataSet ds)
        {
            DataRow[] rows;
            DataRow[] imgrows;
            try
            {
                rows = ds.Tables["Notes"].Select("Valid = 0");
                foreach (DataRow row in rows)
                {
                    // The row's ImageID value is concatenated into a quoted filter, so the match
                    // is made against the Images table's ImageID column as text.
                    imgrows = ds.Tables["Images"].Select("ImageID = '" + row["ImageID"] + "'");
                    foreach (DataRow img in imgrows)
                    {
                        ds.Tables["Images"].Rows.Remove(img);
                    }
                    ds.Tables["Notes"].Rows.Remove(row);
                }
            }
            catch { }

            try
            {
                // Same removal for checks, matching images through the check row's ImageID column.
                rows = ds.Tables["Checks"].Select("Valid = 0");
                foreach (DataRow row in rows)
                {
                    imgrows = ds.Tables["Images"].Select("ImageID = '" + row["ImageID"] + "'");
                    foreach (DataRow img in imgrows)
                    {
                        ds.Tables["Images"].Rows.Remove(img);
                    }
                    ds.Tables["Checks"].Rows.Remove(row);
                }
            }
            catch { }
        }

        /// <summary>
        /// Builds one complete file for Type "Notes" or "Checks" and returns true once it has been
        /// written. Any other Type returns false before a file is created. Any exception, including
        /// a missing table, an unparsable number, an unreadable image or an unwritable folder, also
        /// yields false. Because all content is built in memory first, an error before File.Create
        /// leaves no file behind.
        /// </summary>
        private bool BuildNovaFile(DataSet ds, string Type)
        {
            try
            {
                // CreateSubKey opens the key, or creates it if it does not exist yet, so the
                // lookup also works on a machine where the key has never been set, provided the
                // process may write under HKLM. A missing value falls back to the default folder.
                RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Inserter\Database");
                string OutputFolder = key.GetValue("DBFreeOutputRoot", @"C:\DBFreeOut").ToString();
                key.Close();

                // The file is staged in memory because the trailer needs the item count, which is
                // only known after every record has been appended.
                MemoryStream ms = new MemoryStream();

                // The header is written before Type is checked; for an unrecognised Type it is
                // simply discarded with the stream.
                WriteNovaHeader(ms, ds);

                int addedCount = 0;
                switch (Type)
                {
                    case "Notes":
                        addedCount = AddNotesToNova(ms, ds);
                        break;
                    case "Checks":
                        addedCount = AddChecksToNova(ms, ds);
                        break;
                    default:
                        return false;
                }

                // itemcount is the number of rows the Add method selected, including rows whose
                // image files were not found.
                WriteNovaFooter(ms, ds, addedCount);

                // The file name is the current tick count, a dash, the Type and the .ciff
                // extension, so the notes and checks files of one DataSet differ by suffix.
                // File.Create does not create missing directories, so the configured folder must
                // already exist.
                FileStream fs = File.Create(Path.Combine(OutputFolder, DateTime.Now.Ticks + "-" + Type + ".ciff"));
                byte[] buffer = ms.ToArray();
                fs.Write(buffer, 0, buffer.Length);

                fs.Close();
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the fixed 288-byte file header in the same order and field sizes as the Header
        /// struct. It holds a lead byte of 1, zero fillers, the current date as yyyyMMdd, the time
        /// as HHmmssff (hours down to hundredths of a second) in EBCDIC, the word HEADER, three
        /// single bytes, and 189 zero bytes. The fillers here are binary zeros, unlike the EBCDIC
        /// spaces used for fillers inside the item records.
        /// </summary>
        private void WriteNovaHeader(MemoryStream ms, DataSet ds)
        {
            ms.WriteByte((byte)1);

            byte[] filler;
            filler = new byte[27];
            ms.Write(filler, 0, filler.Length);

            byte[] date = ebcdic.GetBytes(DateTime.Now.ToString("yyyyMMdd"));
            ms.Write(date, 0, date.Length);

            byte[] time = ebcdic.GetBytes(DateTime.Now.ToString("HHmmssff"));
            ms.Write(time, 0, time.Length);

            filler = new byte[20];
            ms.Write(filler, 0, filler.Length);

            filler = new byte[10];
            ms.Write(filler, 0, filler.Length);

            byte[] header = ebcdic.GetBytes("HEADER");
            ms.Write(header, 0, header.Length);

            filler = new byte[16];
            ms.Write(filler, 0, filler.Length);

            // These three single bytes sit in the positions the Header struct names
            // indexTypeValue, filler4 and formatversion.
            ms.WriteByte(0x15);

            ms.WriteByte(0x00);

            ms.WriteByte(0x02);

            filler = new byte[189];
            ms.Write(filler, 0, filler.Length);

        }

        /// <summary>
        /// Writes the 42-byte trailer laid out like the Footer struct: four single bytes in the
        /// footermark, reserved, formatversion and filetype positions, the item count left-aligned
        /// in an 8-character EBCDIC field, the 8-character title "TRAILER " and 22 zero bytes.
        /// </summary>
        private void WriteNovaFooter(MemoryStream ms, DataSet ds, int itemcount)
        {
            ms.WriteByte(0xFF);

            ms.WriteByte(0x00);

            ms.WriteByte(0x01);

            ms.WriteByte(0x00);

            // An itemcount of 37 becomes "37" followed by six spaces. PadRight never truncates, so
            // a count of nine or more digits would make this field, and the trailer, longer.
            byte[] items = ebcdic.GetBytes(itemcount.ToString().PadRight(8));
            ms.Write(items, 0, items.Length);

            byte[] title = ebcdic.GetBytes("TRAILER ");
            ms.Write(title, 0, title.Length);

            byte[] filler;

            filler = new byte[22];
            ms.Write(filler, 0, filler.Length);
        }

        /// <summary>
        /// Appends one record per valid note. It walks the SubBatch rows in table order and, for
        /// each one, the Notes rows whose Valid is 1 and whose SubBatchID matches. Each record is a
        /// Nova struct filled with EBCDIC text and binary fields, marshaled to bytes, and followed
        /// at once by the note's image file when that file exists. The registry key is opened once
        /// for the whole call to read the site name. Returns the number of notes selected across
        /// all sub-batches, whether or not their images were found.
        /// </summary>
        private int AddNotesToNova(MemoryStream ms, DataSet ds)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Inserter\Database");
            int count = 0;

            // The Notes table is checked for null on every sub-batch; if it is absent nothing is
            // written and the count stays 0, but a missing SubBatch table throws and fails the
            // whole file.
            foreach (DataRow sbrow in ds.Tables["SubBatch"].Rows)
            {
                DataTable table = ds.Tables["Notes"];
                if (table != null)
                {
                    DataRow[] imgrows;

                    // Valid = '1' keeps only rows explicitly marked valid, so a null or other
                    // value is skipped here as well as the 0 rows CleanData already removed.
                    DataRow[] rows = table.Select("Valid = '1' and SubBatchID = '" + sbrow["SubbatchID"] + "'");
                    foreach (DataRow row in rows)
                    {
                        Nova nova = new Nova();

                        // Record Layout:
                        //   Nova header
                        //     Fixed values
                        nova.recordtype = 0x30;
                        nova.reserved = 0x00;
                        nova.recordformat = 0x02;
                        nova.reserved2 = 0x00;

                        //   10  Application ID  USBECSOSI
                        nova.ecsosi.USBECSOSI = ebcdic.GetBytes("USBECSOSI".PadRight(10));

                        //      8   Capture Date YYYYMMDD
                        nova.ecsosi.capturedate = ebcdic.GetBytes(DateTime.Now.ToString("yyyyMMdd"));

                        //      7   Capture Site (Device ID)    
                        string site = key.GetValue("DBFreeSiteName", "1234567").ToString();
                        // The registry value is encoded exactly as stored; the default "1234567"
                        // is the 7 characters the capturesite field holds.
                        nova.ecsosi.capturesite = ebcdic.GetBytes(site);

                        //       4  Transaction ID
                        nova.ecsosi.transactionid = ebcdic.GetBytes("    ");

                        //      4   Unit of Work (last 4 of Batch num)
                        DataRow[] batchrows = ds.Tables["Batch"].Select("Parameter = 'BatchNumber'");
                        // Keeps the last four decimal digits of the Batch table's BatchNumber
                        // parameter: 1234567 % 10000 gives 4567, and 120003 gives 3, which pads to
                        // "0003" for the unit of work and "000003" for the capture sequence
                        // number. If the row is missing or its value is not an integer, the
                        // exception is swallowed and "0001" is used.
                        string lastFourBatchNo = "0001";
                        try
                        {
                            int batchId = int.Parse(batchrows[0]["value"].ToString());
                            int lastFour = batchId % 10000;
                            lastFourBatchNo = lastFour.ToString();
                        }
                        catch { }
                        // PadLeft returns a new string, so lastFourBatchNo itself stays unpadded
                        // until the packet is built below.
                        nova.ecsosi.unitofwork = ebcdic.GetBytes(lastFourBatchNo.PadLeft(4, '0'));

                        //      6   Capture Sequence Nbr)   
                        nova.ecsosi.capturesequencenumber = ebcdic.GetBytes(lastFourBatchNo.PadLeft(6, '0'));

                        //      12  Batch Number    
                        int subbatchID = int.Parse(sbrow["SubBatchNumber"].ToString());
                        // SubBatchNumber must parse as an integer; otherwise the exception leaves
                        // this method and BuildNovaFile returns false for the whole file.
                        nova.ecsosi.batchnumber = ebcdic.GetBytes(subbatchID.ToString().PadLeft(12, '0'));

                        //      12  Item Sequence Number    
                        int noteid = int.Parse(row["SequenceNumber"].ToString());
                        // Right-aligned with leading zeros, so sequence number 42 becomes
                        // "000000000042".
                        nova.ecsosi.itemsequencenumber = ebcdic.GetBytes(noteid.ToString().PadLeft(12, '0'));

                        //      3   Record Type MIC Line (BAT/CHK/RTN)  
                        nova.ecsosi.recordtype = ebcdic.GetBytes("NOT");

                        //      16  Serial#1    
                        //      1   Sereal# EPC(Serail EndPoint Charcaters)
                        string serialNum = row["SerialNumber"].ToString();
                        string den = row["Denomination"].ToString();
                        // The note's serial number is right-aligned in 16 characters and its
                        // denomination goes into the one-character EPC field. Notes carry no MICR
                        // data, so the routing, account, second serial and amount fields below are
                        // EBCDIC spaces of their widths.
                        nova.ecsosi.serialnumber1 = ebcdic.GetBytes(serialNum.PadLeft(16));
                        nova.ecsosi.epc = ebcdic.GetBytes(den.PadLeft(1));

                        //      10  Routing Number  
                        //      8   Optional Field #4   
                        //      18  Account Number  
                        //      8   Serial#2    
                        //      12  Amount  
                        nova.ecsosi.routing = ebcdic.GetBytes("".PadLeft(10));
                        nova.ecsosi.optionalfield4 = ebcdic.GetBytes("".PadLeft(8));
                        nova.ecsosi.accountnumber = ebcdic.GetBytes("".PadLeft(18));
                        nova.ecsosi.serialnumber2 = ebcdic.GetBytes("".PadLeft(8));
                        nova.ecsosi.amount = ebcdic.GetBytes("".PadLeft(12));

                        //      1   Country Code    
                        nova.ecsosi.Country = ebcdic.GetBytes(" ");

                        // Speed/Copies
                        nova.ecsosi.Speed = ebcdic.GetBytes("H");

                        // Spaces
                        nova.ecsosi.filler = ebcdic.GetBytes("  ");

                        //    28  Filler
                        nova.filler = ebcdic.GetBytes("".PadRight(28));

                        // These three fixed bytes are copied unchanged into every item record,
                        // notes and checks alike.
                        byte[] fourtyK1 = { 0x40, 0x00, 0x01 };
                        nova.fourtyK1 = fourtyK1;

                        // This doesn't seem to be of any significance
                        //    29  Reserved
                        nova.reserved3 = ebcdic.GetBytes("".PadRight(29));

                        //   8   Filler
                        nova.filler2 = ebcdic.GetBytes("".PadRight(8));

                        //  4   Length  
                        //  4   Reserved
                        nova.reserved4 = ebcdic.GetBytes("".PadRight(4));

                        //  10  Packet  
                        byte[] packet = new byte[(20 << 1) >> 2];
                        // The packet is 10 bytes ((20 << 1) >> 2 = 10) holding 20 decimal digits
                        // packed two per byte, high nibble first: bytes 0 to 3 hold the capture
                        // date, bytes 4 to 8 the batch digits padded to ten, and byte 9 the
                        // sub-batch number. For example, the digits "4" and "7" become 0x47.
                        string alldate = DateTime.Now.ToString("yyyyMMdd");
                        for (int i = 0; i < 8; i += 2)
                        {
                            // i steps by two through the eight date digits, so i >> 1 fills bytes
                            // 0 to 3.
                            packet[i >> 1] = (byte)(byte.Parse(alldate.Substring(i, 1)) << 4 | byte.Parse(alldate.Substring(i + 1, 1)));
                        }

                        // The padded value replaces the variable, which is safe only because
                        // unitofwork and capturesequencenumber were already set from it above.
                        // "4567" becomes "0000004567" and packs as 0x00 0x00 0x00 0x45 0x67 into
                        // bytes 4 to 8.
                        lastFourBatchNo = lastFourBatchNo.PadLeft(10, '0');
                        for (int i = 0; i < 10; i += 2)
                        {
                            packet[(i + 8) >> 1] = (byte)(byte.Parse(lastFourBatchNo.Substring(i, 1)) << 4 | byte.Parse(lastFourBatchNo.Substring(i + 1, 1)));
                        }

                        // alldate is reused for the sub-batch number, and the loop runs once to
                        // fill byte 9. Sub-batch 7 pads to "07" and packs as 0x07; a number with
                        // more than two digits contributes only its first two, so 123 gives 0x12.
                        alldate = subbatchID.ToString().PadLeft(2, '0');
                        for (int i = 0; i < 2; i += 2)
                        {
                            packet[(i + 18) >> 1] = (byte)(byte.Parse(alldate.Substring(i, 1)) << 4 | byte.Parse(alldate.Substring(i + 1, 1)));
                        }

                        nova.packet = packet;

                        //  52  Filler  
                        nova.filler3 = ebcdic.GetBytes("".PadRight(52));

                        // Get the Image Streams                          ;
                        Stream FrontImageStream = null;

                        // Get the Front image
                        imgrows = ds.Tables["Images"].Select("ImageID = '" + row["ImageID"] + "'");
                        // Only the first Images row matching the note's ImageID is used, and its
                        // file is opened only if it exists on disk; otherwise no image bytes
                        // follow the record.
                        if (imgrows != null && imgrows.Length > 0)
                        {
                            DataRow imgrow = imgrows[0];

                            string filename = imgrow["ImageFilePath"].ToString();

                            if (File.Exists(filename))
                            {
                                FrontImageStream = File.OpenRead(imgrow["ImageFilePath"].ToString());
                            }
                        }

                        // Set lengths depending on the sides in this row

                        //  2   Segment Count   
                        //        4  Offset to Zero  
                        //        4  Length of Zero

                        if (FrontImageStream != null)
                        {
                            // With a 5000-byte front image, lengthofzero1 holds 5000,
                            // offsettozero1 holds 208 and length holds 5208. Each value is
                            // reversed from BitConverter's order so that on a little-endian
                            // machine the most significant byte comes first. Without an image
                            // these fields are left unset.
                            nova.lengthofzero1 = ReverseBytes(BitConverter.GetBytes((Int32)FrontImageStream.Length));
                            nova.offsettozero1 = ReverseBytes(BitConverter.GetBytes(208));
                            nova.length = ReverseBytes(BitConverter.GetBytes(208 + (Int32)FrontImageStream.Length));
                        }

                        // Write out the Nova Headre
                        int structsize = Marshal.SizeOf(nova);
                        // Flattens the struct: allocate unmanaged memory of its marshaled size,
                        // copy the struct into it with every ByValArray laid inline, copy that
                        // back into a managed array, then free it. The false argument skips
                        // destroying old contents because the buffer is freshly allocated.
                        IntPtr ptr = Marshal.AllocHGlobal(structsize);
                        Marshal.StructureToPtr(nova, ptr, false);
                        byte[] novaheader = new byte[structsize];
                        Marshal.Copy(ptr, novaheader, 0, structsize);
                        Marshal.FreeHGlobal(ptr);
                        ms.Write(novaheader, 0, novaheader.Length);

                        // Dump the front image
                        if (FrontImageStream != null)
                        {
                            // Write out the image
                            byte[] image = new byte[FrontImageStream.Length];
                            // The whole image file is read into one array sized from the stream
                            // length and appended straight after the record, so the next record
                            // starts right after the image.
                            FrontImageStream.Read(image, 0, image.Length);
                            ms.Write(image, 0, image.Length);
                            FrontImageStream.Close();
                        }
                    }
                    // The count grows by the number of rows selected for this sub-batch, not by
                    // the number of images written.
                    count += rows.Length;
                }
            }
            key.Close();
            return count;
        }

        /// <summary>
        /// Builds check records the same way AddNotesToNova builds note records, with three
        /// differences: the record type depends on position, the MICR fields come from the check's
        /// MicrNumber parsed by CAMicr, and up to two images, front then rear, follow each record.
        /// account stays null only until the first valid check is written and is never reset, so
        /// exactly one BAT record is produced per call, for the first check of the whole DataSet
        /// rather than one per sub-batch.
        /// </summary>
        private int AddChecksToNova(MemoryStream ms, DataSet ds)
        {
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\LanviTo\VELLENO\Inserter\Database");
            int count = 0;

            // keep track of the previous Account number
            string account = null;
            // keep track of the previous Serial
            string serial = null;

            foreach (DataRow sbrow in ds.Tables["SubBatch"].Rows)
            {
                DataTable table = ds.Tables["Checks"];
                if (table != null)
                {
                    DataRow[] imgrows;

                    // Same sub-batch and Valid filter as for notes, applied to the Checks table.
                    DataRow[] rows = table.Select("Valid = '1' and SubBatchID = '" + sbrow["SubbatchID"] + "'");
                    foreach (DataRow row in rows)
                    {
                        Nova nova = new Nova();

                        // Record Layout:
                        //   Nova header
                        //     Fixed values
                        nova.recordtype = 0x30;
                        nova.reserved = 0x00;
                        nova.recordformat = 0x02;
                        nova.reserved2 = 0x00;

                        //   10  Application ID  USBECSOSI
                        nova.ecsosi.USBECSOSI = ebcdic.GetBytes("USBECSOSI".PadRight(10));

                        //      8   Capture Date YYYYMMDD
                        nova.ecsosi.capturedate = ebcdic.GetBytes(DateTime.Now.ToString("yyyyMMdd"));

                        //      7   Capture Site (Device ID)    
                        string site = key.GetValue("DBFreeSiteName", "1234567").ToString();
                        nova.ecsosi.capturesite = ebcdic.GetBytes(site);

                        //       4  Transaction ID
                        nova.ecsosi.transactionid = ebcdic.GetBytes("    ");

                        //      4   Unit of Work (last 4 of Batch num)
                        DataRow[] batchrows = ds.Tables["Batch"].Select("Parameter = 'BatchNumber'");
                        string lastFourBatchNo = "0001";
                        try
                        {
                            int batchId = int.Parse(batchrows[0]["value"].ToString());
                            int lastFour = batchId % 10000;
                            lastFourBatchNo = lastFour.ToString();
                        }
                        catch { }
                        nova.ecsosi.unitofwork = ebcdic.GetBytes(lastFourBatchNo.PadLeft(4, '0'));

                        //      6   Capture Sequence Nbr)   
                        nova.ecsosi.capturesequencenumber = ebcdic.GetBytes(lastFourBatchNo.PadLeft(6, '0'));

                        //      12  Batch Number    
                        int subbatchID = int.Parse(sbrow["SubBatchNumber"].ToString());
                        nova.ecsosi.batchnumber = ebcdic.GetBytes(subbatchID.ToString().PadLeft(12, '0'));

                        //      12  Item Sequence Number    
                        int checkid = int.Parse(row["SequenceNumber"].ToString());
                        // Right-aligned with leading zeros, as for notes.
                        nova.ecsosi.itemsequencenumber = ebcdic.GetBytes(checkid.ToString().PadLeft(12, '0'));

                        // 1st check in the batch must be 'BAT' to specify account
                        if (account == null)
                        {
                            //      3   Record Type MIC Line (BAT/CHK/RTN)  
                            nova.ecsosi.recordtype = ebcdic.GetBytes("BAT");

                            // In the BAT record the first check's MICR account number fills the
                            // 18-character store number and its serial fills the 8-character batch
                            // ID, while its own MICR detail fields are blanked.
                            CAMicr micr = new CAMicr(row["MicrNumber"].ToString());

                            //      16  Capture Date  
                            nova.ecsosi.transactiondate = ebcdic.GetBytes("".PadLeft(16));
                            //      18  Store Number    
                            account = micr.AccountNumber.PadLeft(18);
                            nova.ecsosi.storenumber = ebcdic.GetBytes(account);
                            //      8   Batch ID    
                            serial = micr.SerialNumber.PadLeft(8);
                            // account and serial keep these padded strings, and every later CHK
                            // record in the call reuses them unchanged.
                            nova.ecsosi.batchID = ebcdic.GetBytes(serial);
                            //      16  Business PPD Serial Number  
                            nova.ecsosi.serialnumber1 = ebcdic.GetBytes("".PadLeft(16));
                            //      1   EPC 
                            nova.ecsosi.epc = ebcdic.GetBytes("".PadLeft(1));
                            //      10  Routing Number  
                            nova.ecsosi.routing = ebcdic.GetBytes("".PadLeft(10));
                            //      8   Optional Field #4   
                            nova.ecsosi.optionalfield4 = ebcdic.GetBytes("".PadLeft(8));
                            //      18  Account Number  
                            nova.ecsosi.accountnumber = ebcdic.GetBytes("".PadLeft(18));
                            //      8   Serial#2    
                            nova.ecsosi.serialnumber2 = ebcdic.GetBytes("".PadLeft(8));
                            //      12  Amount  
                            nova.ecsosi.amount = ebcdic.GetBytes("".PadLeft(12));
                        }
                        else
                        {
                            //      3   Record Type MIC Line (BAT/CHK/RTN)  
                            nova.ecsosi.recordtype = ebcdic.GetBytes("CHK");

                            // A CHK record puts each MICR value right-aligned into its own field
                            // and repeats the first check's store number and batch ID;
                            // transactiondate is not assigned in this branch.
                            CAMicr micr = new CAMicr(row["MicrNumber"].ToString());

                            //      16  Business PPD Serial Number  
                            nova.ecsosi.serialnumber1 = ebcdic.GetBytes(micr.BusinessSerialNumber.PadLeft(16));
                            //      1   EPC 
                            nova.ecsosi.epc = ebcdic.GetBytes(micr.EPC.PadLeft(1));
                            //      10  Routing Number  
                            nova.ecsosi.routing = ebcdic.GetBytes(micr.RoutingNumber.PadLeft(10));
                            //      8   Optional Field #4   
                            nova.ecsosi.optionalfield4 = ebcdic.GetBytes("".PadLeft(8));
                            //      18  Account Number  
                            nova.ecsosi.accountnumber = ebcdic.GetBytes(micr.AccountNumber.PadLeft(18));
                            //      8   Serial#2    
                            nova.ecsosi.serialnumber2 = ebcdic.GetBytes(micr.SerialNumber.PadLeft(8));
                            //      12  Amount  
                            nova.ecsosi.amount = ebcdic.GetBytes("".PadLeft(12));

                            //      18  Store Number    
                            nova.ecsosi.storenumber = ebcdic.GetBytes(account);
                            //      8   Batch ID    
                            nova.ecsosi.batchID = ebcdic.GetBytes(serial);
                        }

                        //      1   Country Code    
                        nova.ecsosi.Country = ebcdic.GetBytes(" ");

                        // Speed/Copies
                        nova.ecsosi.Speed = ebcdic.GetBytes("H");

                        // Spaces
                        nova.ecsosi.filler = ebcdic.GetBytes("  ");

                        //    28  Filler
                        nova.filler = ebcdic.GetBytes("".PadRight(28));

                        byte[] fourtyK1 = { 0x40, 0x00, 0x01 };
                        nova.fourtyK1 = fourtyK1;

                        // This doesn't seem to be of any significance
                        //    29  Reserved
                        nova.reserved3 = ebcdic.GetBytes("".PadRight(29));

                        //   8   Filler
                        nova.filler2 = ebcdic.GetBytes("".PadRight(8));

                        //  4   Length  
                        //  4   Reserved
                        nova.reserved4 = ebcdic.GetBytes("".PadRight(4));

                        //  10  Packet  
                        byte[] packet = new byte[(20 << 1) >> 2];
                        string alldate = DateTime.Now.ToString("yyyyMMdd");
                        for (int i = 0; i < 8; i += 2)
                        {
                            packet[i >> 1] = (byte)(byte.Parse(alldate.Substring(i, 1)) << 4 | byte.Parse(alldate.Substring(i + 1, 1)));
                        }

                        // As with notes, the padding to ten digits happens only after the
                        // unit-of-work and sequence fields have been set.
                        lastFourBatchNo = lastFourBatchNo.PadLeft(10, '0');
                        for (int i = 0; i < 10; i += 2)
                        {
                            packet[(i + 8) >> 1] = (byte)(byte.Parse(lastFourBatchNo.Substring(i, 1)) << 4 | byte.Parse(lastFourBatchNo.Substring(i + 1, 1)));
                        }

                        alldate = subbatchID.ToString().PadLeft(2, '0');
                        for (int i = 0; i < 2; i += 2)
                        {
                            packet[(i + 18) >> 1] = (byte)(byte.Parse(alldate.Substring(i, 1)) << 4 | byte.Parse(alldate.Substring(i + 1, 1)));
                        }

                        nova.packet = packet;

                        // 52   Filler  
                        nova.filler3 = ebcdic.GetBytes("".PadRight(52));

                        // Get the Image Streams                          ;
                        Stream FrontImageStream = null;
                        Stream RearImageStream = null;

                        // Get the Front image
                        imgrows = ds.Tables["Images"].Select("ImageID = '" + row["FrontImageID"] + "'");
                        // The front image comes from the Images row matching FrontImageID and the
                        // rear from the row matching RearImageID; each stream stays null if no row
                        // matches or the file is missing.
                        if (imgrows != null && imgrows.Length > 0)
                        {
                            DataRow imgrow = imgrows[0];

                            string filename = imgrow["ImageFilePath"].ToString();

                            if (File.Exists(filename))
                            {
                                FrontImageStream = File.OpenRead(imgrow["ImageFilePath"].ToString());
                            }
                        }
                        // Get the Rear image
                        imgrows = ds.Tables["Images"].Select("ImageID = '" + row["RearImageID"] + "'");
                        if (imgrows != null && imgrows.Length > 0)
                        {
                            DataRow imgrow = imgrows[0];

                            string filename = imgrow["ImageFilePath"].ToString();

                            if (File.Exists(filename))
                            {
                                RearImageStream = File.OpenRead(imgrow["ImageFilePath"].ToString());
                            }
                        }

                        // Set lengths depending on the sides in this row

                        //  2   Segment Count   
                        //        4  Offset to Zero  
                        //        4  Length of Zero

                        if (FrontImageStream != null)
                        {
                            nova.lengthofzero1 = ReverseBytes(BitConverter.GetBytes((Int32)FrontImageStream.Length));
                            nova.offsettozero1 = ReverseBytes(BitConverter.GetBytes(208));
                            nova.length = ReverseBytes(BitConverter.GetBytes(208 + (Int32)FrontImageStream.Length));
                        }

                        // When both images are present, the rear goes in pair 3, starting right
                        // after the front. A 5000-byte front and a 3000-byte rear give
                        // offsettozero3 5208, lengthofzero3 3000 and length 8208, which replaces
                        // the front-only total of 5208. If only the rear image is found, none of
                        // these fields are set, though the rear bytes are still appended below.
                        if (FrontImageStream != null && RearImageStream != null)
                        {
                            nova.lengthofzero3 = ReverseBytes(BitConverter.GetBytes((Int32)RearImageStream.Length));
                            nova.offsettozero3 = ReverseBytes(BitConverter.GetBytes(208 + (Int32)FrontImageStream.Length));

                            nova.length = ReverseBytes(BitConverter.GetBytes(208 + (Int32)FrontImageStream.Length + (Int32)RearImageStream.Length));
                        }

                        // Write out the Nova Headre
                        int structsize = Marshal.SizeOf(nova);
                        IntPtr ptr = Marshal.AllocHGlobal(structsize);
                        Marshal.StructureToPtr(nova, ptr, false);
                        byte[] novaheader = new byte[structsize];
                        Marshal.Copy(ptr, novaheader, 0, structsize);
                        Marshal.FreeHGlobal(ptr);
                        ms.Write(novaheader, 0, novaheader.Length);



                        // Dump the front image
                        if (FrontImageStream != null)
                        {
                            // Write out the image
                            byte[] image = new byte[FrontImageStream.Length];
                            FrontImageStream.Read(image, 0, image.Length);
                            ms.Write(image, 0, image.Length);
                            FrontImageStream.Close();
                        }
                        // Dump the back image
                        if (RearImageStream != null)
                        {
                            // Write out the image
                            byte[] image = new byte[RearImageStream.Length];
                            // The rear image is appended after the front one, which is the order
                            // the offsets above assume.
                            RearImageStream.Read(image, 0, image.Length);
                            ms.Write(image, 0, image.Length);
                            RearImageStream.Close();
                        }
                    }
                    // The count includes the BAT record, because it is the first check's own item.
                    count += rows.Length;
                }
            }
            key.Close();
            return count;
        }

        /// <summary>
        /// Reverses an array in place and returns the same array; it turns BitConverter's byte
        /// order into most-significant-first on a little-endian machine. For example, 5000 gives
        /// {0x88, 0x13, 0x00, 0x00}, which becomes {0x00, 0x00, 0x13, 0x88}. The middle element of
        /// an odd-length array stays where it is, and an empty array comes back unchanged.
        /// </summary>
        private byte[] ReverseBytes(byte[] inArray)
        {
            byte temp;
            int highCtr = inArray.Length - 1;

            for (int ctr = 0; ctr < inArray.Length / 2; ctr++)
            {
                temp = inArray[ctr];
                inArray[ctr] = inArray[highCtr];
                inArray[highCtr] = temp;
                highCtr -= 1;
            }

            return inArray;
        }

        
        
        
        /// <summary>
        /// Describes the 288-byte file header; its field sizes and order match the bytes
        /// WriteNovaHeader writes one by one.
        /// </summary>
        public  struct Header
       {
            public byte headermark;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 27)]
            public byte[] filler;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] date;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] time;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 20)]
            public byte[] filler2;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] filler3;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] headerword;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] reserved;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] indexTypeValue;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] filler4;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] formatversion;
           [MarshalAs(UnmanagedType.ByValArray, SizeConst = 189)]
            public byte[] reserved2;
       };

        

        /// <summary>
        /// The 185-byte text block inside each item record. Marshaling emits the fields in
        /// declaration order, so recordtype lands right after the application ID even though the
        /// Add methods assign it later. The Add methods pad each value to the field's SizeConst
        /// width before encoding it.
        /// </summary>
        public struct Ecsosi
       {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] USBECSOSI;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] recordtype;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] capturedate;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 7)]
            public byte[] capturesite;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] transactionid;
            
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] unitofwork;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 6)]
            public byte[] capturesequencenumber;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] batchnumber;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] itemsequencenumber;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] transactiondate;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public byte[] storenumber;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] batchID;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
            public byte[] serialnumber1;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] epc;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] routing;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] optionalfield4;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 18)]
            public byte[] accountnumber;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] serialnumber2;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 12)]
            public byte[] amount;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Country;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] Speed;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] filler;
        };

        /// <summary>
        /// One item record as written ahead of its images: four single bytes, the embedded Ecsosi
        /// block, then fixed-width fields, with declared sizes adding up to 457 bytes. It ends with
        /// sixteen offset and length pairs numbered 0 to 15; the Add methods fill pair 1 for the
        /// front image and pair 3 for the rear.
        /// </summary>
        public struct Nova
        {
            public byte recordtype;
            public byte reserved;
            public byte recordformat;
            public byte reserved2;
            public Ecsosi ecsosi;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
            public byte[] filler;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
            public byte[] fourtyK1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 29)]
            public byte[] reserved3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] filler2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] length;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] reserved4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public byte[] packet;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 52)]
            public byte[] filler3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 2)]
            public byte[] segmentcount;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero0;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero0;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero1;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero2;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero3;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero4;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero5;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero5;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero6;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero6;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero7;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero7;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero8;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero8;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero9;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero9;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero10;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero10;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero11;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero11;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero12;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero12;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero13;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero13;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero14;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero14;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] offsettozero15;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
            public byte[] lengthofzero15;
        };

        /// <summary>
        /// Describes the 42-byte trailer, field for field in the byte sequence WriteNovaFooter
        /// writes.
        /// </summary>
        public struct Footer
        {
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] footermark;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] reserved;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] formatversion;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 1)]
            public byte[] filetype;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] itemsinfile;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
            public byte[] trailertitle;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 22)]
            public byte[] reserved2;
        };
    }
}
