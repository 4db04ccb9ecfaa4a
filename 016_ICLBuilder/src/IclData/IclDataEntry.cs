/*
 * Holds one editable section/key/value entry with a lock flag and comments. Every property setter
 * raises PropertyChanged so bound views refresh. The string indexer reports a message when the key
 * is blank, and CheckForErrors reuses it. CompareTo orders entries by section alone, while
 * DeepCompare checks section, key and value for equality.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using static ICLBuilder.ICLFactory;
using System.Diagnostics.Contracts;

namespace ICLBuilder.IclData
{
	[Serializable]
	[DataContract]
	public class IclDataEntry : INotifyPropertyChanged, IComparable, IDataErrorInfo
	{
		/// <summary>
		/// Binary serialization skips this field and the lock flag, but data-contract serialization
		/// still writes both through their DataMember properties.
		/// </summary>
		[NonSerialized]
		private string _comments;
		private string _iclKey;

		private Section _iclSection;
		private string _iclValue;
		[NonSerialized]
		private bool _isLocked;

		public IclDataEntry()
		{
			IclSection = Section.File;
			IclKey = string.Empty;
			// The default value is two quote characters, not an empty string; the empty key makes
			// the indexer report an error until a key is set.
			IclValue = "\"\"";
			IsLocked = false;
			Comments = string.Empty;
		}

		/// <summary>
		/// Copies the five values but no PropertyChanged subscribers; a null entry throws on the
		/// first read.
		/// </summary>
		public IclDataEntry(IclDataEntry entry)
		{
			IclSection = entry.IclSection;
			IclKey = entry.IclKey;
			IclValue = entry.IclValue;
			IsLocked = entry.IsLocked;
			Comments = entry.Comments;
		}

		public IclDataEntry(Section section, string key, string value)
		{
			IclSection = section;
			IclKey = key;
			IclValue = value;
			IsLocked = false;
			Comments = string.Empty;
		}

		[DataMember]
		public string Comments
		{
			get { return _comments; }
			set
			{
				_comments = value;
				OnPropertyChanged("Comments");
			}
		}

		[DataMember]
		public Section IclSection
		{
			get { return _iclSection; }
			set
			{
				_iclSection = value;
				OnPropertyChanged("IclSection");
			}
		}

		[DataMember]
		public string IclKey
		{
			get { return _iclKey; }
			set
			{
				_iclKey = value;
				OnPropertyChanged("IclKey");
			}
		}

		[DataMember]
		public string IclValue
		{
			get { return _iclValue; }
			set
			{
				_iclValue = value;
				OnPropertyChanged("IclValue");
			}
		}

		[DataMember]
		public bool IsLocked
		{
			get { return _isLocked; }
			set
			{
				_isLocked = value;
				OnPropertyChanged("IsLocked");
			}
		}
		#region PROPERTIES

		/// <summary>
		/// Values for SectionEnum for use with SECTION tag, used by combo box
		/// </summary>
		public IEnumerable<Section> SectionEnumValues
		{
			get { return Enum.GetValues(typeof(Section)).Cast<Section>(); }
		}

		public string Error
		{
			// Always empty, so whole-object validation never fails and only the per-property
			// indexer reports problems.
			get { return string.Empty; }
		}

		/// <summary>
		///  this property, called automatically when xaml textbox changes, checks errors 
		/// </summary>
		/// <param name="propertyName">propertyname that is being checked</param>
		/// <returns></returns>
		public string this[string propertyName]
		{
			get
			{
				string errorMsg = string.Empty;

				// check that key is not empty
				if (propertyName == "IclKey")
				{
					// Whitespace-only keys also fail, since "   " trims to empty; a null key
					// (possible through the section/key/value constructor) throws here instead.
					if (this.IclKey.Trim() == string.Empty)
					{
						errorMsg = "Key cannot be empty.";
					}
				}

				return errorMsg;
			}
		}
		#endregion

		#region NOTIFYPROERTYCHANGED
		/// <summary>
		/// Keeps subscribed views out of binary serialization of the entry.
		/// </summary>
		[field: NonSerialized]
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName = null)
		{
			// Reading the delegate into a local first means an unsubscribe between the null check
			// and the call cannot leave it null.
			var handler = PropertyChanged;
			if (handler != null)
			{
				var e = new PropertyChangedEventArgs(propertyName);
				handler(this, e);
			}
		}
		#endregion // NOTIFYPROERTYCHANGED

		#region FUNCTIONS

		/// <summary>
		/// Checks the key for errors
		/// </summary>
		/// <param name="errorMessage">error message</param>
		/// <returns>bool true if an error was found, false otherwise</returns>
		internal bool CheckForErrors(out string errorMessage)
		{	
			// Returns true with the message set when the key is blank, and false with an empty
			// message otherwise.
			return ((errorMessage = this["IclKey"]) != string.Empty) ;
		}

		public  int CompareTo(Object obj)
		{
			IclDataEntry iclDataEntry = obj as IclDataEntry;

			if (iclDataEntry == null)
			{
				throw new ArgumentException("Object is not BankIclData.");
			}

			// Only the section is compared, so two entries in the same section sort as equal
			// whatever their keys.
			return IclSection.CompareTo(iclDataEntry.IclSection);
		}

		/// <summary>
		/// Custom deepcompare function to see if objects have the same section, key and value
		/// </summary>
		public bool DeepCompare(IclDataEntry iclDataEntry)
		{
			// Uses ordinal string equality and ignores comments and the lock flag; a null argument
			// throws.
			return (IclSection == iclDataEntry.IclSection
				&& IclKey == iclDataEntry.IclKey
				&& IclValue == iclDataEntry.IclValue
			);
		}
		#endregion // FUNCTIONS

	}
}
