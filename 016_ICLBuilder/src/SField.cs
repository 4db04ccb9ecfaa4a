using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// Represents special characters (S) in the ICL file<para/>
    /// Special characters are any characters not in the European character set
    /// </summary>
    public class SField : TextField
    {
        public SField(uint length, Usage usage, bool skipValidation = false)
            : base(length, usage, skipValidation)
        {
            justification = Justification.leftBlanks;
        }

        protected override void validateData()
        {
            base.validateData();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] < 32)
                {
                    throw new InvalidDataException("Field data contains invalid character: '" + value[i] + "'");
                }
                if (char.IsLetterOrDigit(value[i]) || value[i] == ' ')
                {
                    throw new InvalidDataException("Special character field cannot contain letters, digits, or spaces");
                }
            }
        }
    }
}
