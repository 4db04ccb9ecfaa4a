/*
 * Sends or receives a list of machine names together with an operation. Each name is written as
 * its own CDATA section inside MachineNames, and the parser turns every child node of that element
 * back into a list entry in document order.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace DraviTia
{
  public class CAConnectedMachineMessage : CAMessage
  {
    private OperationMode _op;
    private List<string> _machineName;
    public OperationMode Operation { get { return _op; } private set { _op = value; } }
    public List<string> machineNames { get { return _machineName; } private set { _machineName = value; } }

    /**
    <CAConnectedMachineMessage>
      <Operation>
      <MachineNames>
    </CAConnectedMachineMessage>
  */

    public CAConnectedMachineMessage(OperationMode op)
    {
        // This form writes no MachineNames element and leaves machineNames null.
        Operation = op;

      InitializeMessage();

      XmlElement root = Doc.CreateElement("CAConnectedMachineMessage");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
      elem.AppendChild(text);
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    public CAConnectedMachineMessage(OperationMode op, List<string> machines)
    {
        Operation = op;

      InitializeMessage();

      // A copy, so later changes to the caller's list do not alter the property; a null list
      // throws here.
      machineNames = new List<string>(machines);

      XmlElement root = Doc.CreateElement("CAConnectedMachineMessage");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), Operation));
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("MachineNames");
      foreach(string machName in machines)
      {
        // CDATA keeps characters such as < and & literal, so names need no escaping.
        elem.AppendChild(Doc.CreateCDataSection(machName));
      }
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    public CAConnectedMachineMessage(XmlDocument DocIn)
    { 
      Doc = DocIn;

      // Created first, so after parsing machineNames is never null, only empty when MachineNames
      // is absent or has no children.
      machineNames = new List<string>();

      XmlNode elem = Doc.GetElementsByTagName("Operation").Item(0);
      Operation = (OperationMode)Enum.Parse(typeof(OperationMode), elem.FirstChild.Value.ToString());

      XmlNodeList nodes = Doc.GetElementsByTagName("MachineNames");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
        {
          foreach (XmlNode node in elem.ChildNodes)
          {
            // Value holds the text of a CDATA or text node; any other child kind, such as an
            // element, has a null Value and adds null to the list.
            machineNames.Add(node.Value);
          }
        }
      }
    }

    public override CAMessageType Type { get { return CAMessageType.CAConnectedMachineMessage; } }
  }
}
