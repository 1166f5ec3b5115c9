/*
 * Runs the progress window for the USB install and moves to State_Success_Install after a normal
 * end with a true result, otherwise to State_ProcessBar_Cancel.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class ProcessBarInstallUSBState : State
    {

        public ProcessBarInstallUSBState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {

            bool? dialogResult = null;


            ProcessBarWindow win = null;


            // A new window is built on every run; the ProcessBarWindow that StateManager creates
            // in update mode with the same arguments is held as this state's window but is not
            // shown by this method.
            win = new ProcessBarWindow(App.gstrInstall, App.gstrInstall,
              ProcessBarOptions.Process_Install_USB, 3 * 60 * 1000);

            dialogResult = win.ShowDialog();

            if (win.bNormalExit == true)
            {
                if (dialogResult == true)
                {
                    GoToNextState(StateId.State_Success_Install);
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
