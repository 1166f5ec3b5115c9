/*
 * Shows ConnectAPWindow, reached from the startup screens' SSID choice, and moves to the window's
 * nextStateId on a true result or exits otherwise.
 */
using System.Windows;
using System.Security.Principal;
using Ini;


namespace Installer.States
{
    public class SelectPrinterbySSIDstate : State
    {

        public SelectPrinterbySSIDstate(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;

            ConnectAPWindow win = new ConnectAPWindow();

            dialogResult = win.ShowDialog();

            // Execute throws if the id the window stores in nextStateId has no registered state.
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
