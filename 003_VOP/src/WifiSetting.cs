using System.Security;

namespace VOP
{
    /// <summary>
    /// Last Wi-Fi settings read from or applied to the printer.
    /// </summary>
    public class WifiSetting
    {
        public byte wifiEnable = 0;
        public string m_ssid = "";
        public string m_pwd = "";
        public byte m_encryption = 0;
        public byte m_wepKeyId = 1;
    }

    /// <summary>
    /// As WifiSetting, with the key kept as the SecureString the printer returned.
    /// </summary>
    public class WifiSettingSecure
    {
        public byte wifiEnable = 0;
        public string m_ssid = "";
        public SecureString m_pwd = null;
        public byte m_encryption = 0;
        public byte m_wepKeyId = 1;
    }
}
