/*
 * Combines connection, scanning and cash counting, and adds mute, media-type selection and
 * batch-end, invalidation and mode-change events.
 */
using System;

namespace DepositProcessing.Devices
{
    public interface IJetScanBrirara:IConnectable, IDocumentScanner, ICurrencyCounter
    {
        bool Muted { get; set; }
        void SetMediaType(ProcessingMode processingMode);

        event Action BatchEnded;

        event Action<InvalidDocumentList> DocumentsInvalidated;
        void GetDeviceConfig();
        event Action<ProcessingMode> ModeChanged;
    }

    /// <summary>
    /// Media types passed to SetMediaType and reported by ModeChanged.
    /// </summary>
    public enum ProcessingMode
    {
        SLIP,
        CHECK,
        CURRENCY,
        GENERIC
    }
}
