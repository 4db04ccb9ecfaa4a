/*
 * Carries database connection details in an XML message, in one of four shapes: data source with
 * catalog and integrated-security flag, server with database name, a single information string, or
 * the operation alone. Each building constructor stores its arguments and writes only its own
 * elements, leaving an element empty when its value is null. The parsing constructor looks for
 * every element any shape can contain, so fields another shape does not use stay null. The string
 * properties turn null into an empty string on first read, so callers never receive null.
 */
using System;
using System.Xml;

namespace DraviTia
{
  public class CADatabaseMessage : CAMessage
  {
    /// <summary>
    /// Null here means the value was neither given nor received; once a getter has replaced it with
    /// "", that case can no longer be told apart from an empty string.
    /// </summary>
    private OperationMode opmode;
    private string srvr = null;
    private string db = null;
    private string source = null;
    private string initCatalog = null;
    private string uid = null;
    private string pwd = null;
    private string dbInfo = null;

    public OperationMode Operation { get { return opmode; } }
    public string Server { get { if (srvr == null) srvr = ""; return srvr; } }
    public string Database { get { if (db == null) db = ""; return db; } }
    public string DataSource { get { if (source == null) source = ""; return source; } }
    public string InitialCatalog { get { if (initCatalog == null) initCatalog = ""; return initCatalog; } }
    /// <summary>
    /// Unlike the strings, this reads the bool field declared below, which defaults to false.
    /// </summary>
    public bool IntegratedSecurity { get { return security; } }
    public string UserId { get { if (uid == null) uid = ""; return uid; } }
    public string Password { get { if (pwd == null) pwd = ""; return pwd; } }
    public string DataBaseInformation { get { if (dbInfo == null) dbInfo = ""; return dbInfo; } }
    private bool security = false;

    /**
    <CADatabaseMessage>
      <Operation>
      <Server>
      <Database>
      <UserID>
      <Password>
    </CADatabaseMessage>
  */

    public CADatabaseMessage(OperationMode op, string DataSource, string InitialCatalog, bool IntegratedSecurity,
        string UserID, string Password)
    {
      // DataSource and InitialCatalog in this constructor are the parameters, which hide the
      // properties of the same names.
      opmode = op;
      source = DataSource;
      initCatalog = InitialCatalog;
      security = IntegratedSecurity;
      uid = UserID;
      pwd = Password;

      // Now build the message
      InitializeMessage();

      XmlElement root = Doc.CreateElement("CADatabaseMessage");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("DataSource");
      // A null value still produces the element, empty, so the receiver finds it but has no text
      // to read and leaves the field null.
      if (source != null)
      {
        text = Doc.CreateTextNode(source);
        elem.AppendChild(text);
      }
      root.AppendChild(elem);

      elem = Doc.CreateElement("InitialCatalog");
      if(initCatalog != null)
      {
        text = Doc.CreateTextNode(initCatalog);
        elem.AppendChild(text);
      }
      root.AppendChild(elem);

      elem = Doc.CreateElement("IntegratedSecurity");
      // bool.ToString writes "True" or "False", which Convert.ToBoolean on the receiving side
      // accepts regardless of case.
      text = Doc.CreateTextNode(security.ToString());
        elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("UserID");
      if (uid != null)
      {
        text = Doc.CreateTextNode(uid);
        elem.AppendChild(text);
      }
      root.AppendChild(elem);

      elem = Doc.CreateElement("Password");
      if (pwd != null)
      {
        text = Doc.CreateTextNode(pwd);
        elem.AppendChild(text);
      }
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    /// <summary>
    /// This shape sends no IntegratedSecurity element, so a parsed copy reports false.
    /// </summary>
    public CADatabaseMessage(OperationMode op, string server, string database, string userid, string password)
    {
      opmode = op;
      srvr = server;
      db = database;
      uid = userid;
      pwd = password;

      // Now build the message
      InitializeMessage();

      XmlElement root = Doc.CreateElement("CADatabaseMessage");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("Server");
      if (srvr != null)
      {
        text = Doc.CreateTextNode(srvr);
        elem.AppendChild(text);
      }
      root.AppendChild(elem);

      elem = Doc.CreateElement("Database");
      if (db != null)
      {
        text = Doc.CreateTextNode(db);
        elem.AppendChild(text);
      }
      root.AppendChild(elem);

      elem = Doc.CreateElement("UserID");
      if (uid != null)
      {
        text = Doc.CreateTextNode(uid);
        elem.AppendChild(text);
      }
      root.AppendChild(elem);

      elem = Doc.CreateElement("Password");
      if (pwd != null)
      {
        text = Doc.CreateTextNode(pwd);
        elem.AppendChild(text);
      }

      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    /// <summary>
    /// Sends only the operation and one free-form string in a DatabaseInformation element.
    /// </summary>
    public CADatabaseMessage(OperationMode op, string dbInformation)
    {
      opmode = op;
      dbInfo = dbInformation;

      // Now build the message
      InitializeMessage();

      XmlElement root = Doc.CreateElement("CADatabaseMessage");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
      elem.AppendChild(text);
      root.AppendChild(elem);

      elem = Doc.CreateElement("DatabaseInformation");
      if (dbInfo != null)
      {
        text = Doc.CreateTextNode(dbInfo);
        elem.AppendChild(text);
      }
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    /// <summary>
    /// Operation-only form; on a parsed copy every string property reads as "" and
    /// IntegratedSecurity as false.
    /// </summary>
    public CADatabaseMessage(OperationMode op)
    {
      opmode = op;

      InitializeMessage();

      XmlElement root = Doc.CreateElement("CADatabaseMessage");

      XmlElement elem = Doc.CreateElement("Operation");
      XmlText text = Doc.CreateTextNode(Enum.GetName(typeof(OperationMode), opmode));
      elem.AppendChild(text);
      root.AppendChild(elem);

      Doc.FirstChild.AppendChild(root);
    }

    public CADatabaseMessage(XmlDocument DocIn)
    { 
      Doc = DocIn;

      XmlNode elem = Doc.GetElementsByTagName("Operation").Item(0);
      // Operation is the one required element: without it Item(0) is null and this line throws, as
      // it also does for a name Enum.Parse does not know.
      opmode = (OperationMode)Enum.Parse(typeof(OperationMode), elem.FirstChild.Value.ToString());

      XmlNodeList nodes = Doc.GetElementsByTagName("DatabaseInformation");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          dbInfo = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("DataSource");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          source = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("InitialCatalog");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          initCatalog = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("IntegratedSecurity");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        // Text other than true or false, for example "1", makes Convert.ToBoolean throw
        // FormatException.
        if (elem.HasChildNodes)
          security = Convert.ToBoolean(elem.FirstChild.Value.ToString());
      }
      nodes = Doc.GetElementsByTagName("Server");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        // Whether the element held no text node or an empty one, Server reads back as "" through
        // its getter.
        if (elem.HasChildNodes)
          srvr = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("Database");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          db = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("UserID");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          uid = elem.FirstChild.Value.ToString();
      }

      nodes = Doc.GetElementsByTagName("Password");
      if (nodes.Count > 0)
      {
        elem = nodes.Item(0);
        if (elem.HasChildNodes)
          pwd = elem.FirstChild.Value.ToString();
      }
    }

    public override CAMessageType Type { get { return CAMessageType.CADatabaseMessage; } }
  }
}
