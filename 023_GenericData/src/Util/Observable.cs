/*
 * Base for entries that report their own property changes and answer per-column validation through
 * an indexer that subclasses override. An entry can also re-raise a change on every entry in the
 * list it belongs to. The self-referencing type constraint lets SiblingElements hold entries of
 * the concrete type, so the base can call their protected OnPropertyChanged.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace GenericData.Util
{
    [DataContract]
    public abstract class Observable<T> : INotifyPropertyChanged, IDataErrorInfo where T : Observable<T>
    {
        #region INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string property)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }

        /// <summary>
        /// Re-raises the change on every entry in the same list, so each one re-reads validation
        /// that depends on the others, such as category uniqueness. It does nothing until a list
        /// has assigned SiblingElements.
        /// </summary>
        protected void UpdateSiblings(string property)
        {
            if (SiblingElements != null)
            {
                foreach (var element in SiblingElements)
                {
                    element.OnPropertyChanged(property);
                }
            }
        }

        #endregion INotifyPropertyChanged

        #region IDataErrorInfo

        public ObservableList<T> SiblingElements
        {
            get { return _siblingElements; }
            set { _siblingElements = value; }
        }
        private ObservableList<T> _siblingElements;

        /// <summary>
        /// Reports no error for any column unless a subclass overrides it.
        /// </summary>
        public virtual string this[string columnName]
        {
            get { return string.Empty; }
        }

        // Error as a whole is not used.
        public string Error { get { return null; } }

        #endregion IDataErrorInfo
    }
}
