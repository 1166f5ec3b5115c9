/*
 * Shows the success window in its software-install form and exits the installer unless the dialog
 * returns true.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class SuccessInstallSoftwareState : State
    {

        public SuccessInstallSoftwareState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }

        public override void DoAction()
        {
            bool? dialogResult = null;

            SuccessInstallWindow_2 win = new SuccessInstallWindow_2(_INSTALL_TYPE.INSTALL_SOFTWARE_TYPE);

            if (win != null)
            {
                dialogResult = win.ShowDialog();

                // A true result picks no next state here, so Execute runs whichever state is
                // current again.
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
