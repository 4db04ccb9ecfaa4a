/*
 * Builds and reads a collection-ready XML message holding operation, target, response,
 * denomination and series. The root element is named CACollectionReady, not after the class; the
 * parser looks fields up by tag name anywhere in the document, so it does not depend on the root
 * name. The two building constructors differ only in the Response text: one always writes 0, the
 * other writes the given value. Only the parsing constructor fills machineTarget, response, Denom
 * and Series.
 */
using System;
using System.Xml;

namespace DraviTia
{
  public class CACollectionReadyMessage : CAMessage
  {
    private OperationMode _op;
    private string _machineTarget;
    private int _response;
    private string _denom;
    private int _series;

    public OperationMode Operation { get { return _op; } private set { _op = value; } }
    public string machineTarget { get { return _machineTarget; } private set { _machineTarget = value; } }
    public int response { get { return _response; } private set { _response = value; } }

    public string Denom { get { return _denom; } private set { _denom = value; } }
    public int Series { get { return _series; } private set { _series = value; } }

    /**
    <CACollectionReady>
      <Operation>
      <Target>
      <Response>
      <Denomination>
      <Series>
    </CACollectionReady>
  */

    public CACollectionReadyMessage(OperationMode op, string theTarget, string denom, int series)
    {
        Operation = op;

      InitializeMessage();

      XmlElement root = Doc.CreateElement("CACollectionReady");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Target");
      text = Doc.CreateTextNode(theTarget);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Response");
      // Fixed 0 for this form; the overload below writes the caller's response instead.
      text = Doc.CreateTextNode(0.ToString());
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Denomination");
      text = Doc.CreateTextNode(denom);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Series");
      // Series travels as decimal text, for example 12 as "12", and comes back through
      // Convert.ToInt32.
      text = Doc.CreateTextNode(series.ToString());
      elem.AppendChild(text);
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    public CACollectionReadyMessage(OperationMode op, string theTarget, int response, string denom, int series)
    {
        Operation = op;

      InitializeMessage();

      XmlElement root = Doc.CreateElement("CACollectionReady");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Target");
      text = Doc.CreateTextNode(theTarget);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Response");
      text = Doc.CreateTextNode(response.ToString());
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Denomination");
      text = Doc.CreateTextNode(denom);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Series");
      text = Doc.CreateTextNode(series.ToString());
      elem.AppendChild(text);
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    /// <summary>
    /// Operation is required and must name an OperationMode member, or this constructor throws;
    /// each of the other four fields is optional and keeps null or 0 when its element is missing or
    /// has no text.
    /// </summary>
    public CACollectionReadyMessage(XmlDocument DocIn)
    { 
      Doc = DocIn;

      XmlNode elem = Doc.GetElementsByTagName("Operation").Item(0);
      Operation = (OperationMode)Enum.Parse(typeof(OperationMode), elem.FirstChild.Value.ToString());

      // The target is read from the Target element and kept as sent, with no trimming.
      XmlNodeList nodes = Doc.GetElementsByTagName("Target");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          machineTarget = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("Response");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          response = Convert.ToInt32(elem.FirstChild.Value.ToString());
      }

      nodes = Doc.GetElementsByTagName("Denomination");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          Denom = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("Series");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        // Convert.ToInt32 throws FormatException for non-numeric text and OverflowException beyond
        // the int range, for example for "3000000000".
        if (elem.HasChildNodes)
          Series = Convert.ToInt32(elem.FirstChild.Value.ToString());
      }
    }

    public override CAMessageType Type { get { return CAMessageType.CACollectionReadyMessage; } }
  }
}
