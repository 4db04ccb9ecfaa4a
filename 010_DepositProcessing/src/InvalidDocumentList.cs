/*
 * Holds the sequence numbers of documents judged invalid, exposed only through a read-only view.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace DepositProcessing
{
    public class InvalidDocumentList
    {
        private readonly ReadOnlyCollection<uint> _invalidDocuments;

        public InvalidDocumentList(List<uint> invalidDocuments)
        {
            // AsReadOnly wraps the caller's list without copying, so later changes to that list
            // still show through; a null list throws here.
            _invalidDocuments = invalidDocuments.AsReadOnly();
        }

        public IList<uint> InvalidDocuments
        {
            get { return _invalidDocuments; }
        }
    }
}
