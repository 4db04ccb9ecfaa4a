using System;
using System.IO;
using System.Text;
using ICLBuilder;

namespace Examples
{
    /// <summary>
    /// icl ITEMS OUT.icl [INI]: builds an X9.37 file with the generic ICLFactory. ITEMS lists one check a line:
    /// MICR|amount|front image|back image (image paths relative to ITEMS). A MICR that validateMicr refuses is reported and left out.
    /// </summary>
    static class IclExample
    {
        public static int Run(string[] args)
        {
            string ini = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ICLConfig", "ICL.ini");
            string folder = Path.GetDirectoryName(Path.GetFullPath(args[0]));
            ICLFactory factory = new ICLFactory(ini);
            int seq = 0;
            foreach (string line in File.ReadAllLines(args[0]))
            {
                string[] item = line.Split('|');
                if (item.Length < 4)
                    continue;
                ICLValidation validation = factory.validateMicr(item[0]);
                if (!validation.validMicr)
                {
                    Console.WriteLine("refused " + item[0] + ": " + validation.reason);
                    continue;
                }
                seq++;
                factory.addCheck(item[0], File.ReadAllBytes(Path.Combine(folder, item[2])), File.ReadAllBytes(Path.Combine(folder, item[3])),
                    decimal.Parse(item[1]), "IMG" + seq, seq.ToString());
            }
            factory.endBundle();
            factory.endCashLetter();
            using (Stream output = File.Create(args[1]))
                factory.writeICLFile(output);
            PrintRecords(args[1]);
            return 0;
        }

        /// <summary>Lists the record types of an ICL file: a 4-byte big-endian length, then an EBCDIC record.</summary>
        static void PrintRecords(string path)
        {
            byte[] data = File.ReadAllBytes(path);
            Encoding ebcdic = Encoding.GetEncoding("IBM500");
            for (int at = 0; at + 4 <= data.Length;)
            {
                int length = (data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3];
                string type = ebcdic.GetString(data, at + 4, 2);
                Console.WriteLine(type + " " + (type == "52" ? "(image data, " + length + " bytes)" : ebcdic.GetString(data, at + 4, Math.Min(length, 80))));
                at += 4 + length;
            }
        }
    }
}
