/*
 * Makes the list raise its own PropertyChanged whenever an item, or an object that a watch
 * function picks from an item, changes a property. Handlers are attached as items arrive and
 * detached as they leave or the list is cleared.
 */
using System;
using System.Collections.Generic;

namespace VelroTo
{
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.ComponentModel;

    public class ObservableList<T> : ObservableCollection<T>
    {
        /// <summary>
        /// Each function maps an item to a further object whose changes also count as a change of
        /// the list.
        /// </summary>
        private readonly List<Func<T, INotifyPropertyChanged>> _watches = new List<Func<T, INotifyPropertyChanged>>();

        public ObservableList(params Func<T, INotifyPropertyChanged>[] watches)
        {
            _watches.AddRange(watches);
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // The base event fires before handlers are wired, so subscribers see the collection
            // change first.
            base.OnCollectionChanged(e);

            // A replace event fills both NewItems and OldItems, so the incoming item is subscribed
            // and the outgoing one released.
            if (e.NewItems != null)
                foreach (T item in e.NewItems)
                {
                    foreach (var watch in _watches)
                    {
                        watch(item).PropertyChanged += ElementChanged;
                    }
                    var npc = item as INotifyPropertyChanged;
                    if (npc != null)
                        npc.PropertyChanged += ElementChanged;
                }

            if (e.OldItems != null)
                foreach (T item in e.OldItems)
                {
                    foreach (var watch in _watches)
                    {
                        watch(item).PropertyChanged -= ElementChanged;
                    }
                    
                    var npc = item as INotifyPropertyChanged;
                    if (npc != null)
                        npc.PropertyChanged -= ElementChanged;
                }
        }

        /// <summary>
        /// Clearing raises a reset event without OldItems, so handlers are detached here while the
        /// items are still present.
        /// </summary>
        protected override void ClearItems()
        {
            foreach (T item in Items)
            {
                foreach (var watch in _watches)
                {
                    watch(item).PropertyChanged -= ElementChanged;
                }

                var npc = item as INotifyPropertyChanged;
                if (npc != null)
                    npc.PropertyChanged -= ElementChanged;
            }
            base.ClearItems();
        }

        /// <summary>
        /// Any item change is forwarded as a PropertyChanged event of the list itself, without
        /// naming the property.
        /// </summary>
        private void ElementChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(string.Empty));
        }
    }
}
