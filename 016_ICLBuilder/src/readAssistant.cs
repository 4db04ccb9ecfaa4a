using System.IO;
using System.Text;

namespace ICLBuilder
{
    public static class readAssistant
    {
        /// <summary>
        /// Determines the next record type in Ebcdic
        /// </summary>
        /// <returns>Next record type in Ebcdic</returns>
        public static string peakNextRecordTypeE(Stream stream, bool readLength)
        {           
            Encoding ebcdic = Encoding.GetEncoding("IBM500");

            byte[] buffer = getNextRecordBytes(stream, readLength);

            string returnString = ebcdic.GetString(buffer);
            return returnString;
        }

        /// <summary>
        /// Determines the next record type in ASCII
        /// </summary>
        /// <returns>Next record type in ASCII</returns>
        public static string peakNextRecordTypeA(Stream stream, bool readLength)
        {
            byte[] buffer = getNextRecordBytes(stream, readLength);

            string returnString = Encoding.ASCII.GetString(buffer);
            return returnString;
        }

        /// <summary>
        /// Fills the buffer from the stream, throwing EndOfStreamException when the stream ends first
        /// </summary>
        internal static void readFully(Stream stream, byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                int n = stream.Read(buffer, offset, buffer.Length - offset);
                if (n <= 0)
                    throw new EndOfStreamException();
                offset += n;
            }
        }

        private static byte[] getNextRecordBytes(Stream stream, bool readLength)
        {
            long originalPosition = stream.Position;
            byte[] buffer;
            if (readLength)
            {
                buffer = new byte[4];
                stream.Read(buffer, 0, 4); // read record length field
            }

            buffer = new byte[2];
            stream.Read(buffer, 0, 2); // read recordType
            stream.Position = originalPosition; // push back to original position

            return buffer;
        }
    }
}
