using Microsoft.Win32;

namespace VelroTo
{
    /// <summary>
    /// Typed access to registry values, handed to the device classes so that they can be given another store.
    /// </summary>
    public interface IRegistrySettings
    {
        string GetString(RegistryHive hive, string path, string name, string defaultValue = null, RegistryView view = RegistryView.Default);
        bool GetBool(RegistryHive hive, string path, string name, bool defaultValue, RegistryView view = RegistryView.Default);
        int? GetInt(RegistryHive hive, string path, string name, int? defaultValue, RegistryView view = RegistryView.Default);
        void SetValue(RegistryHive hive, string path, string name, object value);
    }
}
