/*
 * Exception type for a table that has not ended; it only forwards a message to Exception.
 */
using System;

namespace CalroRio.Reports
{
    public class TableNotEndedException : Exception
    {
        public TableNotEndedException(string message)
            : base(message)
        {
        }
    }
}
