/*
 * Holds one amount, which is also the total. Setting it raises both SingleAmount and TotalAmount
 * so that totals bound elsewhere refresh, and Clear goes through the setter for the same reason.
 */
namespace GenericData.DataTypes
{
    public class SingleAmountData : AmountData
    {
        private decimal _singleAmount;

        public decimal SingleAmount
        {
            get { return _singleAmount; }
            set
            {
                _singleAmount = value;
                OnPropertyChanged("SingleAmount");
                OnPropertyChanged("TotalAmount");
            }
        }

        public override decimal TotalAmount
        {
            get { return _singleAmount; }
        }

        public override void Clear()
        {
            SingleAmount = 0.0m;
        }
    }
}
