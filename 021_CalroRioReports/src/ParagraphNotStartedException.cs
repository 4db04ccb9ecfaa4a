/*
 * Exception type for the paragraph-not-started case. It is internal to this assembly and only
 * forwards a message.
 */
using System;

namespace CalroRio.Reports
{
    class ParagraphNotStartedException : Exception
    {
        public ParagraphNotStartedException(string message)
            : base(message)
        {
        }
    }
}
