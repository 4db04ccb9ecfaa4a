/*
 * Routes check documents from both scanners to one ProcessedCheckEvent. When the MICR line encodes
 * an amount, that amount is filled in. Otherwise the document goes to amount recognition or is
 * forwarded without an amount. Each accepted document waits by sequence number until its check is
 * raised, and results for documents removed by invalidation or batch end are dropped.
 */
using System;
using System.Collections.Generic;
using DraviTia;
using DepositLicensing;
using DepositProcessing.Devices;
using ICLBuilder;

namespace DepositProcessing
{
    public class DepositComms
    {
        /// <summary>
        /// Pending documents keyed by sequence number; an entry stays until its check is raised or
        /// it is cleared.
        /// </summary>
        private readonly Dictionary<uint, ScannerDocument> _docsBeingCarLared = new Dictionary<uint, ScannerDocument>();

        private readonly IAmountRecognition _amountRecognition;
        private readonly IRangerScanner _rangerScanner;
        private IJetScanBrirara _jetScanBrirara;

        public DepositComms(IJetScanBrirara jetScan, IAmountRecognition amountRecognition, IRangerScanner rangerScanner)
        {
            _jetScanBrirara = jetScan;
            _amountRecognition = amountRecognition;
            _rangerScanner = rangerScanner;
            _amountRecognition.CarLarResultsReceived += OnCarLarResults;
            _jetScanBrirara.IncomingDocument += processDocument;
            _jetScanBrirara.DocumentsInvalidated += JetScanOnDocumentsInvalidated;
            _rangerScanner.IncomingDocument += processDocument;
        }

        public bool CarLarEnabled { get; set; }

        public event Action<ProcessedCheck> ProcessedCheckEvent;

        private void OnCarLarResults(ProcessedCheck processedCheck)
        {
            SendCheckEvent(processedCheck);
        }

        private void SendCheckEvent(ProcessedCheck check)
        {
            // The check name holds the sequence number as decimal text; a check with no pending
            // document is dropped without being raised.
            var seqNumber = Convert.ToUInt32(check.Name);
            if (_docsBeingCarLared.ContainsKey(seqNumber))
            {
                var doc = _docsBeingCarLared[seqNumber];
                // The back image comes from the stored scan, because the ProcessedCheck
                // constructors used here receive only the front.
                check.BackImageData = doc.BackImage;
                ProcessedCheckEvent(check);
                _docsBeingCarLared.Remove(seqNumber);
            }
        }

        private void processDocument(ScannerDocument doc)
        {
            // Only checks pass, and a Denomination of "0" also rejects the document.
            if (doc.DocType != "Check" || doc.Denomination == "0")
            {
                return;
            }
            // Registered before any forwarding because SendCheckEvent raises only registered
            // sequence numbers; a duplicate sequence number makes Add throw.
            _docsBeingCarLared.Add(doc.SequenceNumber, doc);
            var micr = new MICRLine(doc.Micr);

            if (micr.HasValidAmount)
            {
                ForwardDocumentWithEncodedAmount(doc, micr);
                return;
            }

            // With amount recognition disconnected, the check goes out at once without an amount.
            if (_amountRecognition.Status.State == ConnectionState.Disconnected)
            {
                ForwardDocumentWithoutCarLar(doc, micr);
                return;
            }

            if (CarLarEnabled && DepositLicense.License.EngineStatus != DepositLicense.CarLarState.Expired)
            {
                // Results return through OnCarLarResults, which completes the pending entry.
                _amountRecognition.CarLarDocument(doc);
                return;
            }
            ForwardDocumentWithoutCarLar(doc, micr);
        }

        private void ForwardDocumentWithEncodedAmount(ScannerDocument doc, MICRLine micr)
        {
            // Inserts a decimal point two digits from the end: "12345" becomes "123.45".
            SendCheckEvent(new ProcessedCheck(doc.SequenceNumber.ToString(), micr.MicrNoAmount, doc.FrontImage, micr.Amount.Insert(micr.Amount.Length - 2, ".")));

        }

        private void ForwardDocumentWithoutCarLar(ScannerDocument doc, MICRLine micr)
        {
            SendCheckEvent(new ProcessedCheck(doc.SequenceNumber.ToString(), micr.MicrNoAmount, doc.FrontImage));
        }

        public void userEndBatch()
        {
            // Drops all pending documents and the recognition pipeline, so later results for them
            // are ignored.
            _docsBeingCarLared.Clear();
            _amountRecognition.ClearImagePipeline();
        }

        private void JetScanOnDocumentsInvalidated(InvalidDocumentList invalidDocumentList)
        {
            foreach (var uint32 in invalidDocumentList.InvalidDocuments)
            {
                // Removing a sequence number that is not pending does nothing.
                _docsBeingCarLared.Remove(uint32);
            }
        }
    }
}
