/*
 * Amount recognition service: documents go in through CarLarDocument, and results come back
 * through CarLarResultsReceived, alongside readiness and error events.
 */
using System;

namespace DepositProcessing.Devices
{
    public interface IAmountRecognition:IConnectable
    {
        event Action<ProcessedCheck> CarLarResultsReceived;
        event Action<bool> CarLarReady;
        event Action<string> CarLarError;
        void ClearImagePipeline();
        bool ImagePipelineEmpty { get; }

        bool IquaEnabled { get; set; }
        bool isReady{ get; set; }
        void CarLarDocument(ScannerDocument document);
    }
}
