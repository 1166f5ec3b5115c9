/*
 * Shows the connection-failure dialog in its Wi-Fi mode as a modal step, then follows the dialog's
 * nextStateId when it closes confirmed and exits the installer otherwise.
 */
using System.Windows;

namespace Installer.States
{
    /// <summary>
    /// 连接无线WIFI失败
    /// </summary>
    internal class ConnectWifiFailState : State
    {
        public ConnectWifiFailState(StateManager manager, Window stateWindow) :
            base(manager, stateWindow)
        {
        }

        public override void DoAction()
        {
            ConnectFailWindow win = null;
            bool? isWinConfirm = null;
            win = new ConnectFailWindow(ConnectFailedType.ConnectFailed_Wifi);
            if (null != win)
            {
                isWinConfirm = win.ShowDialog();
                if (null != isWinConfirm && true == isWinConfirm)
                {
                    // The dialog itself chooses the next state, so this step only forwards it; a
                    // null or false dialog result never reaches this line.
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
}
