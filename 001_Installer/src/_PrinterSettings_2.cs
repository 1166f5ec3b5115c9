/*
 * Holds printer settings in a fixed layout for passing to unmanaged code. With sequential layout
 * the fields are marshaled in declaration order. Strings become pointers to UTF-16 text, bools
 * become 4-byte Win32 BOOLs and ints become 32-bit values. Their order and types must therefore
 * match the native struct that reads them. The constructor fills every field from a
 * _PrinterSettings.
 */
using System;
using System.Runtime.InteropServices;


namespace Installer
{
    /// <summary>
    /// Reordering, adding or removing a field moves the offset of every later field, so the native
    /// definition must change the same way.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct _PrinterSettings_2
    {
        [MarshalAs(UnmanagedType.Bool)]
        public bool bSelected;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szPrinterName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szFaxName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szPSName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szPrinterDriverName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szFaxDriverName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szPSDriverName;

        [MarshalAs(UnmanagedType.I4)]
        public int nPortType;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szPortName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szIPAddress;

        [MarshalAs(UnmanagedType.I4)]
        public int Memory;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bRAMDisk;

        /// <summary>
        /// bShare and IsSetDefaultPrinter have no access modifier, so they are private but still
        /// marshaled in place. Only the constructor can set them.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        bool bShare;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szShareName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szShareFaxName;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szSharePSName;

        [MarshalAs(UnmanagedType.Bool)]
        bool IsSetDefaultPrinter;

        [MarshalAs(UnmanagedType.I4)]
        public int nColorTrack;


        [MarshalAs(UnmanagedType.LPWStr)]
        public String szPassword;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bPrinterAsDefaultScanning;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bFaxDriver;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bInstallPSDriver;

        [MarshalAs(UnmanagedType.LPWStr)]
        public String szNote;

        /************************************************************************/
        /* 升级驱动需要                                                         */
        /************************************************************************/
        [MarshalAs(UnmanagedType.Bool)]
        public bool bIsUpdaterDriver;


        [MarshalAs(UnmanagedType.I4)]
        public int dwChangeID;


        /// <summary>
        /// Marshaled inline as a nested structure, so the whole INSTALL_SOFTWARE layout occupies
        /// this position in the struct.
        /// </summary>
        [MarshalAs(UnmanagedType.Struct)]
        public INSTALL_SOFTWARE InstallSoftware;

        [MarshalAs(UnmanagedType.Bool)]
        public bool bScanToSMB;

        /// <summary>
        /// Every field is assigned here, including the private ones, so none is left at its default
        /// when the struct goes to native code.
        /// </summary>
        public _PrinterSettings_2(_PrinterSettings printerSettings)
        {
            this.bSelected = printerSettings.bSelected;

            // String fields copy references; a null string is marshaled as a null pointer.
            this.szPrinterName = printerSettings.szPrinterName;
            this.szFaxName = printerSettings.szFaxName;
            this.szPSName = printerSettings.szPSName;
            this.szPrinterDriverName = printerSettings.szPrinterDriverName;
            this.szFaxDriverName = printerSettings.szFaxDriverName;
            this.szPSDriverName = printerSettings.szPSDriverName;
            this.nPortType = printerSettings.nPortType;
            this.szPortName = printerSettings.szPortName;
            this.szIPAddress = printerSettings.szIPAddress;
            this.Memory = printerSettings.Memory;
            this.bRAMDisk = printerSettings.bRAMDisk;
            // These two take their values from differently named members: IsSetSharePrinter feeds
            // bShare, and bSetDefaultPrinter feeds IsSetDefaultPrinter.
            this.bShare = printerSettings.IsSetSharePrinter;
            this.szShareName = printerSettings.szShareName;
            this.szShareFaxName = printerSettings.szShareFaxName;
            this.szSharePSName = printerSettings.szSharePSName;
            this.IsSetDefaultPrinter = printerSettings.bSetDefaultPrinter;
            this.nColorTrack = printerSettings.nColorTrack;

            this.szPassword = printerSettings.szPassword;

            this.bPrinterAsDefaultScanning = printerSettings.bPrinterAsDefaultScanning;

            this.bFaxDriver = printerSettings.bFaxDriver;


            this.bInstallPSDriver = printerSettings.bInstallPSDriver;

            this.szNote = printerSettings.szNote;

            this.bIsUpdaterDriver = printerSettings.bIsUpdaterDriver;
            this.dwChangeID = printerSettings.dwChangeID;
            this.InstallSoftware = printerSettings.InstallSoftware;

            this.bScanToSMB = printerSettings.bScanToSMB;
        }
    }


}
