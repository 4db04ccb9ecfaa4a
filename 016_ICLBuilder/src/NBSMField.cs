/*
 * Defines a text field that is right-justified with blanks. After the base checks, it accepts only
 * digits, spaces, hyphens and asterisks and throws InvalidDataException on anything else.
 */
using System.IO;

namespace ICLBuilder
{
    public class NBSMField : TextField
    {
        public NBSMField(uint length, Usage usage, bool skipValidation = false) : base(length, usage, skipValidation)
        {
            this.justification = TextField.Justification.rightBlanks;
        }

        protected override void validateData()
        {
            base.validateData();

            for (int i = 0; i < this.value.Length; i++)
            {
                char toCheck = this.value[i];
                // char.IsDigit also accepts non-ASCII decimal digits, such as Arabic-Indic ones.
                if (!char.IsDigit(toCheck) && (toCheck != ' ') && (toCheck != '-') && (toCheck != '*'))
                    throw new System.IO.InvalidDataException("NBSM field data contains invalid character: '"+toCheck+"'");

            }
        }
    }
}
