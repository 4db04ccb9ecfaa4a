/*
 * Builds or reads the end-of-sub-batch message. A short form carries only the operation and the
 * batch and sub-batch numbers. A full form adds document, note, ticket and check counts, a
 * currency and a per-denomination note breakdown. Outgoing constructors copy their arguments into
 * fields and serialise them under the Doc set up by InitializeMessage. The XmlDocument constructor
 * reads the same element names back into those fields, and any element it does not find leaves its
 * field at the default. The properties expose the fields read-only, whichever constructor filled
 * them.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Linq;
using System.Globalization;

namespace DraviTia
{
    public class EndSub : CAMessage
    {
        private OperationMode opmode;
        private string batchNumber;
        private string subBatchNumber;
        private int documentCount;
        /// <summary>
        /// Stays 0 unless the full constructor or an incoming NoteValue element sets it.
        /// </summary>
        private decimal totalNoteValue = 0;
        private int totalNoteCount;
        private int ticketCount;
        private int checkCount;
        private string currency;
        /// <summary>
        /// Keyed by denomination, with the note count as the value. Being sorted, keys come out in
        /// ascending order, which keeps the Entry elements and the two list properties in a
        /// predictable sequence. The full constructor replaces this empty instance with the
        /// caller's dictionary.
        /// </summary>
        private SortedDictionary<decimal, int> denominationBreakdown = new SortedDictionary<decimal, int>();

        public override CAMessageType Type
        {
            get
            {
                return CAMessageType.EndSub;
            }
        }

        public OperationMode Operation
        {
            get
            {
                return opmode;
            }
        }

        public String SubBatchNumber
        {
            get
            {
                return subBatchNumber;
            }
        }

        public String BatchNumber
        {
            get
            {
                return batchNumber;
            }
        }

        public int DocumentCount
        {
            get
            {
                return documentCount;
            }
        }

        public decimal TotalNoteValue
        {
            get
            {
                return totalNoteValue;
            }
        }

        public int TotalNoteCount
        {
            get
            {
                return totalNoteCount;
            }
        }

        public int TicketCount
        {
            get
            {
                return ticketCount;
            }
        }

        public int CheckCount
        {
            get
            {
                return checkCount;
            }
        }

        public String Currency
        {
            get
            {
                return currency;
            }
        }

        public List<decimal> Denominations
        {
            get
            {
                // Builds a new list on every call, in ascending denomination order. Index i lines
                // up with index i of DenominationCounts.
                return denominationBreakdown.Keys.ToList();
            }
        }

        public List<int> DenominationCounts
        {
            get
            {
                // Counts come in the same ascending-key order as Denominations. For a breakdown
                // {5: 3, 20: 10} this yields [3, 10] against [5, 20].
                return denominationBreakdown.Values.ToList();
            }
        }

        public SortedDictionary<decimal, int> DenominationBreakdown
        {
            get
            {
                // Returns the stored dictionary itself rather than a copy. After the full
                // constructor, that is the same object the caller passed in, so changes made
                // through either reference show in both.
                return denominationBreakdown;
            }
        }

        /// <summary>
        /// Short form: the counts stay 0, currency stays null and the breakdown stays empty, and
        /// none of them are written to the XML.
        /// </summary>
        public EndSub(OperationMode mode, string batchNum, string subBatchNum)
        {
            opmode = mode;

            batchNumber = batchNum;
            subBatchNumber = subBatchNum;

            InitializeMessage();

            // Create the CAMessage layout
            XmlElement messageLayout = Doc.CreateElement(Type.ToString());
            messageLayout.SetAttribute("responseType", "AckNak");

            XmlElement nodeToAdd = Doc.CreateElement("Operation");
            nodeToAdd.InnerText = opmode.ToString();
            messageLayout.AppendChild(nodeToAdd);

            // Add the requested batch numbers
            nodeToAdd = Doc.CreateElement("BatchNumber");
            nodeToAdd.InnerText = batchNumber;
            messageLayout.AppendChild(nodeToAdd);

            nodeToAdd = Doc.CreateElement("SubBatchNumber");
            nodeToAdd.InnerText = subBatchNumber;
            messageLayout.AppendChild(nodeToAdd);

            Doc.FirstChild.AppendChild(messageLayout);
        }

        /// <summary>
        /// Full form: every argument is kept in a field and also serialised as its own child
        /// element, in the order the reader below expects.
        /// </summary>
        public EndSub(OperationMode mode, string batchNum, string subBatchNum, int docCount, decimal noteValue, int noteCount, int tktCount, int chkCount, string currentCurrency, SortedDictionary<decimal, int> BatchDenomBreakdown)
        {
            opmode = mode;
            batchNumber = batchNum;
            subBatchNumber = subBatchNum;
            documentCount = docCount;
            totalNoteValue = noteValue;
            totalNoteCount = noteCount;
            ticketCount = tktCount;
            checkCount = chkCount;
            currency = currentCurrency;
            // Stores the caller's dictionary by reference, and the Entry elements below are
            // generated from it.
            denominationBreakdown = BatchDenomBreakdown;

            InitializeMessage();

            // Create the CAMessage layout
            XmlElement messageLayout = Doc.CreateElement(Type.ToString());
            messageLayout.SetAttribute("responseType", "AckNak");

            XmlElement nodeToAdd = Doc.CreateElement("Operation");
            nodeToAdd.InnerText = opmode.ToString();
            messageLayout.AppendChild(nodeToAdd);

            // Add the requested batch numbers
            nodeToAdd = Doc.CreateElement("BatchNumber");
            nodeToAdd.InnerText = batchNumber;
            messageLayout.AppendChild(nodeToAdd);

            nodeToAdd = Doc.CreateElement("SubBatchNumber");
            nodeToAdd.InnerText = subBatchNumber;
            messageLayout.AppendChild(nodeToAdd);

            // Add the count node and value
            nodeToAdd = Doc.CreateElement("DocumentCounts");
            nodeToAdd.InnerText = documentCount.ToString();
            messageLayout.AppendChild(nodeToAdd);

            nodeToAdd = Doc.CreateElement("NoteValue");
            // InvariantCulture keeps the decimal point as '.', so 12.50m becomes "12.50" whatever
            // the machine's locale. The reader parses it back with the same culture.
            nodeToAdd.InnerText = noteValue.ToString(CultureInfo.InvariantCulture);
            messageLayout.AppendChild(nodeToAdd);

            nodeToAdd = Doc.CreateElement("NoteCount");
            nodeToAdd.InnerText = noteCount.ToString();
            messageLayout.AppendChild(nodeToAdd);

            nodeToAdd = Doc.CreateElement("TicketCount");
            nodeToAdd.InnerText = ticketCount.ToString();
            messageLayout.AppendChild(nodeToAdd);

            nodeToAdd = Doc.CreateElement("CheckCount");
            nodeToAdd.InnerText = checkCount.ToString();
            messageLayout.AppendChild(nodeToAdd);

            nodeToAdd = Doc.CreateElement("Currency");
            nodeToAdd.InnerText = currency;
            messageLayout.AppendChild(nodeToAdd);

            // Each denomination becomes <Entry Denoms="d">count</Entry>. For {5: 3, 20: 10} this
            // gives two entries, Denoms="5" with text 3 and Denoms="20" with text 10.
            nodeToAdd = Doc.CreateElement("BatchBreakdown");

            // Keys and Values of the same SortedDictionary enumerate in matching order, so
            // denoms[i] and denomCounts[i] form one pair.
            var denoms = denominationBreakdown.Keys.ToList();
            var denomCounts = denominationBreakdown.Values.ToList();
            for (int i = 0; i < denoms.Count; i++)
            {
                XmlElement item = Doc.CreateElement("Entry");
                item.SetAttribute("Denoms", denoms[i].ToString(CultureInfo.InvariantCulture));
                item.InnerText = denomCounts[i].ToString();
                nodeToAdd.AppendChild(item);
            }
            messageLayout.AppendChild(nodeToAdd);

            Doc.FirstChild.AppendChild(messageLayout);
        }

        /// <summary>
        /// Parses a received EndSub. Operation is required; every other element is optional, so a
        /// short-form message leaves the counts at 0, the strings null and the breakdown empty.
        /// </summary>
        public EndSub(XmlDocument DocIn)
        {
            Doc = DocIn;

            XmlNode opModeNode = Doc.GetElementsByTagName("Operation").Item(0);
            // Throws if Operation is absent or empty. Enum.Parse also throws when the text is not
            // an OperationMode name.
            opmode = (OperationMode)System.Enum.Parse(typeof(OperationMode), opModeNode.FirstChild.Value.ToString());

            XmlNodeList listToInspect = Doc.GetElementsByTagName("BatchNumber");

            if (listToInspect.Count > 0)
            {
                batchNumber = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.GetElementsByTagName("SubBatchNumber");

            if (listToInspect.Count > 0)
            {
                subBatchNumber = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.GetElementsByTagName("DocumentCounts");

            if (listToInspect.Count > 0)
            {
                // Int32.Parse throws FormatException on non-numeric text. This applies to every
                // count element parsed below.
                documentCount = Int32.Parse(listToInspect.Item(0).InnerText);
            }

            listToInspect = Doc.GetElementsByTagName("NoteValue");

            if (listToInspect.Count > 0)
            {
                // Parsed with InvariantCulture to match how NoteValue is written, so "12.50" reads
                // back as 12.50m.
                totalNoteValue = Decimal.Parse(listToInspect.Item(0).InnerText, CultureInfo.InvariantCulture);
            }

            listToInspect = Doc.GetElementsByTagName("NoteCount");

            if (listToInspect.Count > 0)
            {
                totalNoteCount = Int32.Parse(listToInspect.Item(0).InnerText);
            }

            listToInspect = Doc.GetElementsByTagName("TicketCount");

            if (listToInspect.Count > 0)
            {
                ticketCount = Int32.Parse(listToInspect.Item(0).InnerText);
            }

            listToInspect = Doc.GetElementsByTagName("CheckCount");

            if (listToInspect.Count > 0)
            {
                checkCount = Int32.Parse(listToInspect.Item(0).InnerText);
            }

            listToInspect = Doc.GetElementsByTagName("Currency");

            if (listToInspect.Count > 0)
            {
                currency = listToInspect.Item(0).InnerText;
            }

            listToInspect = Doc.GetElementsByTagName("BatchBreakdown");
            if (listToInspect.Count > 0)
            {
                // Every child node of the first BatchBreakdown is treated as an Entry with a
                // Denoms attribute.
                XmlNodeList nodelist = listToInspect.Item(0).ChildNodes;

                foreach (XmlNode item in nodelist)
                {
                    // Add throws if two entries carry the same denomination. Insertion order does
                    // not matter, because the dictionary re-sorts by key.
                    denominationBreakdown.Add(decimal.Parse(item.Attributes["Denoms"].InnerText, CultureInfo.InvariantCulture), Int32.Parse(item.InnerText));
                }
            }
        }
    }
}
