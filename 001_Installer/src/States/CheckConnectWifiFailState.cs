/*
 * Shows the Wi-Fi connection failure dialog modally, then moves the state machine to the state
 * that dialog picked, or to exit when the dialog is dismissed without confirming.
 */
using System.Windows;

namespace Installer.States
{
    /// <summary>
    /// The first Wi-Fi connecting failed; the failure window chooses the next step.
    /// </summary>
    internal class CheckConnectWifiFailState : State
    {
        public CheckConnectWifiFailState(StateManager manager, Window stateWindow) :
            base(manager, stateWindow)
        {
        }

        public override void DoAction()
        {
            ConnectFailWindow win = new ConnectFailWindow(ConnectFailedType.ConnectFailed_Wifi);
            bool? isWinConfirm = win.ShowDialog();
            // Comparing with true treats both false and null from ShowDialog as a dismissal.
            if (true == isWinConfirm)
            {
                this.GoToNextState(win.nextStateId);
            }
            else
            {
                /// 退出安装程序
                this.GoToNextState(StateId.State_Exit);
            }
        }
    }
}
