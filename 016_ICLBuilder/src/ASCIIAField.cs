/*
 * Concrete ASCII text field type that adds nothing to ASCIITextField's reading and writing.
 */
namespace ICLBuilder
{
    public class ASCIIAField : ASCIITextField
    {
        public ASCIIAField(uint length, Usage usage)
            : base(length, usage)
        {
        }
    }
}
