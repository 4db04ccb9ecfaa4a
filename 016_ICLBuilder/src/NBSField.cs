/*
 * Text field justified with rightBlanks that, after the base checks, allows only leading spaces
 * followed by digits.
 */
namespace ICLBuilder
{
    public class NBSField : TextField
    {
        public NBSField(uint length, Usage usage, bool skipValidation=false)
            : base(length, usage, skipValidation)
        {
            justification = Justification.rightBlanks;
        }

        protected override void validateData()
        {
            base.validateData();
            // Set at the first digit; from then on only digits may follow, so "  123" passes while
            // "123 " and "1 23" throw. char.IsDigit also accepts non-ASCII decimal digits.
            bool digits = false;

            for (int i = 0; i < value.Length; i++)
            {
                if (!char.IsDigit(value[i]) && value[i] != ' ')
                {
                    throw new System.IO.InvalidDataException("NBS field can only contain digits and spaces.");
                }
                if (digits)
                {
                    if (!char.IsDigit(value[i]))
                    {
                        throw new System.IO.InvalidDataException("NBS field cannot contain spaces after or within numbers");
                    }
                }
                else if (char.IsDigit(value[i]))
                {
                    digits = true;
                }
            }
        }
    }
}
