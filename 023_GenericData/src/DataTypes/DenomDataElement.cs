/*
 * One denomination row: a piece value, a piece count and their product as the amount, for example
 * 0.25 times 8 gives 2.00. Validation flags a negative value or a negative count.
 */
using System.Runtime.Serialization;
using GenericData.Util;

namespace GenericData.DataTypes
{
    [DataContract]
    public class DenomDataElement : Observable<DenomDataElement>
    {
        public override string this[string columnName]
        {
            get
            {
                if(columnName == "PieceValue")
                    return (PieceValue < 0) ? "Value cannot be negative." : "";

                if(columnName == "PieceCount")
                    return (decimal.ToInt32(PieceCount) < 0) ? "Count cannot be negative." : "";

                return string.Empty;
            }
        }

        [DataMember]
        public decimal PieceValue
        {
            get { return _pieceValue; }
            set
            {
                _pieceValue = value;
                OnPropertyChanged("PieceValue");
            }
        }
        private decimal _pieceValue;

        [DataMember]
        public decimal PieceCount
        {
            get { return _pieceCount;}
            set
            {
                _pieceCount = value;
                OnPropertyChanged("PieceCount");
            }
        }
        private decimal _pieceCount;

        /// <summary>
        /// Computed on each read and never stored.
        /// </summary>
        public decimal Amount
        {
            get { return _pieceCount*_pieceValue; }
        }
    }
}
