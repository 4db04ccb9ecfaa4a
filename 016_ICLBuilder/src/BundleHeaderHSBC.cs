/*
 * Adapts the bundle header by swapping the field at index 11 for a mandatory 12-character
 * numeric-blank field, exposed as a deposit account number.
 */
namespace ICLBuilder
{
    public class BundleHeaderHSBC : BundleHeader
    {
        public BundleHeaderHSBC()
        {
            this.fields.RemoveAt(11);  // bundle header - hsbc deposit account field
            this.fields.Insert(11, new NBField(12, Usage.Mandatory));
        }

        public string HSBCDepositAccountNumber
        {
            get { return ((NBField)fields[11]).getValue(); }
            set { ((NBField)fields[11]).setValue(value); }
        }
    }
}
