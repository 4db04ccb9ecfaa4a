/*
 * Connectable document scanner that adds physical endorsement settings, continuous feeding and a
 * RangerException event.
 */
using System;
using CARanger;

namespace DepositProcessing.Devices
{
    public interface IRangerScanner:IConnectable,IDocumentScanner
    {
        event Action<RangerException> ExceptionEvent;
        bool PhysicalEndorsementEnabled { get; set; }
        string PhysicalEndorsement { get; set; }
        bool FeedContinuously { get; set; }
        
    }
}
