using System.Runtime.Serialization;
using GenericData.Util;

namespace GenericData.DataTypes
{
    /// <summary>
    /// One amount of a list category.
    /// </summary>
    [DataContract]
    public class ListDataElement : Observable<ListDataElement>
    {
        private decimal _amount;

        [DataMember]
        public decimal Amount
        {
            get { return _amount; }
            set
            {
                _amount = value;
                OnPropertyChanged("Amount");
            }
        }
    }
}
