/*
 * Connection lifecycle states; DepositComms skips amount recognition when the state is
 * Disconnected.
 */
namespace DepositProcessing
{
    public enum ConnectionState
    {
        Disconnected,
        Connecting,
        Connected
    } 
}
