using System.IO;

namespace ICLBuilder
{
    /// <summary>
    /// Represents numeric (N) fields in the ICL file
    /// </summary>
    public class NField : TextField
    {
        /// <summary>
        /// Initializes a new NField
        /// </summary>
        /// <param name="length">field length of this field</param>
        public NField(uint length, Usage usage, bool skipValidation = false)
            : base(length, usage, skipValidation)
        {
            justification = Justification.rightZeros;
        }

        protected override void validateData()
        {
            base.validateData();
            for (int i = 0; i < value.Length; i++)
            {
                if (!char.IsNumber(value[i]))
                {
                    throw new InvalidDataException("Numeric field can only contain characters 0-9");
                }
            }
        }
    }
}
