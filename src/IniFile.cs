/*
 * Reads and writes INI-style settings in one file whose path is fixed once, either by the
 * constructor or by the first assignment to Filename. Single values go through the Windows
 * private-profile functions, while whole sections are read by scanning the file's text line by
 * line. ClearSection combines both: it takes a section's raw lines from IniReadSection, then
 * writes an empty value back for each key through the profile API. Every method uses the stored
 * path, so set it before calling them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace IXVEVO.Libraries.Ini
{
    public class IniFile
    {
        [DllImport("kernel32")]
        private static extern long WritePrivateProfileString(string section, string key, string val, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, [MarshalAs(UnmanagedType.LPStr)] StringBuilder retVal, int size, string filePath);

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileSection(string section, [MarshalAs(UnmanagedType.LPStr)] StringBuilder retVal, int size, string filePath);

        /// <summary>
        /// An empty path counts as unset; once it holds a non-empty value, the Filename setter
        /// ignores later assignments.
        /// </summary>
        private string path = "";

        public string Filename
        {
            get
            {
                return path;
            }
            set
            {
                // The path starts as "", so the first assignment always succeeds, and assigning
                // null or "" keeps the path open to a later value.
                if (string.IsNullOrEmpty(path))
                {
                    path = value;
                }
            }
        }

        public IniFile()
        {
        }

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        public void IniWriteValue(string Section, string Key, string Value)
        {
            WritePrivateProfileString(Section, Key, Value, path);
        }

        public string IniReadValue(string Section, string Key)
        {
            // The buffer holds 255 characters, so longer values come back cut short, and a missing
            // key yields the "" default.
            StringBuilder value = new StringBuilder(255);
            GetPrivateProfileString(Section, Key, "", value, 255, path);
            return value.ToString();
        }

        /// <summary>
        /// Returns null, not an empty array, when the section is absent, has no entries, or reading
        /// throws.
        /// </summary>
        public string[] IniReadSection(string strSection)
        {
            StreamReader iniFile = null;
            List<string> result = new List<string>();
            string[] returnResult = null;

            try
            {
                iniFile = new StreamReader(path);
                string linedata;
                bool quit = false;

                while (!iniFile.EndOfStream)
                {
                    if ((linedata = iniFile.ReadLine()) != null)
                    {
                        if (quit)
                        {
                            break;
                        }
                        else
                        {
                            // Headers match after trimming and ignoring case, so the line "
                            // [Main] " matches the section name "main".
                            if (string.Equals(linedata.Trim(), "[" + strSection + "]", StringComparison.OrdinalIgnoreCase))
                            {
                                while (!iniFile.EndOfStream)
                                {
                                    if ((linedata = iniFile.ReadLine().Trim()) != null)
                                    {
                                        if (quit)
                                        {
                                            break;
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(linedata))
                                            {
                                                // A trimmed line that starts with "[" and ends with
                                                // "]" is the next header and ends the section; any
                                                // other non-blank line, such as ";note" or
                                                // "Port=80", is kept whole.
                                                if ((linedata.Substring(0, 1) != "[") || (linedata.Substring(linedata.Length - 1, 1) != "]"))
                                                {
                                                    if (!string.IsNullOrEmpty(linedata))
                                                    {
                                                        result.Add(linedata);
                                                    }
                                                }
                                                else
                                                {
                                                    // Setting quit also stops the outer loop, so only
                                                    // the first matching section is read.
                                                    quit = true;
                                                    break;
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                if (result.Count > 0)
                {
                    returnResult = result.ToArray();
                }
            }
            catch (Exception)
            {
            }

            // The reader is closed after the catch, so it is released even when reading fails
            // partway.
            if (iniFile != null)
            {
                iniFile.Close();
            }

            return returnResult;
        }

        public void ClearSection(string Section)
        {
            try
            {
                string[] lines = IniReadSection(Section);

                if (lines != null)
                {
                    foreach (string line in lines)
                    {
                        // Lines with no '=' give a single part and are skipped; for "Port=80",
                        // parts[0] is "Port".
                        string[] parts = line.Split('=');

                        if (parts.Length >= 2)
                        {
                            // Writing an empty string keeps the key with an empty value instead of
                            // removing it.
                            IniWriteValue(Section, parts[0], "");
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

    }
}
