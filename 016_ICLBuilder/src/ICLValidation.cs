/*
 * Immutable result of a MICR check: whether it passed, plus a reason text that callers can append
 * to error messages.
 */
namespace ICLBuilder
{
    public class ICLValidation
    {
        public readonly bool validMicr;
        public readonly string reason;

        public ICLValidation(bool validMicr, string reason)
        {
            this.validMicr = validMicr;
            this.reason = reason;
        }
    }
}
