using System;
using System.Linq;
using System.Text;
using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// A base class for a text-type ICL field component.  Is inherited to create other abstract data types<para/>
    /// Field data is written out in EBCDIC (IBM500)
    /// </summary>
    public abstract class TextField : Field
    {
        protected enum Justification
        {
            rightBlanks,    //content is embedded at the right end of the length, padded with (length - value) blanks
            rightZeros,     //value is embedded at the right end of the field, padded with (length - value) zeroes
            leftBlanks      //value is embedded at the left end of the field, padded with (length - content length) blanks
        }
        protected String fixedValue = null;
        protected String value = null;
        protected bool setAndValid = false;
        protected bool skipValidation;
        protected Justification justification = Justification.rightBlanks;
        protected Encoding ebcdic = Encoding.GetEncoding("IBM500");

        protected Usage usage;

        /// <summary>
        /// Initializes a new TextField
        /// </summary>
        /// <param name="length">length of this field</param>
        public TextField(uint length, Usage usage, bool skipValidation)
        {
            this.length = length;
            this.usage = usage;
            this.skipValidation = skipValidation;
        }

        /// <summary>
        /// Sets the value of the field, throws an exception if invalid data is given
        /// </summary>
        /// <param name="value"></param>
        public void setValue(string value)
        {
            if (skipValidation)
            {
                bestEffortValue(value);
            }
            else
            {
                if ((usage == Usage.Mandatory) && (value == null))
                {
                    throw new InvalidDataException("A mandatory Field cannot be null");
                }
                setAndValid = false;
                this.value = value;
                if (value != null)
                {
                    validateData();   //this will throw an exception
                    justify();
                    setAndValid = true;
                }
            }
        }

        /// <summary>
        /// Returns the value of the field, this will not be a fixed string!
        /// </summary>
        /// <returns></returns>
        public string getValue()
        {
            return value;
        }

        //Hardened method to inject valid data into field. This method will sanitize the 
        //data, and if needed, truncate it to the appropriate length rather than throwing
        //an exception.
        private void bestEffortValue(string input)
        {
            value = input ?? String.Empty;

            try
            {
                validateData();
                justify();
            }
            catch
            {
                // validation will primarily fail on too long a string or invalid characters. So 
                // we truncate and replace the last validate character with a '?'. 
                if (value.Length > this.length)
                {
                    value = value.Substring(0, (int)this.length);

                    // if the string contains a '?' then it is intentional by the user (so we don't worry about it)
                    if (!value.Contains('?'))
                        value = value.Substring(0, value.Length - 1) + '?';
                }

                // give the string the right number of places
                if (value.Length < this.length)
                    value = string.Format("{0," + this.length + "}", value);

                fixedValue = value;
            }

            setAndValid = true;
        }

        public override uint getLength()
        {
            return length;
        }

        public override void setLength(uint length)
        {
            this.length = length;
        }

        /// <summary>
        /// Writes the field to stream, throws an exception if not set
        /// </summary>
        /// <param name="stream"></param>
        override public void writeData(Stream stream)
        {
            if (setAndValid)
            {
                byte[] byte_value = ebcdic.GetBytes(fixedValue);
                stream.Write(byte_value, 0, byte_value.Length);
            }
            else if (usage == Usage.Conditional && value == null)
            {
                for (int skip = 0; skip < length; skip++)
                    stream.WriteByte(0x40); //skip conditional fields
            }
            else if (usage == Usage.Mandatory)
            {
                throw new InvalidDataException("Mandatory Field data has not been set.");  //shouldn't happen
            }
            else if (usage == Usage.Conditional)
            {
               throw new InvalidDataException("Conditional field data has invalid data.");
            }
        }

        /// <summary>
        /// Reads the field from the stream.
        /// </summary>
        /// <param name="stream"></param>
        public override void readData(Stream stream)
        {
            byte[] bytes = new byte[length];
            readAssistant.readFully(stream, bytes);
            value = fixedValue = ebcdic.GetString(bytes, 0, Convert.ToInt32(length));
            setAndValid = true;
        }

        /// <summary>
        /// Virtual, overridden by inheriting classes to validate their text data
        /// </summary>
        protected virtual void validateData()
        {
            if (value.Length > length)
            {
                throw new InvalidDataException("Field data exceeds field length");
            }
            foreach (char c in value)
            {
                if (c > (char)127)
                {
                    throw new InvalidDataException("Field data contains invalid character: '" + c + "'");
                }
            }
        }

        protected void justify()
        {
            switch (justification)  //Per our documentation, we assume non-provided fields are correctly formatted. this doesn't mean this field has to be justified, just means, if we get a value, it should be fine
            {
                case (Justification.leftBlanks):        //justify left - value fills in from the left, padded with blanks on the right
                    fixedValue = String.Format("{0,-" + length + "}", value);
                    break;
                case (Justification.rightBlanks):       //justify right - value fills in from the right, padded with blanks on the left
                    fixedValue = String.Format("{0," + length + "}", value);
                    break;
                case (Justification.rightZeros):           //outstanding zeroes - i.e. if you need an amount 05 then it becomes 0000000005 to satisfy the length = 10 requirement.
                    UInt64 intValue = Convert.ToUInt64(value);
                    fixedValue = String.Format("{0:D" + length + "}", intValue);
                    break;
            }
        }
    }
}
