using System.Threading;
using DraviTia;
using Xunit;

namespace Enterprise.Tests
{
    public class DraviTiaTests
    {
        [Fact]
        public void HostAnswersClientAndBroadcastsAndClientReconnects()
        {
            const int port = 25156;
            DevConnected answer = null;
            var connected = new CountdownEvent(1);
            var gotAnswer = new ManualResetEventSlim();
            var gotBroadcast = new ManualResetEventSlim();
            CAHost host = NewHost(port);
            CAClient client = new CAClient();
            client.HostConnected += () => { connected.Signal(); return null; };
            client.HostLost += () => true;
            client.MessageReceived += msg =>
            {
                if (msg is DevConnected) { answer = (DevConnected)msg; gotAnswer.Set(); }
                if (msg is Error) gotBroadcast.Set();
                return null;
            };
            try
            {
                client.connect("127.0.0.1", port);
                Assert.True(connected.Wait(5000));
                client.Send(new ConnectDev(OperationMode.GetParameter, "JS1"));
                Assert.True(gotAnswer.Wait(5000));
                Assert.Contains("JS1", answer.Message);
                host.Broadcast(new Error(OperationMode.Broadcast, "E1"));
                Assert.True(gotBroadcast.Wait(5000));

                host.ShutDown();
                connected.Reset(1);
                host = NewHost(port);
                Assert.True(connected.Wait(10000));
            }
            finally
            {
                client.ShutDown();
                host.ShutDown();
            }
        }

        [Fact]
        public void ArbitratorParsesLiteralElementNamesAndRefusesUnknown()
        {
            var ready = new CACollectionReadyMessage(OperationMode.Broadcast, "T", "100", 1);
            Assert.IsType<CACollectionReadyMessage>(CAMessageArbitrator.CreateMessage(System.Text.Encoding.UTF8.GetBytes(ready.Message)));
            var inval = new InvalDoc(OperationMode.Broadcast, new System.Collections.Generic.List<string> { "1" });
            Assert.IsType<ValDoc>(CAMessageArbitrator.CreateMessage(System.Text.Encoding.UTF8.GetBytes(inval.Message)));
            Assert.ThrowsAny<System.Xml.XmlException>(() => CAMessageArbitrator.CreateMessage(System.Text.Encoding.UTF8.GetBytes("<CAMessage><Nope/></CAMessage>")));
        }

        [Fact]
        public void MessagesCarryTheirValuesThroughTheXml()
        {
            // a sub-batch total written on a machine with a decimal comma is read back the same elsewhere
            System.Globalization.CultureInfo culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            EndSub sent;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
                sent = new EndSub(OperationMode.Broadcast, "1", "1", 3, 20.25m, 2, 0, 1, "USD",
                    new System.Collections.Generic.SortedDictionary<decimal, int> { { 0.25m, 1 }, { 20m, 1 } });
            }
            finally
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = culture;
            }
            EndSub received = new EndSub(Xml(sent));
            Assert.Equal(20.25m, received.TotalNoteValue);
            Assert.Equal(new[] { 0.25m, 20m }, received.Denominations);

            var raw = new RawDocument(OperationMode.L1_UPGRADE, new byte[] { 1, 2, 3 }, 7);
            RawDocument rawReceived = new RawDocument(Xml(raw));
            Assert.Equal(7u, rawReceived.SequenceNumber);
            Assert.Equal(new byte[] { 1, 2, 3 }, rawReceived.DocumentData);

            var machines = new CAConnectedMachineMessage(OperationMode.Broadcast, new System.Collections.Generic.List<string> { "JS1", "JS2" });
            Assert.Equal(new[] { "JS1", "JS2" }, machines.machineNames);
            Assert.Equal(new[] { "JS1", "JS2" }, new CAConnectedMachineMessage(Xml(machines)).machineNames);
        }

        static System.Xml.XmlDocument Xml(CAMessage message)
        {
            var doc = new System.Xml.XmlDocument();
            doc.LoadXml(message.Message);
            return doc;
        }

        static CAHost NewHost(int port)
        {
            CAHost host = new CAHost(port);
            host.MessageReceived += (c, m) => m is ConnectDev ? new DevConnected(OperationMode.Response, ((ConnectDev)m).Device) : null;
            return host;
        }
    }
}
