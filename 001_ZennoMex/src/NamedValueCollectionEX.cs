using System;
using System.Collections.Specialized;
using System.Text;

namespace ZennoMex
{
    public class NamedValueCollectionEX : NameValueCollection
    {
        /// <summary>
        /// Produce a formatted string from this class.
        /// </summary>
        /// <returns>Formatted string of name value pairs.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            foreach (string key in AllKeys)
            {
                sb.Append(key);
                sb.Append("=");
                sb.Append(this[key]);
                sb.Append("&");
            }
            return sb.ToString().TrimEnd(new char[] { '&' });
        }

        /// <summary>
        /// Create a new instance of this class from a formatted string.
        /// </summary>
        /// <param name="sIn">Name value pairs.</param>
        /// <returns>A NameValueCollectionEX class</returns>
        public static NamedValueCollectionEX FromString(string sIn)
        {
            NamedValueCollectionEX nvc = new NamedValueCollectionEX();
            foreach (string sNameValue in sIn.Split(new char[] { '&' }))
            {
                string[] sNV = sNameValue.Split(new char[] { '=' });
                if (sNV.Length > 1)
                    nvc[sNV[0]] = sNV[1];
            }
            return nvc;
        }
    }
}
