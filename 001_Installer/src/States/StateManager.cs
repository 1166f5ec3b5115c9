using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    /// <summary>
    /// Runs the wizard: each DoAction sets CurrentStateId, and the loop continues until State_Exit.
    /// </summary>
    public class StateManager
    {

        public StateId InitStateId { get; set; }
        public StateId CurrentStateId { get; set; }




        /// <summary>
        /// Each StateId can be added only once; Dictionary.Add throws on a duplicate.
        /// </summary>
        private Dictionary<StateId, State> stateDic = new Dictionary<StateId, State>();


        private StartupWindow3 startWindow;
        private CatalogsWindow4 startWindow1;
        private CatalogsWindow3 startWindow3;

        private ProcessBarWindow startWindowUsb;



        public StateManager(StateId startId)
        {
            InitStateId = startId;
            CurrentStateId = startId;
        }



        public StartupWindow3 StartWindow
        {
            get
            {
                return startWindow;
            }
        }



        /// <summary>
        /// The mode decides which state receives a real window; all other states get null.
        /// </summary>
        public void InitStates()
        {
            Win32.OutputDebugString("InitStates1");

            // In install mode the start window belongs to State_Startup.
            if (App.gRunApMode == RunAppType.APP_Install)
            {
                startWindow = new StartupWindow3();

                Win32.OutputDebugString("InitStates");

                AddState(StateId.State_Startup, new StartupState(this, startWindow));

                AddState(StateId.State_Catalogs, new CatalogsState(this, null));
                AddState(StateId.State_CatalogsEx3, new CatalogsStateEx3(this, null));
                AddState(StateId.State_ProcessBar_Install_USB, new ProcessBarInstallUSBState(this, null));
            }
            else if (App.gRunApMode == RunAppType.APP_AddPrinter)
            {
                // The return value is ignored; the Ex3 catalog is given the window in add-printer
                // mode.
                Win32.IsSupportWin7();
                startWindow3 = new CatalogsWindow3();
                AddState(StateId.State_CatalogsEx3, new CatalogsStateEx3(this, startWindow3));
                AddState(StateId.State_Catalogs, new CatalogsState(this, null));
                AddState(StateId.State_Startup, new StartupState(this, null));
                AddState(StateId.State_ProcessBar_Install_USB, new ProcessBarInstallUSBState(this, null));
            }
            else if (App.gRunApMode == RunAppType.APP_Update)
            {
                Win32.OutputDebugString("InitStates");

                // In update mode the USB progress window is built up front with a 3-minute limit.
                startWindowUsb = new ProcessBarWindow(App.gstrInstall, App.gstrInstall,
                ProcessBarOptions.Process_Install_USB, 3 * 60 * 1000);

                Win32.OutputDebugString("InitStates");


                AddState(StateId.State_ProcessBar_Install_USB, new ProcessBarInstallUSBState(this, startWindowUsb));
                // startWindow is still null in update mode, so StartupState does nothing if it is
                // reached.
                AddState(StateId.State_Startup, new StartupState(this, startWindow));
                AddState(StateId.State_Catalogs, new CatalogsState(this, null));
                AddState(StateId.State_CatalogsEx3, new CatalogsStateEx3(this, null));
            }


            // States shared by every mode; each must be registered before Execute can reach it.
#if WIFI_STATES // issue 5 (Wi-Fi, access point, network printers) brings these in
            AddState(StateId.State_Select_Printer, new SelectPrinterState(this, null));
            AddState(StateId.State_Select_Printer3, new SelectPrinterState3(this, null));
            AddState(StateId.State_Select_PrinterEx, new SelectPrinterStateEx(this, null));
            AddState(StateId.State_Select_PrinterBySSID, new SelectPrinterbySSIDstate(this, null));
            AddState(StateId.State_Select_PrinterBySSIDEx, new SelectPrinterbySSIDstateEx(this, null));
            AddState(StateId.State_Network_Setting, new NetworkSettingState(this, null));
            AddState(StateId.State_ProcessBar_CheckNetwork, new ProcessBarCheckNetworkState(this, null));
            AddState(StateId.State_ProcessBar_Install_WiFi, new ProcessBarInstallWiFiState(this, null));
#endif
            AddState(StateId.State_ProcessBar_Install_Connected, new ProcessBarInstallConnectedState(this, null));
            AddState(StateId.State_ProcessBar_Install_Software, new ProcessBarInstallSoftwareState(this, null));
            AddState(StateId.State_ProcessBar_Cancel, new ProcessBarCancelState(this, null));
            AddState(StateId.State_Success_Install, new SuccessInstallState(this, null));
            AddState(StateId.State_Success_Install_2, new SuccessInstallState_2(this, null));
            AddState(StateId.State_Success_InstallSoftware, new SuccessInstallSoftwareState(this, null));
            AddState(StateId.State_UsbNoConnection, new UsbNoConnectionState(this, null));
            AddState(StateId.State_UsbNoConnection_WiFi, new UsbNoConnectionQuickWiFi(this, null));
            AddState(StateId.State_UsbNoConnection_USB, new UsbNoConnectionInstallUSBState(this, null));
#if WIFI_STATES // issue 5 (Wi-Fi, access point, network printers) brings these in
            AddState(StateId.State_CheckInstallEnvironmentState, new CheckInstallEnvironmentState(this, null));
            AddState(StateId.State_ConnectWifi, new ConnectWifiState(this, null));
#endif
            AddState(StateId.State_ConnectWifiFail, new ConnectWifiFailState(this, null));
            AddState(StateId.State_ConnectWifiFailSecond, new ConnectWifiFailSecondState(this, null));
            AddState(StateId.State_ConnectPcFail, new ConnectPcFailState(this, null));
#if WIFI_STATES // issue 5 (Wi-Fi, access point, network printers) brings these in
            AddState(StateId.State_ConnectingWifi, new ConnectingWifiState(this, null));
            AddState(StateId.State_ConnectingWifiSecond, new ConnectingWifiStateSecond(this, null));
            AddState(StateId.State_CheckConnectWifiFail, new CheckConnectWifiFailState(this, null));
#endif

        }


        public void AddState(StateId id, State state)
        {
            stateDic.Add(id, state);
        }

        /// <summary>
        /// A state that does not change CurrentStateId is run again on the next pass.
        /// </summary>
        public void Execute()
        {
            while (CurrentStateId != StateId.State_Exit)
            {
                Win32.OutputDebugString("Execute");
                if (stateDic.Keys.Contains(CurrentStateId))
                {
                    Win32.OutputDebugString("DoAction");
                    State state = stateDic[CurrentStateId];

                    state.DoAction();
                }
                else
                {
                    // An unregistered id stops the wizard with an exception.
                    throw new Exception(string.Format("State Id {0} has not been registed!", CurrentStateId));
                }

            }


            // After the exit, only the initial state's window is closed.
            if (stateDic.Keys.Contains(this.InitStateId))
            {
                State state = stateDic[this.InitStateId];

                state.CloseStateWindow();
            }

        }

    }

}
