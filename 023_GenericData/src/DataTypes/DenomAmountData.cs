/*
 * Holds coin or note rows, each with a value and a piece count. The total is the sum of each row's
 * value times its count, and it is re-announced whenever the list or a row changes.
 */
using System.Linq;
using GenericData.Util;

namespace GenericData.DataTypes
{
    public class DenomAmountData : AmountData
    {
        private ObservableList<DenomDataElement> _denomList = new ObservableList<DenomDataElement>();

        public DenomAmountData()
        {
            _denomList.GenericDataChanged += () => OnPropertyChanged("TotalAmount");
        }

        public ObservableList<DenomDataElement> DenomList
        {
            get { return _denomList; }
            set
            {
                _denomList = value;
                _denomList.GenericDataChanged += () => OnPropertyChanged("TotalAmount");
            }
        }

        public override decimal TotalAmount
        {
            get { return DenomList.Sum(f => f.Amount);   }
        }

        /// <summary>
        /// Keeps the denominations and zeroes only the counts, so the row values survive a reset.
        /// </summary>
        public override void Clear()
        {
            foreach (var data in _denomList)
            {
                data.PieceCount = 0;
            }
        }

        /// <summary>
        /// Checks every property of every row, whatever column is asked for, and returns the first
        /// non-empty error. One negative entry therefore marks the row's whole denomination set
        /// invalid.
        /// </summary>
        public override string this[string columnName]
        {
            get
            {
                foreach (var data in _denomList)
                {
                    foreach (var prop in data.GetType().GetProperties())
                    {
                        var error = data[prop.Name];

                        if (!string.IsNullOrEmpty(error))
                            return error;
                    }
                }

                return "";
            }
        }
    }
}
