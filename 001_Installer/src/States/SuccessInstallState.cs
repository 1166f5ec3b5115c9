/*
 * Shows SuccessInstallWindow after a USB install and exits the installer when the dialog does not
 * return true.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class SuccessInstallState : State
    {

        public SuccessInstallState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }

        public override void DoAction()
        {
            bool? dialogResult = null;

            SuccessInstallWindow win = new SuccessInstallWindow();

            if (win != null)
            {
                dialogResult = win.ShowDialog();

                // On true nothing here changes the state, so the Execute loop keeps the current
                // state.
                if (dialogResult == true)
                {

                }
                else
                {
                    GoToNextState(StateId.State_Exit);
                }
            }



        }

    }

}
