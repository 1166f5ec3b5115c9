using System;
using System.Runtime.InteropServices;
using System.Text;

namespace VOP
{
    /// <summary>
    /// The panel's device DLL (ships with the driver; not part of this repository) and the few
    /// user32 calls the pages make through this class. Strings go as UTF-16; int results are 0 on
    /// success unless said otherwise.
    /// </summary>
    public static partial class dll
    {
        /// <summary>File name of the device DLL (see README).</summary>
        public const string DeviceDll = "vop.dll";

        /// <summary>Success code of the Wi-Fi calls.</summary>
        public const int WF_SUCCESS = 0;

        /// <summary>The 100% DPI that GetDpiForWindow is measured against.</summary>
        public const float DpiBase = 96f;

        #region Port and connection

        /// <summary>Returns 1 when the printer's port is a network port whose address can be checked.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int CheckPortAPI(string printerName);

        /// <summary>Writes the IP address of the printer's port into ip.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int CheckPortAPI2(string printerName, StringBuilder ip);

        /// <summary>Points the printer's network port at a new address.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool SetPortIP(string printerName, string ip);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int WakeUp(string printerName);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int Reboot(string printerName);

        /// <summary>Reads the Wi-Fi radio state (1 on) before a Wi-Fi setting is sent.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetWifiChangeStatus(string printerName, ref byte status);

        #endregion

        #region Region

        [DllImport(DeviceDll)]
        public static extern bool IsCountryChina();

        [DllImport(DeviceDll)]
        public static extern bool IsMetricCountry();

        #endregion

        #region Cloud (device id)

        /// <summary>Fills info in place with the cloud record of the device.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool GetHilinkDeviceInfoByID(string deviceId, [In, Out] hwHilinkDeviceInfo info);

        /// <summary>Refreshes the network information the cloud holds for the device.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool GetNetInfoByID(string deviceId);

        /// <summary>Writes the printer's country code (e.g. "CN"), or nothing when unknown.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool HilinkGetPrinterCountryCode(StringBuilder countryCode);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool SetAutoUpdateByID(string deviceId, int autoUpdateOn);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool HilinkModifyDeviceRoomName(string roomId, string roomName, string deviceId);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern void HilinkEventReportPlus(int eventId, string version, int mode, int errorCode, string description);

        /// <summary>Asks for the newest firmware; the answer arrives as WM_DEVICEINFO_CHANGE.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool GetFWUpdateInfoByID(string deviceId);

        /// <summary>Starts the firmware update; progress arrives as WM_DEVICEINFO_CHANGE.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern bool ExecuteFWUpdateByID(string deviceId);

        #endregion

        #region Device information

        /// <summary>Writes the serial number (vmn) and firmware version (mv).</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetFWInfo(string printerName, StringBuilder vmn, StringBuilder mv, ref uint vmnSize);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int USBGetSerialNumber(string printerName, StringBuilder serialNumber);

        #endregion

        #region Copy and scan

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SendCopyCmdCPath(string printerName, byte density, byte copies, byte scanMode, byte docSize, byte outputSize, byte nin1,
            byte dpi, ushort scaling, byte mediaType, byte duplex, byte idCardMode);

        /// <summary>
        /// Scans one page into the given files and posts progressMsg while it runs. Returns a
        /// RETSCAN code (0 OK).
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int ScanEx(string printerName, string pathTemp, string pathOrig, string pathView, string pathThumb, string pathVop,
            int scanMode, byte colour, int resolution, int width, int height, int contrast, int brightness, byte docType, uint progressMsg);

        #endregion

        #region Settings sent through AsyncWorker

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetIpInfoPlus(string printerName, ref byte ipVersion, ref byte ipAddressMode,
            [Out] byte[] ip, [Out] byte[] mask, [Out] byte[] gate, ref byte useManual, [Out] byte[] dns);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetIpInfoPlus(string printerName, byte ipVersion, byte ipAddressMode,
            byte[] ip, byte[] mask, byte[] gate, byte useManual, byte[] dns);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetIpInfoPlus_wifi(string printerName, ref byte ipVersion, ref byte ipAddressMode,
            [Out] byte[] ip, [Out] byte[] mask, [Out] byte[] gate, ref byte useManual, [Out] byte[] dns);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetIpInfoPlus_wifi(string printerName, byte ipVersion, byte ipAddressMode,
            byte[] ip, byte[] mask, byte[] gate, byte useManual, byte[] dns);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetWiFiInfo(string printerName, ref byte wifiEnable, StringBuilder ssid, StringBuilder pwd,
            ref byte encryption, ref byte wepKeyId);

        /// <summary>
        /// wifiChangeFlag 1 switches only the radio; ssidIndex is the network's place in the last
        /// access-point list, or -1.
        /// </summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetWiFiInfo(string printerName, byte wifiEnable, byte wifiChangeFlag, string ssid, string pwd,
            byte encryption, byte wepKeyId, int ssidIndex);

        /// <summary>GetWiFiInfo with the key in the secure calls' form.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetWiFiInfoSecure(string printerName, ref byte wifiEnable, StringBuilder ssid, StringBuilder pwd,
            ref byte encryption, ref byte wepKeyId);

        /// <summary>SetWiFiInfo with the key, in the secure calls' form, in unmanaged memory (from a SecureString).</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetWiFiInfoSecure(string printerName, byte wifiEnable, byte wifiChangeFlag, string ssid, IntPtr pwd,
            byte encryption, byte wepKeyId, int ssidIndex);

        /// <summary>Up to ten networks: ANSI name, UTF-16 name, encryption byte, connected flag.</summary>
        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetApList(string printerName,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid0, StringBuilder unicodessid0, ref byte encryption0, ref byte connectedStatus0,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid1, StringBuilder unicodessid1, ref byte encryption1, ref byte connectedStatus1,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid2, StringBuilder unicodessid2, ref byte encryption2, ref byte connectedStatus2,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid3, StringBuilder unicodessid3, ref byte encryption3, ref byte connectedStatus3,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid4, StringBuilder unicodessid4, ref byte encryption4, ref byte connectedStatus4,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid5, StringBuilder unicodessid5, ref byte encryption5, ref byte connectedStatus5,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid6, StringBuilder unicodessid6, ref byte encryption6, ref byte connectedStatus6,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid7, StringBuilder unicodessid7, ref byte encryption7, ref byte connectedStatus7,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid8, StringBuilder unicodessid8, ref byte encryption8, ref byte connectedStatus8,
            [MarshalAs(UnmanagedType.LPStr)] StringBuilder ssid9, StringBuilder unicodessid9, ref byte encryption9, ref byte connectedStatus9);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetJobAutoCancel(string printerName, ref byte isEnable);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetJobAutoCancel(string printerName, byte isEnable);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetOPCClean(string printerName);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetPrintMemoryClear(string printerName);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetPowerSaveTime(string printerName, ref byte time);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetPowerSaveTime(string printerName, byte time);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetLanguageCode(string printerName, StringBuilder code);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetLanguageCode(string printerName, string code);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int GetUDisk(string printerName, ref byte isEnable);

        [DllImport(DeviceDll, CharSet = CharSet.Unicode)]
        public static extern int SetUDisk(string printerName, byte isEnable);

        #endregion

        #region user32

        [DllImport("user32.dll")]
        public static extern uint GetDpiForWindow(IntPtr hWnd);

        #endregion
    }
}
