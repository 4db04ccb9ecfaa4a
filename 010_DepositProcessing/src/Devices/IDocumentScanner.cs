/*
 * Scanner contract: start and stop counting, and receive scanned documents.
 */
using System;

namespace DepositProcessing.Devices
{   
    public interface  IDocumentScanner
    {
        event Action<ScannerDocument> IncomingDocument;
        void StartCounting();
        void StopCounting();
    }
}
