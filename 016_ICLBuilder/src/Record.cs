using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// This is a base class of an ICL record.
    /// </summary>
    public abstract class Record
    {
        protected List<Field> fields = new List<Field>();
        protected String recordType = null;
        /// <summary>
        /// True is the record requires a length prefix when written.
        /// </summary>
        protected bool writeRecordLength = true;

        public bool readLength
        {
            get { return writeRecordLength; }
        }

        /// <summary>
        /// Writes an ICL record to a stream including the length prefix when necessary.
        /// </summary>
        /// <param name="stream">The steam to write the ICL record to.</param>
        public void writeData(Stream stream)
        {
            if (writeRecordLength)
            {
                //The length of this record
                uint length = 0;
                foreach (Field field in fields)
                {
                    length += field.getLength();
                }
                byte[] bytesToWrite = BitConverter.GetBytes(length);
                if (BitConverter.IsLittleEndian)
                {
                    bytesToWrite = bytesToWrite.Reverse().ToArray();
                }
                stream.Write(bytesToWrite, 0, sizeof(uint));
            }
            foreach (Field field in fields)
            {
                field.writeData(stream);
            }
        }

        /// <summary>
        /// Reads an ICL record from a stream.
        /// </summary>
        /// <param name="stream">The stream that the ICL record is read from.</param>
        public void readData(Stream stream)
        {
            if (writeRecordLength)
            {
                uint readLength;

                //The length of this record
                uint length = 0;
                foreach (Field field in fields)
                {
                    length += field.getLength();
                }
                byte[] bytesToRead = new byte[sizeof(uint)];
                stream.Read(bytesToRead, 0, sizeof(uint));

                if (BitConverter.IsLittleEndian)
                {
                    readLength = BitConverter.ToUInt32(bytesToRead.Reverse().ToArray(), 0);
                }
                else
                {
                    readLength = BitConverter.ToUInt32(bytesToRead, 0);
                }
            }
            foreach (Field field in fields)
            {
                field.readData(stream);
            }
        }
    }
}
