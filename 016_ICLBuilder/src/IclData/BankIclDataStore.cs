/*
 * Keeps per-bank ICL settings as an observable list of BankIclData and stores it on disk twice: as
 * DataContract XML and as a BinaryFormatter file beside it with the same name and a .bin
 * extension. Readers load either file through the CreateDataStoreFrom methods, which sort banks by
 * name and return null when the file can't be read. Callers then look up one bank's entries as a
 * dictionary keyed by section, or as a collection. Change events from each bank item and from the
 * list itself are raised again as this store's PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.IO;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;
using static ICLBuilder.ICLFactory;

namespace ICLBuilder.IclData
{
    [Serializable]
    [DataContract]
    public class BankIclDataStore : INotifyPropertyChanged
    {
        internal static readonly string BankIclDataXmlFile = "BankIclData.xml";
        internal static readonly string BankIclDataBinaryFile = "BankIclData.bin";
        internal static readonly string IclConfigFolder = "ICLConfig";
        /// <summary>
        /// Static fields initialize in the order they are written, so this line must stay below the
        /// folder and file name fields it combines; it is computed once, the first time the type is
        /// used.
        /// </summary>
        internal static readonly string DefaultBinaryFullPath = Path.Combine(AppPath, IclConfigFolder, BankIclDataBinaryFile);

        protected static string AppPath
        {
            get
            {
                // Any exception from finding the entry assembly's folder, such as a host with no
                // entry assembly, makes the path fall back to a fixed subfolder of the common
                // application data folder.
                try
                {

                    var result = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
                    return result;
                }
                catch
                {
                    var result = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Example Vendor");
                    return result;
                }
            }
        }

        private ObservableCollection<BankIclData> _bankIclDataCollection;

        internal BankIclDataStore()
        {
            _bankIclDataCollection = new ObservableCollection<BankIclData>();
            BankIclDataCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(BankIclDataCollectionChanged);
        }

        /// <summary>
        /// Being a DataMember property rather than the field, the XML serializer writes and reads
        /// through this getter and setter.
        /// </summary>
        [DataMember]
        internal ObservableCollection<BankIclData> BankIclDataCollection
        {
            get { return _bankIclDataCollection; }
            set
            {
                if (_bankIclDataCollection == value)
                {
                    return;
                }

                // Only the new list is subscribed here, and no CollectionChanged event fires for
                // the items it already holds.
                _bankIclDataCollection = value;
                _bankIclDataCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(BankIclDataCollectionChanged);
            }
        }

        /// <summary>
        /// Keeps subscribers out of the binary file, since only the event's backing field is
        /// marked.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Returns null in two cases that the caller can't tell apart: the binary file couldn't be
        /// read, or no bank in it has exactly this name.
        /// </summary>
        public static Dictionary<ICLFactory.Section, Dictionary<string, string>> LoadBankIclDataDictionary(string bankName, string fullPath = null)
        {
            if (fullPath == null)
            {
                fullPath = DefaultBinaryFullPath;
            }
            var bankIcldata = CreateDataStoreFromBinary(fullPath);

            // If null then the bin file is invalid (corrupt, etc), gracefully handle this case
            if (bankIcldata == null)
            {
                return null;
            }

            return bankIcldata.GetBankIclDataDictionary(bankName);
        }

        // Trys to create a data store from the bin.
        // If the file is corrupt, this specific exception is handled and a null is returned (this indicates an invalid file)
        // All other exceptions, including generic ones, will throw.
        internal static BankIclDataStore CreateDataStoreFromBinary(string fullPath)
        {
            BankIclDataStore result;

            try
            {
                result = Deserialize<BankIclDataStore>(fullPath);
            }
            catch (SerializationException)
            {
                // A file that is missing, or is held open by someone else, raises an IOException
                // subtype, so it also ends here as null.
                return null;
            }
            catch (IOException)
            {
                return null;
            }

            // Sorting replaces the list with a new one; each bank object moves over with the
            // handlers it already got in OnDeserialized.
            result.Sort();
            return result;
        }

        // Trys to create a data store from the xml.
        // If the file is corrupt, this specific exception is handled and a null is returned (this indicates an invalid file)
        // All other exceptions, including generic ones, will throw.
        internal static BankIclDataStore CreateDataStoreFromXml(string fullPath)
        {
            BankIclDataStore result;

            try
            {
                result = DeserializeDataContract<BankIclDataStore>(fullPath);
            }
            catch (SerializationException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }

            result.Sort();
            return result;
        }

        /// <summary>
        /// The name match is exact and case-sensitive. If two banks share a name, the first in list
        /// order wins; after Sort that is still their original relative order, because OrderBy is
        /// stable. With no match, the result is null.
        /// </summary>
        internal Dictionary<ICLFactory.Section, Dictionary<string, string>> GetBankIclDataDictionary(string bankName)
        {
            return BankIclDataCollection.Where(bankIclData => bankIclData.BankName == bankName).Select(bankIclData => bankIclData.GetIclDataEntryDictionary()).FirstOrDefault();
        }

        internal ObservableCollection<IclDataEntry> GetBankIclDataCollection(string bankName)
        {
            return BankIclDataCollection.Where(bankIclData => bankIclData.BankName == bankName).Select(bankIclData => bankIclData.GetIclDataEntryCollection()).FirstOrDefault();
        }

        /// <summary>
        /// Unlike CreateDataStoreFromXml, this neither sorts nor catches errors, and it returns a
        /// new store without changing this one.
        /// </summary>
        internal BankIclDataStore Load(string fullPath)
        {
            return DeserializeDataContract<BankIclDataStore>(fullPath);
        }

        /// <summary>
        /// Writes the XML first, then the binary copy. For example, ICLConfig/BankIclData.xml also
        /// produces ICLConfig/BankIclData.bin, the default file that LoadBankIclDataDictionary
        /// reads.
        /// </summary>
        internal void Save(string fullPath)
        {
            // If the read only attribute is set, we need to unset it.  Otherwise exception.
            if (File.Exists(fullPath))
            {
                File.SetAttributes(fullPath, File.GetAttributes(fullPath) & ~FileAttributes.ReadOnly);
            }

            SerializeDataContract(fullPath, this);

            var directory = Path.GetDirectoryName(fullPath);
            var fileNameNoExt = Path.GetFileNameWithoutExtension(fullPath);
            var bin = Path.Combine(directory, fileNameNoExt + ".bin");

            // If the read only attribute is set, we need to unset it.  Otherwise exception.
            if (File.Exists(bin))
            {
                File.SetAttributes(bin, File.GetAttributes(bin) & ~FileAttributes.ReadOnly);
            }

            Serialize(bin, this);
        }

        internal void Sort()
        {
            var sorted = BankIclDataCollection.OrderBy(bankIclData => bankIclData.BankName);
            // Going through the property setter makes the new list raise change events into this
            // store as well.
            BankIclDataCollection = new ObservableCollection<BankIclData>(sorted);
        }

        private void OnPropertyChanged(string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler == null)
            {
                return;
            }

            // A null name, as sent after any list change, tells listeners by convention that the
            // whole object may have changed.
            var args = new PropertyChangedEventArgs(propertyName);
            handler(this, args);
        }

        private void BankIclDataCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Handlers are added to banks as they join the list and removed as they leave, so a
            // change on any bank in the list is passed on through BankIclDataPropertyChanged.
            if (e.NewItems != null)
            {
                foreach (BankIclData bankIclData in e.NewItems)
                {
                    bankIclData.PropertyChanged += new PropertyChangedEventHandler(BankIclDataPropertyChanged);
                }
            }

            if (e.OldItems != null)
            {
                foreach (BankIclData bankIclData in e.OldItems)
                {
                    bankIclData.PropertyChanged -= new PropertyChangedEventHandler(BankIclDataPropertyChanged);
                }
            }

            OnPropertyChanged();
        }

        private void BankIclDataPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        private static T DeserializeDataContract<T>(string fullPath)
        {
            var serializer = new DataContractSerializer(typeof(T));

            using (var stream = File.OpenRead(fullPath))
            {
                return (T)serializer.ReadObject(stream);
            }
        }

        private static void SerializeDataContract(string fullPath, object obj)
        {
            var serializer = new DataContractSerializer(obj.GetType());

            using (var stream = File.Create(fullPath))
            {
                serializer.WriteObject(stream, obj);
            }
        }

        private static T Deserialize<T>(string fullPath)
        {
            var formatter = new BinaryFormatter();

            // FileShare.None opens the file for exclusive use, so the read fails with an
            // IOException while another handle has the file open.
            using (var stream = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.None))
            {
                return (T)formatter.Deserialize(stream);
            }
        }

        private static void Serialize(string fullPath, Object obj)
        {
            var formatter = new BinaryFormatter();

            using (var stream = new FileStream(fullPath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                formatter.Serialize(stream, obj);
            }
        }

        /// <summary>
        /// Neither serializer runs the constructor, so the list and item subscriptions it would
        /// normally set up are attached here, after the data has been read back.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext streamingContext)
        {
            BankIclDataCollection.CollectionChanged += new NotifyCollectionChangedEventHandler(BankIclDataCollectionChanged);

            foreach (var bankIclData in BankIclDataCollection)
            {
                bankIclData.PropertyChanged += new PropertyChangedEventHandler(BankIclDataPropertyChanged);
            }
        }
    }
}
