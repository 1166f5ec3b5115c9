using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Text;
using System.Windows;

namespace VOP
{
    /// <summary>
    /// Printer lookups (installed printers through WMI, model families from the driver name) and
    /// the status helpers of the pages.
    /// </summary>
    public static partial class common
    {
        // Driver names of supported printers start with the maker's name. The model families are
        // told apart by the tokens the panel's support links name: "B5" is the gray (dark) model,
        // "Bisheng" the new models, "XC" the XinChuang build; "W" ends the model of a Wi-Fi model.
        private const string MakerName = "Galvorio";
        private const string GrayModelToken = "B5";
        private const string NewModelToken = "Bisheng";
        private const string XinChuangToken = "XC";
        private const string MultiFunctionToken = "MFP";

        /// <summary>
        /// One installed printer as the print spooler reports it.
        /// </summary>
        private class SpoolerPrinter
        {
            public string Name;
            public string DriverName;
            public string PortName;
            public bool Online;
        }

        /// <summary>
        /// Driver name of each printer as last listed, so the model checks of the status updates do
        /// not query the spooler each time. Refreshed whenever the printers are listed.
        /// </summary>
        private static Dictionary<string, string> m_driverNames = new Dictionary<string, string>();
        private static readonly object m_driverNamesLock = new object();

        private static List<SpoolerPrinter> GetInstalledPrinters()
        {
            List<SpoolerPrinter> list = new List<SpoolerPrinter>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name, DriverName, PortName, WorkOffline, PrinterStatus FROM Win32_Printer"))
                {
                    foreach (ManagementObject printer in searcher.Get())
                    {
                        SpoolerPrinter item = new SpoolerPrinter();
                        item.Name = (printer["Name"] as string) ?? "";
                        item.DriverName = (printer["DriverName"] as string) ?? "";
                        item.PortName = (printer["PortName"] as string) ?? "";
                        bool workOffline = printer["WorkOffline"] is bool && (bool)printer["WorkOffline"];
                        // PrinterStatus 7 is "offline".
                        bool statusOffline = printer["PrinterStatus"] != null && Convert.ToInt32(printer["PrinterStatus"]) == 7;
                        item.Online = !workOffline && !statusOffline;
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("GetInstalledPrinters: " + ex.Message);
            }
            lock (m_driverNamesLock)
            {
                m_driverNames = list.ToDictionary(p => p.Name, p => p.DriverName);
            }
            return list;
        }

        private static bool IsSupportedDriver(string drvName)
        {
            return drvName.StartsWith(MakerName, StringComparison.OrdinalIgnoreCase);
        }

        private static List<SpoolerPrinter> GetSupportPrinters()
        {
            return GetInstalledPrinters().Where(p => IsSupportedDriver(p.DriverName)).ToList();
        }

        /// <summary>
        /// Fills printerList with this maker's installed printers, online ones first.
        /// </summary>
        public static void GetSupportPrintersEx(List<PrinterListItem> printerList)
        {
            printerList.Clear();
            foreach (SpoolerPrinter printer in GetSupportPrinters().OrderBy(p => p.Online ? 0 : 1))
            {
                printerList.Add(new PrinterListItem(printer.Name, printer.Online));
            }
        }

        /// <summary>
        /// Names of this maker's installed printers on the port type the panel was started for
        /// (MainWindow.currentPortType), online ones first; the first is the one the panel drives.
        /// </summary>
        public static void GetSupportPrintersByDevice(List<string> printerNames)
        {
            printerNames.Clear();
            List<string> tcpipPorts = GetTcpipPortNames();
            printerNames.AddRange(GetSupportPrinters()
                .Where(p => GetPortType(p.PortName, tcpipPorts) == MainWindow.currentPortType)
                .OrderBy(p => p.Online ? 0 : 1)
                .Select(p => p.Name));
        }

        /// <summary>
        /// USB ports are named USBnnn; network ports are the spooler's standard TCP/IP ports and
        /// WSD ports; any other port (the device host's) is the cloud port.
        /// </summary>
        private static EnumPortType GetPortType(string portName, List<string> tcpipPorts)
        {
            if (portName.StartsWith("USB", StringComparison.OrdinalIgnoreCase))
            {
                return EnumPortType.PT_USB;
            }
            if (tcpipPorts.Contains(portName) || portName.StartsWith("WSD", StringComparison.OrdinalIgnoreCase))
            {
                return EnumPortType.PT_TCPIP;
            }
            return EnumPortType.PT_HWCPort;
        }

        private static List<string> GetTcpipPortNames()
        {
            List<string> names = new List<string>();
            try
            {
                using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT Name FROM Win32_TCPIPPrinterPort"))
                {
                    foreach (ManagementObject port in searcher.Get())
                    {
                        names.Add((port["Name"] as string) ?? "");
                    }
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.WriteLine("GetTcpipPortNames: " + ex.Message);
            }
            return names;
        }

        /// <summary>
        /// Writes the driver name of an installed printer; false when there is no such printer.
        /// </summary>
        public static bool GetPrinterDrvName(string printerName, ref string drvName)
        {
            string name;
            bool known;
            lock (m_driverNamesLock)
            {
                known = m_driverNames.TryGetValue(printerName ?? "", out name);
            }
            if (!known)
            {
                // A printer added since the last listing.
                SpoolerPrinter printer = GetInstalledPrinters().FirstOrDefault(p => p.Name == printerName);
                name = (printer != null) ? printer.DriverName : "";
            }
            if (string.IsNullOrEmpty(name))
            {
                return false;
            }
            drvName = name;
            return true;
        }

        private static bool DriverNameHas(string printerName, string token)
        {
            string drvName = "";
            return GetPrinterDrvName(printerName, ref drvName) && HasToken(drvName, token);
        }

        private static bool HasToken(string drvName, string token)
        {
            return drvName.IndexOf(token, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        public static bool IsModel_Gray(string printerName)
        {
            return DriverNameHas(printerName, GrayModelToken);
        }

        public static bool IsNewModels(string printerName)
        {
            return DriverNameHas(printerName, NewModelToken);
        }

        public static bool IsModel_XinChuang(string printerName)
        {
            return DriverNameHas(printerName, XinChuangToken);
        }

        /// <summary>
        /// The new models report the toner level under "tonerStatus".
        /// </summary>
        public static bool IsTonerStatusModels(string printerName)
        {
            return IsNewModels(printerName);
        }

        /// <summary>
        /// The gray model has only Wi-Fi.
        /// </summary>
        public static bool HasNoWiredLAN(string printerName)
        {
            return IsModel_Gray(printerName);
        }

        /// <summary>
        /// Single-function (print-only) printer: no "MFP" in the driver name.
        /// </summary>
        public static bool IsSFPPrinter(string drvName)
        {
            return !HasToken(drvName, MultiFunctionToken);
        }

        /// <summary>
        /// Wi-Fi models end their model name with "W" (e.g. "... X1W MFP").
        /// </summary>
        public static bool IsSupportWifi(string drvName)
        {
            return drvName.Split(' ').Any(word => word.Length > 1 && word.EndsWith("W", StringComparison.OrdinalIgnoreCase) && char.IsDigit(word[word.Length - 2]));
        }

        public static bool IsOffline(EnumStatus status)
        {
            return status == EnumStatus.Offline || status == EnumStatus.PowerOff || status == EnumStatus.Unknown;
        }

        public static StatusDisplayType GetStatusTypeForUI(EnumStatus status)
        {
            if (IsOffline(status))
            {
                return StatusDisplayType.Offline;
            }
            switch (status)
            {
                case EnumStatus.Ready:
                    return StatusDisplayType.Ready;
                case EnumStatus.TonerNearEnd:
                case EnumStatus.OPCNearEnd:
                    return StatusDisplayType.Ready_Info_Show;
                case EnumStatus.Restart:
                case EnumStatus.ManualFeedRequired:
                    return StatusDisplayType.Ready_Info;
                case EnumStatus.PowerSaving:
                    return StatusDisplayType.Sleep;
                case EnumStatus.WarmingUp:
                case EnumStatus.Processing:
                    return StatusDisplayType.Busy;
                case EnumStatus.Printing:
                case EnumStatus.PrintCanceling:
                    return StatusDisplayType.Busy_Printing;
                case EnumStatus.CopyScanning:
                case EnumStatus.CopyScanNextPage:
                case EnumStatus.CopyPrinting:
                case EnumStatus.CopyCanceling:
                    return StatusDisplayType.Busy_Copying;
                case EnumStatus.IDCardMode:
                case EnumStatus.DuplexCopyMode:
                    return StatusDisplayType.Busy_Copying_Info;
                case EnumStatus.ScanScanning:
                case EnumStatus.ScanSending:
                case EnumStatus.ScanCanceling:
                case EnumStatus.ScannerBusy:
                    return StatusDisplayType.Busy_Scaning;
                case EnumStatus.FWUpdate:
                    return StatusDisplayType.Busy_FWUpdate;
            }

            // Paper, cover, toner and drum states the user can clear are warnings; hardware
            // faults (0x80 and up) and unknown codes are errors.
            if (status >= EnumStatus.CoverOpen && status <= EnumStatus.OverHeat)
            {
                return StatusDisplayType.Warning;
            }
            return StatusDisplayType.Error;
        }

        /// <summary>
        /// Banner text for a status that shows the banner: the string "ResStr_Status_" + status name from
        /// owner's resources; "" for the states without a banner or without a string.
        /// </summary>
        public static string GetErrorMsg(EnumStatus status, EnumMachineJob job, FrameworkElement owner, EnumABCModels model)
        {
            switch (GetStatusTypeForUI(status))
            {
                case StatusDisplayType.Ready_Info:
                case StatusDisplayType.Ready_Info_Show:
                case StatusDisplayType.Busy_Copying_Info:
                case StatusDisplayType.Warning:
                case StatusDisplayType.Error:
                    return (owner.TryFindResource("ResStr_Status_" + status.ToString()) as string) ?? "";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Network names come from the printer as GB2312 bytes; where the system code page is not
        /// GB2312 they are decoded again as GB2312.
        /// </summary>
        public static string ConvertChinese(string ssid)
        {
            if (string.IsNullOrEmpty(ssid) || Encoding.Default.CodePage == 936)
            {
                return ssid;
            }
            return Encoding.GetEncoding(936).GetString(Encoding.Default.GetBytes(ssid));
        }
    }
}
