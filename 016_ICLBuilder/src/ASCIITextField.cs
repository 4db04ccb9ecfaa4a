/*
 * Writes and reads fixed-width ASCII text fields of a record stream, with subclasses that only
 * pick the length and usage passed on. Writing emits the stored fixed value, fills an unset
 * conditional field with spaces, or throws for mandatory or invalid data; reading decodes length
 * bytes from the stream into both the raw and fixed value.
 */
using System;
using System.Text;
using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// Can hold ASCII Alphbetical, Numeric, and Special Characters.
    /// </summary>
    public abstract class ASCIITextField : TextField
    {
        public ASCIITextField(uint length, Usage usage, bool skipValidation = false)
            : base(length, usage, skipValidation)
        {
        }
        /// <summary>
        /// With no valid value set, usage decides the outcome: an unset conditional field of length
        /// 4 writes four 0x20 bytes, while an unset mandatory field or a conditional field holding
        /// a rejected value throws.
        /// </summary>
        public override void writeData(Stream stream)
        {
            if (setAndValid)
            {
                var data = Encoding.ASCII.GetBytes(fixedValue);
                stream.Write(data, 0, data.Length);
            }
            else if (usage == Usage.Conditional && value == null)
            {
                //write 0x20s.
                for (long i = 0; i < length; i++)
                {
                    stream.WriteByte(0x20);
                }
            }
            else if (usage == Usage.Mandatory)
            {
                throw new InvalidDataException("Mandatory Field data has not been set.");
            }
            else if (usage == Usage.Conditional)
            {
                throw new InvalidDataException("Conditional field data has invalid data.");
            }
        }
        public override void readData(Stream stream)
        {
            var data = new byte[length];
            int total = 0, n;
            // Stream.Read may return fewer bytes than asked, so the loop keeps reading until
            // length bytes arrive or Read returns 0 at the end of the stream.
            while (total < data.Length && (n = stream.Read(data, total, data.Length - total)) > 0)
            {
                total += n;
            }
            value = fixedValue = Encoding.ASCII.GetString(data, 0, Convert.ToInt32(length));
        }
    }

    public class ASCIIANSField : ASCIITextField
    {
        public ASCIIANSField(uint length, Usage usage)
            : base(length, usage)
        {
        }
    }
}
