using System;
using System.IO;
using System.Text;

namespace LibraryManager
{
    /// <summary>
    /// Reads settings from INI files the way the Windows profile functions do. kernel32 is not
    /// available on every platform the program runs on, so the files are read here: the private
    /// profile from the file given, the profile from win.ini in the folder that WINDIR names.
    /// </summary>
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// Copies the value of key in section of win.ini, or defaultValue when the file, section or
        /// key is missing, into returnedString. Returns the number of characters copied.
        /// </summary>
        internal static uint GetProfileStringMethod(string appName, string keyName, string defaultValue, StringBuilder returnedString, uint size)
        {
            string windowsFolder = Environment.GetEnvironmentVariable("WINDIR");
            string profileFile = String.IsNullOrEmpty(windowsFolder) ? String.Empty : Path.Combine(windowsFolder, "win.ini");
            return GetPrivateProfileStringMethod(appName, keyName, defaultValue, returnedString, size, profileFile);
        }

        /// <summary>
        /// Copies the value of key in section of fileName, or defaultValue when the file, section
        /// or key is missing, into returnedString. Section and key names ignore case, and the
        /// value is trimmed. At most size - 1 characters are copied; the count is returned.
        /// </summary>
        internal static uint GetPrivateProfileStringMethod(string appName, string keyName, string defaultValue, StringBuilder returnedString, uint size, string fileName)
        {
            string value = ReadValue(appName, keyName, fileName) ?? defaultValue ?? String.Empty;
            if (value.Length >= size)
            {
                value = size > 0 ? value.Substring(0, (int)size - 1) : String.Empty;
            }
            returnedString.Length = 0;
            returnedString.Append(value);
            return (uint)value.Length;
        }

        private static string ReadValue(string appName, string keyName, string fileName)
        {
            if (String.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }
            bool inSection = false;
            foreach (string rawLine in File.ReadAllLines(fileName))
            {
                string line = rawLine.Trim();
                if (line.StartsWith("[", StringComparison.Ordinal) && line.EndsWith("]", StringComparison.Ordinal))
                {
                    inSection = String.Equals(line.Substring(1, line.Length - 2).Trim(), appName, StringComparison.OrdinalIgnoreCase);
                    continue;
                }
                int equals = line.IndexOf('=');
                if (inSection && equals > 0 && String.Equals(line.Substring(0, equals).Trim(), keyName, StringComparison.OrdinalIgnoreCase))
                {
                    return line.Substring(equals + 1).Trim();
                }
            }
            return null;
        }
    }
}
