// Stand-in for the shared VOP.Common library (not in this repository): only GetOpenId, which the
// remote-print switch needs. The cloud account id is written by the host application.
using Microsoft.Win32;

namespace VOP.Common
{
    public static class CommonTools
    {
        private const string AccountKey = "SOFTWARE\\PCManager\\VopPrint";

        /// <summary>
        /// Reads the signed-in cloud account's openId; false when no account is signed in.
        /// </summary>
        public static bool GetOpenId(out string openId)
        {
            openId = "";
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(AccountKey))
            {
                string value = (key != null) ? key.GetValue("openId") as string : null;
                if (string.IsNullOrEmpty(value))
                {
                    return false;
                }
                openId = value;
                return true;
            }
        }
    }
}
