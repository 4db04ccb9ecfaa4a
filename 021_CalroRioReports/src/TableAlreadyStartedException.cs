/*
 * Exception type for a table that is already started; it only forwards a message to Exception.
 */
using System;

namespace CalroRio.Reports
{
    public class TableAlreadyStartedException : Exception
    {
        public TableAlreadyStartedException(string message)
            : base(message)
        {
        }
    }
}
