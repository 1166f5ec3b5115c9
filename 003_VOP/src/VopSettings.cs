/*
 * Holds three user values and round-trips them through XmlSerializer. Load deserialises the file
 * or, on any failure, returns a new instance with its defaults. Save creates the folder,
 * overwrites the file and drops any error.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace VOP
{
    /// <summary>
    /// The user's panel settings, kept between runs in VopSettings.xml under App.dataFolder.
    /// </summary>
    public class VopSettings
    {
        /// <summary>
        /// Defaults to the user's Pictures folder. XmlSerializer runs the initialisers before
        /// reading, so a file lacking this element keeps the default.
        /// </summary>
        public string m_scanPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
        public bool m_hadScan = false;
        public bool m_noNoticeAgain = false;

        private static string SettingsFile
        {
            get { return Path.Combine(App.dataFolder, "VopSettings.xml"); }
        }

        public static VopSettings Load()
        {
            try
            {
                using (FileStream fs = new FileStream(SettingsFile, FileMode.Open, FileAccess.Read))
                {
                    return (VopSettings)new XmlSerializer(typeof(VopSettings)).Deserialize(fs);
                }
            }
            catch (Exception)
            {
                // First run or an unreadable file: start from the defaults.
                return new VopSettings();
            }
        }

        public void Save()
        {
            try
            {
                Directory.CreateDirectory(App.dataFolder);
                // FileMode.Create truncates any existing file before the new content is written.
                using (FileStream fs = new FileStream(SettingsFile, FileMode.Create, FileAccess.Write))
                {
                    new XmlSerializer(typeof(VopSettings)).Serialize(fs, this);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
