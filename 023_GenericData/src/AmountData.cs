/*
 * Common base for the three amount kinds: each reports a TotalAmount, can clear its own amounts
 * and announces changes to its Additive flag.
 */
using GenericData.Util;

namespace GenericData
{
    public abstract class AmountData : Observable<AmountData>
    {
        private bool _additive;
        public abstract decimal TotalAmount { get; }

        public abstract void Clear();

        public bool Additive
        {
            get { return _additive; }
            set
            {
                _additive = value;
                OnPropertyChanged("Additive");
            }
        }
    }
}
