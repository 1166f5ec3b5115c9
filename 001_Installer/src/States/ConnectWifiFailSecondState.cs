/*
 * Shows the second Wi-Fi connection-failure window. When it closes with true, the flow moves to
 * the state that window stored in nextStateId; any other result goes to State_Exit.
 */
using System;
using System.Windows;

namespace Installer.States {
    class ConnectWifiFailSecondState : State {
        public ConnectWifiFailSecondState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow) {

        }

        public override void DoAction() {

            Boolean? result = default(Boolean?);
            ConnectFailWindow wnd = new ConnectFailWindow(ConnectFailedType.ConnectFailed_Wifi2);
            if (wnd != null) {
                result = wnd.ShowDialog();
                if ((result == true)) {
                    GoToNextState(wnd.nextStateId);
                } else {
                    GoToNextState(StateId.State_Exit);
                }
            }
        }
    }
}
