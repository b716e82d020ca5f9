/*
 * Reads and edits an INI file kept in memory as a list of its lines. The constructor loads the
 * file once, reads search that list, and each write changes the list and saves the whole file
 * again. FindKey is the one lookup that reads and writes share, so a key is found only under the
 * exact header "[section]", and the first matching line wins.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BlankApp.Common
{
    /// <summary>
    /// An INI file of [Section] and key=value lines. A missing file, section or key gives the
    /// default.
    /// </summary>
    public class IniFile
    {
        /// <summary>
        /// Set once. WriteString saves back to this path and creates the file if it does not exist
        /// yet.
        /// </summary>
        private readonly string path;
        private readonly List<string> lines;

        public IniFile(string path)
        {
            this.path = path;
            lines = File.Exists(path) ? File.ReadAllLines(path).ToList() : new List<string>();
        }

        public string GetString(string section, string key, string defaultValue)
        {
            int index = FindKey(section, key);
            // The value is everything after the first '=', trimmed, so "Port = 80=1" gives "80=1".
            return index < 0 ? defaultValue : lines[index].Substring(lines[index].IndexOf('=') + 1).Trim();
        }

        public int GetInt(string section, string key, int defaultValue)
        {
            // A missing key reaches TryParse as null and fails, so it gives the default, as does
            // text such as "1.5".
            return int.TryParse(GetString(section, key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out int value) ? value : defaultValue;
        }

        /// <summary>
        /// Sets the key, adding it (and its section) if missing, and saves the file.
        /// </summary>
        public void WriteString(string section, string key, string value)
        {
            int index = FindKey(section, key);
            if (index >= 0)
            {
                // The line is rebuilt as "key=value", dropping any spacing it had before.
                lines[index] = $"{key}={value}";
            }
            else
            {
                int sectionIndex = lines.FindIndex(l => l.Trim() == $"[{section}]");
                if (sectionIndex < 0)
                {
                    // A new section is added at the end of the file.
                    lines.Add($"[{section}]");
                    sectionIndex = lines.Count - 1;
                }
                // New keys go right under the header, so the newest key is listed first.
                lines.Insert(sectionIndex + 1, $"{key}={value}");
            }
            File.WriteAllLines(path, lines);
        }

        private int FindKey(string section, string key)
        {
            bool inSection = false;
            for (int i = 0; i < lines.Count; i++)
            {
                string line = lines[i].Trim();
                // Any header line ends the previous section, whatever its name.
                if (line.StartsWith("["))
                {
                    inSection = line == $"[{section}]";
                }
                else if (inSection && line.Contains('=') && line.Substring(0, line.IndexOf('=')).Trim() == key)
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
