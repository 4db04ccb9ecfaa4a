/*
 * Forwards length and usage to ASCIITextField, always passing false as the third argument.
 */
namespace ICLBuilder
{
    public class ASCIISField : ASCIITextField
    {
        public ASCIISField(uint length, Usage usage)
            : base(length, usage, false)
        { }
    }
}
