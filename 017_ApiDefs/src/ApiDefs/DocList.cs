using System;
using DraviTia;
using System.Windows.Forms;

namespace ApiDefs
{
    internal class DocList
    {
        public const int MAX_DOCLIST_SIZE = 1024;
        public const int MAX_SEQLIST_SIZE = 1024;
        public const int SEQNUM_PURGE_MARGIN = 256;
        private DocPiece[] docList;
        private int docCount;
        private long[] valSqnumList;
        private int valSqnumCount;


        public DocList()
        {
            // Create document list
            try
            {               
                docList = new DocPiece[MAX_DOCLIST_SIZE];
                for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
                    docList[i] = new DocPiece();
            }
            catch (System.Exception)
            {
                ApiDefs.ExceptionHandler.Error("3C7D", "Insufficient memory");
            }
            docCount = 0;

            // Create sequence number validation list
            try
            {
                valSqnumList = new long[MAX_SEQLIST_SIZE];
            }
            catch (System.Exception)
            {
                ApiDefs.ExceptionHandler.Error("H100", "Insufficient memory");
            }
            valSqnumCount = 0;
            ClearSqnumList();
        }

        /// <summary>
        /// Clear the sequence number validation list
        /// </summary>
        public void ClearSqnumList()
        {
            for (int i = 0; i < MAX_SEQLIST_SIZE; ++i)
                valSqnumList[i] = -1;
            valSqnumCount = 0;
        }

        /// <summary>
        /// Unvalidated documents whose sequence numbers are outside SEQNUM_PURGE_MARGIN
        /// of the current number are purged to prevent overrun which causes sequence
        /// numbers to wrap around.  This is important when transactions get dropped
        /// Call this function when a document is received after a validation transaction
        /// </summary>
        /// <param name="sqnum">Current sequence number</param>
        public void PurgeLists(uint sqnum)
        {
            // Release all documents not Validated whose sequence number is SEQNUM_PURGE_MARGIN
            // outside of sequence number
            for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                long tempNum = docList[i].GetSeqNum();
                if ((tempNum != -1) && ((tempNum + SEQNUM_PURGE_MARGIN) < sqnum)
                  && (!docList[i].IsValid()))
                {
                    docList[i].ClearDoc();
                    --docCount;
                }
            }

            // Free up Validation sequence number list
            for (int i = 0; i < MAX_SEQLIST_SIZE; ++i)
            {
                if ((valSqnumList[i] != -1) && ((valSqnumList[i] + SEQNUM_PURGE_MARGIN) < sqnum))
                {
                    valSqnumList[i] = -1;
                    --valSqnumCount;
                }
            }
        }

        /// <summary>
        /// Documents with the same pocket number that get dropped between document POCKET and
        /// document STACKED, because DOOR OPEN or other error occur, do not have their seqence 
        /// numbers incremented.  As a result it is necessary to delete the unvalidated doc with
        /// the same pocket number as the validated doc 
        /// </summary>
        /// <param name="pnum"></param>
        public void PurgeInvalidSqDoc(uint pnum)
        {
            // Release an unvalidated documents with same pocket number
            for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                if ((docList[i].GetSeqNum() != -1) &&
                    (docList[i].GetPocketNum() == pnum) &&
                                   (!docList[i].IsValid()))
                {
                    docList[i].ClearDoc();
                    --docCount;
                }
            }

            ClearSqnumList();
        }

        public void ClearSqnum(uint sqnum)
        {
            for (int i = 0; i < MAX_SEQLIST_SIZE; ++i)
            {
                if (valSqnumList[i] == sqnum)
                {
                    valSqnumList[i] = -1;
                    --valSqnumCount;
                    return;
                }
            }
        }

        public void AddValSqnum(uint sqnum)
        {
            int i;

            if ((valSqnumCount + 1) >= MAX_SEQLIST_SIZE)
                ApiDefs.ExceptionHandler.Error("9B33", "Sequence number list is full");

            for (i = 0; i < MAX_SEQLIST_SIZE; ++i)
            {
                if (valSqnumList[i] == -1)
                {
                    valSqnumList[i] = sqnum;
                    ++valSqnumCount;
                    return;
                }
            }

            ApiDefs.ExceptionHandler.Error("77N9", "Sequence number list is full");
        }

        /// <summary>
        /// Validate a document whose sequence number is in the validate sequence number list
        /// </summary>
        /// <param name="seqNumList"></param>
        public void ValidateDocList(string[] seqNumList)
        {
            // Add file list to valSqnumList
            for (int i = 0; i < seqNumList.Length; ++i)
                AddValSqnum(Convert.ToUInt32(seqNumList[i]));

            // Validate the documents in the validate list
            for (int i = 0; i < MAX_SEQLIST_SIZE; ++i)
            {
                if (valSqnumList[i] != -1)
                {
                    for (int j = 0; j < MAX_DOCLIST_SIZE; ++j)
                    {
                        if (docList[j].GetSeqNum() == valSqnumList[i])
                        {
                            docList[j].Validate();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Return the sequence number list empty status
        /// </summary>
        /// <returns></returns>
        public bool IsSqnumListEmpty()
        {
            if (valSqnumCount > 0)
                return false;
            else
                return true;
        }

        public bool GetFirstValSqnum(ref uint sqnum)
        {         
            long lowestSqnum = 0xffffffffff; // Larger then 40 bit ullong on SCR board

            for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                if (docList[i].IsValid() && (docList[i].GetSeqNum() < lowestSqnum))
                {
                    lowestSqnum = docList[i].GetSeqNum();
                }
            }
            if (lowestSqnum != 0xffffffffff)
            {
                sqnum = (uint)lowestSqnum;
                return true;
            }
            else
            {
                sqnum = 0;
                return false;
            }
        }

        public DocPiece GetDoc(uint sqnum)
        {
            for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                if (docList[i].GetSeqNum() == sqnum)
                {
                    return docList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Will return null if an empty list
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public Document GetNextValidDoc(ref int index)
        {
            for (int i = index; i < MAX_DOCLIST_SIZE; ++i)
            {
                if ((docList[i].GetSeqNum() != -1) && docList[i].IsValid())
                {
                    index = i;
                    return docList[i].GetDoc();
                }
            }

            return null;
        }

        private void PurgeFirstDoc()
        {
            int minindex = 0;
            long minval = 0xffffffff;
            long tempSqNum;

            for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                tempSqNum = docList[i].GetSeqNum();
                if ((tempSqNum != -1) && (tempSqNum < minval))
                {
                    minval = tempSqNum;
                    minindex = i;
                }
            }
            docList[minindex].ClearDoc();
            --docCount;
        }

        public void ClearDoc(uint sqnum)
        {
            for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                if (docList[i].GetSeqNum() == sqnum)
                {
                    docList[i].ClearDoc();
                    --docCount;
                    return;
                }
            }
        }


        public int GetDocCount()
        {
            return docCount;
        }

        /// <summary>
        /// Return the document list empty status
        /// </summary>
        /// <returns></returns>
        public bool IsDocListEmpty()
        {
            if (docCount > 0)
                return false;
            else
                return true;
        }

        /// <summary>
        /// Return the document's valid status
        /// </summary>
        /// <param name="sqnum"></param>
        /// <returns></returns>
        public bool IsDocValid(uint sqnum)
        {
            for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                if (docList[i].GetSeqNum() == sqnum)
                    return docList[i].IsValid();
            }
            return false;
        }

        /// <summary>
        /// Add document to the document list.  Delete the first one in the 
        /// list if the list is full.
        /// </summary>
        /// <param name="doc"></param>

        public void AddDoc(Document doc)
        {
            int i;
            int docIndex = 0;

            if ((docCount + 1) >= MAX_DOCLIST_SIZE)
            {
                PurgeFirstDoc();
            }

            for (i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                if (docList[i].GetSeqNum() == -1)
                {
                    docList[i].SetDoc(doc);
                    docIndex = i; // Save this index 
                    ++docCount;
                    break;
                }
            }
            if (i >= MAX_DOCLIST_SIZE)
            {
                ApiDefs.ExceptionHandler.Error("9BV1", "Document list is full");
            }

            for (i = 0; i < MAX_SEQLIST_SIZE; ++i)
            {
                if (valSqnumList[i] == doc.SequenceNumber) // This sq num is set to be validated
                {
                    docList[docIndex].Validate();   // Validate the new document
                    return;
                }
            }
        }

        public void ClearDocList()
        {
            for (int i = 0; i < MAX_DOCLIST_SIZE; ++i)
            {
                docList[i].ClearDoc();
            }
            docCount = 0;
        }
    }
}
