/*
 * Groups a bundle header, an ordered list of items and a bundle control, and serializes them to a
 * stream in that order. The header and control are set through properties and items through
 * addItem or the Items list, and writeData uses each one as it stands at that moment.
 */
using System.Collections.Generic;
using System.IO;

namespace ICLBuilder
{
    public class Bundle
    {
        BundleHeader bundleHeader;
        List<ICLItem> ICLItems = new List<ICLItem>();
        BundleControl bundleControl;

        public BundleHeader BundleHeader
        {
            get
            {
                return bundleHeader;
            }
            set
            {
                this.bundleHeader = value;
            }
        }

        /// <summary>
        /// Returns the live list, so adding to it has the same effect as calling addItem.
        /// </summary>
        public List<ICLItem> Items
        {
            get
            {
                return ICLItems;
            }
        }

        public BundleControl BundleControl
        {
            get
            {
                return this.bundleControl;
            }
            set
            {
                this.bundleControl = value;
            }
        }

        public Bundle()
        {
            
        }

        public void addItem(ICLItem item)
        {
            ICLItems.Add(item);
        }

        public void writeData(Stream stream)
        {
            // Both bundleHeader and bundleControl must be assigned first, or a
            // NullReferenceException is thrown here or at the final step.
            bundleHeader.writeData(stream);
            foreach (ICLItem item in ICLItems)
            {
                item.writeData(stream);
            }
            bundleControl.writeData(stream);
        }
    }
}
