/*
 * Holds one printer's install settings as plain fields. They are copied from a native struct whose
 * string members are pointers to UTF-16 text. Four of them are exposed as properties that raise
 * PropertyChanged for data binding. The copying constructor is the only place the native pointers
 * are read, so after it runs the object no longer depends on native memory.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Installer
{
    /// <summary>
    /// A printer found by the network search. Built from the native _PrinterSettings_AUXILIARY and
    /// handed back to the native side as _PrinterSettings_2. PrinterName, PortName, IPAddress and
    /// ShareName are the bindable faces of the sz* fields.
    /// </summary>
    public class _PrinterSettings : INotifyPropertyChanged
    {
        public bool bSelected;
        /// <summary>
        /// Assigning these backing fields directly updates no binding; only the four properties
        /// below notify.
        /// </summary>
        public string szPrinterName = "";
        public string szFaxName = "";
        public string szPSName = "";
        public string szPrinterDriverName = "";
        public string szFaxDriverName = "";
        public string szPSDriverName = "";
        public int nPortType;
        public string szPortName = "";
        public string szIPAddress = "";
        public int Memory;
        public bool bRAMDisk;
        public bool IsSetSharePrinter;
        public string szShareName = "";
        public string szShareFaxName = "";
        public string szSharePSName = "";
        public bool bSetDefaultPrinter;
        public int nColorTrack;
        public string szPassword = "";
        public bool bPrinterAsDefaultScanning;
        public bool bFaxDriver;
        public bool bInstallPSDriver;
        public string szNote = "";
        public bool bIsUpdaterDriver;
        public int dwChangeID;
        public INSTALL_SOFTWARE InstallSoftware;
        public bool bScanToSMB;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Every string starts as "" and every number and flag at its default, so no field is null.
        /// </summary>
        public _PrinterSettings()
        {
        }

        public _PrinterSettings(_PrinterSettings_AUXILIARY settings)
        {
            // Value fields are copied as they are, and each string goes through ToString, so a
            // null native pointer becomes "" rather than null.
            bSelected = settings.bSelected;
            szPrinterName = ToString(settings.szPrinterName);
            szFaxName = ToString(settings.szFaxName);
            szPSName = ToString(settings.szPSName);
            szPrinterDriverName = ToString(settings.szPrinterDriverName);
            szFaxDriverName = ToString(settings.szFaxDriverName);
            szPSDriverName = ToString(settings.szPSDriverName);
            nPortType = settings.nPortType;
            szPortName = ToString(settings.szPortName);
            szIPAddress = ToString(settings.szIPAddress);
            Memory = settings.Memory;
            bRAMDisk = settings.bRAMDisk;
            // The native bShare flag lands in IsSetSharePrinter, the one field whose name differs
            // from its source.
            IsSetSharePrinter = settings.bShare;
            szShareName = ToString(settings.szShareName);
            szShareFaxName = ToString(settings.szShareFaxName);
            szSharePSName = ToString(settings.szSharePSName);
            bSetDefaultPrinter = settings.bSetDefaultPrinter;
            nColorTrack = settings.nColorTrack;
            szPassword = ToString(settings.szPassword);
            bPrinterAsDefaultScanning = settings.bPrinterAsDefaultScanning;
            bFaxDriver = settings.bFaxDriver;
            bInstallPSDriver = settings.bInstallPSDriver;
            szNote = ToString(settings.szNote);
            bIsUpdaterDriver = settings.bIsUpdaterDriver;
            dwChangeID = settings.dwChangeID;
            InstallSoftware = settings.InstallSoftware;
            bScanToSMB = settings.bScanToSMB;
        }

        /// <summary>
        /// Reading returns the backing field; writing stores it and then notifies, even when the
        /// value is unchanged.
        /// </summary>
        public string PrinterName
        {
            get { return szPrinterName; }
            set { szPrinterName = value; OnPropertyChanged("PrinterName"); }
        }

        public string PortName
        {
            get { return szPortName; }
            set { szPortName = value; OnPropertyChanged("PortName"); }
        }

        public string IPAddress
        {
            get { return szIPAddress; }
            set { szIPAddress = value; OnPropertyChanged("IPAddress"); }
        }

        public string ShareName
        {
            get { return szShareName; }
            set { szShareName = value; OnPropertyChanged("ShareName"); }
        }

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; the name passed must match the
        /// property exactly for bindings to refresh.
        /// </summary>
        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(name));
            }
        }

        // The native strings are UTF-16 and owned by the native side.
        private static string ToString(IntPtr str)
        {
            // PtrToStringUni reads up to the first null character and copies the text into a
            // managed string, so the result stays valid after the native side frees its buffer.
            return IntPtr.Zero == str ? "" : Marshal.PtrToStringUni(str);
        }
    }
}
