/*
 * Exception type for the paragraph-already-started case. It is internal to this assembly and only
 * forwards a message.
 */
using System;

namespace CalroRio.Reports
{
    class ParagraphAlreadyStartedException : Exception
    {
        public ParagraphAlreadyStartedException(string message)
            : base(message)
        {
        }
    }
}
