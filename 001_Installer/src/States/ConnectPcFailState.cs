/*
 * Shows the PC connection-failure dialog as a modal step. If it closes confirmed, control moves to
 * the state the dialog picked in nextStateId; otherwise it moves to the exit state.
 */
using System.Windows;

namespace Installer.States
{
    /// <summary>
    /// 连接电脑失败
    /// </summary>
    internal class ConnectPcFailState : State
    {
        public ConnectPcFailState(StateManager manager, Window stateWindow) :
            base(manager, stateWindow)
        {
        }

        public override void DoAction()
        {
            ConnectFailWindow win = null;
            bool? isWinConfirm = null;
            win = new ConnectFailWindow(ConnectFailedType.ConnectFailed_PC);
            if (null != win)
            {
                // ShowDialog blocks until the window closes, and a null result is handled the same
                // as false, as not confirmed.
                isWinConfirm = win.ShowDialog();
                if (null != isWinConfirm && true == isWinConfirm)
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
}
