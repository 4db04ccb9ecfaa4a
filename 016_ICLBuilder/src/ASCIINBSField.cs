/*
 * ASCII text field that keeps the base justification and never asks to skip validation.
 */
namespace ICLBuilder
{
    public class ASCIINBSField : ASCIITextField
    {
        public ASCIINBSField(uint length, Usage usage) : base(length, usage, false)
        {
        }
    }
}
