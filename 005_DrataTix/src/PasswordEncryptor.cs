/*
 * Protects strings with Windows DPAPI at machine scope plus fixed entropy and stores the result as
 * Base64 of the UTF-16 bytes. Text encrypted here can be decrypted on the same machine with the
 * same entropy, but not on another machine. The decrypt methods never throw: a failure yields an
 * empty string or an empty SecureString, so callers cannot tell a bad value from an empty one.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;

namespace DrataTix
{
    public class PasswordEncryptor
    {
        public static string EncryptStringSecure(SecureString input)
        {
            string encryptedData = EncryptString(ToInsecureString(input));
            System.GC.Collect();
            return encryptedData;
        }

        /// <summary>
        /// Must stay byte-for-byte the same; any change makes every stored password decrypt to an
        /// empty string.
        /// </summary>
        private static byte[] entropy = Encoding.Unicode.GetBytes("Torlalor Deposit Processing");

        public static string EncryptString(string input)
        {
            byte[] encryptedData = ProtectedData.Protect(
                Encoding.Unicode.GetBytes(input),
                entropy,
                DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(encryptedData);
        }

        public static SecureString DecryptStringSecure(string encryptedData)
        {
            try
            {
                byte[] decryptedData = ProtectedData.Unprotect(
                    Convert.FromBase64String(encryptedData),
                    entropy,
                    DataProtectionScope.LocalMachine);
                SecureString ss = ToSecureString(Encoding.Unicode.GetString(decryptedData));
                System.GC.Collect();

                return ss;
            }
            catch
            {
                return new SecureString();
            }
        }

        public static string DecryptString(string encryptedData)
        {

            try
            {
                if (String.IsNullOrEmpty(encryptedData))
                {
                    return "";
                }
                else
                {
                    byte[] decryptedData = ProtectedData.Unprotect(
                        Convert.FromBase64String(encryptedData),
                        entropy,
                        DataProtectionScope.LocalMachine);
                    return Encoding.Unicode.GetString(decryptedData);
                }
            }
            catch
            {
                return "";
            }
        }

        private static SecureString ToSecureString(string input)
        {
            SecureString secure = new SecureString();
            foreach (char c in input)
            {
                secure.AppendChar(c);
            }
            // Made read-only so callers cannot append to the returned value.
            secure.MakeReadOnly();
            return secure;
        }

        private static string ToInsecureString(SecureString input)
        {
            string returnValue = string.Empty;
            // The BSTR holds a plain copy; the finally block zeroes and frees it even if building
            // the managed string throws.
            IntPtr ptr = Marshal.SecureStringToBSTR(input);
            try
            {
                returnValue = Marshal.PtrToStringBSTR(ptr);
            }
            finally
            {
                Marshal.ZeroFreeBSTR(ptr);
            }
            return returnValue;
        }
    }
}
