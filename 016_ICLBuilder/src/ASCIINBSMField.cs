/*
 * Text field of a given length and usage, built with base flag false.
 */
namespace ICLBuilder
{
    public class ASCIINBSMField : ASCIITextField
    {

        public ASCIINBSMField(uint length, Usage usage ) : base(length, usage, false)
        {
        }

   }
}
