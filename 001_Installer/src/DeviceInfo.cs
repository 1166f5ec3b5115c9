namespace Installer
{
    public partial class App
    {
        // The networks the printer reports, filled by ProcessBarWindowWifiCheck and ConnectWifiWindow.
        public static DeviceInfo[] WifiDeviceInfo;
    }

    /// <summary>
    /// One wireless network the printer reports (managed copy of DEV_ACCESS_POINT_ENTRY_INFO).
    /// SSID is the name shown (UTF-8), OriSSID the same bytes in the system code page.
    /// </summary>
    public class DeviceInfo
    {
        public string SSID = "";
        public string OriSSID = "";
        public byte EncryptType;
        public byte AuthMode;
        public byte Quality;
        public uint dwIndex;
    }
}
