using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.NetworkInformation;
using System.Windows;

namespace VOP
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public enum CountryRegion
        {
            REGION_OTHER = 0,
            REGION_DE,
        }

        #region Globals
        public static bool bFlowDirection_RightToLeft = false;
        public static double gScalingRate = 1.0;
        public static short LangId = 0x0409;

        /// <summary>
        /// Set when a device host starts the panel for one device (see ReadCommandLine); the printer
        /// list then comes from the device instead of the installed printers.
        /// </summary>
        public static bool gHWExecute = false;
        public static bool gIsOverseaVer = false;
        public static bool g_deviceOversea = false;
        public static bool gIsFWUpdating = false;
        public static string g_deviceID = "";
        public static string g_deviceSN = "";

        // Toner-end and cartridge-change flow (FileSelectionPage, CopyPage_plus_D, toner windows).
        public static bool gIsTonerEnd = false;
        public static bool g_GetTotalCount = true;
        public static bool g_ShowTonerEndWin = false;
        public static bool g_ShowTonerReplaceWin = false;
        public static bool g_ShowTryAgainwin = false;
        public static bool g_CheckTonerRecovery = false;
        public static int g_TonerEndPage = 0;
        public static string[] g_showTonerChangeTimes = new string[] { "0", "0", "0", "0", "0", "0" };

        public static string dataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "VOP");
        public static string pathShowTonerChangeTimesFile = Path.Combine(dataFolder, "ShowTonerChangeTimes.xml");
        public static string cacheFolder = Path.Combine(dataFolder, "Cache");
        public static List<ScanFiles> scanFileList = new List<ScanFiles>();

        /// <summary>
        /// The installer (001_Installer builds Installer.exe), shipped beside the panel; started with
        /// "ADDPRINTER" to add a printer.
        /// </summary>
        public static string vopSetupExe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Installer.exe");

        private static string m_cultureStr = "en-US";
        #endregion

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            m_cultureStr = CultureInfo.CurrentUICulture.Name;
            LangId = (short)CultureInfo.CurrentUICulture.LCID;
            bFlowDirection_RightToLeft = (m_cultureStr == "ar-SA" || m_cultureStr == "fa-AF");

            // The main window takes about 920 x 710 with its frame; smaller screens shrink it and its dialogs.
            double rate = Math.Min(SystemParameters.WorkArea.Width / 920.0, SystemParameters.WorkArea.Height / 710.0);
            gScalingRate = rate < 1.0 ? rate : 1.0;

            Directory.CreateDirectory(dataFolder);
            ReadCommandLine(e.Args);

            MainWindow win = new MainWindow();
            this.MainWindow = win;
            win.Show();
        }

        /// <summary>
        /// A device host starts the panel as: VOP.exe /device:ID [/sn:SN] [/port:usb|tcpip|cloud] [/oversea].
        /// Without /device the panel works on the installed printers.
        /// </summary>
        private static void ReadCommandLine(string[] args)
        {
            foreach (string arg in args)
            {
                string key = arg.Split(':')[0].ToLower();
                string value = arg.Length > key.Length + 1 ? arg.Substring(key.Length + 1) : "";
                if (key == "/device")
                {
                    gHWExecute = true;
                    g_deviceID = value;
                }
                else if (key == "/sn")
                {
                    g_deviceSN = value;
                }
                else if (key == "/port")
                {
                    if (value == "usb")
                        VOP.MainWindow.currentPortType = EnumPortType.PT_USB;
                    else if (value == "tcpip")
                        VOP.MainWindow.currentPortType = EnumPortType.PT_TCPIP;
                    else
                        VOP.MainWindow.currentPortType = EnumPortType.PT_HWCPort;
                }
                else if (key == "/oversea")
                {
                    g_deviceOversea = true;
                }
            }
        }

        /// <summary>
        /// The user's UI culture name, e.g. "en-US" or "zh-CN".
        /// </summary>
        public static string GetCultureStr()
        {
            return m_cultureStr;
        }

        /// <summary>
        /// The culture as the support site writes it: lower-case full name ("en-us") and language ("en").
        /// </summary>
        public static void GetSupportCultureStr(out string culture, out string lang)
        {
            culture = m_cultureStr.ToLower();
            lang = culture.Split('-')[0];
        }

        public static CountryRegion GetCountryRetion()
        {
            if (RegionInfo.CurrentRegion.TwoLetterISORegionName == "DE")
            {
                return CountryRegion.REGION_DE;
            }
            return CountryRegion.REGION_OTHER;
        }

        /// <summary>
        /// The panel runs under a device host (the home app of the device).
        /// </summary>
        public static bool IsHwHome()
        {
            return gHWExecute;
        }

        /// <summary>
        /// The local user agreement page, opened by the web browser control from the program folder.
        /// </summary>
        public static string GetTermHtmlPath()
        {
            string page = (m_cultureStr == "zh-CN") ? "Galvorio_UserAgree_cn.html" : "Galvorio_UserAgree_en.html";
            return new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Media", page)).AbsoluteUri;
        }

        /// <summary>
        /// Pings ip up to count times; true on the first reply.
        /// </summary>
        public static bool CheckPing(string ip, int timeout, int count)
        {
            if (string.IsNullOrEmpty(ip))
            {
                return false;
            }
            using (Ping ping = new Ping())
            {
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        if (ping.Send(ip, timeout).Status == IPStatus.Success)
                        {
                            return true;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return false;
        }
    }
}
