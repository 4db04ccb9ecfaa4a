/*
 * Keeps four labels, A to D, and clears or fills them at sub-batch, batch and day boundaries
 * according to each label's DataHold type. LabelList builds a fresh collection of the four on each
 * read, so every query and loop here walks the same fixed set.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;


namespace DBMDataModels
{
    [DataContract]
    public class LabelCollection
    {
        public LabelCollection()
        {
            LabelA = new Label("A");
            LabelB = new Label("B");
            LabelC = new Label("C");
            LabelD = new Label("D");
        }

        /// <summary>
        /// A new collection on each read, so adding to or removing from it changes nothing stored
        /// here.
        /// </summary>
        public ObservableCollection<Label> LabelList => new ObservableCollection<Label> { LabelA, LabelB, LabelC, LabelD };

        [DataMember]
        public Label LabelA { get; private set; }

        [DataMember]
        public Label LabelB { get; private set; }

        [DataMember]
        public Label LabelC { get; private set; }
        
        [DataMember]
        public Label LabelD { get; private set; }

        public bool AutoPromptNeeded => LabelList.Any(label => label.AutoPromptNeeded);

        /// <summary>
        /// True when any enabled label returns non-empty text from its "Data" indexer.
        /// </summary>
        public bool HasErrors => LabelList.Any(label => label.Enabled && !String.IsNullOrEmpty(label["Data"]));

        public void EndSubBatch()
        {
            foreach (Label label in LabelList.Where(label => label.DataType == DataHold.Manual))
                label.Reset();
        }
        
        /// <summary>
        /// Resets Manual and Batch labels; Day, Account, Profile and Operator labels keep their
        /// values.
        /// </summary>
        public void EndBatch()
        {
            foreach (Label label in LabelList.Where(label => label.DataType == DataHold.Manual || label.DataType == DataHold.Batch))
                label.Reset();
        }

        public void EndDay()
        {
            foreach (Label label in LabelList)
                label.Reset();
        }

        /// <summary>
        /// Fills only Profile, Account and Operator labels from the batch and user; other labels
        /// are left as they are.
        /// </summary>
        public void SetContextSpecificLabels(Batch currentBatch, string user)
        {
            foreach (Label label in LabelList)
            {
                if (label.DataType == DataHold.Profile)
                    label.Data = currentBatch.BatchProfile.Name;
                if (label.DataType == DataHold.Account)
                    label.Data = currentBatch.depositAccountNumber;
                if (label.DataType == DataHold.Operator)
                    label.Data = user;
            }
        }
    }
}
