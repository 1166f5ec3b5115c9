/*
 * Shows ConnectAPWindowEx and, on a true result, turns the window's Result into the next step; a
 * false or null result exits.
 */
using System.Windows;
using System.Security.Principal;
using Ini;


namespace Installer.States
{
    public class SelectPrinterbySSIDstateEx : State
    {

        public SelectPrinterbySSIDstateEx(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;

            ConnectAPWindowEx win = new ConnectAPWindowEx();

            dialogResult = win.ShowDialog();

            if (dialogResult == true)
            {

                // Back goes to State_ConnectWifi; Next goes straight to the Wi-Fi install.
                if (win.Result == ConnectResultType.BACK)
                {
                    GoToNextState(StateId.State_ConnectWifi);
                }
                else
                {
                    // Every Result value other than BACK takes this branch.
                    GoToNextState(StateId.State_ProcessBar_Install_WiFi);
                }

            }
            else
            {
                GoToNextState(StateId.State_Exit);
            }

        }

    }

}
