using System;
using System.IO;

namespace EvbeVio
{
    /// <summary>
    /// Image packet of the LCSSIM device, as it arrives on a data socket and as the receiver stores
    /// it (one packet per .dat file). All numbers little-endian.
    ///
    /// Header, 16 bytes:
    ///   0  int32  packet type: 1 image, 2 image acknowledge (receiver to device), 3 ping
    ///   4  int32  packet length, header included
    ///   8  int32  template length
    ///  12  int32  image length
    /// Diagnostic data, 28 bytes: uint32 height, uint32 width, int32 denomination, char[16] serial number.
    /// Then the template bytes and the image bytes.
    /// </summary>
    public class OrgDataFileParsing
    {
        public const int HEADER_SIZE = 16;
        public const int DIAG_SIZE = 28;
        public const int PACKET_IMAGE = 1;
        public const int PACKET_IMAGE_ACK = 2;
        public const int PACKET_PING = 3;

        public struct DiagData
        {
            public uint height;
            public uint width;
            public int denomination;
            public byte[] serialNumber;
        }

        public DiagData diagDat;
        public byte[] TiffTemplate;
        public byte[] TiffImage;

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
            return BareHeader(PACKET_PING);
        }

        public byte[] GetImageAck()
        {
            return BareHeader(PACKET_IMAGE_ACK);
        }

        private static byte[] BareHeader(int packetType)
        {
            byte[] header = new byte[HEADER_SIZE];
            BitConverter.GetBytes(packetType).CopyTo(header, 0);
            BitConverter.GetBytes(HEADER_SIZE).CopyTo(header, 4);
            return header;
        }

        /// <summary>Loads a stored packet; false when the file holds no image.</summary>
        public bool LoadRawDataFile(string path)
        {
            byte[] packet = File.ReadAllBytes(path);
            if (packet.Length < HEADER_SIZE + DIAG_SIZE || BitConverter.ToInt32(packet, 0) != PACKET_IMAGE)
                return false;
            int templateLength = BitConverter.ToInt32(packet, 8);
            int imageLength = BitConverter.ToInt32(packet, 12);
            if (HEADER_SIZE + DIAG_SIZE + templateLength + imageLength > packet.Length)
                return false;
            diagDat.height = BitConverter.ToUInt32(packet, HEADER_SIZE);
            diagDat.width = BitConverter.ToUInt32(packet, HEADER_SIZE + 4);
            diagDat.denomination = BitConverter.ToInt32(packet, HEADER_SIZE + 8);
            int serialLength = Array.IndexOf(packet, (byte)0, HEADER_SIZE + 12, 16) - (HEADER_SIZE + 12);
            diagDat.serialNumber = new byte[serialLength < 0 ? 16 : serialLength];
            Array.Copy(packet, HEADER_SIZE + 12, diagDat.serialNumber, 0, diagDat.serialNumber.Length);
            TiffTemplate = new byte[templateLength];
            Array.Copy(packet, HEADER_SIZE + DIAG_SIZE, TiffTemplate, 0, templateLength);
            TiffImage = new byte[imageLength];
            Array.Copy(packet, HEADER_SIZE + DIAG_SIZE + templateLength, TiffImage, 0, imageLength);
            return true;
        }
    }
}
