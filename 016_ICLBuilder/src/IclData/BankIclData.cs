/*
 * Holds one bank's exchange-file settings together with a list of section/key/value entries, and
 * relays changes from the list and from each entry as PropertyChanged on the bank. The
 * IclDataEntryCollection setter, which the constructors use, subscribes to CollectionChanged; that handler
 * then subscribes to each added entry's PropertyChanged and unsubscribes from each removed one.
 * Validation runs through the indexer: CheckForErrors covers the bank's own names, and
 * DeepCheckForErrors also checks each entry. GetIclDataEntryDictionary turns the entries into
 * per-section key/value maps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;

namespace ICLBuilder.IclData {
	[Serializable]
	[DataContract]
	public class BankIclData : INotifyPropertyChanged, IComparable, IDataErrorInfo {
		#region Events
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		#endregion

		#region Data members
		private string _bankName;
		[NonSerialized]
		private string _comments;

		private ObservableCollection<IclDataEntry> _iclDataEntryCollection;

		[NonSerialized]
		private string _iniFileName;

		[NonSerialized]
		private bool _isLegacy, _isLocked;
		#endregion

		#region Constructors

		public BankIclData() {
			BankName = string.Empty;
			Comments = string.Empty;
			IniFileName = string.Empty;
			IsLegacy = false;
			IsLocked = false;

			IclDataEntryCollection = new ObservableCollection<IclDataEntry>();
		}

		/// <summary>
		/// Entries are deep-copied by the chained constructor, so editing the copy's entries leaves
		/// the source's entries untouched.
		/// </summary>
		public BankIclData(BankIclData bankIclData)
			: this(bankIclData.IclDataEntryCollection) {
			BankName = bankIclData.BankName;
			Comments = bankIclData.Comments;
			IniFileName = bankIclData.IniFileName;
			IsLegacy = bankIclData.IsLegacy;
			IsLocked = bankIclData.IsLocked;
		}

		public BankIclData(IEnumerable<IclDataEntry> iclDataEntryList) {
			BankName = string.Empty;
			Comments = string.Empty;
			IniFileName = string.Empty;
			IsLegacy = false;
			IsLocked = false;

			IclDataEntryCollection = new ObservableCollection<IclDataEntry>();
			// Each entry is added as a new IclDataEntry copy, and each Add raises
			// CollectionChanged, which hooks that copy's PropertyChanged.
			foreach (IclDataEntry iclDataEntry in iclDataEntryList)
				IclDataEntryCollection.Add(new IclDataEntry(iclDataEntry));
		}

		#endregion

		#region Public Properties

		[DataMember]
		public string BankName {
			get {
				return _bankName;
			}
			set {
				_bankName = value;
				OnPropertyChanged("BankName");
			}
		}

		[DataMember]
		public string Comments {
			get {
				return _comments;
			}
			set {
				_comments = value;
				OnPropertyChanged("Comments");
			}
		}

		[DataMember]
		internal ObservableCollection<IclDataEntry> IclDataEntryCollection {
			get {
				return _iclDataEntryCollection;
			}
			set {
				_iclDataEntryCollection = value;
				if (_iclDataEntryCollection != null) {
					_iclDataEntryCollection.CollectionChanged += IclDataEntryCollectionChanged;
				}
			}
		}

		[DataMember]
		public string IniFileName {
			get {
				return _iniFileName;
			}
			set {
				_iniFileName = value;
				OnPropertyChanged("IniFileName");
			}
		}

		[DataMember]
		public bool IsLegacy {
			get {
				return _isLegacy;
			}
			set {
				_isLegacy = value;
				OnPropertyChanged("IsLegacy");
			}
		}

		[DataMember]
		public bool IsLocked {
			get {
				return _isLocked;
			}
			set {
				_isLocked = value;
				OnPropertyChanged("IsLocked");
			}
		}

		#endregion

		#region Protected Methods

		/// <summary>
		/// A null name tells bound listeners that every property may have changed.
		/// </summary>
		protected virtual void OnPropertyChanged(string propertyName = null) {
			if (PropertyChanged == null)
				return;
			var args = new PropertyChangedEventArgs(propertyName);
			PropertyChanged(this, args);
		}

		#endregion

		#region Helper methods

		public string Error {
			get {
				return string.Empty;
			}
		}

		/// <summary>
		/// The indexer returns an empty string when the property is valid and a message otherwise;
		/// names it does not check always return empty.
		/// </summary>
		public string this[string propertyName] {
			get {
				var result = string.Empty;
				if (propertyName == "BankName") {
					if (BankName.Trim() == string.Empty) {
						result = "Bank name cannot be empty.";
					}
				}
				if (propertyName == "IniFileName") {
					if (string.IsNullOrEmpty(IniFileName) || string.IsNullOrEmpty(Path.GetFileNameWithoutExtension(IniFileName))) {
						result = "INI file name cannot be empty.";
					}
					else {
						// The extension match is exact and case-sensitive: "bank.ini" passes but
						// "bank.INI" gets this message, while ".ini" alone fails the earlier test
						// because its name part is empty.
						if (Path.GetExtension(IniFileName) != ".ini") {
							result = "INI file name needs a '.ini' extension.";
						}
					}
				}
				return result;
			}
		}

		/// <summary>
		/// Returns true when an error is found, with the first message in errorMessage; BankName is
		/// checked before IniFileName.
		/// </summary>
		internal bool CheckForErrors(out string errorMessage) {
			if ((errorMessage = this["BankName"]) != string.Empty) return true;
			return (errorMessage = this["IniFileName"]) != string.Empty;
		}

		public int CompareTo(object obj) {
			var bankIclData = obj as BankIclData;
			if (bankIclData == null) {
				throw new ArgumentException("Object is not BankIclData.");
			}

			// Ordinal comparison orders by character code, so "Zeta" sorts before "alpha".
			return string.Compare(BankName, bankIclData.BankName, StringComparison.Ordinal);
		}

		/// <summary>
		/// On the first entry with an error, it returns true and passes out that entry; if the
		/// error is in the bank's own names, iclDataEntry stays null.
		/// </summary>
		internal bool DeepCheckForErrors(out IclDataEntry iclDataEntry, out string errorMessage) {
			iclDataEntry = null;
			if (CheckForErrors(out errorMessage)) return true;
			foreach (IclDataEntry e in IclDataEntryCollection) {
				if (!e.CheckForErrors(out errorMessage)) {
					continue;
				}
				iclDataEntry = e;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Entries are compared by position, so the same entries in a different order count as
		/// different; bank name and comments are not compared.
		/// </summary>
		public bool DeepCompareTo(BankIclData bankIclData) {
			if (IclDataEntryCollection.Count != bankIclData.IclDataEntryCollection.Count) {
				return false;
			}

			for (int i = 0; i < this.IclDataEntryCollection.Count; i++) {
				if (!IclDataEntryCollection[i].DeepCompare(bankIclData.IclDataEntryCollection[i])) {
					return false;
				}
			}
			return true;
		}

		internal ObservableCollection<IclDataEntry> GetIclDataEntryCollection() {
			// Each entry is copied, so the caller can change the result without touching this
			// bank.
			var collection = new ObservableCollection<IclDataEntry>(IclDataEntryCollection.Select(iclDataEntry => new IclDataEntry(iclDataEntry)));
			return collection;
		}

		internal Dictionary<ICLFactory.Section, Dictionary<string, string>> GetIclDataEntryDictionary() {
			var keyValueDictionary = new Dictionary<ICLFactory.Section, Dictionary<string, string>>();

			// Allocate sections
			foreach (ICLFactory.Section section in Enum.GetValues(typeof(ICLFactory.Section))) {
				// Every section in the enum gets a map, so lookups by section never miss, even
				// when the section has no entries.
				keyValueDictionary[section] = new Dictionary<string, string>();
			}

			// Create keyvalue pairs
			foreach (IclDataEntry iclDataEntry in IclDataEntryCollection) {
				// A key may appear only once within a section; the same key in two different
				// sections is allowed.
				if (keyValueDictionary[iclDataEntry.IclSection].ContainsKey(iclDataEntry.IclKey)) {
					throw new DuplicateIclDataEntryException(iclDataEntry);
				}
				// Drops the first and last character of the value, so a five-character value
				// yields its middle three; a value shorter than two characters makes Substring
				// throw.
				var newValue = iclDataEntry.IclValue.Substring(1, iclDataEntry.IclValue.Length - 2);
				keyValueDictionary[iclDataEntry.IclSection][iclDataEntry.IclKey] = newValue;
			}
			return keyValueDictionary;
		}

		internal void IclDataEntryCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
			if (e.NewItems != null) {
				foreach (object newItem in e.NewItems) {
					var iclDataEntry = newItem as IclDataEntry;
					if (iclDataEntry != null) iclDataEntry.PropertyChanged += IclDataEntryPropertyChanged;
				}
			}
			if (e.OldItems != null) {
				foreach (object oldItem in e.OldItems) {
					var iclDataEntry = oldItem as IclDataEntry;
					if (iclDataEntry != null) iclDataEntry.PropertyChanged -= IclDataEntryPropertyChanged;
				}
			}
			// Any add, remove or reset is reported as a change to all properties.
			OnPropertyChanged(null);
		}

		/// <summary>
		/// Forwards an entry's change under that entry's property name, so bound editors revalidate
		/// the bank.
		/// </summary>
		private void IclDataEntryPropertyChanged(object sender, PropertyChangedEventArgs e) {
			OnPropertyChanged(e.PropertyName);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext streamingContext) {
			// Deserialization does not run the constructors, so the list and entry handlers are
			// attached again here.
			IclDataEntryCollection.CollectionChanged -= IclDataEntryCollectionChanged;
			IclDataEntryCollection.CollectionChanged += IclDataEntryCollectionChanged;
			foreach (var iclDataEntry in IclDataEntryCollection) {
				iclDataEntry.PropertyChanged += IclDataEntryPropertyChanged;
			}
		}
		#endregion
	}
}
