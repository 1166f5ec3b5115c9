using System;
using System.Globalization;
using System.Threading;
using System.Windows;
using Microsoft.Win32;
using Installer.MultiLang;
using Installer.States;

namespace Installer
{
    /// <summary>
    /// Explicit values keep each numeric code fixed if members are reordered.
    /// </summary>
    public enum ResultType
    {
        OK = 0,
        NO = 1,
        SKIP = 2,
        BACK = 3
    }

    public enum WifiSurccess
    {
        WifiConnecting_OK = 0,
        WifiConnectingt_NO = 1,
        WifiConnecting_IPFAIL = 2
    }
}

namespace Installer
{
    /// <summary>
    /// Starts the wizard. The command line picks the run mode: "ADDPRINTER" (the panel's add-printer
    /// entry) gives add-printer mode, "UPDATE" update mode, anything else install mode. The language
    /// is set, then the states run from the mode's start state until State_Exit.
    /// </summary>
    public partial class App : Application
    {
        public static RunAppType gRunApMode = RunAppType.APP_Install;
        public static bool gAddPrinterModel = false;
        public static double gScalingRate = 1.0;
        public static bool bFlowDirection_RightToLeft = false;
        public static int glcid = 1033;
        // The exe's folder without a trailing "\".
        public static string currentFolder = "";
        public static string gstrInstall = "";
        public static string gstrWait = "";
        public static string gstrCheckingEnviroment = "";
        // The tree names no source for this flag: the models this wizard serves have Wi-Fi.
        public static bool gSupportWifi = true;
        public static bool gbIsInstallOld = false;
        public static bool g_deviceOversea = true;
        public static bool g_bBack = false;
        public static string g_programPath = "";
        // 1 = the printer's Wi-Fi is set up through its own access point.
        public static int gwifisettingmodel = 0;
        public static string gstrSSIDName = "";
        public static bool gIsExistAP = false;
        public static IntPtr[] WifiIntPtr;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            currentFolder = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\');

            foreach (string arg in e.Args)
            {
                if (string.Equals(arg, "ADDPRINTER", StringComparison.OrdinalIgnoreCase))
                    gRunApMode = RunAppType.APP_AddPrinter;
                else if (string.Equals(arg, "UPDATE", StringComparison.OrdinalIgnoreCase))
                    gRunApMode = RunAppType.APP_Update;
            }
            gAddPrinterModel = (gRunApMode == RunAppType.APP_AddPrinter);

            // English is the one dictionary shipped; any other UI language falls back to it.
            glcid = CultureInfo.CurrentUICulture.LCID;
            MultiLangSetting.supportLangList.Add(new MultiLangInfo(1033, "en-US"));
            MultiLangSetting.SetCurrentLang(glcid);
            bFlowDirection_RightToLeft = Thread.CurrentThread.CurrentUICulture.TextInfo.IsRightToLeft;

            // WPF sizes are already DPI-independent; the rate only shrinks the wizard to fit a
            // small work area.
            gScalingRate = Math.Min(1.0, Math.Min(SystemParameters.WorkArea.Width / 800, SystemParameters.WorkArea.Height / 600));

            gstrInstall = (string)FindResource("ResStr_Installing");
            gstrWait = (string)FindResource("ResStr_Please_wait");
            gstrCheckingEnviroment = (string)FindResource("ResStr_Checking_the_environment");

            StateId startId = StateId.State_Startup;
            if (gRunApMode == RunAppType.APP_AddPrinter)
                startId = StateId.State_CatalogsEx3;
            else if (gRunApMode == RunAppType.APP_Update)
                startId = StateId.State_ProcessBar_Install_USB;

            StateManager manager = new StateManager(startId);
            manager.InitStates();
            manager.Execute();
            Shutdown();
        }

        public static void WriteMsg(string msg)
        {
            Win32.OutputDebugString(msg);
        }

        public static bool IsWinXp()
        {
            return Environment.OSVersion.Version.Major == 5;
        }

        public static bool IsWindowsServer2016()
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion", false))
            {
                string name = key == null ? "" : (string)key.GetValue("ProductName", "");
                return name.Contains("Server 2016");
            }
        }

        /// <summary>
        /// The user's nation (GEOCLASS_NATION = 16) tells a device sold abroad from one sold in
        /// China (geo id 45).
        /// </summary>
        public static void InitCountry()
        {
            g_deviceOversea = Win32.GetUserGeoID(16) != 45;
        }
    }
}
