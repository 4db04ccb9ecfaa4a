using System.Collections.Generic;
using System.Data;

namespace EvbeVio
{
    /// <summary>
    /// A document inserted into the database while a sub-batch is imported; DocID is -1 when none was.
    /// </summary>
    public class InsertedDocData
    {
        public long DocID = -1;
        public string DocType;
        public bool Front;
        public bool Back;
    }

    /// <summary>
    /// State of one sub-batch of a device: active until ENDSUB, then waiting until the images of
    /// every validated document have arrived, then complete. ValidationDone hands the sub-batch
    /// XML to the batch, which writes it.
    /// </summary>
    public class SubBatchInProcess
    {
        public string SubBatchStartTime;
        public string SubBatchEndTime;
        public string SubBatchNumber;
        public string SubBatchDocumentCount;
        public string SubBatchTextFieldA;
        public string SubBatchTextFieldB;
        public string SubBatchTextFieldC;
        public string SubBatchTextFieldD;
        public string SubBatchTextFieldE;
        public string SubBatchTextFieldF;
        public string sSubBatchDirPath;
        public string sSubBatchInformationFilePath;
        public DataSet subBatchMessage;
        // the device sends a front and a back image for each document
        public bool dualImages = false;

        public event CASubBatchComplete ValidationDone;

        private bool Ended = false;
        private bool Canceled = false;
        private bool Cleared = false;
        private Dictionary<uint, int> imagesReceived = new Dictionary<uint, int>();
        private HashSet<uint> documentsValidated = new HashSet<uint>();
        private Dictionary<long, InsertedDocData> insertedDocs = new Dictionary<long, InsertedDocData>();

        public void Cancel()
        {
            Canceled = true;
        }

        public bool SetCancelState
        {
            set { Canceled = value; }
        }

        public bool IsCanceled
        {
            get { return Canceled; }
        }

        /// <summary>Not ended yet.</summary>
        public bool Active
        {
            get { return !Ended; }
        }

        /// <summary>Ended, but images of validated documents are still expected.</summary>
        public bool Waiting
        {
            get { return Ended && !IsBatchComplete; }
        }

        public bool IsBatchComplete
        {
            get
            {
                if (!Ended)
                    return false;
                if (Canceled || Cleared)
                    return true;
                int expected = dualImages ? 2 : 1;
                foreach (uint sequenceNumber in documentsValidated)
                {
                    int received;
                    if (!imagesReceived.TryGetValue(sequenceNumber, out received) || received < expected)
                        return false;
                }
                return true;
            }
        }

        public void End()
        {
            Ended = true;
            CheckBatchStatus();
        }

        /// <summary>ENDSUB with a count of -1: nothing more is waited for.</summary>
        public void ForceClear()
        {
            Cleared = true;
        }

        /// <summary>
        /// Hands the sub-batch XML on while the sub-batch runs and once it is complete.
        /// </summary>
        public void CheckBatchStatus()
        {
            if ((!Ended || IsBatchComplete) && ValidationDone != null)
            {
                ValidationDone(subBatchMessage, sSubBatchDirPath);
            }
        }

        public bool DocumentBelongs(uint sequenceNumber)
        {
            return !Ended || documentsValidated.Contains(sequenceNumber) || imagesReceived.ContainsKey(sequenceNumber);
        }

        public void AddDocumentReceived(uint sequenceNumber)
        {
            bool wasWaiting = Waiting;
            int received;
            imagesReceived.TryGetValue(sequenceNumber, out received);
            imagesReceived[sequenceNumber] = received + 1;
            if (wasWaiting && IsBatchComplete)
                CheckBatchStatus();
        }

        public void AddDocumentValidated(uint sequenceNumber)
        {
            documentsValidated.Add(sequenceNumber);
        }

        public InsertedDocData CheckInsertedDocs(long sequenceNumber)
        {
            InsertedDocData inserted;
            if (insertedDocs.TryGetValue(sequenceNumber, out inserted))
                return inserted;
            return new InsertedDocData();
        }

        public void AddToInsertedDocs(long sequenceNumber, long docId, bool front, bool back, string type)
        {
            InsertedDocData inserted;
            if (!insertedDocs.TryGetValue(sequenceNumber, out inserted))
            {
                inserted = new InsertedDocData();
                insertedDocs[sequenceNumber] = inserted;
            }
            inserted.DocID = docId;
            inserted.DocType = type;
            inserted.Front |= front;
            inserted.Back |= back;
        }
    }
}
