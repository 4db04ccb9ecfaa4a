/*
 * Holds one slot of the document list: a Document with its sequence number, pocket number and
 * validation flag, which DocList scans and changes in place. A sequence number of -1 marks a free
 * slot, and both the constructor and ClearDoc put the slot back into that state.
 */
using System;
using DraviTia;

namespace ApiDefs
{
    internal class DocPiece
    {
        private Document document;
        /// <summary>
        /// Kept as long so -1 can mark an empty slot while any uint sequence number still fits.
        /// </summary>
        private long seqNum;
        private int pocketNum;  // Needed to delete false positive unvalidated docs
        private bool docValid;

        public DocPiece()
        {
            document = null;
            seqNum = -1;
            pocketNum = -1;
            docValid = false;
        }

        public void ClearDoc()
        {
            document = null;
            seqNum = -1;
            pocketNum = -1;
            docValid = false;
        }

        public void SetDoc(Document doc)
        {
            document = doc;
            seqNum = (long)doc.SequenceNumber;
            pocketNum = (int)doc.PocketNumber;
            // A newly stored document always starts unvalidated, even when it reuses a slot that
            // was validated.
            docValid = false;
        }

        public void Validate()
        {
            docValid = true;
        }

        public bool IsValid()
        {
            return docValid;
        }

        public Document GetDoc()
        {
            return document;
        }

        public string GetMicr()
        {
            if (document != null)
            {
                return document.Serial;
            }
            else return "";
        }

        public long GetSeqNum()
        {
            return seqNum;
        }

        public UInt32 GetPocketNum()
        {
            // An empty slot's -1 casts to 4294967295, so it matches no pocket number below that.
            return (UInt32)pocketNum;
        }
    }
}
