using System.Xml;

namespace DraviTia
{
    //  DocumentConfirmation: this class defines a message sent from the client to the server when the 
    //  document draws in the screen: RAW or CAR/LAR result
    //
    //  Uses the following external libraries or packages:
    //
    //  * System.Xml
    //
    public class DocumentConfirmation : CAMessage
    {
        //
        //  Type: read only property defines the type of message to be send: RawDocument.
        //
        /// <summary>
        /// The type of the message being sent
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.RawDocument;
            }
        }

        //
        //  SequenceNumber: the sequene number of the current document given by the CAControl document
        //  definition block, when it detected the document.
        //
        private uint sequenceNumber;

        //
        //  SerialNumber: the serial number of the SerialNumber that was detected by the TruthChecker
        //
        private string serialNumber;

        //
        //  Denomination: this is the denomination detected by CAControl
        //
        private string denomination;

        //
        //  DocType: defines the type of document
        //
        private string docType;

        //
        //  PocketNumber: defines the number of pocket a document was sent to
        //
        private int pocketNumber;

        /// <summary>
        /// SequenceNumber: the sequene number of the current document given by the CAControl document
        /// definition block, when it detected the document.
        /// </summary>
        public uint SequenceNumber
        {
            get
            {
                return sequenceNumber;
            }
        }

        /// <summary>
        /// Denomination: this is the denomination detected by CAControl
        /// </summary>
        public string Denomination
        {
            get
            {
                return denomination;
            }
        }

        /// <summary>
        /// DocType: defines the type of document
        /// </summary>
        public string DocType
        {
            get
            {
                return docType;
            }
        }

        /// <summary>
        /// SerialNumber: the serial number of the SerialNumber that was detected by the TruthChecker
        /// </summary>
        public string SerialNumber
        {
            get
            {
                return serialNumber;
            }
        }

        /// <summary>
        /// PocketNumber: defines the number of pocket a document was sent to
        /// </summary>
        public int PocketNumber
        {
            get
            {
                return pocketNumber;
            }
        }

        /// <summary>
        /// Class constructor.  This constructor generates a new CAMessage of type DocumentConfirmation
        /// </summary>
        /// <param name="sequenceNumber">The sequence number</param>
        /// <param name="denomination">The denomination</param>
        /// <param name="docType">The type of the document</param>
        /// <param name="serialNumber">The serial of the document</param>
        /// <param name="pocketNumber">The pocket where the document was send to</param>
        public DocumentConfirmation(uint sequenceNumber, string denomination, string docType,
            string serialNumber, int pocketNumber)
        {
            this.sequenceNumber = sequenceNumber;
            this.denomination = denomination;
            this.docType = docType;
            this.serialNumber = serialNumber;
            this.pocketNumber = pocketNumber;
        }
    }
}
