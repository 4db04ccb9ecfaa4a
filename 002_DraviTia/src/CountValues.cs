using System;
using System.Collections.Generic;

namespace DraviTia
{
    public class CountValues : CAMessage
    {
        public override CAMessageType Type
        {
            get { return CAMessageType.CountValues; }
        }

        private OperationMode opmode;

        public OperationMode Operation
        {
            get { return opmode; }
        }

        private string batchID;

        private string subBatchID;

        private string checkCount;

        public string CheckCount
        {
            get { return checkCount; }
        }
        public string BatchID
        {
            get { return batchID; }
        }
        public string SubBatchID
        {
            get { return subBatchID; }
        }

        private List<string> denominations = new List<string>();

        public List<string> Denominations
        {
            get { return denominations; }
        }

        private List<string> counts = new List<string>();

        public List<string> Counts
        {
            get { return counts; }
        }

        public CountValues(OperationMode op, string batchID, string subBatchID, string checkCount, List<string> denominations, List<string> counts)
        {
            opmode = op;
            this.batchID = batchID;
            this.subBatchID = subBatchID;
            this.checkCount = checkCount;

            this.denominations = denominations;
            this.counts = counts;

            InitializeMessage();

            System.Xml.XmlElement root = Doc.CreateElement(Type.ToString());
            root.SetAttribute("responseType", "AckNak");

            //comm operation
            System.Xml.XmlElement Comm = Doc.CreateElement("Operation");
            Comm.InnerText = opmode.ToString();
            root.AppendChild(Comm);

            //batch id
            Comm = Doc.CreateElement("BatchTotal");
            Comm.InnerText = batchID;
            root.AppendChild(Comm);

            //subbatch id
            Comm = Doc.CreateElement("SubBatchTotal");
            Comm.InnerText = subBatchID;
            root.AppendChild(Comm);

            //check count
            Comm = Doc.CreateElement("CheckCount");
            Comm.InnerText = checkCount;
            root.AppendChild(Comm);

            System.Xml.XmlElement countList = Doc.CreateElement("DenominationCounts");

            for (int i = 0; i < denominations.Count; i++)
            {
                System.Xml.XmlElement count = Doc.CreateElement("Count");
                count.SetAttribute("denom", denominations[i]);
                count.InnerText = counts[i];
                countList.AppendChild(count);
            }

            root.AppendChild(countList);

            Doc.FirstChild.AppendChild(root);
        }
        public CountValues(System.Xml.XmlDocument DocIn)
        {
            Doc = DocIn;

            System.Xml.XmlNode Operation = Doc.GetElementsByTagName("Operation").Item(0);
            opmode = (OperationMode)Enum.Parse(typeof(OperationMode), Operation.FirstChild.Value.ToString());

            System.Xml.XmlNodeList List = Doc.GetElementsByTagName("BatchTotal");

            if (List.Count > 0)
            {
                batchID = List.Item(0).InnerText;
            }

            List = Doc.GetElementsByTagName("SubBatchTotal");

            if (List.Count > 0)
            {
                subBatchID = List.Item(0).InnerText;
            }

            List = Doc.GetElementsByTagName("CheckCount");

            if (List.Count > 0)
            {
                checkCount = List.Item(0).InnerText;
            }

            List = Doc.GetElementsByTagName("DenominationCounts");

            if (List.Count > 0)
            {
                System.Xml.XmlNodeList counts = List.Item(0).ChildNodes;

                foreach (System.Xml.XmlNode count in counts)
                {
                    denominations.Add(count.Attributes["denom"].InnerText);
                    this.counts.Add(count.InnerText);
                }
            }
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
                return false;

            if (!(obj is CountValues))
                return false;

            CountValues toCompare = (CountValues)obj;

            bool denominationsEqual;
            bool countsEqual;

            countsEqual = compareLists(this.Counts, toCompare.Counts);
            denominationsEqual = compareLists(this.Denominations, toCompare.Denominations);

            if (!countsEqual)
            {
                return false;
            }

            if (!denominationsEqual)
            {
                return false;
            }

            if (this.BatchID != toCompare.BatchID)
            {
                return false;
            }

            if (this.SubBatchID != toCompare.SubBatchID)
            {
                return false;
            }

            if (this.CheckCount != toCompare.CheckCount)
            {
                return false;
            }

            if (this.Operation != toCompare.Operation)
            {
                return false;
            }

            return true;
        }

        private bool compareLists(List<string> list1, List<string> list2)
        {
            if (list1.Count != list2.Count)
            {
                return false;
            }

            for (int i = 0; i < list1.Count; i++)
            {
                if (list1[i] != list2[i])
                {
                    return false;
                }
            }

            return true;
        }
    }
}
