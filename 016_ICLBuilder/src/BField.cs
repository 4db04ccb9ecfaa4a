/*
 * Models a blank filler field of a set length. Writing emits that many spaces encoded in the
 * IBM500 EBCDIC code page, and reading consumes the same span of bytes without keeping it.
 */
using System;
using System.IO;
using System.Text;

namespace ICLBuilder
{
    public class BField : Field
    {
        protected Encoding ebcdic = Encoding.GetEncoding("IBM500");
        
        public BField(uint length)
        {
            this.length = length;
        }

        public override uint getLength()
        {
            return length;
        }

        public override void setLength(uint length)
        {
            this.length = length;
        }
         
        public override void writeData(Stream stream)
        {
            char[] blankSpaces = new char[this.length];
            for (int i = 0; i < this.length; i++)
            {
                blankSpaces[i] = ' ';
            }
            // IBM500 is a single-byte code page, so a length of 16 yields 16 bytes.
            byte[] blanks = ebcdic.GetBytes(blankSpaces);
            stream.Write(blanks, 0, blanks.Length);
        }

        public override void readData(Stream stream)
        {
            byte[] buffer = new byte[this.length];
            // The bytes read are discarded, and only the stream position moves on.
            stream.Read(buffer, 0, Convert.ToInt32(this.length));
        }
    }
}
