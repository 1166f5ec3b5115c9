/*
 * Runs the progress window for the network install and goes to State_Success_Install_2 only when
 * the window both ended normally and returned true; every other outcome goes to
 * State_ProcessBar_Cancel.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class ProcessBarInstallConnectedState : State
    {

        public ProcessBarInstallConnectedState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;


            ProcessBarWindow win = null;


            // The last argument works out to 4 * 60 * 1000 = 240000, the same value the Wi-Fi
            // install passes when gwifisettingmodel is 1.
            win = new ProcessBarWindow(App.gstrInstall, App.gstrInstall,
              ProcessBarOptions.Process_Install_Nets, 4 * 60 * 1000);

            dialogResult = win.ShowDialog();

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
