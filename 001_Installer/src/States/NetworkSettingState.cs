/*
 * Shows the network setting dialog and routes on its Result. A Result of 0 leads to a USB
 * connection check and then to either the no-connection screen or the install-environment check.
 * Any other Result leads to the network check progress state. A cancelled dialog returns to
 * State_Startup in install mode or to State_CatalogsEx3 in add-printer mode.
 */
using System;
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class NetworkSettingState : State
    {

        public NetworkSettingState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;

            NetworkSettingWindow win = new NetworkSettingWindow();

            dialogResult = win.ShowDialog();

            if (dialogResult == true)
            {
                if (win.Result == 0)
                {
                    App.WriteMsg("");
                    App.WriteMsg("//-----------------------------StateId.Catalog_WiFi ------------------");
                    try
                    {
                        int iRet = 0;
                        // The value is logged before and after the call, so the log shows 0
                        // followed by the check's actual return.
                        App.WriteMsg(iRet.ToString());
                        iRet = Win32.CheckUSBConnectionUSB(false);
                        App.WriteMsg(iRet.ToString());
                        // Only a 0 return leads to State_UsbNoConnection; every other value,
                        // negative ones included, continues to the environment check.
                        if (iRet == 0)
                        {
                            //USB连接不通情况
                            GoToNextState(StateId.State_UsbNoConnection);
                            App.WriteMsg("//-----------------------------StateId.State_UsbNoConnection------------------");
                        }
                        else
                        {
                            App.WriteMsg("//-----------------------------State_CheckInstallEnvironmentState------------------");
                            GoToNextState(StateId.State_CheckInstallEnvironmentState);
                        }

                    }
                    catch (Exception e)
                    {
                        MessageBox.Show(e.ToString());
                    }
                }
                else
                {
                    GoToNextState(StateId.State_ProcessBar_CheckNetwork);
                }

            }
            else
            {

                // In a run mode other than install or add-printer, no next state is chosen.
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

    }

}
