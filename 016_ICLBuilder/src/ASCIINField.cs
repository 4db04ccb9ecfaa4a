/*
 * Forwards length and usage to ASCIITextField, always passing false as the third argument.
 */
namespace ICLBuilder
{
    public class ASCIINField : ASCIITextField
    {
        public ASCIINField(uint length, Usage usage)
            : base(length, usage, false)
        { }
    }
}
