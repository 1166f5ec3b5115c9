/*
 * Handles quick install finding no USB connection: it opens UsbNoConnectionWindow with (true,
 * false) and routes on the window's IsUsbTrue. Usb_WiFI, USB_NOWIFI and USB_COMPLEDTED all go to
 * the USB install, and USB_NETWORK goes to the network check. Any other value returns to the run
 * mode's start screen, and a cancelled dialog exits.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    class UsbNoConnectionInstallUSBState : State
    {

        public UsbNoConnectionInstallUSBState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }

        public override void DoAction()
        {
            bool? dialogResult = null;

            UsbNoConnectionWindow win = new UsbNoConnectionWindow(true, false);

            if (win != null)
            {
                dialogResult = win.ShowDialog();

                if (dialogResult == true)
                {
                    // Unlike UsbNoConnectionQuickWiFi, a Wi-Fi result here does not go through the
                    // environment check.
                    if ((win.IsUsbTrue == UsbType.Usb_WiFI) || (win.IsUsbTrue == UsbType.USB_NOWIFI) || (win.IsUsbTrue == UsbType.USB_COMPLEDTED))
                    {
                        //挿入USB线，进行USB安装
                        GoToNextState(StateId.State_ProcessBar_Install_USB);
                    }
                    else if (win.IsUsbTrue == UsbType.USB_NETWORK)
                    {
                        GoToNextState(StateId.State_ProcessBar_CheckNetwork);
                    }
                    else
                    {
                        // Install mode returns to State_Startup and add-printer mode to
                        // State_CatalogsEx3; other modes pick no next state.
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
