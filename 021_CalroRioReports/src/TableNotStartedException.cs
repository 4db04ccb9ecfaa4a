/*
 * Exception type for a table that has not started; it only forwards a message to Exception.
 */
using System;

namespace CalroRio.Reports
{
    public class TableNotStartedException : Exception
    {
        public TableNotStartedException(string message)
            : base(message)
        {
        }
    }
}
