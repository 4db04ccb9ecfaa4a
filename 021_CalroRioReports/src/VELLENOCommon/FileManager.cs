using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace VELLENOCommon
{
    /// <summary>
    /// File access for deposit data. EncryptFile protects a file at rest (DPAPI, machine scope);
    /// ReadAllBytes and OpenRead hand back the plain content of protected and plain files alike.
    /// </summary>
    public static class FileManager
    {
        private static readonly byte[] marker = Encoding.ASCII.GetBytes("VELLENOENC1");
        private static readonly byte[] entropy = Encoding.Unicode.GetBytes("VELLENO File Protection");

        private static bool IsProtected(byte[] data)
        {
            return data.Length >= marker.Length && data.Take(marker.Length).SequenceEqual(marker);
        }

        public static byte[] ReadAllBytes(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            if (!IsProtected(data))
                return data;
            return ProtectedData.Unprotect(data.Skip(marker.Length).ToArray(), entropy, DataProtectionScope.LocalMachine);
        }

        public static void WriteAllBytes(string path, byte[] data)
        {
            File.WriteAllBytes(path, data);
        }

        public static Stream OpenRead(string path)
        {
            return new MemoryStream(ReadAllBytes(path), false);
        }

        public static Stream OpenWrite(string path)
        {
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        public static void EncryptFile(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            if (IsProtected(data))
                return;
            byte[] sealedData = ProtectedData.Protect(data, entropy, DataProtectionScope.LocalMachine);
            File.WriteAllBytes(path, marker.Concat(sealedData).ToArray());
        }

        public static void DecryptFile(string path)
        {
            File.WriteAllBytes(path, ReadAllBytes(path));
        }
    }
}
