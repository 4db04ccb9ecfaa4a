using System;
using Microsoft.Win32;

namespace VelroTo
{
    /// <summary>
    /// IRegistrySettings over the machine registry.
    /// </summary>
    public class RegistrySettings : IRegistrySettings
    {
        public string GetString(RegistryHive hive, string path, string name, string defaultValue = null, RegistryView view = RegistryView.Default)
        {
            object value = GetValue(hive, path, name, view);
            return value == null ? defaultValue : value.ToString();
        }

        public bool GetBool(RegistryHive hive, string path, string name, bool defaultValue, RegistryView view = RegistryView.Default)
        {
            bool result;
            object value = GetValue(hive, path, name, view);
            if (value is int)
                return (int)value != 0;
            return value != null && bool.TryParse(value.ToString(), out result) ? result : defaultValue;
        }

        public int? GetInt(RegistryHive hive, string path, string name, int? defaultValue, RegistryView view = RegistryView.Default)
        {
            int result;
            object value = GetValue(hive, path, name, view);
            return value != null && int.TryParse(value.ToString(), out result) ? result : defaultValue;
        }

        public void SetValue(RegistryHive hive, string path, string name, object value)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, RegistryView.Default))
            using (RegistryKey key = baseKey.CreateSubKey(path))
                key.SetValue(name, value);
        }

        private static object GetValue(RegistryHive hive, string path, string name, RegistryView view)
        {
            using (RegistryKey baseKey = RegistryKey.OpenBaseKey(hive, view))
            using (RegistryKey key = baseKey.OpenSubKey(path))
                return key == null ? null : key.GetValue(name);
        }
    }
}
