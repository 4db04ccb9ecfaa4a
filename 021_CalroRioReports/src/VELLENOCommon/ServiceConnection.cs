/*
 * ServiceConnection talks to a service over TCP using messages framed with a 4-byte length header
 * and ASCII text. OpenConnection creates the socket that every other method shares, so it must
 * succeed before any command is sent. Each command frames a text command with ComposeMessageArray,
 * sends it, and then blocks in ReceiveMessage for one framed reply. A null reply stands for a
 * closed connection, a negative length or any receive error. All the command methods except
 * GetStatus and GetEnahancedStatus catch exceptions and report success as a bool.
 */
using System;
using System.IO;
using System.Text;
using System.Net;
using System.Net.Sockets;

namespace VELLENOCommon
{
    public class ServiceConnection
    {
        public const int INSERTER_PORT = 5151;
        public const int RECEIVER_PORT = 5152;
        public const int MONITOR_PORT  = 5153;
        public const int BACKGROUND_PORT = 5154;

        /// <summary>
        /// This one socket is shared by all calls. It is replaced by each OpenConnection and stays
        /// null until the first one.
        /// </summary>
        private Socket Connection;

        private string sName;

        private string sConnectionString;

        private int portNumber;

        private string sComputerName;

        private Response response = Response.Waiting;

        enum Response
        {
            Received,
            Waiting,
            Lost
        };

        public ServiceConnection( string sConnect, int iPort )
        {
            sConnectionString = sConnect;
            portNumber = iPort;
        }

        // Prefixes the message with its length header
        private byte[] ComposeMessageArray( string sMessage )
        {
            // The header is the character count as a 4-byte int in the machine's byte order. ASCII
            // encoding writes one byte per character, so the count equals the body length. For
            // example, "Get Status" gives a header of 10 and a 14-byte message.
            byte[] data = BitConverter.GetBytes( sMessage.Length );
            byte[] message = new byte[ sMessage.Length + data.Length ];
            data.CopyTo( message, 0 );
            Encoding.ASCII.GetBytes( sMessage ).CopyTo( message, data.Length );
            
            return message;
        }
              
        private string ReceiveMessage()
        {
            try
            {
                int bytesRead;
                int length = 0;
                // This only creates a 4-byte buffer sized like an int to receive the header.
                byte[] data = BitConverter.GetBytes(length);

                // Receive the length header from the service.
                int headerRead = 0;
                // Receive may return fewer bytes than requested, so the loop continues until all 4
                // header bytes have arrived. A return of 0 means the peer closed the connection.
                while (headerRead < data.Length)
                {
                    bytesRead = Connection.Receive( data, headerRead, data.Length - headerRead, SocketFlags.None );
                    if (bytesRead == 0)
                    {
                        return null;
                    }
                    headerRead = headerRead + bytesRead;
                }

                // Get the length from the bytes
                length = BitConverter.ToInt32(data, 0);
                // A negative length cannot be a valid body, so it is rejected rather than used for
                // allocation.
                if (length < 0)
                {
                    return null;
                }
                int totalBytesRead = 0;

                // now we know how big the message is going to be, read in all of it
                // in chunks, so memory grows only with the bytes actually received
                using (MemoryStream message = new MemoryStream())
                {
                    // The read buffer is capped at 8192 bytes. A length of 0 gives an empty
                    // buffer, skips the loop and returns an empty string, which is not null.
                    byte[] buffer = new byte[Math.Min(length, 8192)];
                    while (totalBytesRead < length)
                    {
                        // Each read asks for no more than the bytes that remain, so it never
                        // consumes the start of the next message.
                        int received = Connection.Receive(buffer, 0, Math.Min(buffer.Length, length - totalBytesRead), SocketFlags.None);
                        if (received == 0)
                        {
                            return null;
                        }
                        message.Write(buffer, 0, received);
                        totalBytesRead = totalBytesRead + received;
                    }

                    // create a string and return it
                    return Encoding.ASCII.GetString(message.ToArray());
                }
            }
            catch
            {
                return null;
            }
        }
        
        public bool OpenConnection()
        {
            try
            {
                if (Connection != null)
                {
                    Connection.Close();
                }
                Connection = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

                IPAddress ip = null;
                try
                {
                    // Parse throws for anything that is not a literal IP address; that exception
                    // is swallowed so that ip stays null and the string is treated as a host name.
                    ip = System.Net.IPAddress.Parse(sConnectionString);
                }
                catch
                {

                }

                if (ip != null)
                {
                    Connection.Connect(ip, portNumber);
                }
                else
                {
                    // This overload resolves the host name before connecting.
                    Connection.Connect(sConnectionString, portNumber);
                }

                // On a failed connect the socket is closed here, and false is returned.
                if (Connection.Connected)
                {
                    return true;
                }
                else
                {
                    Connection.Close();
                    return false;
                }
            }
            catch
            {
                // Any failure, such as an unreachable host or a resolution error, closes the
                // socket and returns false instead of throwing.
                if (Connection != null)
                {
                    Connection.Close();
                }
                return false;
            }
        }

        public bool CloseConnection()
        {
            // This requires that OpenConnection has set Connection. It returns true only if a
            // connected socket was shut down and then reports it is no longer connected. An
            // already disconnected socket is still closed, but the method returns false.
            if (Connection.Connected)
            {
                Connection.Shutdown(SocketShutdown.Both);
                Connection.Close();

                if (Connection.Connected)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                Connection.Close();
                return false;
            }
        }

        public bool Pause()
        {
            try
            {
                Connection.Send(ComposeMessageArray("Pause Activity"));
                string ret = ReceiveMessage();
                // Any reply at all, including an empty one, counts as success; its content is not
                // checked.
                return ret != null;
            }
            catch
            {
                return false;
            }
        }

        public bool Resume()
        {
            try
            {
                Connection.Send(ComposeMessageArray("Resume Activity"));
                string ret = ReceiveMessage();
                return ret != null;
            }
            catch
            {
                return false;
            }
        }


        public bool SendError(string sError)
        {
            try
            {
                Connection.Send(ComposeMessageArray("Error," + sError));
                string ret = ReceiveMessage();
                return ret != null;
            }
            catch
            {
                return false;
            }
        }

        public bool SendClear(string sError)
        {
            try
            {
                Connection.Send(ComposeMessageArray("ErrorCleared," + sError));
                string ret = ReceiveMessage();
                return ret != null;
            }
            catch
            {
                return false;
            }
        }

        public bool SendLicenseKey( byte[] encryptedKey )
        {
            try
            {
                // The key bytes are sent raw rather than as ASCII text, so the frame is built by
                // hand. The header counts the "LicenseKey," prefix plus the key bytes, which
                // matches the framing read by ReceiveMessage.
                byte[] text = Encoding.ASCII.GetBytes("LicenseKey,");
                byte[] length = BitConverter.GetBytes(text.Length + encryptedKey.Length);
                byte[] message = new byte[length.Length + text.Length + encryptedKey.Length];
                length.CopyTo(message, 0);
                text.CopyTo(message, length.Length);
                encryptedKey.CopyTo(message, length.Length + text.Length);
                Connection.Send(message);
                string ret = ReceiveMessage();
                return ret != null;
            }
            catch
            {
                return false;
            }
        }

        public string GetStatus()
        {
            // Unlike the bool commands, this method does not catch exceptions, so send and socket
            // errors propagate to the caller.
            Connection.Send( ComposeMessageArray( "Get Status" ) );

            string sResponse = this.ReceiveMessage();
            if (sResponse == null)
            {
                return null;
            }
            // This returns the text after the first comma. For example, a reply of "Status,Idle"
            // gives "Idle". A reply with no comma is returned whole, because IndexOf returns -1
            // and -1 + 1 is 0.
            return sResponse.Substring(sResponse.IndexOf(',') + 1);
        }

        public string GetEnahancedStatus()
        {
            // This follows the same pattern as GetStatus but with the enhanced command; errors
            // propagate, and a null reply returns null.
            Connection.Send(ComposeMessageArray("Get Enhanced Status"));

            string sResponse = this.ReceiveMessage();
            if (sResponse == null)
            {
                return null;
            }
            return sResponse.Substring(sResponse.IndexOf(',') + 1);
        }
    }
}
