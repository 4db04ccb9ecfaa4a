/*
 * Reads and writes key=value pairs in INI-style text files in managed code, rewriting the whole
 * file on every write. IniWriteValue wraps the value in double quotes, and GetPrivateProfileString
 * strips a matching quote pair, so values round-trip without their quotes. FindSection and KeyOf
 * supply the matching rules that reading and writing share.
 */
using System.Text;
using System.Runtime.InteropServices;
using System.IO;

namespace Ini
{
    public class IniFile
    {
        /// <summary>
        /// The path used for every read and write; it is public and can be changed after
        /// construction.
        /// </summary>
        public string path;

        // Managed forms of the kernel32 profile calls: sections and keys match trimmed and without case,
        // a value's surrounding quotes are dropped on reading.
        private static long WritePrivateProfileString(string section,
            string key, string val, string filePath)
        {
            var lines = new System.Collections.Generic.List<string>(File.Exists(filePath) ? File.ReadAllLines(filePath) : new string[0]);
            // end starts just after the section header; when start is -1, end is not used.
            int start = FindSection(lines, section), end = start + 1;
            // A missing section is appended at the end of the file together with its first key.
            if (start < 0)
            {
                lines.Add("[" + section + "]");
                lines.Add(key + "=" + val);
            }
            else
            {
                while (end < lines.Count && !lines[end].TrimStart().StartsWith("["))
                {
                    if (KeyOf(lines[end], key))
                    {
                        lines[end] = key + "=" + val;
                        break;
                    }
                    end++;
                }
                // If the scan stopped at the end of the file or at the next header, the key was
                // not found, so it is inserted there; after a break, end points at the replaced
                // line and nothing is added. Example: for the lines "[A]", "x=1", "[B]", writing
                // key y to A stops at index 2 and inserts the y line before "[B]".
                if (end == lines.Count || lines[end].TrimStart().StartsWith("["))
                    lines.Insert(end, key + "=" + val);
            }
            File.WriteAllLines(filePath, lines);
            return 1;
        }

        private static int GetPrivateProfileString(string section,
                 string key, string def, StringBuilder retVal,
            int size, string filePath)
        {
            string[] lines = File.Exists(filePath) ? File.ReadAllLines(filePath) : new string[0];
            string value = def;
            // When the section is missing, FindSection gives -1, so i starts at 0 and the i > 0
            // test ends the loop at once, leaving def.
            for (int i = FindSection(lines, section) + 1; i > 0 && i < lines.Length && !lines[i].TrimStart().StartsWith("["); i++)
            {
                if (KeyOf(lines[i], key))
                {
                    value = lines[i].Substring(lines[i].IndexOf('=') + 1).Trim();
                    // A pair is stripped only when the first and last characters are the same
                    // quote: "abc" in double quotes gives abc, but a double quote closed by a
                    // single quote is kept.
                    if (value.Length >= 2 && (value[0] == '"' || value[0] == '\'') && value[value.Length - 1] == value[0])
                        value = value.Substring(1, value.Length - 2);
                    break;
                }
            }
            // Mimics a fixed buffer by returning at most size - 1 characters, which is 254 for the
            // 255 passed by IniReadValue.
            if (value.Length > size - 1)
                value = value.Substring(0, size - 1);
            retVal.Append(value);
            return value.Length;
        }

        private static int FindSection(System.Collections.Generic.IList<string> lines, string section)
        {
            for (int i = 0; i < lines.Count; i++)
                if (string.Equals(lines[i].Trim(), "[" + section.Trim() + "]", System.StringComparison.OrdinalIgnoreCase))
                    return i;
            return -1;
        }

        private static bool KeyOf(string line, string key)
        {
            int eq = line.IndexOf('=');
            // Because eq must be greater than 0, a line that starts with '=' or has no '=' never
            // matches.
            return eq > 0 && string.Equals(line.Substring(0, eq).Trim(), key.Trim(), System.StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// INIFile Constructor.
        /// </summary>
        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Write Data to the INI File
        /// </summary>
        /// <PARAM name="Section"></PARAM>
        /// Section name
        /// <PARAM name="Key"></PARAM>
        /// Key Name
        /// <PARAM name="Value"></PARAM>
        /// Value Name
        public void IniWriteValue(string Section, string Key, string Value)
        {
            // The quotes keep leading and trailing spaces, which the reader would otherwise trim
            // away.
            Value = "\"" + Value + "\"";
            WritePrivateProfileString(Section, Key, Value, this.path);
        }

        /// <summary>
        /// Read Data Value From the Ini File
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(255);
            // A missing file, section or key all give an empty string.
            GetPrivateProfileString(Section, Key, "", temp, 255, this.path);
            //this gets the string excluding the quotes
            string final = temp.ToString();
            return final;
        }

    }
}
