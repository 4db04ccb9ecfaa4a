/*
 * Defines a text field that is left-justified with blanks. After the base checks, it rejects any
 * character that sorts below the space character.
 */
using System.IO;

namespace ICLBuilder
{
    public class ANSField : TextField
    {
        public ANSField(uint length, Usage usage, bool skipValidation = false) : base(length, usage, skipValidation)
        {
            this.justification = TextField.Justification.leftBlanks;
        }

        protected override void validateData()
        {
            base.validateData();
            for (int i = 0; i < this.value.Length; i++)
            {
                char toCheck = this.value[i];
                // Codes below 32 are control characters, so a tab (9) or a newline (10) throws,
                // while everything from space upward passes.
                if (toCheck < ' ')
                    throw new InvalidDataException("Field data contains invalid character: '"+toCheck+"'");
            }
        }
    }
}
