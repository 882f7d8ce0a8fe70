/*
 * xUnit tests that check IniFile against real temporary files: writing then reading values,
 * reading a section's raw lines, and clearing a section. Each test creates its own file and
 * deletes it at the end.
 */
using System.IO;
using Xunit;

namespace IXVEVO.Libraries.Ini
{
    public class IniFileTests
    {
        [Fact]
        public void WritesAndReadsValues()
        {
            string path = Path.GetTempFileName();
            IniFile iniFile = new IniFile();
            iniFile.Filename = path;
            // The asserts expect these writes to be readable through path, not path + ".other".
            iniFile.Filename = path + ".other";
            iniFile.IniWriteValue("Window", "Width", "640");
            iniFile.IniWriteValue("User", "Name", "Ada");
            // A second write to the same key replaces 640 with 800.
            iniFile.IniWriteValue("Window", "Width", "800");
            IniFile reader = new IniFile(path);
            Assert.Equal("800", reader.IniReadValue("Window", "Width"));
            Assert.Equal("Ada", reader.IniReadValue("User", "Name"));
            // A key that is absent from an existing section reads as an empty string.
            Assert.Equal("", reader.IniReadValue("User", "Width"));
            File.Delete(path);
        }

        [Fact]
        public void ReadsSectionUpToNextHeader()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "[Windows]\nName=Window\n[Window]\nWidth=800\n\nList=[a]\nHeight=600\n[User]\nName=Ada\n");
            // "[Windows]" must not match "Window", the blank line is skipped, and "[a]" inside a
            // value does not end the section.
            Assert.Equal(new[] { "Width=800", "List=[a]", "Height=600" }, new IniFile(path).IniReadSection("Window"));
            Assert.Null(new IniFile(path + ".missing").IniReadSection("Window"));
            File.Delete(path);
        }

        [Fact]
        public void ClearsSectionValues()
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, "[Window]\r\nWidth = 800\r\nHeight=600\r\n[User]\r\nName=Ada\r\n");
            IniFile iniFile = new IniFile(path);
            iniFile.ClearSection("Window");
            // Values are removed but key text up to "=" is kept, including the space in "Width =".
            Assert.Equal(new[] { "Width =", "Height=" }, iniFile.IniReadSection("Window"));
            Assert.Equal("Ada", iniFile.IniReadValue("User", "Name"));
            File.Delete(path);
        }
    }
}
