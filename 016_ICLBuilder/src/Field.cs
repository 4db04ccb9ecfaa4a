using System.Linq;
using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// This is a base class of an ICL Field.
    /// </summary>
    public abstract class Field
    {
        protected uint length;
        /// <summary>
        /// Writes a field to the stream.  The total bytes wrote should equal the length of the field.
        /// </summary>
        /// <param name="stream">The stream to write the data to.</param>
        public abstract void writeData(Stream stream);

        /// <summary>
        /// Gets the length of this field.
        /// </summary>
        /// <returns>The length of the field in bytes.</returns>
        public abstract uint getLength();

        /// <summary>
        /// Sets the lenght of this field.  This should only be used internally to the ICLBuilder namespace.
        /// </summary>
        /// <param name="length">The length to set this field to in bytes.</param>
        public abstract void setLength(uint length);

        /// <summary>
        /// Reads a Field from a stream.  The correct number of bytes based on the length of the field should be read.
        /// </summary>
        /// <param name="stream">The stream that the field is read from.</param>
        public abstract void readData(Stream stream);
    }
}
