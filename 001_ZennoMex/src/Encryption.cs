/*
 * Encrypts and decrypts byte arrays with DES in ECB mode with zero padding, using either a
 * caller's key or a built-in 8-character key. A caller's key is first normalized to eight
 * characters by CheckKey. Each public call rebuilds the shared static des field through a
 * CADesAgent overload. It then writes the whole input through a CryptoStream into a MemoryStream.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace ZennoMex
{
    public static class Encryption
    {
        /// <summary>
        /// Replaced by a CADesAgent overload at the start of every public call, then used right
        /// away by that call.
        /// </summary>
        static DES des;
        private static void CADesAgent()
        {
            des = new DESCryptoServiceProvider();
            des.Key = Encoding.ASCII.GetBytes("PLACEHDR");
            des.Mode = CipherMode.ECB;
            // With zero padding, a 5-byte input encrypts to 8 bytes and decrypts back to 8 bytes,
            // the last 3 being zero, because the padding is not stripped.
            des.Padding = PaddingMode.Zeros;
        }

        private static void CADesAgent(string key)
        {
            des = new DESCryptoServiceProvider();
            // DES needs an 8-byte key, which CheckKey supplies as eight characters; any non-ASCII
            // character becomes '?' here.
            des.Key = Encoding.ASCII.GetBytes(key);
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.Zeros;
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static byte[] EncryptBlock(byte[] Source, string key)
        {
            //初始化加密
            CADesAgent(CheckKey(key));
            MemoryStream MS = new MemoryStream();
            CryptoStream CryStream = new CryptoStream(MS, des.CreateEncryptor(), CryptoStreamMode.Write);
            CryStream.Write(Source, 0, Source.Length);
            // Closing flushes the final padded block into MS, and ToArray still reads MS after the
            // stream is closed.
            CryStream.Close();
            return MS.ToArray();
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static byte[] DecryptBlock(byte[] Source, string key)
        {
            //初始化解密
            CADesAgent(CheckKey(key));
            MemoryStream MS = new MemoryStream();
            CryptoStream CryStream = new CryptoStream(MS, des.CreateDecryptor(), CryptoStreamMode.Write);
            CryStream.Write(Source, 0, Source.Length);
            CryStream.Close();
            return MS.ToArray();
        }


        /// <summary>
        /// 校验密钥
        /// 密钥必须为8位 不足8位将不断重复加到8位
        /// 超过8位的将后面忽略掉
        /// </summary>
        private static string CheckKey(string key)
        {
            // An empty key would make the doubling loop run forever, so null and empty keys are
            // rejected.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentException("Key must not be empty.", "key");
            // Example: "abc" becomes "abcabc", then "abcabcabcabc", which is then cut to
            // "abcabcab".
            while (key.Length < 8)
                key = key + key;
            if (key.Length > 8)
            {
                key = key.Substring(0, 8);
            }
            return key;
        }

        /// <summary>
        /// 加密
        /// </summary>
        public static byte[] EncryptBlock(byte[] Source)
        {
            //初始化加密
            CADesAgent();
            // Same steps as the keyed overload, but using the built-in key.
            MemoryStream MS = new MemoryStream();
            CryptoStream CryStream = new CryptoStream(MS, des.CreateEncryptor(), CryptoStreamMode.Write);
            CryStream.Write(Source, 0, Source.Length);
            CryStream.Close();
            return MS.ToArray();
        }

        /// <summary>
        /// 解密
        /// </summary>
        public static byte[] DecryptBlock(byte[] Source)
        {
            //初始化解密
            CADesAgent();
            MemoryStream MS = new MemoryStream();
            CryptoStream CryStream = new CryptoStream(MS, des.CreateDecryptor(), CryptoStreamMode.Write);
            CryStream.Write(Source, 0, Source.Length);
            CryStream.Close();
            return MS.ToArray();
        }
    }
}
