/*
 * Carries per-document event data as public fields on an EventArgs subclass.
 */
using System;

namespace LsFamily
{
    public class LsApiEventArgs : EventArgs
    {
        public int NrDoc;
        public string CodelineRead;
        public short Sorter;
        public SByte FormatString;
        public string StringToPrint;
    }
}
