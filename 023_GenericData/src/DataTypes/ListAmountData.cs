/*
 * Holds a list of amounts whose total is their sum. It raises a TotalAmount change whenever the
 * list's membership or any item in it changes, so bound totals refresh.
 */
using System.Linq;
using GenericData.Util;

namespace GenericData.DataTypes
{
    public class ListAmountData : AmountData
    {
        private ObservableList<ListDataElement> _nums = new ObservableList<ListDataElement>();

        public ObservableList<ListDataElement> AmountList
        {
            get { return _nums; }
            // Subscribes to the new list so that later edits keep refreshing the total.
            set
            {
                _nums = value;
                _nums.GenericDataChanged += () => OnPropertyChanged("TotalAmount");
            }
        }

        public override decimal TotalAmount
        {
            get { return AmountList.Sum(f => f.Amount); }
        }

        public ListAmountData()
        {
            _nums.GenericDataChanged += () => OnPropertyChanged("TotalAmount");
        }

        /// <summary>
        /// The list's change event raises TotalAmount afterwards, so clearing also updates the
        /// total.
        /// </summary>
        public override void Clear()
        {
            _nums.Clear();
        }
    }
}
