/*
 * Contract for objects that pair a file path with a settable timestamp.
 */
using System;

namespace DBMDataModels
{
    public interface IDatedFile
    {
        DateTime TimeStamp { get; set; }
        string FilePath { get; set; }
    }
}
