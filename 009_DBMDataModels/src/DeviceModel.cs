namespace DBMDataModels
{
    /// <summary>
    /// A counting or scanning device listed in a DeviceCollection.
    /// </summary>
    public class DeviceModel
    {
    }
}
