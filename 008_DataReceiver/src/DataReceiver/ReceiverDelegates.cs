namespace DataReceiver
{
    // A new socket asks the listener whether it opens a device (control message) or belongs to one.
    public delegate bool SeekingExistance(SocketInWaiting siwSender, byte[] bytesIn);
    public delegate bool SeekingOwner(SocketInWaiting siwSender);

    // A device interface asks the listener whether a device of that name is already connected.
    public delegate bool DeviceExists(string DeviceID);
}
