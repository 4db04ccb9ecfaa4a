/*
 * Holds an alphabetic text field, left-justified with blanks, that rejects any character other
 * than a letter or a space once the base TextField checks pass.
 */
namespace ICLBuilder
{
    public class AField : TextField
    {
        public AField(uint length, Usage usage, bool skipValidation=false)
            : base(length, usage, skipValidation)
        {
            justification = Justification.leftBlanks;
        }

        protected override void validateData()
        {
            base.validateData();

            // char.IsLetter accepts any Unicode letter, so accented letters pass too.
            for (int i = 0; i < value.Length; i++)
            {
                if (!char.IsLetter(value[i]) && value[i] != ' ')
                {
                    throw new System.IO.InvalidDataException("Alphabetic field can only contain letters and spaces");
                }
            }
        }
    }
}
