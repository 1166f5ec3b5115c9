using System.Runtime.InteropServices;

namespace VOP
{
    /// <summary>
    /// Cloud record of a device, filled in place by dll.GetHilinkDeviceInfoByID. The *Json fields
    /// hold small JSON objects ("errorCode", "status"/"tonerStatus", "autoUpdateOn").
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class hwHilinkDeviceInfo
    {
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string devName = "";
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string fwv = "";
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
        public string roomId = "";
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string roomName = "";
        /// <summary>"online" or "offline".</summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
        public string status = "";
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string errorCodeJson = "";
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string tonerJson = "";
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 1024)]
        public string autoUpdateJson = "";
    }
}
