/*
 * Shows the no-connection dialog and turns the user's answer into the installer's next state.
 * DoAction opens UsbNoConnectionWindow modally and reads the connection type chosen in it from
 * dlg.IsUsbTrue. If that matches no connection type, the app's run mode decides instead. The
 * chosen StateId goes to GoToNextState, and a declined dialog leads to the exit state.
 */
using System.Windows;
using System.Net.NetworkInformation;

namespace Installer.States
{
    class UsbNoConnectionState : State
    {
        public UsbNoConnectionState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {
        }

        public override void DoAction()
        {
            bool? result = null;
            UsbNoConnectionWindow dlg = new UsbNoConnectionWindow(false, false);

            if (null != dlg)
            {
                result = dlg.ShowDialog();
                // ShowDialog returns a nullable bool, so only an explicit true goes on; both false
                // and null go to State_Exit.
                if (result == true)
                {
                    if (UsbType.Usb_WiFI == dlg.IsUsbTrue || UsbType.Wifi_USB == dlg.IsUsbTrue)
                    {
                        // Both USB/Wi-Fi combinations go to the install-environment check when
                        // App.gSupportWifi is set, and otherwise straight to the USB install
                        // progress state.
                        if (App.gSupportWifi)
                        {
                            GoToNextState(StateId.State_CheckInstallEnvironmentState);
                        }
                        else
                        {
                            GoToNextState(StateId.State_ProcessBar_Install_USB);
                        }
                    }
                    else if (UsbType.USB_NETWORK == dlg.IsUsbTrue)
                    {
                        GoToNextState(StateId.State_ProcessBar_CheckNetwork);
                    }
                    else if (RunAppType.APP_Service == App.gRunApMode)
                    {
                        GoToNextState(StateId.State_Startup);
                    }
                    else if (RunAppType.APP_AddPrinter == App.gRunApMode)
                    {
                        Win32.IsSupportWin7();
                        GoToNextState(StateId.State_CatalogsEx3);
                    }                  
                }
                else
                {
                    GoToNextState(StateId.State_Exit);
                }
            }
        }
    }
}
