/*
 * Supplies a shared static collection of sample rows, built on first access and replaceable
 * through the setter.
 */
namespace GenericData.Util
{
    public class DataSource
    {
        private static GenericDataCollection _list;
        public static GenericDataCollection List
        {
            // Built once; later reads return the same instance until the setter replaces it.
            get { return _list ?? (_list = new GenericDataCollection
            {
                CreateElement("Credit Card", DataTypes.DataType.Single, 12.34m),
                CreateElement("Debit Card", DataTypes.DataType.Single, 10.13m),
                CreateElement("Coupon", DataTypes.DataType.List, 22.22m, 63.21m, 32.11m),

                CreateElement("Coin", DataTypes.DataType.Denom),
                CreateElement("Gas", DataTypes.DataType.Single, 3.01m)
            }); }
            set { _list = value; }
        }

        private static bool _add;
        public static bool Add
        {
            get { return _add; }
            set { _add = value; }
        }

        private static GenericDataElement CreateElement(string category, DataTypes.DataType dataType, params decimal[] amounts)
        {
            // Setting TypeOfData creates the empty amount data that the casts below fill.
            var element = new GenericDataElement { Category = category, TypeOfData = dataType};

            // One amount fills a Single entry, several amounts fill a List entry, and none leaves
            // the data empty, as for Coin. The casts rely on the amount count matching the chosen
            // type.
            if (amounts.Length == 1)
                ((DataTypes.SingleAmountData)element.Data).SingleAmount = amounts[0];

            if (amounts.Length > 1)
                foreach (var num in amounts)
                    ((DataTypes.ListAmountData) element.Data).AmountList.Add(new DataTypes.ListDataElement {Amount = num});

            return element;
        }

    }
}
