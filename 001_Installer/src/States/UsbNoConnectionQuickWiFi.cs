/*
 * Opens UsbNoConnectionWindow with (true, true) and maps the window's IsUsbTrue to the next state.
 * Usb_WiFI goes to the install environment check, USB_NOWIFI to the USB install and USB_NETWORK to
 * the network check. Any other value, USB_COMPLEDTED included, returns to State_Startup in install
 * mode or State_CatalogsEx3 in add-printer mode, and a cancelled dialog exits.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    class UsbNoConnectionQuickWiFi : State
    {

        public UsbNoConnectionQuickWiFi(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }

        public override void DoAction()
        {
            bool? dialogResult = null;

            UsbNoConnectionWindow win = new UsbNoConnectionWindow(true, true);

            if (win != null)
            {
                dialogResult = win.ShowDialog();

                // IsUsbTrue is read only when the dialog returns true.
                if (dialogResult == true)
                {
                    if (win.IsUsbTrue == UsbType.Usb_WiFI)
                    {
                        GoToNextState(StateId.State_CheckInstallEnvironmentState);
                    }
                    else if (win.IsUsbTrue == UsbType.USB_NOWIFI)
                    {
                        GoToNextState(StateId.State_ProcessBar_Install_USB);
                    }
                    else if (win.IsUsbTrue == UsbType.USB_NETWORK)
                    {
                        GoToNextState(StateId.State_ProcessBar_CheckNetwork);
                    }
                    else
                    {
                        // A mode other than install or add-printer picks no next state.
                        if (App.gRunApMode == RunAppType.APP_Install)
                        {
                            GoToNextState(StateId.State_Startup);
                        }
                        else if (App.gRunApMode == RunAppType.APP_AddPrinter)
                        {
                            Win32.IsSupportWin7();
                            GoToNextState(StateId.State_CatalogsEx3);
                        }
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
