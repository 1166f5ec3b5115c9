/*
 * Runs the progress window for the software-only install. A normal end with a true result leads to
 * State_Success_InstallSoftware, and anything else leads to State_ProcessBar_Cancel.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class ProcessBarInstallSoftwareState : State
    {

        public ProcessBarInstallSoftwareState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;


            ProcessBarWindow win = null;


            // 1 * 1000 * 60 + 48 * 1000 = 60000 + 48000 = 108000 is passed as the window's last
            // argument.
            win = new ProcessBarWindow(App.gstrInstall, App.gstrInstall,
              ProcessBarOptions.Process_Install_Software, 1 * 1000 * 60 + 48 * 1000);

            dialogResult = win.ShowDialog();

            // A null dialog result counts as failure, just like false.
            if (win.bNormalExit == true)
            {
                if (dialogResult == true)
                {
                    GoToNextState(StateId.State_Success_InstallSoftware);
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
