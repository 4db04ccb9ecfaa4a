namespace DraviTia
{
    //Called when a message is received from a client
    public delegate CAMessage CAClientMessageReceived(CAClientConnection client, CAMessage msg);
}
