/*
 * Represents one category row: a name, an Active flag, a data kind and the amount data for that
 * kind. Choosing TypeOfData swaps in fresh, empty amount data of the matching class. Any change
 * inside the amount data is re-raised as a Data change so that bindings refresh. Category is
 * validated for emptiness and for uniqueness against the other rows in the same list, and every
 * other column is passed to the amount data's own validation.
 */
using System.Linq;
using System.Runtime.Serialization;
using System.Windows;
using GenericData.Util;

namespace GenericData
{
    [DataContract]
    [KnownType(typeof(DataTypes.SingleAmountData))]
    [KnownType(typeof(DataTypes.ListAmountData))]
    [KnownType(typeof(DataTypes.DenomAmountData))]
    public class GenericDataElement : Observable<GenericDataElement>
    {
        public GenericDataElement()
        {
            _data.PropertyChanged += (s, e) => OnPropertyChanged("Data");
        }

        [DataMember]
        public string Category
        {
            get { return _category; }
            set
            {
                _category = value;
                OnPropertyChanged("Category");

                // Sibling rows re-run their Category validation, so a row that just became a
                // duplicate, or stopped being one, updates its error on both rows.
                UpdateSiblings("Category");
            }
        }
        private string _category = string.Empty;

        [DataMember]
        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                OnPropertyChanged("Active");
            }
        }
        private bool _active = true;

        private DataTypes.DataType _typeOfData;
        [DataMember]
        public DataTypes.DataType TypeOfData
        {
            get { return _typeOfData; }
            set
            {
                _typeOfData = value;

                // Any amounts entered under the old kind are discarded. A value matching no case
                // leaves the old Data in place.
                switch (_typeOfData)
                {
                    case DataTypes.DataType.Single:
                        Data = new DataTypes.SingleAmountData();
                        break;
                    case DataTypes.DataType.List:
                        Data = new DataTypes.ListAmountData();
                        break;
                    case DataTypes.DataType.Denom:
                        Data = new DataTypes.DenomAmountData();
                        break;
                }

                OnPropertyChanged("TypeOfData");
                OnPropertyChanged("Data");
            }
        }

        private AmountData _data = new DataTypes.SingleAmountData();

        [DataMember(Order = 1)]
        public AmountData Data
        {
            get { return _data; }
            set
            {
                _data = value;
                _data.PropertyChanged += (s, e) => OnPropertyChanged("Data");
            }
        }

        public override string this[string columnName]
        {
            get
            {
                // The count includes this row itself, so subtracting one leaves the number of
                // other rows with the same name. For example, two rows named Coin give 2 - 1 = 1,
                // which is an error on both rows.
                if (columnName == "Category")
                {
                    if (string.IsNullOrEmpty(_category))
                        return "Category cannot be empty.";
                    else if ((SiblingElements.Count(item => item.Category == Category) - 1) > 0)
                        return "Category must be unique.";
                    else
                        return "";

                }
                // All other columns go to the amount data. Only DenomAmountData overrides its
                // indexer, so single and list data report no errors.
                return Data[columnName];
            }
        }

        public void ResetAmounts()
        {
            _data.Clear();
        }
    }
}
