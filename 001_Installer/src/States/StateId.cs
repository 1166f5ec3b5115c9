/*
 * Lists the installer's window states, numbered from zero in declaration order, with two extra
 * names for State_Exit.
 */
namespace Installer.States
{
    /// <summary>
    /// default(StateId) is State_Exit (0). Because State_Null and State_Return also equal 0, a
    /// switch cannot list them beside State_Exit as separate case labels, and ToString on 0 may
    /// return any of the three names.
    /// </summary>
    public enum StateId
    {
        State_Exit,
        State_Startup,
        State_Catalogs,
        State_CatalogsEx3,
        State_Select_Software,
        State_Success_Install,
        State_Success_Install_2,
        State_Success_InstallSoftware,
        State_ProcessBar_CheckNetwork,
        State_ProcessBar_Install_USB,
        State_ProcessBar_Install_WiFi,
        State_ProcessBar_Install_Connected,
        State_ProcessBar_Install_Software,
        State_ProcessBar_Cancel,
        State_Select_Printer,
        State_Select_Printer3,
        State_Select_PrinterEx,
        State_Select_PrinterBySSID,
        State_Select_PrinterBySSIDEx,
        State_Network_Setting,
        State_UsbNoConnection,
        State_UsbNoConnection_WiFi,
        State_UsbNoConnection_USB,
        State_CheckInstallEnvironmentState,
        State_ConnectWifi,
        State_ConnectWifiFail,
        State_ConnectWifiFailSecond,
        State_ConnectPcFail,
        State_ConnectingWifi,
        State_ConnectingWifiSecond,
        State_CheckConnectWifiFail,
        // Names some windows test for "no step chosen", which is State_Exit.
        State_Null = State_Exit,
        State_Return = State_Exit,
    }
}
