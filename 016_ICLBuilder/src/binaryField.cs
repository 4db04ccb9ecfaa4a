using System;
using System.IO;

namespace ICLBuilder
{
    public class BinaryField : Field
    {
        byte[] binaryData;

        public BinaryField()
        {

        }

        public void setBytes(byte[] data)
        {
            this.length = (uint)data.Length;
            this.binaryData = data;
        }

        public byte[] getBytes()
        {
            return this.binaryData;
        }

        /// <summary>
        /// Gets the length of the binary array
        /// </summary>
        public override uint getLength()
        {
            return length;
        }

        public override void setLength(uint length)
        {
            throw new InvalidOperationException("Can not set the length of a binary field");
        }

        public override void writeData(Stream stream)
        {
            stream.Write(this.binaryData, 0, this.binaryData.Length);
        }

        public override void readData(Stream stream)
        {
            if (length > 0)
            {
                stream.Read(this.binaryData, 0, Convert.ToInt32(length));
            }
        }
    }
}
