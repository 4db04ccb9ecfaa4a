/*
 * Concrete ASCII text field whose encoding and decoding come entirely from ASCIITextField.
 */
namespace ICLBuilder
{
    public class ASCIINBSMOSField : ASCIITextField
    {
        public ASCIINBSMOSField(uint length, Usage usage)
            : base(length, usage)
        {
        }
    }
}
