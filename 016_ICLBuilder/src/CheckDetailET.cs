/*
 * Check detail variant whose MICR-derived fields at indexes 1 to 5 keep their types, lengths and
 * usages but are built with skipValidation set to true.
 */
namespace ICLBuilder
{
    public class CheckDetailET : CheckDetail
    {
        public CheckDetailET()
            : base()
        {
            replaceField(1, new NBSMField(15, Usage.Conditional, true));
            replaceField(2, new NSField(1, Usage.Conditional, true));
            replaceField(3, new NField(8, Usage.Mandatory, true));
            replaceField(4, new NField(1, Usage.Mandatory, true));
            replaceField(5, new NBSMOSField(20, Usage.Conditional, true));
        }
        /// <summary>
        /// Removing and inserting at the same index leaves every other field in place, so the
        /// inherited properties still cast the right entries.
        /// </summary>
        private void replaceField(int position, Field field)
        {
            fields.RemoveAt(position);
            fields.Insert(position, field);
        }
    }
}
