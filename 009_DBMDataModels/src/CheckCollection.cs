/*
 * Holds scanned cheques in order and keeps each cheque's 1-based Position in step with its place
 * in the list. Each added cheque is subscribed to, and any property change on one becomes a Reset
 * notification for the whole list; removing or clearing unsubscribes again. Removal renumbers
 * automatically, while updatePositions renumbers everything from a chosen start.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using DepositProcessing;

namespace DBMDataModels
{
    public class CheckCollection : ObservableCollection<CheckInfoModel>, INotifyPropertyChanged
    {

        /// <summary>
        /// One shared delegate instance, so the same handler can be detached in RemoveItem and
        /// ClearItems.
        /// </summary>
        private PropertyChangedEventHandler contentItemListener;
        public event PropertyChangedEventHandler PropertyChanged;

        public CheckCollection()
            : base()
        {
            contentItemListener = new PropertyChangedEventHandler(item_PropertyChanged);
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        protected override void InsertItem(int index, CheckInfoModel item)
        {
            // Positions are 1-based, so inserting at index 0 gives Position 1. Items after the
            // insertion point each move up by one.
            item.Position = index + 1;
            item.PropertyChanged += contentItemListener;
            base.InsertItem(index, item);
            incrementPositionsAfter(index + 1);
        }
        protected override void RemoveItem(int index)
        {
            this[index].PropertyChanged -= contentItemListener;
            base.RemoveItem(index);
            // Runs after the base removal, so the items that moved down into index and beyond each
            // lose one; e.g. removing the second of positions 1, 2, 3 leaves 1, 2.
            decrementPositionsAfter(index);
        }

        public void incrementPositionsAfter(int index)
        {
            foreach (CheckInfoModel checkToIncrement in this.Where(p => IndexOf(p) >= index))
            {
                checkToIncrement.Position++;
            }
        }

        public void decrementPositionsAfter(int index)
        {
            foreach (CheckInfoModel checkToIncrement in this.Where(p => IndexOf(p) >= index))
            {
                checkToIncrement.Position--;
            }
        }

        /// <summary>
        /// Numbers every cheque from istart in list order and separately numbers only the in-pocket
        /// ones for BottomPosition. E.g. istart 1, with A and C in pocket and B not, gives
        /// Positions 1, 2, 3 and BottomPositions 1 for A and 2 for C.
        /// </summary>
        public void updatePositions(int istart)
        {
            int ifront = istart;
            int iback = istart;
            foreach (CheckInfoModel check in this.ToArray())
            {
                check.Position = ifront++;
                if (check.InPocket)
                {
                    check.BottomPosition = iback++;
                }
                
            }
        }

        protected override void ClearItems()
        {
            foreach (CheckInfoModel check in Items)
            {
                check.PropertyChanged -= contentItemListener;
            }
            base.ClearItems();
        }

        /// <summary>
        /// Replaces the base event, so handlers attached to the collection are raised by
        /// OnCollectionChanged below.
        /// </summary>
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        private void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change to any property of any cheque is reported as a full Reset, not as a change
            // to one item.
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
        
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            if (this.CollectionChanged != null)
            {
                try
                {
                    // Exceptions thrown by handlers are swallowed, so one failing subscriber does
                    // not stop the change that raised the event.
                    this.CollectionChanged(this, e);
                }
                catch { }
            }
        }

        
        /// <summary>
        /// Setting the mode through this property raises no notification, unlike SetSortMode.
        /// </summary>
        public int CurrentSortMode
        {
            get
            {
                return (int)sortMode;
            }
            set
            {
                sortMode = (SortMode)value;
            }
        }
        public String[] sortModes
        {
            get
            {
                return Enum.GetNames(typeof(SortMode));
            }

        }

        private SortMode sortMode;

        public void SetSortMode(SortMode sortMode)
        {
            this.sortMode = sortMode;
            OnPropertyChanged("CurrentSortMode");
        }

        /// <summary>
        /// Builds test checks based on test data
        /// </summary>
        [Conditional("DEBUG")]
        public virtual void BuildTestData()
        {
            String testPath    = @"C:\tellerImages\";
            String testXmlFile = @"checks.txt";
            System.IO.Stream file = System.IO.File.Open(testPath + testXmlFile, System.IO.FileMode.Open);
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter deserializer = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            List<ProcessedCheck> l = (List<ProcessedCheck>)deserializer.Deserialize(file);
            file.Close();



            List<CheckInfoModel> checks = new List<CheckInfoModel>();
            CheckInfoModel check;

            foreach (ProcessedCheck pc in l)
            {
                check = new CheckInfoModel();
                check.ComputedCAR = pc.Car;
                try
                {
                    // A Car value that does not parse as a decimal gives an Amount of 0.
                    check.Amount = decimal.Parse(pc.Car.ToString());
                }
                catch
                {
                    check.Amount = 0;
                }
                check.PercentConfidence = pc.CarConfidence;
                check.MICR = pc.Micr;

                checks.Add(check);
            }
            // Adding in ascending confidence gives the least certain cheques the lowest positions.
            var sorted = from ci in checks
                         orderby ci.PercentConfidence
                         select ci;

            foreach (CheckInfoModel c in sorted)
            {
                Add (c);
            }

        }



 

    }
}
