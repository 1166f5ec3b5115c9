// Stand-in for the NativeWifi managed WLAN wrapper, which no package registry serves.
// It holds only what the Installer's files name: Wlan.Dot11Ssid, laid out as the native DOT11_SSID.
using System.Runtime.InteropServices;

namespace NativeWifi
{
    public static class Wlan
    {
        /// <summary>
        /// An SSID as the WLAN API hands it over: a length and up to 32 raw bytes.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct Dot11Ssid
        {
            public uint SSIDLength;

            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] SSID;
        }
    }
}
