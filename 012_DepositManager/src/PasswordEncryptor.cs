/*
 * Protects profile secrets with Windows DPAPI through ProtectedData, using machine scope and a
 * fixed entropy string, and stores the result as Base64 text. EncryptString and DecryptString are
 * the pair the config classes use. The SecureString variants convert to or from a plain string and
 * then use the same protection. Decryption never throws: bad Base64, a blob from another machine
 * or the wrong entropy yields an empty string or an empty SecureString.
 */
using System;
using System.Text;
using System.Security.Cryptography;
using System.Runtime.InteropServices;
using System.Security;

namespace DepositManager
{
    class PasswordEncryptor
    {
        
        /// <summary>
        /// Extra input to both Protect and Unprotect. Changing it makes every previously stored
        /// secret decrypt to empty.
        /// </summary>
        private static byte[] entropy = Encoding.Unicode.GetBytes("Torlalor Deposit Processing");

        public static string EncryptStringSecure(SecureString input)
        {
            var encryptedData = EncryptString(ToInsecureString(input));
            GC.Collect();
            return encryptedData;
        }

        /// <summary>
        /// Encodes the text as UTF-16 before protecting it, and DecryptString decodes with the same
        /// encoding.
        /// </summary>
        public static string EncryptString(string input)
        {
            byte[] buffer = ProtectedData.Protect(Encoding.Unicode.GetBytes(input), entropy, DataProtectionScope.LocalMachine);
            return Convert.ToBase64String(buffer);
        }

        public static SecureString DecryptStringSecure(string encryptedData)
        {
            try
            {
                byte[] decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), entropy, DataProtectionScope.LocalMachine);
                var decryptedString = ToSecureString(Encoding.Unicode.GetString(decryptedData));
                GC.Collect();
                return decryptedString;
            }
            catch
            {
                return new SecureString();
            }
        }

        /// <summary>
        /// Checks for null or empty before Unprotect, so blank stored values return an empty string
        /// at once.
        /// </summary>
        public static string DecryptString(string encryptedData)
        {
            try
            {
                if (String.IsNullOrEmpty(encryptedData))
                    return "";
                byte[] decryptedData = ProtectedData.Unprotect(Convert.FromBase64String(encryptedData), entropy, DataProtectionScope.LocalMachine);
                return Encoding.Unicode.GetString(decryptedData);
            }
            catch
            {
                return "";
            }
        }

        static SecureString ToSecureString(string input)
        {
            SecureString secureString = new SecureString();
            foreach (char c in input)
            {
                secureString.AppendChar(c);
            }
            secureString.MakeReadOnly();
            return secureString;
        }

        /// <summary>
        /// Copies the secure text into a managed string through a BSTR, then zeroes and frees that
        /// native buffer in finally, even if the copy throws.
        /// </summary>
        static string ToInsecureString(SecureString input)
        {
            string returnValue = string.Empty;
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
