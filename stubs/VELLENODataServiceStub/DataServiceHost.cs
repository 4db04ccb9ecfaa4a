// Stand-in for the inserter's SOAP database web service that 018's IMSDBWebService.VELLENODataService proxy calls;
// the service is not in the tree. It answers the proxy's SOAP 1.1 document/literal calls over HTTP and hands each
// call to DataService, which stores what it is sent.
// Run alone: VELLENODataServiceStub.exe <url prefix, e.g. http://127.0.0.1:33010/> <store folder>
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml;
using System.Xml.Linq;

namespace VELLENODataServiceStub
{
    public class DataServiceHost
    {
        private static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";
        private static readonly XNamespace Service = "http://tempuri.org/";

        private readonly HttpListener listener = new HttpListener();
        private Thread thread;

        public DataService Store { get; private set; }

        public DataServiceHost(string prefix, string storeFolder)
        {
            Store = new DataService(storeFolder);
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            thread = new Thread(Serve) { IsBackground = true };
            thread.Start();
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                Answer(context);
            }
        }

        private void Answer(HttpListenerContext context)
        {
            XElement reply;
            try
            {
                XDocument request = XDocument.Load(context.Request.InputStream);
                XElement call = request.Root.Element(Soap + "Body").Elements().First();
                MethodInfo method = typeof(DataService).GetMethod(call.Name.LocalName);
                if (method == null)
                    throw new InvalidOperationException("No such call: " + call.Name.LocalName);
                object[] args = method.GetParameters().Select(p => Read(call.Element(Service + p.Name), p.ParameterType)).ToArray();
                object result;
                lock (Store)
                {
                    result = method.Invoke(Store, args);
                }
                reply = new XElement(Service + (method.Name + "Response"),
                    new XElement(Service + (method.Name + "Result"), Write(result)));
            }
            catch (Exception ex)
            {
                Exception cause = ex is TargetInvocationException ? ex.InnerException : ex;
                context.Response.StatusCode = 500;
                reply = new XElement(Soap + "Fault", new XElement("faultcode", "soap:Server"), new XElement("faultstring", cause.Message));
            }
            XDocument envelope = new XDocument(new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap), new XElement(Soap + "Body", reply)));
            byte[] bytes = new UTF8Encoding(false).GetBytes(envelope.Declaration + envelope.ToString(SaveOptions.DisableFormatting));
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        private static object Read(XElement element, Type type)
        {
            if (element == null || (string)element.Attribute(Xsi + "nil") == "true")
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            string text = element.Value;
            if (type == typeof(string)) return text;
            if (type == typeof(string[])) return element.Elements().Select(e => (string)Read(e, typeof(string))).ToArray();
            if (type == typeof(byte[])) return Convert.FromBase64String(text);
            if (type == typeof(bool)) return XmlConvert.ToBoolean(text);
            if (type == typeof(DateTime)) return XmlConvert.ToDateTime(text, XmlDateTimeSerializationMode.RoundtripKind);
            return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        private static string Write(object value)
        {
            if (value is bool) return XmlConvert.ToString((bool)value);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("usage: VELLENODataServiceStub.exe <url prefix> <store folder>");
                return 2;
            }
            DataServiceHost host = new DataServiceHost(args[0], args[1]);
            host.Start();
            Console.WriteLine("SOAP database service stand-in on " + args[0] + ", storing in " + args[1]);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
