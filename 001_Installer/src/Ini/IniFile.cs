using System.Runtime.InteropServices;
using System.Text;

namespace Ini
{
    /// <summary>
    /// Reads values from an .ini file through the Windows profile API.
    /// </summary>
    public class IniFile
    {
        public string path;

        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        public IniFile(string INIPath)
        {
            path = INIPath;
        }

        /// <summary>
        /// Returns "" when the file, section or key is missing.
        /// </summary>
        public string IniReadValue(string Section, string Key)
        {
            StringBuilder temp = new StringBuilder(1024);
            GetPrivateProfileString(Section, Key, "", temp, temp.Capacity, path);
            return temp.ToString();
        }
    }
}
