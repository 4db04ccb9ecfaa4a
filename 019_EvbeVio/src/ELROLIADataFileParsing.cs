using System;
using System.IO;
using System.Text;

namespace EvbeVio
{
    /// <summary>
    /// Image packet of the ELROLIA, BRIRARA2 and i400 devices, as it arrives on a data socket and as
    /// the receiver stores it (one packet per .dat file). All numbers little-endian.
    ///
    /// Header, 49 bytes (the 4-byte packet type the receiver reads first, then 45 bytes):
    ///   0  int32   packet type: 1 image, 2 document declare, 3 ping
    ///   4  int32   packet length, header included
    ///   8  uint32  document sequence number
    ///  12  byte    facing: 0 front, 1 back
    ///  13  byte    document type: 0 check, 1 ticket, 2 note
    ///  14  byte    image count (document declare: images that follow for this document)
    ///  15  byte    length of the serial / MICR / ticket number at the start of the body
    ///  16  char[3] currency (ASCII)
    ///  19  char[8] denomination (ASCII, zero padded)
    ///  27  int16   note series
    ///  29  byte[20] unique id (not read)
    /// Body: the serial / MICR / ticket number (ASCII), then the TIFF image.
    /// A ping is a bare header; the device echoes it.
    /// </summary>
    public class ELROLIADataFileParsing
    {
        public const int HEADER_SIZE = 49;
        public const int PACKET_IMAGE = 1;
        public const int PACKET_DOC_DECLARE = 2;
        public const int PACKET_PING = 3;

        public enum Facing
        {
            Face = 0,
            FRONT_SIDE = Face,
            Back = 1,
            BACK_SIDE = Back
        }

        public enum DOCTYPE
        {
            DOC_CHECK = 0,
            DOC_TICKET = 1,
            DOC_NOTE = 2
        }

        public uint sequenceNumber;
        public Facing documentFacing;
        public DOCTYPE documentType;
        public int ImageCount;
        public string Currency = "";
        public string denomination = "";
        public int series;
        public string SnMCnTn = "";
        public byte[] TiffImage;

        public string DocType
        {
            get
            {
                switch (documentType)
                {
                    case DOCTYPE.DOC_CHECK: return "Check";
                    case DOCTYPE.DOC_TICKET: return "Ticket";
                    default: return "Note";
                }
            }
        }

        public int GetSocketMSGSize()
        {
            return HEADER_SIZE;
        }

        public int GetMessageLength(byte[] header)
        {
            return BitConverter.ToInt32(header, 4);
        }

        public byte[] SocketMessagePing()
        {
            byte[] ping = new byte[HEADER_SIZE];
            BitConverter.GetBytes(PACKET_PING).CopyTo(ping, 0);
            BitConverter.GetBytes(HEADER_SIZE).CopyTo(ping, 4);
            return ping;
        }

        public uint GetSequenceNumber(byte[] packet)
        {
            return BitConverter.ToUInt32(packet, 8);
        }

        /// <summary>True for a document declare packet; sets ImageCount from it.</summary>
        public bool DocDeclareMsg(byte[] packet)
        {
            if (BitConverter.ToInt32(packet, 0) != PACKET_DOC_DECLARE)
                return false;
            ImageCount = packet[14];
            return true;
        }

        public void LoadDataBytes(byte[] packet)
        {
            sequenceNumber = GetSequenceNumber(packet);
            documentFacing = (Facing)packet[12];
            documentType = (DOCTYPE)packet[13];
            ImageCount = BitConverter.ToInt32(packet, 0) == PACKET_DOC_DECLARE ? packet[14] : 0;
            Currency = Encoding.ASCII.GetString(packet, 16, 3).TrimEnd('\0', ' ');
            denomination = Encoding.ASCII.GetString(packet, 19, 8).TrimEnd('\0', ' ');
            series = BitConverter.ToInt16(packet, 27);
            int serialLength = packet[15];
            SnMCnTn = Encoding.ASCII.GetString(packet, HEADER_SIZE, serialLength);
            TiffImage = new byte[packet.Length - HEADER_SIZE - serialLength];
            Array.Copy(packet, HEADER_SIZE + serialLength, TiffImage, 0, TiffImage.Length);
        }

        /// <summary>Loads a stored packet; false when the file holds no image.</summary>
        public bool LoadRawDataFile(string path)
        {
            byte[] packet = File.ReadAllBytes(path);
            if (packet.Length < HEADER_SIZE || BitConverter.ToInt32(packet, 0) != PACKET_IMAGE)
                return false;
            LoadDataBytes(packet);
            return TiffImage.Length > 0;
        }
    }
}
