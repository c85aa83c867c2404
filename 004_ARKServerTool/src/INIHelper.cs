/*
 * Reads and writes keys in one INI file, named at construction, through the Windows profile
 * functions. Read returns the raw text and ReadBool turns it into a bool, and both fall back to
 * the caller's default when the key is missing.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace ARK_Server_Tool
{
    public class INIHelper
    {
        public string Path;
        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string defVal, StringBuilder retVal, int size, string filePath);
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        public INIHelper(string path)
        {
            Path = path;
        }

        public void Write(string section, string key, string val)
        {
            // Adds the key, and its section, when absent; otherwise replaces the existing value.
            WritePrivateProfileString(section, key, val, Path);
        }

        public bool ReadBool(String section, String key, String def)
        {
            // The 255-character buffer cuts longer values down to 254 characters.
            StringBuilder stringBuilder = new StringBuilder(255);
            GetPrivateProfileString(section, key, def, stringBuilder, 255, this.Path);
            // Values written as "True"/"False" miss these lowercase cases and are parsed ignoring
            // case; a number is true unless 0, and anything else, such as an empty value, yields def.
            switch (stringBuilder.ToString())
            {
                case "true":
                    {
                        return true;
                    }
                case "false":
                    {
                        return false;
                    }
                default:
                    {
                        break;
                    }
            }
            bool value;
            int number;
            if (bool.TryParse(stringBuilder.ToString(), out value))
            {
                return value;
            }
            // "0" gives false and "2" gives true; otherwise def is converted, so it must read
            // "true" or "false" in any case, or Convert.ToBoolean throws FormatException.
            return int.TryParse(stringBuilder.ToString(), out number) ? number != 0 : Convert.ToBoolean(def);
        }

        public String Read(String section, String key, String def)
        {
            StringBuilder stringBuilder = new StringBuilder(255);
            GetPrivateProfileString(section, key, def, stringBuilder, 255, this.Path);
            return stringBuilder.ToString();
        }
    }
}
