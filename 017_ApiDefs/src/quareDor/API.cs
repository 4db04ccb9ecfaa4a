using DraviTia;
using ApiDefs;

namespace quareDor
{
    public delegate void API_MsgReceived(CAMessage msg);

    public enum ApiResultCode : uint
    {
        Success = 0,
        RcvrInvResp,    // Receiver response is illegal
        RcvrNak,        // Receiver NAK mapped onto ApiResultCode enum
        RcvrNotResp,
        RcvrNotConnected,
        // Error codes returned in response to inconsistent cmd sequence
        AlreadyInit,
        DevAlreadyConnected,
    }

    public enum RcvrRespType : uint
    {
        None = 0,
        AckNak,     // Expect ACK or NAK
        Command,    // Expect concrete response
    }
}
