/*
 * Declares the installer's native boundary: extern entry points into Win32 and the helper
 * libraries InstallHelper.dll, ChooseFolder.dll, usbapi.dll and NetIO.DLL, the structs whose field
 * order fixes the bytes the native side reads, and the enums that steer install mode, network
 * checks and progress screens. Data crosses as caller-supplied arrays of native pointers,
 * StringBuilder buffers and SAFEARRAYs of BSTR, which callers turn back into managed strings or
 * structs. Several array-filling calls have a Release counterpart taking the same array shape.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;

namespace Installer
{
    /// <summary>
    /// Win32 和用户自定义结构体 API
    /// </summary>
    public struct DEV_ACCESS_POINT_ENTRY_INFO
    {
        /// <summary>
        /// 0基列表索引。
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public uint dwIndex;

        /// <summary>
        /// Access-Point设备的SSID（ANSI/ASCII字符串）。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 36)]
        public byte[] cSSID;

        /// <summary>
        /// Access-Point设备的认证模式。可能的值如下：
        /// πAuthMode_OpenSystem	= 0 - 无（开说明没有身份验证也没有加密）。
        /// πAuthMode_SharedKey	= 1 - 基于WEP（ Security is based on the wired equivalent。此模式所要求的加密算法应该是WEP）。
        /// πAuthMode_WPA	= 2。
        /// πAuthMode_WPA_PSK	= 3 -WPA－PSK方式（ Wi-Fi Protected Access 方式）。
        /// πAuthMode_WPA_None	= 4.
        /// πAuthMode_WPA2	= 5 -基于Wi-Fi安全访问2的安全。
        /// πAuthMode_WPA2_PSK	= 6 -基于Wi-Fi安全访问2的PSK的安全。
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte AuthMode;

        /// <summary>
        /// Access-Point设备的加密类型。
        /// EncryptType_NoSecurity	= 0 - 无加密
        /// EncryptType_WEPSecurity	= 1-WEP安全（Wired Equivalence Protocol）。
        /// EncryptType_TKIPSecurity	= 2 – Transitional Security Network
        /// EncryptType_AESSecurity	=	3 -Advanced Encryption Systems
        /// EncryptType_MixAESTKIP	= 4
        /// EncryptType_Auto	=	5
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte EncryptType;

        /// <summary>
        /// 设备的Quality质量标识
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte Quality;

        /// <summary>
        /// 保留以便将来使用。
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 3)]
        public byte[] reserved;
    }

    /// <summary>
    /// Backed by byte so a value casts straight to the byte vEncryType parameter of the connect
    /// calls. Values 0, 1, 3 and 4 line up with the EncryptType codes documented on
    /// DEV_ACCESS_POINT_ENTRY_INFO; 2 and 5 have no name here, so casting a scanned 2 gives an
    /// unnamed value that ToString prints as "2".
    /// </summary>
    public enum EnumEncryptType : byte
    {
        NoSecurity = 0x0,
        WEP = 0x1,
        WPA2_PSK_AES = 0x3,
        MixedModePSK = 0x4
    }

    /// <summary>
    /// Each field marshals as a 4-byte Win32 BOOL (nonzero is true), so the native struct is nine
    /// ints, 36 bytes, in this order; it sits by value inside _PrinterSettings_AUXILIARY, so adding
    /// or moving a field shifts that struct too.
    /// </summary>
    public struct INSTALL_SOFTWARE
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallPrinterDriver;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallPSDriver;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallScannerDriver;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallFaxDriver;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallSupportTools;   //支持软件

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallLauncher;       //状态监视器

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallAddressBookEditor;  // 通讯簿编辑器

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallVirtualPanel;            // 虚拟操作面板

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallUserGuide;                  // 用户手册
    }

    /// <summary>
    /// Error_PathNotExist is 0 and Error_Success is 1, so default(InstallError), such as an
    /// unassigned field, reads as the path error, not success; InstallError3 repeats the same
    /// numbering.
    /// </summary>
    public enum InstallError
    {
        Error_PathNotExist,
        Error_Success,
    }

    public enum InstallError3
    {
        Error_PathNotExist,
        Error_Success,
    }

    public enum InstallOptions
    {
        Install_Quick,
        Install_Custom,
        Install_higher_Version,     //已有高版本安装包
        Install_Exit,
    }

    /// <summary>
    /// Values run from 0 (LocalNet_OK) to 10 (USB_OK); NetWorkTypeCheck has the same names in the
    /// same order, so a numeric cast between the two keeps the name only while both stay in step.
    /// </summary>
    public enum NetWorkType
    {
        LocalNet_OK,
        LocalNet_NO,
        LocalNet_DISABLE,
        WIFI_OK,
        WIFI_NO,
        WIFI_DISABLE,
        WIFI_CONNECTBYHANDNO,
        WIFI_CONNECTBYHANDYES,
        WIFI_CONNECTBYHANDYESFORWEP,
        USB_NO,
        USB_OK
    }

    public enum NetWorkTypeCheck
    {
        LocalNet_OK,
        LocalNet_NO,
        LocalNet_DISABLE,
        WIFI_OK,
        WIFI_NO,
        WIFI_DISABLE,
        WIFI_CONNECTBYHANDNO,
        WIFI_CONNECTBYHANDYES,
        WIFI_CONNECTBYHANDYESFORWEP,
        USB_NO,
        USB_OK
    }

    /// <summary>
    /// Process_None is 6, the last member, so default(ProcessBarOptions) is
    /// Process_CheckNetWorkStatus, not Process_None; ProcessBarOptions3 numbers alike.
    /// </summary>
    public enum ProcessBarOptions
    {
        Process_CheckNetWorkStatus,
        Process_Install_Software,
        Process_Install_USB,
        Process_Install_WiFi,
        Process_Install_WPSPAGE,
        Process_Install_Nets,
        Process_None,
    }

    public enum ProcessBarOptions3
    {
        Process_CheckNetWorkStatus,
        Process_Install_Software,
        Process_Install_USB,
        Process_Install_WiFi,
        Process_Install_WPSPAGE,
        Process_Install_Nets,
        Process_None,
    }

    /// <summary>
    /// Only four distinct values exist: APP_Normal 0, APP_AddPrinter 1, APP_Update 2,
    /// APP_AddPrinter_EX 3. Every later name is another label for 0, so a switch may carry only one
    /// case among them, and ToString on 0 may return any of those names.
    /// </summary>
    public enum RunAppType
    {
        APP_Normal,
        APP_AddPrinter,
        APP_Update,
        APP_AddPrinter_EX,
        // The files test install mode under these names too.
        APP_Install = APP_Normal,
        APP_Statup = APP_Normal,
        APP_MAINFRM = APP_Normal,
        APP_Service = APP_Normal,
        APP_NotSet = APP_Normal,
        APP_PRINTERINSTALL = APP_Normal,
        APS_InstallOnly = APP_Normal,
        APP_AddPrinter_Without_BackBtn = APP_Normal,
    }

    public enum SelectType
    {
        YES,
        NO,
    }

    /// <summary>
    /// Wifi_USB is a second name for Usb_WiFI (2); the others run 0 to 5 in order.
    /// </summary>
    public enum UsbType
    {
        Usb_OK,
        Usb_NO,
        Usb_WiFI,
        USB_NOWIFI,
        USB_NETWORK,
        USB_COMPLEDTED,
        Wifi_USB = Usb_WiFI,
    }

    /// <summary>
    /// Every member is an extern P/Invoke entry. The runtime loads each DLL at the first call into
    /// it, so a missing helper DLL surfaces as DllNotFoundException at that call, not at startup,
    /// and each DLL must match the process bitness. Where no CharSet or LPWStr is given, strings
    /// and StringBuilder buffers marshal as ANSI.
    /// </summary>
    public static class Win32
    {
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(System.IntPtr hWnd);

        /// <summary>
        /// Returns IntPtr.Zero when no top-level window matches; a null argument matches any class
        /// or any title, so FindWindow(null, title) searches by title alone.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern System.IntPtr FindWindow(string lpClassName, string lpWindowName );

        [DllImport("kernel32.dll")]
        public static extern int GetUserDefaultLCID();

        /// <summary>
        /// Every process that registers the same string gets the same message number, in the range
        /// 0xC000 to 0xFFFF, so PostMessage can reach another process's window with it; 0 means
        /// registration failed.
        /// </summary>
        [DllImport("user32")]
        public static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Used with GlobalAlloc, GlobalUnlock and GlobalFree in the order allocate, lock for a
        /// writable pointer, write, unlock, then free or hand the handle on; a Zero return means
        /// the lock failed.
        /// </summary>
        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr GlobalLock(IntPtr handle);//锁定全局内存块

        [DllImport("user32")]
        public static extern bool PostMessage(IntPtr hwnd, uint msg, IntPtr wparam, IntPtr lparam);

        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr GlobalUnlock(IntPtr handle);//解除全局分配内存块的"锁定状态"

        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr GlobalAlloc(int flags, int size);//从堆上分配内存

        [DllImport("kernel32.dll", ExactSpelling = true)]
        public static extern IntPtr GlobalFree(IntPtr handle);//释放内存块

        /// <summary>
        /// Wraps an HGLOBAL in a COM IStream; IntPtr.Zero as ptr makes it allocate a fresh block.
        /// With delete true, releasing the stream frees the block, so GlobalFree must not also be
        /// called on it. Returns an HRESULT, 0 being S_OK.
        /// </summary>
        [DllImport("OLE32.DLL")]
        public static extern int CreateStreamOnHGlobal(IntPtr ptr, bool delete, out IStream pOutStm);

        [DllImport("OLE32.DLL")]
        public static extern void GetHGlobalFromStream(IStream stm, ref IntPtr hGlobal);

        [DllImport("Kernel32.dll")]
        public static extern int GetUserGeoID(int geoId);

        /// <summary>
        /// No CharSet is set, so the message marshals as ANSI and binds to OutputDebugStringA;
        /// characters outside the ANSI code page reach the debugger altered.
        /// </summary>
        [DllImport("Kernel32.dll")]
        public static extern void OutputDebugString(string message);

        //新增检查DLL的接口，运行时调用
        [DllImport("InstallHelper.dll")]
        public static extern bool IsRepeatInstall([MarshalAs(UnmanagedType.LPWStr)] string szDesKeyItem, IntPtr strPreInstallPath);

        //对话框选取文件夹
        [DllImport("ChooseFolder.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl, EntryPoint = "ChooseFolderDialog")]
        public static extern int ChooseFolderDialog([MarshalAs(UnmanagedType.LPWStr)] string lpszWindowText, [MarshalAs(UnmanagedType.LPWStr)] String lpszLanguageRegPath, [MarshalAs(UnmanagedType.LPWStr)] String lpszDefautPath, IntPtr strDrvName, int dwSize);

        /// <summary>
        /// Each out array comes back as a SAFEARRAY of BSTR converted to a new string[]; the four
        /// lengths, and whether index i names the same printer in each, are set by the native side.
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern void SearchPrinter([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] strIpArray, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] strHostNameArray,
            [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] strMfgNameArray, [MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] strMdlnameArray);

        /// <summary>
        /// _INSTALL_UNKNOWN_TYPE
        /// 0
        /// _INSTALL_USB_TYPE
        /// 1
        /// _INSTALL_NETWORK_TYPE
        /// 2
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern void SetDefaultInstallPathText(_INSTALL_TYPE m_enumInstallType, bool m_bInstalled, int iInstallType, System.IntPtr szInstallPath);

        /// <summary>
        /// 校验USB是否有数据可读
        /// </summary>
        [DllImport("InstallHelper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int CheckUSBConnectionUSB(bool bUsbMode);

        /// <summary>
        /// 得到附近的AP热点的信息，此方法会阻塞。
        /// *numAPs是存取从wifi搜寻到的附近的AP热点信息的指针地址。
        /// *vNum表示分配到数组的大小（可以认为*vNum即为数组的长度数组的长度最大可以是DEV_ACCESS_POINT_ENTRY_MAX）
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern int GetDevAccessInfo(IntPtr[] infoArray, int vNum);

        /// <summary>
        /// Same IntPtr[] and count shape as GetDevAccessInfo. IntPtr[] is blittable, so the runtime
        /// pins the caller's array and the native side reads and writes its slots in place without
        /// a copy back.
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern int ReleaseAccessInfo(IntPtr[] infoArray, int vNum);

        /// <summary>
        /// 得到GetDevAccessInfo方法的异步接口，该接口不会阻塞
        /// *numAPs是存取从wifi搜寻到的附近的AP热点信息的指针地址。
        /// *vNum表示从函数返回的实际数组大小（可以认为*vNum即为数组的长度数组的长度最大可以是DEV_ACCESS_POINT_ENTRY_MAX），当返回0时表示搜索没有结果
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern int GetDevAccessInfoByThread(IntPtr[] infoArray, ref int vNum);

        [DllImport("InstallHelper.dll")]
        public static extern int GetSSIDCount();

        /// <summary>
        /// No length is passed, so the array must already hold at least as many slots as the native
        /// side fills, for instance one per GetSSIDCount result; each filled slot is a native
        /// pointer to read with Marshal.PtrToStructure.
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern int GetWifiAp(IntPtr[] infoArray);

        [DllImport("InstallHelper.dll")]
        public static extern int GetAPPCount();

        [DllImport("InstallHelper.dll")]
        public static extern int GetAPPNames([MarshalAs(UnmanagedType.SafeArray, SafeArraySubType = VarEnum.VT_BSTR)]out string[] paperNames);

        /// <summary>
        /// 当连接一个新的Access-Point设备时调用。当szPassWordString和vsPassWordkey为空时调用绑定接口，否则调用加密接口。
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern int ConnectAP(System.Text.StringBuilder vSSID, byte vEncryType, byte vAuthMode, System.Text.StringBuilder sskey, System.Text.StringBuilder szIp, byte vIndex, int nmodel, bool bcreate);

        [DllImport("InstallHelper.dll")]
        public static extern int ReleaseGetWifiAp(IntPtr[] infoArray);

        /// <summary>
        /// Declared Cdecl while most neighbours use the default StdCall; on 32-bit Windows a
        /// convention that differs from the export corrupts the stack, while 64-bit has a single
        /// convention.
        /// </summary>
        [DllImport("InstallHelper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern void AddResearchPrinter();

        [DllImport("InstallHelper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern int GetResearchPrinter(IntPtr[] printerSettingsArray);

        [DllImport("InstallHelper.dll", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern void ReleaseResearchPrinter(IntPtr[] printerSettingsArray);

        [DllImport("InstallHelper.dll")]
        public static extern void StoreInstallInfoEx();

        /// <summary>
        /// A bool return without MarshalAs is read as a 4-byte Win32 BOOL, so any nonzero native
        /// result becomes true.
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern bool AddPrinterByIP();

        [DllImport("InstallHelper.dll")]
        public static extern bool PrintTestPage(bool bUsb);

        /// <summary>
        /// Without a CharSet the StringBuilder passes as an ANSI buffer sized by its Capacity; the
        /// native side may write into it up to that capacity, and the text is copied back into the
        /// builder after the call.
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern int SetPrinterConnecting(System.Text.StringBuilder szIp);

        [DllImport("InstallHelper.dll")]
        public static extern bool LinkInstall(System.Text.StringBuilder szIp, System.Text.StringBuilder szModelName);

        /// <summary>
        /// displaySSID goes as UTF-16 while the StringBuilder arguments go as ANSI buffers.
        /// ssidIndex defaults to -1; optional values are baked into each call site at compile time,
        /// so changing the default leaves already built callers unchanged.
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern int SetConnectingForPrinter([MarshalAs(UnmanagedType.LPWStr)] string displaySSID, System.Text.StringBuilder vSSID, byte vEncryType, byte vAuthMode,
                                                             System.Text.StringBuilder sskey, System.Text.StringBuilder szIp, byte vIndex, int nmode, System.Text.StringBuilder SelectSSID, int ssidIndex = -1);

        [DllImport("InstallHelper.dll")]
        public static extern bool IsSupportWin7();

        [DllImport("InstallHelper.dll")]
        public extern static void setEventTrue();

        [DllImport("InstallHelper.dll")]
        public static extern void setEndConnecting();

        [DllImport("InstallHelper.dll")]
        public static extern void trace([MarshalAs(UnmanagedType.LPWStr)] string lpszWindowText);

        [DllImport("InstallHelper.dll")]
        public static extern int GetResearchPrinterCounts();

        /// <summary>
        /// The four IntPtr arguments are buffers the caller allocates and frees, for example with
        /// Marshal.AllocHGlobal; no size is passed, so each must be at least as large as the text
        /// the native side writes, read back with the Marshal.PtrToString call matching its
        /// encoding.
        /// </summary>
        [DllImport("InstallHelper.dll")]
        public static extern bool GetPrinterInfoByIndex(int index, IntPtr lpszPrinterName, IntPtr lpszPortName, IntPtr lpszIPAddress, IntPtr lpszShareName);

        [DllImport("InstallHelper.dll")]
        public static extern bool SetPrinterInfoByIndex(int index, [MarshalAs(UnmanagedType.LPWStr)] string szPrinterName, [MarshalAs(UnmanagedType.LPWStr)] string szPortName, [MarshalAs(UnmanagedType.LPWStr)] string szIPAddress, [MarshalAs(UnmanagedType.LPWStr)] string szShareName, bool IsDefaultPrinter, bool IsShare, bool IsSelected,bool IsChangeHostName);

        //扫描传设置
        [DllImport("InstallHelper.dll")]
        public static extern int ApplySettings(int nIndex, [MarshalAs(UnmanagedType.LPWStr)] string szPrinterName, [MarshalAs(UnmanagedType.LPWStr)] string szShareName, bool bCheckedShareName);

        // 调用预安装工具库中的方法，连接选择的wifi
        [DllImport("usbapi.dll")]
        public static extern int SetWiFiInfo([MarshalAs(UnmanagedType.LPWStr)] String printername, byte bWifiEnable, byte wifiChangeFlag, [MarshalAs(UnmanagedType.LPWStr)] String ssid, [MarshalAs(UnmanagedType.LPWStr)] String pwd,
	                            byte encryption, byte wepKeyIdk, int ssidIndex=-1);

        // 调用预安装工具库中的方法，获取机器上的wifi
        [DllImport("usbapi.dll")]
        public static extern int GetApList([MarshalAs(UnmanagedType.LPWStr)] String printername, System.Text.StringBuilder  ssid0, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid0, ref byte encryption0, ref byte connectedStatus0,
														   System.Text.StringBuilder  ssid1, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid1, ref byte encryption1, ref byte connectedStatus1,
														   System.Text.StringBuilder  ssid2, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid2, ref byte encryption2, ref byte connectedStatus2,
														   System.Text.StringBuilder  ssid3, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid3, ref byte encryption3, ref byte connectedStatus3,
														   System.Text.StringBuilder ssid4, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid4, ref byte encryption4, ref byte connectedStatus4,
														   System.Text.StringBuilder ssid5, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid5, ref byte encryption5, ref byte connectedStatus5,
														   System.Text.StringBuilder ssid6, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid6, ref byte encryption6, ref byte connectedStatus6,
														   System.Text.StringBuilder ssid7, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid7, ref byte encryption7, ref byte connectedStatus7,
														   System.Text.StringBuilder ssid8, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid8, ref byte encryption8, ref byte connectedStatus8,
														   System.Text.StringBuilder ssid9, [MarshalAs(UnmanagedType.LPWStr)]System.Text.StringBuilder unicodessid9, ref byte encryption9, ref byte connectedStatus9);

        // 调用预安装工具库中的方法，将GB编码转换为Unicode编码
        [DllImport("usbapi.dll")]
        public static extern int A2Unicode([MarshalAs(UnmanagedType.LPStr)] string ssid, [MarshalAs(UnmanagedType.LPWStr)] System.Text.StringBuilder unicodessid);

        //调用NetIO.dll库中的方法，判断IP地址是否网络中存在
        [DllImport("NetIO.DLL", CallingConvention = CallingConvention.Cdecl)]
        public static extern bool PingV4(System.Text.StringBuilder ip, int timeout);
    }

    /// <summary>
    /// Eight pointers to native strings in fixed order; reading one needs a Marshal.PtrToString
    /// call for its encoding, and the memory belongs to whichever side filled the struct.
    /// </summary>
    public struct WlanProfileInfo
    {
        public IntPtr strProfileName;
        public IntPtr strSSIDName;
        public IntPtr strConnectionType;
        public IntPtr strConnectionMode;
        public IntPtr strAuthentication;
        public IntPtr strEncryption;
        public IntPtr strKeyType;
        public IntPtr strKeyMaterial;
    }

    /// <summary>
    /// Counts up from 0, so INSTALL_USB_TYPE is 1, INSTALL_NETWORK_TYPE 2 and INSTALL_SOFTWARE_TYPE
    /// 3; it passes to SetDefaultInstallPathText as a 4-byte integer.
    /// </summary>
    public enum _INSTALL_TYPE
    {
        INSTALL_UNKNOWN_TYPE = 0,
        INSTALL_USB_TYPE,
        INSTALL_NETWORK_TYPE,
        INSTALL_SOFTWARE_TYPE,
    }

    /// <summary>
    /// Field order and types define the native layout: each bool without MarshalAs becomes a 4-byte
    /// BOOL, each IntPtr a string pointer whose size follows process bitness (4 bytes in 32-bit, 8
    /// in 64-bit). The pointed-to strings are not owned by the struct; whoever allocated them frees
    /// them.
    /// </summary>
    public struct _PrinterSettings_AUXILIARY
    {
        public bool bSelected;          //是否选中
        public System.IntPtr szPrinterName;    //打印机名称
        public System.IntPtr szFaxName;        //传真机名称
        public System.IntPtr szPSName;         //扫描机名称
        public System.IntPtr szPrinterDriverName;  //打印机驱动名
        public System.IntPtr szFaxDriverName;      //传真机驱动名
        public System.IntPtr szPSDriverName;       //扫描驱动名
        public int nPortType;               //端口介质
        public System.IntPtr szPortName;       //端口名
        public System.IntPtr szIPAddress;      //IP地址
        public int Memory;          //1M单元
        public bool bRAMDisk;           //是否使用RAMDisk
        public bool bShare;         //是否共享
        public System.IntPtr szShareName;      //打印机共享名
        public System.IntPtr szShareFaxName;       //传真机共享名
        public System.IntPtr szSharePSName;        //扫描共享名
        public bool bSetDefaultPrinter;      //是否将此打印机设为默认打印机
        public int nColorTrack;         //颜色跟踪
        public System.IntPtr szPassword;       //密码
        public bool bPrinterAsDefaultScanning;   //是否将此打印机设为默认扫描机
        public bool bFaxDriver;         //是否安装传真驱动
        public bool bInstallPSDriver;            //是否安装扫描驱动
        public System.IntPtr szNote;           //备注文本
        public bool bIsUpdaterDriver;            //是否为升级
        public int dwChangeID;              //改变ID号

        /// <summary>
        /// Copied inline as 36 bytes, not by pointer, so changing INSTALL_SOFTWARE moves bScanToSMB
        /// and resizes this struct.
        /// </summary>
        public INSTALL_SOFTWARE InstallSoftware;
        public bool bScanToSMB;             //扫描到主页
    }
}
