/*
 * Concrete ASCIITextField type; its constructor passes length and usage straight to the base.
 */
namespace ICLBuilder
{
    public class ASCIINSField : ASCIITextField
    {
        public ASCIINSField(uint length, Usage usage)
            : base(length, usage)
        {
        }
    }
}
