/*
 * Wraps an operation, a machine name and an integer response in an XML message. Both building
 * constructors go through BuildMessage, which sets the properties and then writes them as
 * Operation, Machine and Response elements; the parsing constructor reads them back and requires
 * only Operation.
 */
using System;
using System.Xml;

namespace DraviTia
{
  public class CACollectionProcessMessage : CAMessage
  {
    private OperationMode _op;
    public OperationMode Operation { get { return _op; } private set { _op = value; } }

    private string _machine;
    public string Machine { get { return _machine; } private set { _machine = value; } }

    private int _response;
    public int Response { get { return _response; } private set { _response = value; } }

    private void BuildMessage(OperationMode op, string machine, int resp)
    {
        Operation = op;
        Machine = machine;
        Response = resp;

        // InitializeMessage has to precede the first use of Doc; the root built here is appended
        // to Doc.FirstChild at the end.
        InitializeMessage();

      XmlElement root = Doc.CreateElement("CACollectionProcessMessage");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Machine");
      text = Doc.CreateTextNode(machine);
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Response");
      // Written with int.ToString and read back with Convert.ToInt32, so a negative response such
      // as -3 round-trips as "-3".
      text = Doc.CreateTextNode(resp.ToString());
      elem.AppendChild(text);
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    public CACollectionProcessMessage(OperationMode op, string machine, int resp)
    {
        BuildMessage(op, machine, resp);
    }

    public CACollectionProcessMessage(OperationMode op, string machine)
    {
        // With no response given, 1 is sent.
        BuildMessage(op, machine, 1);        
    }

    public CACollectionProcessMessage(XmlDocument DocIn)
    { 
      Doc = DocIn;

      XmlNode elem = Doc.GetElementsByTagName("Operation").Item(0);
      Operation = (OperationMode)Enum.Parse(typeof(OperationMode), elem.FirstChild.Value.ToString());

      XmlNodeList nodes = Doc.GetElementsByTagName("Machine");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          Machine = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("Response");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        // A missing or empty Response element leaves Response at 0, not the 1 this class sends by
        // default.
        if (elem.HasChildNodes)
          Response = Convert.ToInt32(elem.FirstChild.Value.ToString());
      }
    }

    public override CAMessageType Type { get { return CAMessageType.CACollectionProcessMessage; } }
  }
}
