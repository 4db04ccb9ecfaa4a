namespace DraviTia
{
    public delegate void CAClientConnected(CAClientConnection Client);
    public delegate void CAConnectedClientLost(CAClientConnection CLient);
    public delegate CAMessage CAClientConnectionMessageReceived(CAClientConnection client, CAMessage msg);
}
