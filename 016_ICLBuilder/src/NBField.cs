/*
 * Numeric-blank text field, left-justified with blanks, that after the base checks allows only
 * digits followed by trailing spaces.
 */
namespace ICLBuilder
{
    public class NBField : TextField
    {
        public NBField(uint length, Usage usage, bool skipValidation=false)
            : base(length, usage, skipValidation)
        {
            justification = Justification.leftBlanks;
        }

        protected override void validateData()
        {
            base.validateData();
            // Set at the first space; from then on only spaces may follow, so "123  " passes while
            // "12 3" and " 123" throw. This loop accepts an empty value.
            bool blanks = false;

            for (int i = 0; i < value.Length; i++)
            {
                if (!char.IsDigit(value[i]) && value[i] != ' ')
                {
                    throw new System.IO.InvalidDataException("Numericblank field can only contain digits and spaces.");
                }
                if (blanks)
                {
                    if (value[i] != ' ')
                    { 
                        throw new System.IO.InvalidDataException("Numericblank field cannot contain spaces before or within numbers");
                    }
                }
                else if (value[i] == ' ')
                {
                    blanks = true;
                }
            }
        }
    }
}
