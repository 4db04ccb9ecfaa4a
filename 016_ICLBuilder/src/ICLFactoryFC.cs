/*
 * Factory variant that builds the standard bundle header, then empties its BundleSequenceNumber
 * before returning it.
 */
namespace ICLBuilder
{
    public class ICLFactoryFC : ICLFactory
    {
        public ICLFactoryFC(string fullPath) : base(fullPath)
        {
        }

        protected override BundleHeader BuildBundleHeader()
        {
            BundleHeader result = base.BuildBundleHeader();
            result.BundleSequenceNumber = string.Empty;
            return result;
        }
    }
}
