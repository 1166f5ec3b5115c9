/*
 * Shows SelectPrinterWindow3, reached from the network check when no printer was found, and
 * follows its nextStateId on a true result or exits otherwise.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class SelectPrinterState3 : State
    {

        public SelectPrinterState3(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;

            SelectPrinterWindow3 win = new SelectPrinterWindow3();

            dialogResult = win.ShowDialog();

            // False and null results both exit.
            if (dialogResult == true)
            {

                GoToNextState(win.nextStateId);

            }
            else
            {
                GoToNextState(StateId.State_Exit);
            }

        }

    }

}
