using System.Collections.Generic;

namespace ApiDefs
{
    // Unified vocabulary for client and receiver

    // List of commands received by Receiver from Client
    public enum FromRcvrXmlCmd : byte
    {
        Invalid = 0,
        Ack,                    // ACK response from Client
        Nak,                    // NAK response from Client, contains error code
        Document,               // Document captured by receiver
        ValDoc,                 // Validation for reference capturing
        DevCfg,                 // Device configuration information
        MachineStatus,          // Generic Status Information
        DevList,                // List of all device names
        AvailDevList,           // List of available device names
        MachineError,           // Machine error message
        StartBatch,             // Start batch message
        StartSubBatch,          // Start subbatch message 
        EndBatch,               // End batch processing message
        EndSubBatch,            // End subbatch processing message
        DevConnected,           // Message to let control know, device has connected
        DevDisconnected,        // Message to let control know, device has disconnected
        RcvrInit,               // Indicates system init in progress...
        CountingStarted,        // Indicates counting has activated
        CountingStopped,        // Indicates counting has ended
        PocketCancelled,        // Inidcates batch cancelled
    }

    // NAK error codes
    public enum NakCodes : byte
    {
        ImproperXML = 100,
        UnexpectedCmd = 101,
        UnexpectedDoc = 102,
        NotCounting = 103
    }

    // Image type
    public enum DocImageType : byte
    {
        TifNone = 0,
        TifCCIT4 = 1,
        TifLzw = 2,
        Jpg = 10,
        Bmp = 11,               // Support of other than TIF image
    }

    public enum DocColorType : byte
    {
        Bitonal = 1,            // B&W
        Grayscale = 8           // 8 bpp (GrayScale)
    }

    public enum DocSide : byte
    {
        Front = 0,
        Back = 1,
    }

    public enum DocType : byte
    {
        None = 0,
        Note,
        Check,
        Ticket,
        DepSlip,      
        Generic             
    }

    // Three-state setting
    public enum CfgSetting : byte
    {
        Invalid = 0,            // Value from new-born XML-derived object
        On = 1,
        Off = 2,
    }

    // Client-to-receiver expected response list; see also "DraviTia"
    public enum ExpRspType : byte
    {
        Invalid = 0,
        None = 1,               // Expect no response
        AckNak = 2,             // Expect ACK or NAK only
        Response = 3,           // Concrete response is expected (includes ACK/NAK as well)
    }
}
