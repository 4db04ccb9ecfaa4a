using System;
using System.Xml;

namespace DraviTia
{
    /// <summary>
    /// This message is sent by the master to start a new batch. The BatchNumber is identified by the master unique to each batch.
    /// </summary>
    /// <example>
    /// The below example would start a new batch with a configuration the current configuration and initialize to waiting for deposit.
    /// <code>
    /// if (type == CAMessageType.StartBatch)
    ///     {
    ///         StartBatch startBatch = (StartBatch)msg;
    ///         // Reset batch
    ///         crInterface.GetBatchResult(startBatch.BatchNumber);
    ///         log("Received StartBatch... Batch number " + startBatch.BatchNumber);
    ///         // Copy message (for later use in endbatch)
    ///         message = startBatch;
    ///         // get in to the Waiting for Deposit Id state with the current config
    ///         crInterface.CAInitializeConfig(device, speedCB.GetItemText(speedCB.SelectedItem), SEMI.SendConfiguration.eCEBehaviorN, 
    ///         modeCB.GetItemText(modeCB.SelectedItem), SEMI.SendConfiguration.eCountDepStart, 
    ///         SEMI.SendConfiguration.eCurrencyStandardUSD, SEMI.SendConfiguration.eDPIN, SEMI.SendConfiguration.eFacingHorizontal, 
    ///         SEMI.SendConfiguration.eInsertionDepthN);
    ///         crInterface.cr_StartBatch(startBatch.BatchNumber);
    ///         crInterface.Pause();
    ///         crInterface.cr_GetSummary();
    ///     }
    /// </code>
    /// </example>
    public class StartBatch : CAMessage
    {
        //Common member variables created so data won't need to be parsed multiple times
        //This is the operation mode read from the command 'Operation'
        private OperationMode opmode;

        //This is used to uniquely identify a batch 
        //(since stopping and starting the device can result in multiple sub-batches being created for this batch).
        private string batchNumber;

        /// <summary>
        /// The message type this message recognizes.  
        /// This value is already set when reading in from xml.
        /// This value needs to be set when creating a new message manually.
        /// Ex:  "StartBatch"
        /// </summary>
        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.StartBatch;
            }
        }

        /// <summary>
        /// This returns the operation mode of the command.
        /// </summary>
        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }


        /// <summary>
        /// This returns the batch number.
        /// </summary>
        public string BatchNumber
        {
            get
            {
                return batchNumber;
            }
        }


        /// <summary>
        /// Constructor for a full message.  To be used before a back to master
        /// AckNak response message is written.
        /// </summary>
        /// <param name="mode">OperationMode for the message</param>
        /// <param name="batchNum">This is used to uniquely identify 
        /// a batch (since stopping and starting the device can 
        /// result in multiple sub-batches being created for this batch).</param>
        public StartBatch(OperationMode mode, string batchNum)
        {
            opmode = mode;
            batchNumber = batchNum;

            //initializes and makes Doc
            InitializeMessage();

            //First element (name reflects message type)
            XmlElement msg = Doc.CreateElement(Type.ToString());
            msg.SetAttribute("responseType", "AckNak");

            XmlElement e = Doc.CreateElement("Operation");
            e.InnerText = opmode.ToString();
            msg.AppendChild(e);

            e = Doc.CreateElement("BatchNumber");
            e.InnerText = batchNumber;
            msg.AppendChild(e);

            //append msg into the dataset
            Doc.FirstChild.AppendChild(msg);
        }

        /// <summary>
        /// Constructor for an incoming message.
        /// </summary>
        /// <param name="DocIn">Doc to be parsed into CAMessage members</param>
        public StartBatch(XmlDocument DocIn)
        {
            this.Doc = DocIn;

            // get the operation mode
            XmlNode operation = Doc.GetElementsByTagName("Operation").Item(0);
            this.opmode = (OperationMode)Enum.Parse(typeof(OperationMode), operation.FirstChild.Value.ToString());

            XmlNodeList nodes = Doc.GetElementsByTagName("BatchNumber");
            if (nodes.Count > 0)
                batchNumber = nodes.Item(0).InnerText;

        }
    }
}
