using System;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

namespace DraviTia
{
    /// <summary>
    /// This message is sent by the master to end the specified batch. The batch has to have been previously started by a StartBatch message.
    /// </summary>
    /// <example>
    /// The below example will acknowledge the message and begin shutdown operations.
    /// <code>
    /// protected override void handleMeassage(CAMessage msg)
    /// {
    ///         CAMessageType type = msg.Type;
    ///         //This handles the case where the message type is EndBatch
    ///         if (type == CAMessageType.EndBatch)
    ///         {
    ///             log("Received EndBatch, shutting down.");
    ///             outMsg = new EndBatch(((EndBatch)msg).Operation, ((EndBatch)msg).BatchNumber);
    ///             if (state != ProcessState.Off)
    ///                 this.sendMessage(ASCIIEncoding.ASCII.GetBytes(msg.toString()));
    ///         }
    ///         else unhandledMessage(msg);
    ///   }
    /// }
    /// </code>
    /// <code>
    /// StartBatch startBatch = (StartBatch)msg;
    /// crInterface.GetBatchResult(startBatch.BatchNumber);
    /// //get in to the Waiting for Deposit Id state with the current config
    /// crInterface.CAInitializeConfig(device, speedCB.GetItemText(speedCB.SelectedItem), SEMI.SendConfiguration.eCEBehaviorN, 
    /// modeCB.GetItemText(modeCB.SelectedItem), SEMI.SendConfiguration.eCountDepStart, 
    /// SEMI.SendConfiguration.eCurrencyStandardUSD, SEMI.SendConfiguration.eDPIN, SEMI.SendConfiguration.eFacingHorizontal, 
    /// SEMI.SendConfiguration.eInsertionDepthN);
    /// crInterface.cr_StartBatch(startBatch.BatchNumber);
    /// crInterface.Pause();
    /// crInterface.cr_GetSummary();
    /// </code>
    /// <code>
    /// if (type == CAMessageType.EndBatch && isWaitingForDeposit)
    /// {
    ///     EndBatch endBatch = (EndBatch)msg;
    ///     // Copy message
    ///     message = endBatch;
    ///     log("Received end batch for current batch");
    ///     
    ///     // Flag send end batch to true
    ///     replySummary = true;
    /// }
    /// </code>
    /// </example>
    public class EndBatch : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;

        //This is used to uniquely identify a batch 
        //(since stopping and starting the device can result in multiple sub-batches being created for this batch).
        private string batchNumber;

        /// <summary>
        /// This is the total count of all sub-batches for this batch.
        /// </summary>
        private int subBatchCount;

        private decimal totalNoteValue = 0;

        /// <summary>
        /// This is the total count of all notes reconciled during the batch.
        /// </summary>
        private int totalNoteCount;


        /// <summary>
        /// This is the total count of all tickets counted during the batch.
        /// </summary>
        private int ticketCount;

        /// <summary>
        /// This is the total count of all checks counted during the batch.
        /// </summary>
        private int checkCount;

        private string currency;

        private SortedDictionary<decimal, int> denominationBreakdown = new SortedDictionary<decimal, int>();

        /// <summary>
        /// The message type this message recognizes.  
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "EndBatch"
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.EndBatch;
            }
        }
        /// <summary>This is the operation mode read from the command - Operation. 
        ///Ex: "Default"</summary>
        public OperationMode Operation
        {
            get { return opmode; }
        }

        /// <summary>This is used to uniquely identify a batch (since stopping and 
        ///starting the device can result in multiple sub-batches being 
        ///created for this batch). </summary>
        //Ex:  Each band will have been put together by a crew that might have 
        //been interrupted for an hour to eat lunch, return to their dorm rooms, 
        //etc. Each of those crew set-ups are sub-batches. There is still a single 
        //band to be printed when all sub-batches are counted, so each sub-batch must 
        //also have a batch number.
        public string BatchNumber
        {
            get { return batchNumber; }
        }

        /// <summary>This is the total count of all sub-batches for this batch.</summary>
        public int SubBatchCount
        {
            get { return subBatchCount; }
        }

        /// <summary>
        ///  This is the value of all notes for this batch in the current currency.
        /// </summary>
        public decimal TotalNoteValue
        {
            get { return totalNoteValue; }
        }
        /// <summary>
        ///  This is the total count of all notes reconciled during the batch.
        /// </summary>
        public int TotalNoteCount
        {
            get { return totalNoteCount; }
        }

        /// <summary>
        ///  This is the total count of all tickets counted during the batch.
        /// </summary>
        public int TicketCount
        {
            get { return ticketCount; }
        }

        /// <summary>
        ///  This is the total count of all checks counted during the batch.
        /// </summary>
        public int CheckCount
        {
            get { return checkCount; }
        }

        /// <summary>
        /// This is the currency used during the batch. The currency denominations are enumerated below in alphabetical order.
        /// </summary>
        public string Currency
        {
            get { return currency; }
        }

        /// <summary>
        ///  This is a list of the different notes and tickets counted during the batch in the same order as DenominationCounts.
        /// </summary>
        public List<decimal> Denominations
        {
            get { return denominationBreakdown.Keys.ToList(); }
        }

        /// <summary>
        /// This is a list of the different notes and tickets counted during the batch in the same order as Denominations.
        /// </summary>
        public List<int> DenominationCounts
        {
            get { return denominationBreakdown.Values.ToList(); }
        }

        public SortedDictionary<decimal, int> DenominationBreakdown
        {
            get { return denominationBreakdown; }
        }

        /// <summary>
        /// Creates a basic EndBatch message (only includes BatchNumber).  
        /// This Constructor is to be used when passing back to the master a message
        /// with the additional responseType attribute.
        /// </summary>
        /// <param name="mode"></param>
        /// <param name="batchNum"></param>
        public EndBatch(OperationMode mode, string batchNum)
        {
            opmode = mode;
            batchNumber = batchNum;
            InitializeMessage();

            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            XmlElement e = Doc.CreateElement("Operation");
            e.InnerText = opmode.ToString();
            msg.AppendChild(e);

            e = Doc.CreateElement("BatchNumber");
            e.InnerText = batchNumber;
            msg.AppendChild(e);

            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Creates a full EndBatch message (including other members).  
        /// This Constructor is to be used when passing back to the master a message
        /// with the additional responseType attribute.
        /// </summary>
        /// <param name="mode">The Operation</param>
        /// <param name="batchNum">
        /// This is used to uniquely identify a batch 
        /// (since stopping and starting the device can result in multiple sub-batches being created for this batch)
        /// </param>
        /// <param name="subBatchCounts">
        /// This is the total count of all sub-batches for this batch.
        /// </param>
        /// <param name="noteValue">This is the value of all notes for this batch in the current currency.</param>
        /// <param name="noteCount">This is the total count of all notes reconciled during the batch.</param>
        /// <param name="tktCount">This is the total count of all tickets counted during the batch.</param>
        /// <param name="chkCount">This is the total count of all checks counted during the batch.</param>
        /// <param name="currentCurrency">This is the currency used during the batch. The currency denominations are enumerated below in alphabetical order.</param>
        /// <param name="BatchDenomBreakdown">This is a sorted dictionary 
        /// of the different notes and tickets counted during the batch in the same order as DenominationCounts.</param>
        public EndBatch(OperationMode mode, string batchNum, int subBatchCounts,
                        decimal noteValue, int noteCount, int tktCount,
                        int chkCount, string currentCurrency, SortedDictionary<decimal, int> BatchDenomBreakdown)
        {
            opmode = mode;
            batchNumber = batchNum;
            subBatchCount = subBatchCounts;
            totalNoteValue = noteValue;
            totalNoteCount = noteCount;
            ticketCount = tktCount;
            checkCount = chkCount;
            currency = currentCurrency;
            denominationBreakdown = BatchDenomBreakdown;
            InitializeMessage();

            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            XmlElement e = Doc.CreateElement("Operation");
            e.InnerText = opmode.ToString();
            msg.AppendChild(e);

            e = Doc.CreateElement("BatchNumber");
            e.InnerText = batchNumber;
            msg.AppendChild(e);

            e = Doc.CreateElement("SubBatchCounts");
            e.InnerText = subBatchCount.ToString();
            msg.AppendChild(e);

            e = Doc.CreateElement("NoteValue");
            e.InnerText = noteValue.ToString(CultureInfo.InvariantCulture);
            msg.AppendChild(e);

            e = Doc.CreateElement("NoteCount");
            e.InnerText = noteCount.ToString();
            msg.AppendChild(e);

            e = Doc.CreateElement("TicketCount");
            e.InnerText = ticketCount.ToString();
            msg.AppendChild(e);

            e = Doc.CreateElement("CheckCount");
            e.InnerText = checkCount.ToString();
            msg.AppendChild(e);

            e = Doc.CreateElement("Currency");
            e.InnerText = currency;
            msg.AppendChild(e);

            e = Doc.CreateElement("BatchBreakdown");
            List<decimal> denominations = denominationBreakdown.Keys.ToList();
            List<int> denominationCounts = denominationBreakdown.Values.ToList();
            for (int i = 0; i < denominations.Count; i++)
            {
                XmlElement denomInfo = Doc.CreateElement("Entry");
                denomInfo.SetAttribute("Denoms", denominations[i].ToString(CultureInfo.InvariantCulture));
                denomInfo.InnerText = denominationCounts[i].ToString();
                e.AppendChild(denomInfo);
            }
            msg.AppendChild(e);

            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Reads in an EndBatch message from an Xml file and
        /// stores the members
        /// </summary>
        /// <param name="DocIn"></param>
        public EndBatch(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());

            XmlNodeList nodes = Doc.GetElementsByTagName("BatchNumber");
            if (nodes.Count > 0)
                batchNumber = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("SubBatchCounts");
            if (nodes.Count > 0)
                subBatchCount = Int32.Parse(nodes.Item(0).InnerText);

            nodes = Doc.GetElementsByTagName("NoteValue");
            if (nodes.Count > 0)
                totalNoteValue = Decimal.Parse(nodes.Item(0).InnerText, CultureInfo.InvariantCulture);

            nodes = Doc.GetElementsByTagName("NoteCount");
            if (nodes.Count > 0)
                totalNoteCount = Int32.Parse(nodes.Item(0).InnerText);

            nodes = Doc.GetElementsByTagName("TicketCount");
            if (nodes.Count > 0)
                ticketCount = Int32.Parse(nodes.Item(0).InnerText);

            nodes = Doc.GetElementsByTagName("CheckCount");
            if (nodes.Count > 0)
                checkCount = Int32.Parse(nodes.Item(0).InnerText);

            nodes = Doc.GetElementsByTagName("Currency");
            if (nodes.Count > 0)
                currency = nodes.Item(0).InnerText;

            nodes = Doc.GetElementsByTagName("BatchBreakdown");
            if ((nodes.Count > 0))
            {
                XmlNodeList children = nodes.Item(0).ChildNodes;
                foreach (XmlNode child in children)
                    denominationBreakdown.Add(Decimal.Parse(child.Attributes["Denoms"].InnerText, CultureInfo.InvariantCulture), Int32.Parse(child.InnerText));
            }
        }
    }
}
