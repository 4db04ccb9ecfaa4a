/*
 * An immutable holder for one scanned item: its type and denomination labels, sequence number,
 * MICR text and front and back image bytes, fixed at construction and only read afterwards.
 */
namespace DepositProcessing
{
    public class ScannerDocument
    {
        private readonly string _docType;
        private readonly string _denomination;
        private readonly uint _sequenceNumber;
        private readonly string _micr;
        /// <summary>
        /// The byte arrays are kept and returned as the same instances, so a change made through
        /// one reference is seen by every holder of this document.
        /// </summary>
        private readonly byte[] _frontImage;
        private readonly byte[] _backImage;

        /// <summary>
        /// Stores the values as given, with no checks, so null strings or images pass straight
        /// through to readers.
        /// </summary>
        public ScannerDocument(string docType, string denomination, uint sequenceNumber, string micr, byte[] frontImage,
            byte[] backImage)
        {
            _docType = docType;
            _denomination = denomination;
            _sequenceNumber = sequenceNumber;
            _micr = micr;
            _frontImage = frontImage;
            _backImage = backImage;
        }

        public byte[] BackImage
        {
            get { return _backImage; }
        }

        public byte[] FrontImage
        {
            get { return _frontImage; }
        }

        public string Micr
        {
            get { return _micr; }
        }

        public uint SequenceNumber
        {
            get { return _sequenceNumber; }
        }

        public string Denomination
        {
            get { return _denomination; }
        }

        public string DocType
        {
            get { return _docType; }
        }
    }
}
