/*
 * Exception type for an already opened document; it only forwards a message to Exception.
 */
using System;

namespace CalroRio.Reports
{
    public class DocumentAlreadyOpenedException : Exception
    {
        public DocumentAlreadyOpenedException(string message)
            : base(message)
        {
        }
    }
}
