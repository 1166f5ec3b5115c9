using Microsoft.Win32;

namespace Installer
{
    public class RegistryHelper
    {
        /// <summary>
        /// Creates the key when it is missing. Throws without write rights (HKLM needs admin).
        /// </summary>
        public void SetRegistryData(RegistryKey root, string subKey, string name, object value, RegistryValueKind kind)
        {
            using (RegistryKey key = root.CreateSubKey(subKey))
            {
                key.SetValue(name, value, kind);
            }
        }

        /// <summary>
        /// Deletes one value; a missing key or value is ignored.
        /// </summary>
        public void DeleteRegist(RegistryKey root, string subKey, string name)
        {
            using (RegistryKey key = root.OpenSubKey(subKey, true))
            {
                if (key != null)
                {
                    key.DeleteValue(name, false);
                }
            }
        }
    }
}
