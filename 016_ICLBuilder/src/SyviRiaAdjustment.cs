/*
 * Reads a file back from a stream using BofAACK record types. It reads the header, then one cash
 * letter for as long as the next record type is "10", then the file control. Its two properties
 * expose the header and control read this way.
 */
using System;
using System.IO;

namespace ICLBuilder
{
    public class SyviRiaAdjustment : ICLFactory
    {
        public SyviRiaAdjustment(string fullPath)
            : base(fullPath)
        { }

        public override void readICLFile(Stream stream)
        {
            activeICLFile = new ICLFile();

            FileHeader header = new BofAACKHeader();
            activeICLFile.Header = header;
            header.readData(stream);

            // header.readLength is passed to every peek, so the header must be read before this
            // loop.
            while (readAssistant.peakNextRecordTypeA(stream, header.readLength).Equals("10"))
            {
                CashLetter cl = new CashLetter();
                cl.ClHeader = new BofAACKCashLetterHeader();
                cl.ClHeader.readData(stream);

                // Detail records of type "25", and the addenda they announce, are read only to
                // move the stream forward; they are not added to the cash letter.
                while (readAssistant.peakNextRecordTypeA(stream, header.readLength).Equals("25"))
                {
                    BofAACKDetailRecord c = new BofAACKDetailRecord();
                    c.readData(stream);
                    // Int32.Parse throws FormatException if AddendumRecordCount is not a plain
                    // integer; a count of 0 reads no addenda.
                    int addendumCount = Int32.Parse(c.AddendumRecordCount);
                    for (int i = 0; i < addendumCount; i++)
                    {
                        BofAACKDetailAddendum aa = new BofAACKDetailAddendum();
                        aa.readData(stream);
                    }
                }

                cl.ClControl = new BofAACKCashLetterControl();
                cl.ClControl.readData(stream);

                activeICLFile.CashLetters.Add(cl);
            }

            activeICLFile.Control = new BofAACKControl();
            activeICLFile.Control.readData(stream);
        }

        /// <summary>
        /// Returns a usable record only after readICLFile has filled activeICLFile with BofAACK
        /// records.
        /// </summary>
        public BofAACKHeader fileHeader
        {
            get { return (BofAACKHeader)activeICLFile.Header; }
        }

        public BofAACKControl fileControl
        {
            get { return (BofAACKControl)activeICLFile.Control; }
        }
    }
}
