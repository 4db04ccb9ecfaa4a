/*
 * The full set of category rows: it clears every row's amounts, reports whether any row has an
 * error on the given properties, and totals the amounts of active rows.
 */
using System.Linq;
using GenericData.Util;

namespace GenericData
{
    public class GenericDataCollection : ObservableList<GenericDataElement>
    {
        public void ResetAmounts()
        {
            foreach (var element in this)
            {
                element.ResetAmounts();
            }
        }

        public bool GetHasErrors(params string[] properties)
        {
            foreach (var element in this)
            {
                foreach (var property in properties)
                {
                    // Stops at the first non-empty error; an empty collection or no property names
                    // gives false.
                    if (!string.IsNullOrEmpty(element[property]))
                        return true;
                }
            }
            return false;

        }

        public decimal TotalAmount
        {
            // Inactive rows count as zero. For example, Credit Card at 12.34 active and Gas at
            // 3.01 inactive total 12.34.
            get { return this.Sum(data => data.Active ? data.Data.TotalAmount : 0.0m ); }
        }
    }
}
