/*
 * Replaces the bundle header field at index 11 with a 12-character conditional field and exposes
 * it as WorkAndClientID. The field is an ASCIIANField or an ANField, as useAscii chooses.
 */
using ICLBuilder;

namespace ICLBuilder
{
    public class BundleHeaderBBT : BundleHeader
    {
        /// <summary>
        /// Kept so the property can reach the field without an index or a cast.
        /// </summary>
        private readonly TextField _workAndClientField;

        public BundleHeaderBBT(bool useAscii)
            : base()
        {
            // Calling RemoveAt and then Insert at the same index leaves every other field at its
            // position.
            this.fields.RemoveAt(11);

            if (useAscii)
                _workAndClientField = new ASCIIANField(12, Usage.Conditional);
            else
                _workAndClientField = new ANField(12, Usage.Conditional);

            this.fields.Insert(11, _workAndClientField);
        }

        public string WorkAndClientID
        {
            get
            {
                return _workAndClientField.getValue();
            }
            set
            {
                _workAndClientField.setValue(value);
            }
        }
    }
}
