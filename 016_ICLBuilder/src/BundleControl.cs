/*
 * Defines the "70" bundle control record as an ordered list of seven fields whose lengths, given
 * as each field's first argument, add up to 80. The constructor fixes the order and writes the
 * record type into field 0. Each property reads or writes one field by its list index, so the Add
 * order and the property indices must change together. The closing 25-length field has no
 * property. The WF subclass keeps this layout and only clears writeRecordLength.
 */
using System;

namespace ICLBuilder
{
    /// <summary>
    /// Creates a 70 record which is the Bundle Control
    /// </summary>
    public class BundleControl : Record
    {
        public BundleControl()
        {
            // This is assigned before the fields exist; it is copied into field 0 once the list is
            // built.
            recordType = "70";

            fields.Add(new NField(2, Usage.Mandatory, false));
            fields.Add(new NField(4, Usage.Mandatory, false));
            fields.Add(new NField(12, Usage.Mandatory, false));
            fields.Add(new NField(12, Usage.Conditional, false));
            fields.Add(new NField(5, Usage.Mandatory, false));
            fields.Add(new ANSField(20, Usage.Conditional, false));
            fields.Add(new BField(25));


            ((NField)fields[0]).setValue(this.recordType);
        }

        public String ItemsWithintheBundleCount
        {
            get { return ((NField)fields[1]).getValue(); }
            set { ((NField)fields[1]).setValue(value); }
        }

        public String BundleTotalAmount
        {
            get { return ((NField)fields[2]).getValue(); }
            set { ((NField)fields[2]).setValue(value); }
        }

        public String MICRValidTotalAmount
        {
            get { return ((NField)fields[3]).getValue(); }
            set { ((NField)fields[3]).setValue(value); }
        }

        public String ImagesWithintheBundleCount
        {
            get { return ((NField)fields[4]).getValue(); }
            set { ((NField)fields[4]).setValue(value); }
        }

        public String UserField
        {
            get { return ((ANSField)fields[5]).getValue(); }
            set { ((ANSField)fields[5]).setValue(value); }
        }
    }

    public class BundleControlWF : BundleControl
    {
        public BundleControlWF()
        {
            this.writeRecordLength = false;
        }
    }
}
