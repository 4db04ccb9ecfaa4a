/*
 * Exception type for the paragraph-not-ended case. It is internal to this assembly and only
 * forwards a message.
 */
using System;

namespace CalroRio.Reports
{
    class ParagraphNotEndedException : Exception
    {
        public ParagraphNotEndedException(string message)
            : base(message)
        {
        }
    }
}
