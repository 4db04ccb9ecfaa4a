/*
 * Forwards length and usage to ASCIITextField, always passing false as the third argument.
 */
namespace ICLBuilder
{
    public class ASCIINBField : ASCIITextField
    {
        public ASCIINBField(uint length, Usage usage) :
            base(length, usage, false)
        { }
    }
}
