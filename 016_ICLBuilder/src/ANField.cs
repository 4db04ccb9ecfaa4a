/*
 * Defines an alphameric text field that is left-justified with blanks. After the base checks pass,
 * its value may hold only letters, digits and spaces; anything else throws InvalidDataException.
 */
using System.IO;

namespace ICLBuilder
{
    public class ANField : TextField
    {
        public ANField(uint length, Usage usage, bool skipValidation = false) : base(length, usage, skipValidation)
        {
            this.justification = TextField.Justification.leftBlanks;
        }

        protected override void validateData()
        {
            base.validateData();
            for (int i = 0; i < this.value.Length; i++)
            {
                char toCheck = this.value[i];
                // char.IsLetterOrDigit accepts any Unicode letter or digit, not only A–Z and 0–9,
                // while a hyphen or period fails.
                if (!char.IsLetterOrDigit(toCheck) && (toCheck != ' '))
                    throw new InvalidDataException("Alphameric field can only contain letters, digits, and spaces");
            }
        }
    }
}
