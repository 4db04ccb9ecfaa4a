/*
 * Exception that carries the conflicting IclDataEntry so a handler can see which entry was
 * duplicated.
 */
using System;

namespace ICLBuilder.IclData
{
    public class DuplicateIclDataEntryException : Exception
    {
        public DuplicateIclDataEntryException(IclDataEntry iclDataEntry)
        {
            IclDataEntry = iclDataEntry;
        }

        public IclDataEntry IclDataEntry { get; set; }
    }
}
