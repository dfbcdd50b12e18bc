// Stand-in for the Windows Mobile device's own storage: every stand-in of the Windows Mobile SDK keeps
// its state in files under one folder, WINDOWSMOBILE_DIR (default: ~/.windowsmobile).
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsMobile
{
    internal static class Device
    {
        public static string Folder(string sub)
        {
            string dir = Environment.GetEnvironmentVariable("WINDOWSMOBILE_DIR");
            if (String.IsNullOrEmpty(dir))
                dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), ".windowsmobile");
            if (sub != null)
                dir = Path.Combine(dir, sub);
            Directory.CreateDirectory(dir);
            return dir;
        }

        public static string Setting(string name, string fallback)
        {
            string value = Environment.GetEnvironmentVariable(name);
            return String.IsNullOrEmpty(value) ? fallback : value;
        }

        /// <summary>
        /// Reads a file of "Key=Value" lines; values keep line breaks and backslashes escaped.
        /// </summary>
        public static Dictionary<string, string> ReadRecord(string file)
        {
            Dictionary<string, string> record = new Dictionary<string, string>();
            foreach (string line in File.ReadAllLines(file))
            {
                int i = line.IndexOf('=');
                if (i > 0)
                    record[line.Substring(0, i)] = Unescape(line.Substring(i + 1));
            }
            return record;
        }

        public static void WriteRecord(string file, Dictionary<string, string> record)
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pair in record)
                lines.Add(pair.Key + "=" + (pair.Value ?? "").Replace("\\", "\\\\").Replace("\r", "\\r").Replace("\n", "\\n"));
            File.WriteAllLines(file + ".tmp", lines.ToArray());
            if (File.Exists(file))
                File.Delete(file);
            File.Move(file + ".tmp", file);
        }

        static string Unescape(string value)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                if (value[i] == '\\' && i + 1 < value.Length)
                {
                    i++;
                    sb.Append(value[i] == 'n' ? '\n' : value[i] == 'r' ? '\r' : value[i]);
                }
                else
                    sb.Append(value[i]);
            }
            return sb.ToString();
        }
    }
}
