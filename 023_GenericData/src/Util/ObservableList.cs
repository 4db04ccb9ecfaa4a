/*
 * Collection that turns any change to its membership, or to a member's properties, into one
 * parameterless GenericDataChanged event. It also links every added item back to this list as that
 * item's siblings.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace GenericData.Util
{
    public class ObservableList<T>: ObservableCollection<T> where T : Observable<T>
    {
        public event Action GenericDataChanged;

        void item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnGenericDataChanged();
        }

        private void OnGenericDataChanged()
        {
            if (GenericDataChanged != null)
            {
                GenericDataChanged();
            }
        }

        protected override void ClearItems()
        {
            foreach (var element in this)
            {
                element.PropertyChanged -= item_PropertyChanged;
            }
            base.ClearItems();
        }

        /// <summary>
        /// Removed items are unsubscribed so they stop reporting. Added items are subscribed and
        /// given this list for sibling validation. Items cleared by a reset, such as Clear, are unsubscribed.
        /// </summary>
        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var item in e.OldItems)
                {
                    var element = (T)item;
                    element.PropertyChanged -= item_PropertyChanged;
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Add || e.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var item in e.NewItems)
                {
                    var element = (T)item;
                    element.PropertyChanged += item_PropertyChanged;
                    element.SiblingElements = this;
                }
            }

            // Raised before the base notification, so GenericDataChanged listeners run before
            // CollectionChanged subscribers.
            OnGenericDataChanged();
            base.OnCollectionChanged(e);
        }

    }
}
