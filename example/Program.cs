/*
 * Writes three values into a temporary INI file, prints one value and the Window section's lines,
 * then clears that section and prints it again.
 */
using System;
using System.IO;

namespace IXVEVO.Libraries.Ini
{
    public class Program
    {
        public static void Main()
        {
            IniFile iniFile = new IniFile(Path.Combine(Path.GetTempPath(), "example.ini"));
            iniFile.IniWriteValue("Window", "Width", "800");
            iniFile.IniWriteValue("Window", "Height", "600");
            iniFile.IniWriteValue("User", "Name", "Ada");
            Console.WriteLine("Name: " + iniFile.IniReadValue("User", "Name"));
            Console.WriteLine(string.Join(Environment.NewLine, iniFile.IniReadSection("Window")));
            iniFile.ClearSection("Window");
            // Per the tests, the cleared section still lists its keys, each ending at "=" with no
            // value.
            Console.WriteLine(string.Join(Environment.NewLine, iniFile.IniReadSection("Window")));
        }
    }
}
