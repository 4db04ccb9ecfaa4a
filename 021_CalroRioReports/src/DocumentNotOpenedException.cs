/*
 * Exception type for a document that is not opened; it only forwards a message to Exception.
 */
using System;

namespace CalroRio.Reports
{
    public class DocumentNotOpenedException : Exception
    {
        public DocumentNotOpenedException(string message)
            : base(message)
        {
        }
    }
}
