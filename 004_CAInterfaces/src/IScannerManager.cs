/*
 * Defines a scanner registry that lists the approved Scanner entries and checks whether a given
 * make and model is approved.
 */
using System;
using System.Collections.Generic;

namespace CAInterfaces
{
    public interface IScannerManager
    {
        IEnumerable<Scanner> ApprovedScanners { get; }

        bool IsScannerApproved(String make, String model);
    }
}
