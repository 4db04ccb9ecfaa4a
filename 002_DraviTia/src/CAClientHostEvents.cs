using System;

namespace DraviTia
{
    /// <summary>
    /// EventHandler used when the host loses connection to the client
    /// If return is true, client will be removed from list 
    /// </summary>
    public delegate bool CAHostLost();

    /// <summary>
    /// EventHandler used when the host connects to CA Client for the 1st time
    /// </summary>
    public delegate CAMessage CAHostConnected();

    public delegate CAMessage CAHostMessageReceived(CAMessage msg);
}
