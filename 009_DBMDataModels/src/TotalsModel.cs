/*
 * Keeps the counted and declared sides of one deposit and works out their difference and balance
 * state. Counted notes are held per batch, sub-batch and denomination, counted coins in a
 * JetSortBatch, cheques as one total and other items in a GenericDataCollection. Declared values
 * are either per-category totals or one overall figure. Every setter raises change notifications
 * for each total that depends on it, so bound views refresh. Add merges another model's counted
 * values into this one. The currency is guessed from the exact set of note denominations counted,
 * while CheckType comes from a machine-wide registry setting that is read once.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using Microsoft.Win32;
using System.Linq;
using GenericData;

namespace DBMDataModels
{
    [DataContract]
    public class TotalsModel : INotifyPropertyChanged
    {

        private const int defaultBatchNumber = -1;
        /// <summary>
        /// Static, so only the first instance constructed reads the registry, and every later
        /// instance shares that value.
        /// </summary>
        private static string checkType;
        /// <summary>
        /// Counted notes nested as batch, then sub-batch, then denomination mapped to a note count;
        /// e.g. [0][1][20]=3 means three 20 notes in sub-batch 1 of batch 0.
        /// </summary>
        [DataMember] private readonly Dictionary<int, Dictionary<int, Dictionary<decimal, int>>> _cashTotals;

        public event PropertyChangedEventHandler PropertyChanged;

        private void OnPropertyChanged(string p)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(p));
            }
        }

        public TotalsModel()
        {

            // Created up front so that addCoin and Add can call into it straight away.
            CoinDenominations = new JetSortBatch();
            
            SetCheckType();
            _cashTotals = new Dictionary<int, Dictionary<int, Dictionary<decimal, int>>>();
            // Starts with a zero-count placeholder batch, so Denominations lists the usual notes
            // before anything is counted.
            setDefaultCashBatch();
        }

        private void SetCheckType()
        {
            try
            {
                if (checkType != null)
                {
                    return;
                }
                // Any failure here falls through to the catch and gives USD. That covers a missing
                // key, because OpenSubKey then returns null, and it also covers a refused
                // open.
                using (RegistryKey registry = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\LanviTo\VELLENO\Deposit", false))
                {
                    checkType = (string)registry.GetValue("DepositCurrency", "USD");
                    // Only a three-letter value is kept, so a value of length 2 or 4 becomes USD;
                    // a value that is not a string fails the cast and ends in the catch.
                    if (checkType.Length != 3)
                    {
                        checkType = "USD";
                    }
                }
            }
            catch
            {
                checkType = "USD";
            }
        }

        /// <summary>
        /// Positive when more was counted than declared; e.g. counted 105.00 against declared
        /// 100.00 gives 5.00.
        /// </summary>
        public decimal Difference { get { return CountedTotal - DeclaredTotal; } }
        /// <summary>
        /// Blank while nothing is declared, so an undeclared deposit shows no difference instead of
        /// the whole counted amount.
        /// </summary>
        public string DifferenceText { get { return DeclaredTotal == 0 ? "" : (CountedTotal - DeclaredTotal).ToString("0.00"); } }
        
        [DataMember]
        public GenericDataCollection DeclaredGenericDataElements
        {
            get { return declaredGenericDataElements; }
            set
            {
                declaredGenericDataElements = value;
                OnPropertyChanged("DeclaredGenericTotal");
                OnPropertyChanged("DeclaredTotal");
                OnPropertyChanged("Difference");
                OnPropertyChanged("DifferenceText");
                OnPropertyChanged("Balanced");
            }
        }

        /// <summary>
        /// Returns 1 when something is declared and the counts match it, -1 when they differ, and 0
        /// when the declared total is zero. E.g. with 100 declared, a count of 100 gives 1 and a
        /// count of 95 gives -1.
        /// </summary>
        public int Balanced
        {
            get
            {
                if (DeclaredTotal != 0 && Difference  == 0)
                {
                    return 1;
                }
                if (DeclaredTotal != 0 && Difference != 0)
                {
                    return -1;
                }
                return 0;
            }
        }

        bool declaredByDs;
        public bool DeclaredByDs
        {
            get
            {
                return declaredByDs;
            }
            set
            {
                declaredByDs = value;
                OnPropertyChanged("DeclaredByDs");
            }
        }

        public decimal DeclaredGenericTotal
        {
            get { return declaredGenericDataElements != null ? declaredGenericDataElements.TotalAmount : 0; }
        }

        [DataMember]
        public GenericDataCollection CountedGenericDataElements
        {
            get { return countedGenericDataElements; }
            set
            {
                countedGenericDataElements = value;
                OnPropertyChanged("CountedGenericTotal");
                OnPropertyChanged("CountedTotal");
                OnPropertyChanged("Difference");
                OnPropertyChanged("DifferenceText");
                OnPropertyChanged("Balanced");
            }
        }
        public decimal CountedGenericTotal
        {
            get { return countedGenericDataElements != null ? countedGenericDataElements.TotalAmount : 0; }
        }

        [DataMember]
        public decimal DeclaredCheckTotal
        {
            get { return declaredCheckTotal; }
            set
            {
                // -1 means "no value": assigning it keeps the previous total but still raises the
                // notifications.
                declaredCheckTotal = value == -1 ? declaredCheckTotal : value;
                OnPropertyChanged("DeclaredCheckTotal");
                OnPropertyChanged("DeclaredTotal");
                OnPropertyChanged("Difference");
                OnPropertyChanged("DifferenceText");
                OnPropertyChanged("Balanced");
            }
        }
       
        [DataMember]
        public decimal CountedCheckTotal
        {
            get { return countedCheckTotal; }
            set
            {
                // Same -1 rule as DeclaredCheckTotal.
                countedCheckTotal = value == -1 ? countedCheckTotal : value;
                OnPropertyChanged("CountedCheckTotal");
                OnPropertyChanged("CountedTotal");
                OnPropertyChanged("Difference");
                OnPropertyChanged("DifferenceText");
                OnPropertyChanged("Balanced");
            }
        }

        public decimal CountedTotal
        {
            get
            {
                // Sums every counted category; generic items are included only once a collection
                // has been assigned.
                decimal dr = CountedCashTotal + CountedCheckTotal + CountedCoinTotal;
                if (CountedGenericDataElements != null)
                {
                    dr += CountedGenericDataElements.TotalAmount;    
                }
                
                return dr;
            }
        }

        [DataMember]
        public decimal DeclaredTotal
        {
            get
            {
                // When any declared part is non-zero, the parts win and their sum is cached in
                // declaredTotal. A directly set overall figure shows only while every part is
                // zero; e.g. cash 80 and cheques 20 read as 100 whatever was set directly.
                if (DeclaredCashTotal != 0 || DeclaredCheckTotal != 0 || DeclaredCoinTotal != 0 || (DeclaredGenericDataElements != null && (DeclaredGenericDataElements.TotalAmount != 0)))
                {
                    declaredTotal = DeclaredCashTotal + DeclaredCheckTotal + DeclaredCoinTotal + (DeclaredGenericDataElements != null ? DeclaredGenericDataElements.TotalAmount : 0);
                }
                return declaredTotal;
            }
            set
            {
                // A different overall figure clears the per-category values and the generic
                // amounts, so the getter then returns the figure as set. E.g. setting 250 zeroes
                // cash, cheques and coins, and DeclaredTotal reads 250.
                if(DeclaredTotal != value)
                {
                    DeclaredCashTotal = 0;
                    DeclaredCheckTotal = 0;
                    DeclaredCoinTotal = 0;
                    if(DeclaredGenericDataElements != null)
                    {
                        DeclaredGenericDataElements.ResetAmounts();
                    }
                }
                declaredTotal = value;
                OnPropertyChanged("DeclaredTotal");
                OnPropertyChanged("Difference");
                OnPropertyChanged("DifferenceText");
                OnPropertyChanged("Balanced");
            }
        }
     
        [DataMember]
        public decimal DeclaredCashTotal
        {
            get
            {
                return declaredCashTotal;
            }
            set
            {
                // Same -1 rule as DeclaredCheckTotal.
                declaredCashTotal = value == -1 ? declaredCashTotal : value;
                OnPropertyChanged("DeclaredCashTotal");
                OnPropertyChanged("DeclaredTotal");
                OnPropertyChanged("Difference");
                OnPropertyChanged("DifferenceText");
                OnPropertyChanged("Balanced");
            }
        }

        [DataMember]
        public decimal DeclaredCoinTotal
        {
            get
            {
                return declaredCoinTotal;
            }
            set
            {
                // Same -1 rule as DeclaredCheckTotal.
                declaredCoinTotal = value == -1 ? declaredCoinTotal : value;
                OnPropertyChanged("DeclaredCoinTotal");
                OnPropertyChanged("DeclaredTotal");
                OnPropertyChanged("Difference");
                OnPropertyChanged("DifferenceText");
                OnPropertyChanged("Balanced");
            }
        }

        public decimal CountedCoinTotal
        {
            get
            {
                if (CoinDenominations == null)
                    return 0;
                return CoinDenominations.Total;
            }
        }

        public decimal CountedCashTotal
        {
            get
            {
                // Adds denomination times count over every batch and sub-batch; e.g. {20:3, 5:2}
                // in one sub-batch and {10:1} in another give 80.
                decimal dr = 0;
                foreach (int batch in _cashTotals.Keys)
                {
                    foreach (int subBatch in _cashTotals[batch].Keys)
                    {
                        foreach (decimal denom in _cashTotals[batch][subBatch].Keys)
                        {
                            dr += denom * _cashTotals[batch][subBatch][denom];
                        }
                    }
                }
                return dr;
            }
        }

        /// <summary>
        /// Merges note counts from all batches into one map from denomination to count; e.g. 20:3
        /// in one batch and 20:2 in another give 20:5. A denomination held with count zero still
        /// appears as a key.
        /// </summary>
        public Dictionary<decimal, int> Denominations
        {
            get
            {
                Dictionary<decimal, int> dr = new Dictionary<decimal, int>();
                foreach (int batch in _cashTotals.Keys)
                {
                    foreach (int subBatch in _cashTotals[batch].Keys)
                    {
                        foreach (decimal denom in _cashTotals[batch][subBatch].Keys)
                        {
                            if (dr.ContainsKey(denom))
                            {
                                dr[denom] += _cashTotals[batch][subBatch][denom];
                                continue;
                            }
                            dr[denom] = _cashTotals[batch][subBatch][denom];
                        }
                    }
                }

                return dr;
            }
        }

        [DataMember]

        public JetSortBatch CoinDenominations
        {
            get
            {
                return coinDenominations;
            }
            set
            {
                coinDenominations = value;
                OnPropertyChanged("CountedCoinTotal");
                OnPropertyChanged("CountedTotal");
                OnPropertyChanged("Difference");
                OnPropertyChanged("DifferenceText");
                OnPropertyChanged("Balanced");

            }
        }

        public string CheckType {
            get
            {
                return checkType;
            }
        }



        /// <summary>
        /// A currency is chosen only when the counted denominations are exactly one of these sets,
        /// in any order. Any other set, including the placeholder's 1 to 100, gives USD. E.g. only
        /// 5, 10, 20 and 50 give GBP, but one extra 100 gives USD.
        /// </summary>
        public string CurrencyType
        {
            get
            {
                if (DenomsExist(2, 5, 10, 20, 50, 100, 1000))
                {
                    return "CAD";
                }
                else if (DenomsExist(5, 10, 20, 50, 100, 200, 500))
                {
                    return "EUR";
                }
                else if (DenomsExist(5, 10, 20, 50, 100, 200))
                {
                    return "TRY";
                }
                else if (DenomsExist(5, 10, 20, 50))
                {
                    return "GBP";
                }
                else if (DenomsExist(1, 5, 10, 20, 50))
                {
                    return "JOD";
                }
                return "USD";
            }
        }

        private GenericData.GenericDataCollection declaredGenericDataElements;

        private void setDefaultCashBatch()
        {
            _cashTotals[defaultBatchNumber] = new Dictionary<int, Dictionary<decimal, int>>();
            _cashTotals[defaultBatchNumber][defaultBatchNumber] = new Dictionary<decimal, int>();
            _cashTotals[defaultBatchNumber][defaultBatchNumber][1] = 0;
            _cashTotals[defaultBatchNumber][defaultBatchNumber][2] = 0;
            _cashTotals[defaultBatchNumber][defaultBatchNumber][5] = 0;
            _cashTotals[defaultBatchNumber][defaultBatchNumber][10] = 0;
            _cashTotals[defaultBatchNumber][defaultBatchNumber][20] = 0;
            _cashTotals[defaultBatchNumber][defaultBatchNumber][50] = 0;
            _cashTotals[defaultBatchNumber][defaultBatchNumber][100] = 0;
        }

        /// <summary>
        /// Appends each incoming batch under a key one above the highest key held (0 when none) and
        /// ignores the incoming keys; e.g. with batches 0 and 1 held, two incoming batches become 2
        /// and 3. Inner dictionaries are stored by reference and are not copied.
        /// </summary>
        private void addCashTotals(Dictionary<int, Dictionary<int, Dictionary<decimal, int>>> currencyBatches)
        {
            // Dropped first so the placeholder's zero counts do not sit among real batches or
            // inflate the key count.
            removeDefaultBatch();
            foreach (int index in currencyBatches.Keys)
            {
                _cashTotals[_cashTotals.Count == 0 ? 0 : _cashTotals.Keys.Max() + 1] = currencyBatches[index];
            }
            OnPropertyChanged("CountedCashTotal");
            OnPropertyChanged("CountedTotal");
            OnPropertyChanged("Difference");
            OnPropertyChanged("DifferenceText");
            OnPropertyChanged("Balanced");
        }

        /// <summary>
        /// Replaces, rather than adds to, any counts already held for this batch and sub-batch; the
        /// caller's dictionary is kept by reference.
        /// </summary>
        public void addCashTotals(int batch, int subBatch, Dictionary<decimal, int> denominations)
        {
            removeDefaultBatch();
            if (!_cashTotals.ContainsKey(batch))
            {
                _cashTotals[batch] = new Dictionary<int, Dictionary<decimal, int>>();
            }
            _cashTotals[batch][subBatch] = denominations;
            OnPropertyChanged("CountedCashTotal");
            OnPropertyChanged("CountedTotal");
            OnPropertyChanged("Difference");
            OnPropertyChanged("DifferenceText");
            OnPropertyChanged("Balanced");
        }

        public void addCoin(JetSortBatch batch)
        {
            CoinDenominations.add(batch);
            OnPropertyChanged("CountedCoinTotal");
            OnPropertyChanged("CountedTotal");
            OnPropertyChanged("Difference");
            OnPropertyChanged("DifferenceText");
            OnPropertyChanged("Balanced");
        }

        private void removeDefaultBatch()
        {
            // Has an effect only once, because the placeholder is created solely in the
            // constructor.
            if (_cashTotals.ContainsKey(defaultBatchNumber))
            {
                _cashTotals.Remove(defaultBatchNumber);
            }
        }

        private bool DenomsExist(params decimal[] denoms)
        {
            // The keys are sorted first, so they must match the set of denoms (listed in ascending
            // order) whatever order they were counted in.
            return Denominations.Keys.OrderBy(denom => denom).SequenceEqual(denoms);
        }

        /// <summary>
        /// Merges only counted coins, note batches and the cheque total. Declared values and
        /// generic items stay as they were, though every total is announced again.
        /// </summary>
        public void Add(TotalsModel totals)
        {
            CoinDenominations.add(totals.CoinDenominations);
            addCashTotals(totals._cashTotals);
            CountedCheckTotal += totals.CountedCheckTotal;
            OnPropertyChanged("DeclaredCashTotal");
            OnPropertyChanged("DeclaredCoinTotal");
            OnPropertyChanged("DeclaredGenericTotal");
            OnPropertyChanged("DeclaredCheckTotal");
            OnPropertyChanged("DeclaredTotal");
            OnPropertyChanged("CountedCashTotal");
            OnPropertyChanged("CountedCoinTotal");
            OnPropertyChanged("CountedGenericTotal");
            OnPropertyChanged("CountedCheckTotal");
            OnPropertyChanged("CountedTotal");
            OnPropertyChanged("Difference");
            OnPropertyChanged("DifferenceText");
            OnPropertyChanged("Balanced");
        }

        decimal declaredCheckTotal;
        decimal countedCheckTotal;
        /// <summary>
        /// Holds either a directly set overall figure or the last sum that the DeclaredTotal getter
        /// computed.
        /// </summary>
        decimal declaredTotal;
        decimal declaredCashTotal;
        decimal declaredCoinTotal;
        private GenericData.GenericDataCollection countedGenericDataElements;

        private JetSortBatch coinDenominations;



    }
}
