// Stand-in for the vendor licensing library CumminsLicensing.CumminsSSLicensing used by 011_DepositLicensing.
// It makes request codes, but it cannot validate an authorization code: OkToStart always refuses and no feature is granted.
using System;
using System.Security.Cryptography;

namespace CumminsLicensing
{
    public static class CumminsSSLicensing
    {
        const string codeChars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        /// <summary>Writes a new request code of len - 1 ASCII characters, NUL-terminated, into buf.</summary>
        public static void GetAuthrizationRequestCode(byte[] buf, int len, bool newCode)
        {
            byte[] random = new byte[len - 1];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
                rng.GetBytes(random);
            for (int i = 0; i < len - 1; i++)
                buf[i] = (byte)codeChars[random[i] % codeChars.Length];
            buf[len - 1] = 0;
        }

        /// <summary>Always refuses: no authorization code can be validated here.</summary>
        public static bool OkToStart(byte[] requestCode, byte[] authCode, int len)
        {
            return false;
        }

        /// <summary>No features are granted.</summary>
        public static void GetFeatureMask(byte[] authCode, int len, ref ulong mask)
        {
            mask = 0;
        }
    }
}
