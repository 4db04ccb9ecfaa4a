/*
 * Carries an operation mode, a machine name, a vehicle ID and a fixed set of ACF values in an XML
 * message, in two directions. The outgoing constructor takes every value as a string in an
 * ACFDataStr and calls InitializeMessage. It then appends one element per field under a
 * CACollectionACFMessage element added to the document's first child. The incoming constructor
 * adopts a received XmlDocument, finds each field by tag name and converts its text into unsigned
 * integers held in an ACFData. Both constructors use the same element names, so renaming a tag on
 * one side means renaming it on the other.
 */
using System.Xml;
using System;

namespace DraviTia
{
    /// <summary>
    /// This class creates a message object that has the ACF data and corresponding Vehicle Id.
    /// </summary>
    public class CACollectionACFMessage : CAMessage
    {
        /// <summary>
        /// Used to hold ACF magnitude Zone data.
        /// </summary>
        public class MagZoneData
        {
            /// <summary>
            /// Backing fields default to 0, which is what a parsed message keeps for any zone
            /// element that is absent or empty.
            /// </summary>
            private uint firstData, secondData, thirdData, fourthData;

            /// <summary>
            /// Plain pass-through properties; the incoming constructor writes them through tags
            /// whose names encode the array index and position, such as MagZone1SecondZone.
            /// </summary>
            public uint firstZone { get { return firstData; } set { firstData = value; } }
            public uint secondZone { get { return secondData; } set { secondData = value; } }
            public uint thirdZone { get { return thirdData; } set { thirdData = value; } }
            public uint fourthZone { get { return fourthData; } set { fourthData = value; } }
        };

        /// <summary>
        /// Used to hold ACF data.
        /// </summary>
        public class ACFData
        {
            /// <summary>
            /// Constructor to initialize the MagZone array
            /// </summary>
            public ACFData()
            {
                // Exactly four entries are created and each is filled up front. The parser writes
                // Data.MagZone[0] to [3] directly, and a null entry would throw
                // NullReferenceException there.
                MagZone = new MagZoneData[4];
                for (int i = 0; i < 4; i++ )
                    MagZone[i] = new MagZoneData();
            }
            /// <summary>
            /// All fields default to 0, so a value whose element is missing from an incoming
            /// document reads back as 0 rather than failing.
            /// </summary>
            private uint MagLeftRUVData,
                   MaglLeftRFLData,
                   MagLeftTUVData,
                   MagRightRUVData,
                   MagRightRLFData,
                   MagRightTUVData,
                   TopIrDiffData,
                   BottomIrDiffData;

            private uint BitMapData;     // Workstation2 to CA4K ACF data used to control Wi-Fi settings in vehicle
            /// <summary>
            /// These are parsed from their own leftZMag and rightZMag elements; nothing in this
            /// class copies them from or to leftRUV or rightRLF.
            /// </summary>
            private uint MagLeftZMagData, MagRightZMagData;      // Workstation2 to CA4K v1.5 Mag Z duplicates of leftRUV, rightRLF and topIR

            // ACF magnitude zone data
            private MagZoneData[] magZone;



            /// <summary>
            /// Each property name matches the XML tag the constructors read and write, except
            /// bitMap, whose tag is lowercase bitmap.
            /// </summary>
            public uint leftRUV { get { return MagLeftRUVData; } set { MagLeftRUVData = value; } }
            /// <summary>
            /// The left value is spelled leftRFL and the right one rightRLF, and the XML tags use
            /// these exact spellings; changing one spelling breaks parsing of messages built with
            /// the other.
            /// </summary>
            public uint leftRFL { get { return MaglLeftRFLData; } set { MaglLeftRFLData = value; } }
            public uint leftTUV { get { return MagLeftTUVData; } set { MagLeftTUVData = value; } }
            public uint rightRUV { get { return MagRightRUVData; } set { MagRightRUVData = value; } }
            public uint rightRLF { get { return MagRightRLFData; } set { MagRightRLFData = value; } }
            public uint rightTUV { get { return MagRightTUVData; } set { MagRightTUVData = value; } }
            public uint topIrDiff { get { return TopIrDiffData; } set { TopIrDiffData = value; } }
            public uint bottomIrDiff { get { return BottomIrDiffData; } set { BottomIrDiffData = value; } }
            public uint bitMap { get { return BitMapData; } set { BitMapData = value; } }
            public uint leftZMag { get { return MagLeftZMagData; } set { MagLeftZMagData = value; } }
            public uint rightZMag { get { return MagRightZMagData; } set { MagRightZMagData = value; } }

            // ACF magnitude zone data
            public MagZoneData[] MagZone { get { return magZone; } set { magZone = value; } }
        };

        /// <summary>
        /// Used to hold ACF magnitude Zone data when it is transmitted as a string.
        /// </summary>
        public class MagZoneDataStr
        {
            private string firstData, secondData, thirdData, fourthData;

            public string firstZone { get { return firstData; } set { firstData = value; } }
            public string secondZone { get { return secondData; } set { secondData = value; } }
            public string thirdZone { get { return thirdData; } set { thirdData = value; } }
            public string fourthZone { get { return fourthData; } set { fourthData = value; } }
        };

        /// <summary>
        /// Used to hold ACF data when it is transmitted as a string.
        /// </summary>
        public class ACFDataStr
        {
            /// <summary>
            /// Constructor to initialize the MagZone array
            /// </summary>
            public ACFDataStr()
            {
                // The outgoing constructor reads MagZones[0] through [3] unconditionally, so an
                // array with fewer than four entries throws IndexOutOfRangeException. A null entry
                // throws NullReferenceException; the public setter lets a caller replace this
                // array, so any replacement must keep four non-null entries.
                MagZones = new MagZoneDataStr[4];
                for (int i = 0; i < 4; i++)
                    MagZones[i] = new MagZoneDataStr();
            }
            /// <summary>
            /// These fields start as null and are never validated. The outgoing constructor writes
            /// whatever text each holds, so the caller decides the number format that the receiver
            /// will later convert.
            /// </summary>
            private string MagLeftRUVData,
                   MaglLeftRFLData, MagLeftTUVData, MagRightRUVData,
                   MagRightRLFData, MagRightTUVData, TopIrDiffData,
                   BottomIrDiffData;

            private string BitMapData;     // Workstation2 to CA4K ACF data used to control Wi-Fi settings in vehicle
            private string MagLeftZMagData, MagRightZMagData;      // Workstation2 to CA4K v1.5 Mag Z duplicates of leftRUV, rightRLF and topIR

            // ACF magnitude zone data
            private MagZoneDataStr[] MagZone;

            /// <summary>
            /// Same property-to-tag mapping as ACFData, but holding text; this is the form the
            /// outgoing constructor consumes.
            /// </summary>
            public string leftRUV { get { return MagLeftRUVData; } set { MagLeftRUVData = value; } }
            public string leftRFL { get { return MaglLeftRFLData; } set { MaglLeftRFLData = value; } }
            public string leftTUV { get { return MagLeftTUVData; } set { MagLeftTUVData = value; } }
            public string rightRUV { get { return MagRightRUVData; } set { MagRightRUVData = value; } }
            public string rightRLF { get { return MagRightRLFData; } set { MagRightRLFData = value; } }
            public string rightTUV { get { return MagRightTUVData; } set { MagRightTUVData = value; } }
            public string topIrDiff { get { return TopIrDiffData; } set { TopIrDiffData = value; } }
            public string bottomIrDiff { get { return BottomIrDiffData; } set { BottomIrDiffData = value; } }
            public string bitMap { get { return BitMapData; } set { BitMapData = value; } }
            public string leftZMag { get { return MagLeftZMagData; } set { MagLeftZMagData = value; } }
            public string rightZMag { get { return MagRightZMagData; } set { MagRightZMagData = value; } }

            // ACF magnitude zone data
            public MagZoneDataStr[] MagZones { get { return MagZone; } set { MagZone = value; } }
        };

        private OperationMode opMode;
        private string machine;
        private uint id;
        /// <summary>
        /// Assigned only by the incoming constructor; a message built for sending leaves it null.
        /// </summary>
        private ACFData ACF;

        /// <summary>
        /// The operation this message invoked
        /// </summary>
        public OperationMode Operation
        {
            // The private setter means Operation changes only inside the constructors.
            get { return opMode; }
            private set { opMode = value; }
        }
        /// <summary>
        /// The caller machines name
        /// </summary>
        public string Machine
        {
            // Set only when parsing; the outgoing constructor writes its machine argument to XML
            // but leaves this property null.
            get { return machine; }
            private set { machine = value; }
        }
        /// <summary>
        /// The id of the car being collected.
        /// </summary>
        public uint Id
        {
            // Set only when parsing; an outgoing message keeps 0 here even though an ID was
            // written to the XML.
            get { return id; }
            private set { id = value; }
        }
        /// <summary>
        /// Null on outgoing messages, and a fully populated ACFData with defaults of 0 on incoming
        /// ones.
        /// </summary>
        public ACFData Data
        {
            get { return ACF; }
            private set { ACF = value; }
        }

        /// <summary>
        /// Constructor that creates an output message
        /// </summary>
        /// <param name="op">Operations</param>
        /// <param name="newId">The id of the car being collected</param>
        /// <param name="machine">OS machine name that the caller is running on</param>
        /// <param name="acf">ACF data as a string to transmit</param>
        public CACollectionACFMessage(OperationMode op, string newId, string machine, ACFDataStr acf)
            : base()
        {
            // Operation has to be set first because its name is written into the Operation element
            // below.
            Operation = op;
            // Doc and its first child are used right after this call, so this call is what
            // prepares them.
            InitializeMessage();

            // Add the command to the dom document
            XmlElement obj = Doc.CreateElement("CACollectionACFMessage");

            // create operation element
            XmlElement opEle = Doc.CreateElement("Operation");
            // Enum.GetName writes the member's name, not its number. The incoming constructor
            // reverses this with Enum.Parse, so the two stay symmetric as long as OperationMode
            // member names are unchanged.
            XmlText opText = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create machine
            opEle = Doc.CreateElement("Machine");
            // The parameter machine shadows the field of the same name, so only the XML receives
            // it.
            opText = Doc.CreateTextNode(machine);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // Create ID
            opEle = Doc.CreateElement("ID");
            // The ID is written as given, but the receiver converts it with Convert.ToUInt32. For
            // example "42" reads back as 42, while "-1" or "abc" makes the incoming constructor
            // throw.
            opText = Doc.CreateTextNode(newId);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create bitmap element
            opEle = Doc.CreateElement("bitmap");
            // The tag is lowercase bitmap even though the property is bitMap; the parser looks up
            // the same lowercase tag.
            opText = Doc.CreateTextNode(acf.bitMap);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create bottomIrDiff element
            opEle = Doc.CreateElement("bottomIrDiff");
            // The scalar elements are appended in alphabetical order of tag. The parser finds each
            // one by name, so this order is not required for reading.
            opText = Doc.CreateTextNode(acf.bottomIrDiff);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create leftRFL element
            opEle = Doc.CreateElement("leftRFL");
            opText = Doc.CreateTextNode(acf.leftRFL);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create leftRUV element
            opEle = Doc.CreateElement("leftRUV");
            opText = Doc.CreateTextNode(acf.leftRUV);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create leftTUV element
            opEle = Doc.CreateElement("leftTUV");
            opText = Doc.CreateTextNode(acf.leftTUV);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create leftZMag element
            opEle = Doc.CreateElement("leftZMag");
            opText = Doc.CreateTextNode(acf.leftZMag);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create rightRLF element
            opEle = Doc.CreateElement("rightRLF");
            opText = Doc.CreateTextNode(acf.rightRLF);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create rightRUV element
            opEle = Doc.CreateElement("rightRUV");
            opText = Doc.CreateTextNode(acf.rightRUV);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create rightTUV element
            opEle = Doc.CreateElement("rightTUV");
            opText = Doc.CreateTextNode(acf.rightTUV);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create rightZMag element
            opEle = Doc.CreateElement("rightZMag");
            opText = Doc.CreateTextNode(acf.rightZMag);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create topIrDiff element
            opEle = Doc.CreateElement("topIrDiff");
            opText = Doc.CreateTextNode(acf.topIrDiff);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone0FirstZone element
            opEle = Doc.CreateElement("MagZone0FirstZone");
            // Each zone value goes into its own element whose name encodes the array index and
            // field position. For example, MagZones[2].thirdZone becomes MagZone2ThirdZone, which
            // the parser maps back to Data.MagZone[2].thirdZone.
            opText = Doc.CreateTextNode(acf.MagZones[0].firstZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone0SecondZone element
            opEle = Doc.CreateElement("MagZone0SecondZone");
            opText = Doc.CreateTextNode(acf.MagZones[0].secondZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone0ThirdZone element
            opEle = Doc.CreateElement("MagZone0ThirdZone");
            opText = Doc.CreateTextNode(acf.MagZones[0].thirdZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone0FourthZone element
            opEle = Doc.CreateElement("MagZone0FourthZone");
            opText = Doc.CreateTextNode(acf.MagZones[0].fourthZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);
            // create MagZone1FirstZone element
            opEle = Doc.CreateElement("MagZone1FirstZone");
            // Same pattern for index 1.
            opText = Doc.CreateTextNode(acf.MagZones[1].firstZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone1SecondZone element
            opEle = Doc.CreateElement("MagZone1SecondZone");
            opText = Doc.CreateTextNode(acf.MagZones[1].secondZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone1ThirdZone element
            opEle = Doc.CreateElement("MagZone1ThirdZone");
            opText = Doc.CreateTextNode(acf.MagZones[1].thirdZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone1FourthZone element
            opEle = Doc.CreateElement("MagZone1FourthZone");
            opText = Doc.CreateTextNode(acf.MagZones[1].fourthZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);
            // create MagZone2FirstZone element
            opEle = Doc.CreateElement("MagZone2FirstZone");
            // Same pattern for index 2.
            opText = Doc.CreateTextNode(acf.MagZones[2].firstZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone2SecondZone element
            opEle = Doc.CreateElement("MagZone2SecondZone");
            opText = Doc.CreateTextNode(acf.MagZones[2].secondZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone2ThirdZone element
            opEle = Doc.CreateElement("MagZone2ThirdZone");
            opText = Doc.CreateTextNode(acf.MagZones[2].thirdZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone2FourthZone element
            opEle = Doc.CreateElement("MagZone2FourthZone");
            opText = Doc.CreateTextNode(acf.MagZones[2].fourthZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);
            // create MagZone3FirstZone element
            opEle = Doc.CreateElement("MagZone3FirstZone");
            // Same pattern for index 3, the last of the four entries built by ACFDataStr.
            opText = Doc.CreateTextNode(acf.MagZones[3].firstZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone3SecondZone element
            opEle = Doc.CreateElement("MagZone3SecondZone");
            opText = Doc.CreateTextNode(acf.MagZones[3].secondZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone3ThirdZone element
            opEle = Doc.CreateElement("MagZone3ThirdZone");
            opText = Doc.CreateTextNode(acf.MagZones[3].thirdZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // create MagZone3FourthZone element
            opEle = Doc.CreateElement("MagZone3FourthZone");
            opText = Doc.CreateTextNode(acf.MagZones[3].fourthZone);
            opEle.AppendChild(opText);
            obj.AppendChild(opEle);

            // Append to document
            Doc.FirstChild.AppendChild(obj);
        }

        /// <summary>
        /// Constructor to create a message object out of incoming data
        /// </summary>
        /// <param name="DocIn">Incoming message</param>
        public CACollectionACFMessage(XmlDocument DocIn)
            : base()
        {
            // The received document replaces Doc directly and InitializeMessage is not called.
            Doc = DocIn;
            // A fresh ACFData gives every value a default of 0 and four ready MagZone entries
            // before any element is read.
            Data = new ACFData();

            XmlNode temp;
            // Operation is the only required element. If it is absent, Item(0) returns null and
            // the next line throws NullReferenceException. If its text is not a member name or
            // number, Enum.Parse throws ArgumentException.
            temp = Doc.GetElementsByTagName("Operation").Item(0);
            Operation = (OperationMode)Enum.Parse(typeof(OperationMode), temp.FirstChild.Value.ToString());

            // GetElementsByTagName searches the whole document at any depth and only the first
            // match is used. A Machine tag elsewhere in the document could therefore be the one
            // read.
            XmlNodeList list = Doc.GetElementsByTagName("Machine");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // HasChildNodes skips empty elements such as <Machine/>, leaving Machine null
                // instead of throwing.
                if( temp.HasChildNodes) Machine = temp.FirstChild.Value.ToString();
            }
            list = Doc.GetElementsByTagName("ID");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Convert.ToUInt32 accepts only decimal text in 0..4294967295. Non-numeric text
                // throws FormatException and a negative or larger value throws OverflowException,
                // which aborts the whole constructor.
                if( temp.HasChildNodes ) Id = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("bitmap");
            if( list.Count > 0 )
            {
                temp = list.Item(0);
                // Reads the lowercase bitmap tag written by the outgoing constructor.
                if (temp.HasChildNodes) Data.bitMap = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            // Every remaining field follows the same rule: a missing element or one without
            // children leaves 0, and bad number text throws.
            list = Doc.GetElementsByTagName("bottomIrDiff");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.bottomIrDiff = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("leftRFL");
            if (list.Count > 0 )
            {
                temp = list.Item(0);
                // Tag spelled leftRFL, matching the outgoing side.
                if (temp.HasChildNodes) Data.leftRFL = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("leftRUV");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.leftRUV = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("leftTUV");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.leftTUV = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("leftZMag");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.leftZMag = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("rightRLF");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                // Tag spelled rightRLF, matching the outgoing side.
                if (temp.HasChildNodes) Data.rightRLF = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("rightRUV");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.rightRUV = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("rightTUV");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.rightTUV = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("rightZMag");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.rightZMag = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            list = Doc.GetElementsByTagName("topIrDiff");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.topIrDiff = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }

            // Zone tags map back by name, so MagZone{i}{Position}Zone fills Data.MagZone[i];
            // indexes 0 to 3 exist because ACFData created them.
            list = Doc.GetElementsByTagName("MagZone0FirstZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[0].firstZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone0SecondZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[0].secondZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone0ThirdZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[0].thirdZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone0FourthZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[0].fourthZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            // Index 1 entries.
            list = Doc.GetElementsByTagName("MagZone1FirstZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[1].firstZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone1SecondZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[1].secondZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone1ThirdZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[1].thirdZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone1FourthZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[1].fourthZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            // Index 2 entries.
            list = Doc.GetElementsByTagName("MagZone2FirstZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[2].firstZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone2SecondZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[2].secondZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone2ThirdZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[2].thirdZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone2FourthZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[2].fourthZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            // Index 3 entries, the last the array holds.
            list = Doc.GetElementsByTagName("MagZone3FirstZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[3].firstZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone3SecondZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[3].secondZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone3ThirdZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[3].thirdZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
            list = Doc.GetElementsByTagName("MagZone3FourthZone");
            if (list.Count > 0)
            {
                temp = list.Item(0);
                if (temp.HasChildNodes) Data.MagZone[3].fourthZone = Convert.ToUInt32(temp.FirstChild.Value.ToString());
            }
        }

        /// <summary>
        /// The enum member shares its name with the root element tag written by the outgoing
        /// constructor.
        /// </summary>
        public override CAMessageType Type { get { return CAMessageType.CACollectionACFMessage; } }
    }
}
