/*
 * Builds the output writer named by the OUTFileType registry value, defaulting to the nested XML
 * writer.
 */
using System;
using Microsoft.Win32;

namespace VELLENODirectOut
{
    public static class VELLENODirectOutArbitrator
    {
        public static VELLENODirectOut GetDirectOut()
        {
            string fileMatch;
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\LanviTo\\VELLENO\\Inserter\\Database"))
            {
                // Upper-cased so the match ignores case; "imsxmlout" selects IMSXMLOUT.
                fileMatch = key.GetValue("OUTFileType", "IMSNESTEDXMLOUT").ToString().ToUpper();
            }
            switch (fileMatch)
            {
                case "IMSNESTEDXMLOUT":
                    return new VELLENONestedXMLOut();
                case "IMSELAVONOUT":
                    return new VELLENOFensalioOut();
                case "IMSXMLOUT":
                    return new IMSXMLOUT();
                case "NONE":
                    return new VELLENONoMetaData();
                // Unrecognised values fall back to the nested XML writer, like a missing value.
                default:
                    return new VELLENONestedXMLOut();
            }
        }
    }
}
