/*
 * Numeric/special text field that justifies with blanks and, after the base checks, rejects any
 * control character below 0x20 and any letter, so digits, spaces and symbols pass.
 */
using System.IO;

namespace ICLBuilder
{
    public class NSField : TextField
    {
        public NSField(uint length, Usage usage, bool skipValidation = false)
            : base(length, usage, skipValidation)
        {
            justification = Justification.leftBlanks;
        }
        protected override void validateData()
        {
            base.validateData();
            // The first offending character throws InvalidDataException; control characters are
            // named in the message, letters are not.
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] < 0x20)
                {
                    throw new InvalidDataException("Numeric/special field data contains invalid character: '" + value[i] +
                                                   "'");
                }
                if (char.IsLetter(value[i]))
                {
                    throw new InvalidDataException("Numeric/special field data cannot contain a letter");
                }
            }
        }
    }
}
