/*
 * Runs the Wi-Fi progress window and maps its outcome like the other install states: a normal end
 * plus true goes to State_Success_Install_2, anything else to State_ProcessBar_Cancel.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class ProcessBarInstallWiFiState : State
    {

        public ProcessBarInstallWiFiState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;

            ProcessBarWindowWifi3 win = null;

            // A gwifisettingmodel of 1 passes 4 * 60 * 1000 = 240000 as the last argument; any
            // other value passes 240000 + 20 * 1000 = 260000.
            if (App.gwifisettingmodel == 1)
            {
                win = new ProcessBarWindowWifi3(App.gstrInstall, App.gstrInstall,
                 ProcessBarOptions.Process_Install_WiFi, 4 * 60 * 1000);
            }
            else
            {
                win = new ProcessBarWindowWifi3(App.gstrInstall, App.gstrInstall,
                 ProcessBarOptions.Process_Install_WiFi, 4 * 60 * 1000 + 20 * 1000);
            }

            dialogResult = win.ShowDialog();

            // A window that did not end normally cancels even when ShowDialog returned true.
            if (win.bNormalExit == true)
            {
                if (dialogResult == true)
                {
                    GoToNextState(StateId.State_Success_Install_2);
                }
                else
                {
                    GoToNextState(StateId.State_ProcessBar_Cancel);
                }
            }
            else
            {
                GoToNextState(StateId.State_ProcessBar_Cancel);
            }
        }
    }

}
