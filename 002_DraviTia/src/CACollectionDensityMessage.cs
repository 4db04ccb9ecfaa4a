/*
 * Carries one collection-density record as an XML message, in both directions. The building
 * constructor takes every value as a string and writes it unchanged as the text of a child element
 * under a CACollectionDensityMessage element, which it appends to the first child of the document
 * that InitializeMessage prepares. The parsing constructor takes a received document, finds each
 * field by tag name and converts the numeric ones to UInt32 for the typed properties. Only
 * Operation must be present when parsing; every other field keeps its default when its element is
 * absent or empty.
 */
using System;
using System.Xml;

namespace DraviTia
{
  /**
    <CACollectionDensityMessage>
      <Operation>
      <Machine>
      <ID>
      <NormalizedLeft>
      <NormalizedRight>
      <MagSum>
      <DocLen1>
      <DocLen2>
    </CACollectionDensityMessage>
  */
  public class CACollectionDensityMessage : CAMessage
  {
    /// <summary>
    /// Only the parsing constructor fills these (other than the operation), so on a freshly built
    /// message Machine stays null and the numeric properties stay 0.
    /// </summary>
    private OperationMode _op;
    private string _machine;
    private uint _id;
    private uint _normalLeft;
    private uint _normalRight;
    private uint _magSum;
    private uint _len1;
    private uint _len2;

    public OperationMode Operation { get { return _op; } private set { _op = value; } }

    public string Machine { get { return _machine; } private set { _machine = value; } }

    public UInt32 Id { get { return _id; } private set { _id = value; } }

    public UInt32 NormalizedLeft { get { return _normalLeft; } private set { _normalLeft = value; } }

    public UInt32 NormalizedRight { get { return _normalRight; } private set { _normalRight = value; } }

    public UInt32 MagSum { get { return _magSum; } private set { _magSum = value; } }

    public UInt32 DocLen1 { get { return _len1; } private set { _len1 = value; } }

    public UInt32 DocLen2 { get { return _len2; } private set { _len2 = value; } }

    public CACollectionDensityMessage(OperationMode op, string newId, string machine, string newNormalLeft,
        string newNormalRight, string  newMagSum, string newLen1, string newLen2)
    {
      Operation = op;

      // Must run before any use of Doc below, since every element is created from Doc and the
      // finished root is appended to Doc.FirstChild.
      InitializeMessage();

      XmlElement root = Doc.CreateElement("CACollectionDensityMessage");

      XmlElement elem = Doc.CreateElement("Operation");
      // Enum.GetName writes the member's name, which the parsing constructor turns back into the
      // value with Enum.Parse.
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), op));
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Machine");
      text = Doc.CreateTextNode(machine);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("ID");
      // The strings are not checked here; a value that is not a whole number from 0 to 4294967295
      // is only caught when a receiver converts it to UInt32.
      text = Doc.CreateTextNode(newId);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("NormalizedLeft");
      text = Doc.CreateTextNode(newNormalLeft);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("NormalizedRight");
      text = Doc.CreateTextNode(newNormalRight);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("MagSum");
      text = Doc.CreateTextNode(newMagSum);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("DocLen1");
      text = Doc.CreateTextNode(newLen1);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("DocLen2");
      text = Doc.CreateTextNode(newLen2);
      elem.AppendChild(text);
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    public CACollectionDensityMessage(XmlDocument DocIn)
    { 
      Doc = DocIn;

      // GetElementsByTagName searches the whole document and Item(0) takes the first match; with
      // no Operation element Item returns null and the next line throws, and a name that is not an
      // OperationMode member makes Enum.Parse throw.
      XmlNode elem = Doc.GetElementsByTagName("Operation").Item(0);
      Operation = (OperationMode)Enum.Parse(typeof(OperationMode), elem.FirstChild.Value.ToString());

      XmlNodeList nodes = Doc.GetElementsByTagName("Machine");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          Machine = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("ID");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        // An empty element has no child node, so Id keeps 0; text such as "-1" makes
        // Convert.ToUInt32 throw OverflowException and "abc" throws FormatException, and the same
        // holds for each numeric field below.
        if (elem.HasChildNodes)
          Id = Convert.ToUInt32(elem.FirstChild.Value.ToString());
      }

      nodes = Doc.GetElementsByTagName("NormalizedLeft");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          NormalizedLeft = Convert.ToUInt32(elem.FirstChild.Value.ToString());
      }

      nodes = Doc.GetElementsByTagName("NormalizedRight");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          NormalizedRight = Convert.ToUInt32(elem.FirstChild.Value.ToString());
      }

      nodes = Doc.GetElementsByTagName("MagSum");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          MagSum = Convert.ToUInt32(elem.FirstChild.Value.ToString());
      }

      nodes = Doc.GetElementsByTagName("DocLen1");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          DocLen1 = Convert.ToUInt32(elem.FirstChild.Value.ToString());
      }

      nodes = Doc.GetElementsByTagName("DocLen2");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          DocLen2 = Convert.ToUInt32(elem.FirstChild.Value.ToString());
      }
    }

    public override CAMessageType Type { get { return CAMessageType.CACollectionDensityMessage; } }
  }
}
