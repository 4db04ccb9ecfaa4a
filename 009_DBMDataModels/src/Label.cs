using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace DBMDataModels
{
    /// <summary>
    /// An operator label (A to D): a value entered by the operator or taken from the context, kept
    /// until its hold rule resets it, and optionally prompted for.
    /// </summary>
    [DataContract]
    public class Label : INotifyPropertyChanged, IDataErrorInfo
    {
        private string data = "";

        public Label(string name)
        {
            Name = name;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public bool Enabled { get; set; }

        [DataMember]
        public DataHold DataType { get; set; }

        [DataMember]
        public AutoPrompt Prompt { get; set; }

        [DataMember]
        public string Data
        {
            get { return data; }
            set
            {
                data = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Data"));
            }
        }

        public bool AutoPromptNeeded
        {
            get { return Enabled && (Prompt == AutoPrompt.Always || (Prompt == AutoPrompt.WhenBlank && String.IsNullOrEmpty(Data))); }
        }

        public void Reset()
        {
            Data = "";
        }

        /// <summary>
        /// An enabled label needs a value.
        /// </summary>
        public string this[string columnName]
        {
            get { return columnName == "Data" && Enabled && String.IsNullOrEmpty(Data) ? "Label " + Name + " needs a value." : ""; }
        }

        public string Error
        {
            get { return null; }
        }
    }
}
