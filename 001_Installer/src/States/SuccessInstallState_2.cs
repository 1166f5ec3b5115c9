/*
 * Shows SuccessInstallWindow_2 with INSTALL_UNKNOWN_TYPE, the success screen reached from the
 * Wi-Fi and network installs, and exits unless the dialog returns true.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class SuccessInstallState_2 : State
    {

        public SuccessInstallState_2(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }

        public override void DoAction()
        {
            bool? dialogResult = null;

            SuccessInstallWindow_2 win = new SuccessInstallWindow_2(_INSTALL_TYPE.INSTALL_UNKNOWN_TYPE);

            if (win != null)
            {
                dialogResult = win.ShowDialog();

                // Only a false or null result leads to State_Exit.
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
