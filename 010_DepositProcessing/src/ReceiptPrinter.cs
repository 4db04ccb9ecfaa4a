/*
 * Sends receipt text line by line to a serial printer and echoes each line to the console.
 * openPort must be called first, a failed write closes the port and rethrows, and printing can
 * resume only after openPort is called again.
 */
using System;
using System.IO.Ports;

namespace DepositProcessing
{
    public class ReceiptPrinter
    {
        private readonly SerialPort _serialPort = new SerialPort();
        /// <summary>
        /// Longer lines are cut to this many characters rather than wrapped.
        /// </summary>
        private const int MaxLineLength = 40;

        /// <summary>
        /// Opens at 9600 baud, 8 data bits and no parity with RTS handshaking; a write that waits
        /// more than 2000 ms times out.
        /// </summary>
        public void openPort(string portName)
        {
            _serialPort.PortName = portName;
            _serialPort.Handshake = Handshake.RequestToSend;
            _serialPort.BaudRate = 9600;
            _serialPort.DataBits = 8;
            _serialPort.Parity = Parity.None;
            _serialPort.WriteTimeout = 2000;
            _serialPort.Open();
        }

        public void writeLine(string line)
        {
            try
            {
                // A 45-character line is cut to its first 40 characters, and the remaining 5 are
                // dropped.
                if (line.Length > MaxLineLength)
                {
                    line = line.Substring(0, MaxLineLength);
                }
                _serialPort.WriteLine(line);
                Console.WriteLine(line);
            }
            catch (Exception)
            {
                // The port is closed before the error reaches the caller, so the next write fails
                // until the port is reopened.
                close();
                throw;
            }
        }

        /// <summary>
        /// Errors while closing are only logged, so this can be called on a port that is already
        /// closed or was never opened.
        /// </summary>
        public void close()
        {
            try
            {
                _serialPort.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Error closing serial port: " + ex.Message);
            }
        }
    }
}
