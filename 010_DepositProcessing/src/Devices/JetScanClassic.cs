/*
 * Reads note counts from a serial currency counter. A 2-second timer keeps the port opened on the
 * name in settings. Each message ending in ETX is parsed into per-denomination counts plus a total
 * count and value, and the resulting DenominationTotals is posted to the WPF dispatcher for
 * CashValueUpdated subscribers.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Threading;
using System.Timers;
using System.Windows.Threading;
using CAInterfaces;
using Timer = System.Timers.Timer;

namespace DepositProcessing.Devices
{
    /// <summary>
    /// Support for IDC JetScan Pro with IRC.
    /// </summary>
    public class JetScanClassic : ICurrencyCounter
    {
        private Action<DenominationTotals> callback = delegate { };

        /// <summary>
        /// Marks the end of one batch message; reads stop at this character.
        /// </summary>
        private const string ETX = "\u0003";

        private readonly Dispatcher _dispatcher;
        private readonly ISettings _settings;

        /// <summary>
        /// Opens at 9600 baud, 8N1 with no handshake and RTS held on; the port name here is
        /// replaced by the configured name before opening.
        /// </summary>
        private readonly SerialPort _serialPort = new SerialPort("COM1", 9600, Parity.None, 8, StopBits.One)
        {
            Handshake = Handshake.None,
            RtsEnable = true
        };

        private readonly IDictionary<int, decimal> _usCurrencyTable = new Dictionary<int, decimal>
        {
            {2, 1m},
            {3, 2m},
            {4, 5m},
            {5, 10m},
            {6, 20m},
            {7, 50m},
            {8, 100m}
        };

        private readonly string[] _separator = {"\n\r"};

        /// <summary>
        /// Polling continues for the object's lifetime, so a counter plugged in later, or a port
        /// setting that changes, is picked up within about two seconds.
        /// </summary>
        private readonly Timer _connectionPoller = new Timer(2000);

        public JetScanClassic(Dispatcher dispatcher,
                              ISettings settings)
        {
            _dispatcher = dispatcher;
            _settings = settings;

            _serialPort.DataReceived += SerialPortOnDataReceived;

            _connectionPoller.Elapsed += delegate { AttemptConnect(); };
            _connectionPoller.Start();
        }

        /// <summary>
        /// Does nothing if the port is already open on the configured name. It closes a port left
        /// open on another name, and opens the configured port only when the system lists it. All
        /// errors are swallowed, and the next timer tick simply tries again.
        /// </summary>
        private void AttemptConnect()
        {
            try
            {
                if (_serialPort.IsOpen && _serialPort.PortName == _settings.JetScanPort)
                {
                    // Mono never raises DataReceived: bytes waiting at a poll are handed to its handler.
                    if (Type.GetType("Mono.Runtime") != null && _serialPort.BytesToRead > 0)
                    {
                        SerialPortOnDataReceived(_serialPort, null);
                    }
                    return;
                }

                if (_serialPort.IsOpen)
                {
                    _serialPort.Close();
                }

                if (!SerialPort.GetPortNames().Contains(_settings.JetScanPort))
                {
                    return;
                }

                _serialPort.PortName = _settings.JetScanPort;

                _serialPort.Open();
            }
            catch
            {
            }
        }

        public event Action<DenominationTotals> CashValueUpdated
        {
            add { callback += value; }
            remove { callback -= value; }
        }

        /// <summary>
        /// Runs on the serial port's event thread; a malformed message is only logged and the next
        /// message is read as usual.
        /// </summary>
        private void SerialPortOnDataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                // Blocks until ETX arrives and returns the text before it, repeating while bytes
                // are still buffered.
                do
                {
                    var batchDataBlock = _serialPort.ReadTo(ETX);
                    try
                    {
                        ProcessMessage(batchDataBlock);
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                } while (_serialPort.BytesToRead > 0);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        private void ProcessMessage(string batchDataBlock)
        {
            // The first seven characters are dropped before the message is split into lines on
            // "\n\r", with empty lines removed.
            batchDataBlock = batchDataBlock.Substring(7);
            var messageLengths = batchDataBlock.Split(_separator, StringSplitOptions.RemoveEmptyEntries);

            var counts = new Dictionary<decimal, int>();

            foreach (var kvp in _usCurrencyTable)
            {
                // A line that is missing or not numeric throws, and the whole message is then
                // dropped by the caller's catch.
                counts[kvp.Value] = int.Parse(messageLengths[kvp.Key]);
            }

            var count = int.Parse(messageLengths[1].Substring(5, 4));
            var value = int.Parse(messageLengths[1].Substring(9));

            _dispatcher.BeginInvoke(DispatcherPriority.Normal, callback, new DenominationTotals(count, value, counts));
        }
    }
}
