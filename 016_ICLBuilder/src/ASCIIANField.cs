/*
 * Left-justified ASCII alphameric field; its constructor always passes false for skipping
 * validation.
 */
namespace ICLBuilder
{
    public class ASCIIANField : ASCIITextField
    {
        public ASCIIANField(uint length, Usage usage) : base(length, usage, false)
        {
            this.justification = TextField.Justification.leftBlanks;
        }
    }
}
