using System.Windows;

namespace Installer.States
{
    /// <summary>
    /// First connecting of the printer to Wi-Fi, with this computer's own network and key;
    /// ConnectingWifiStateSecond is the one with the user's entry.
    /// </summary>
    internal class ConnectingWifiState : State
    {
        public ConnectingWifiState(StateManager manager, Window stateWindow) :
            base(manager, stateWindow)
        {
        }

        public override void DoAction()
        {
            ConnectingWifiWindow win = new ConnectingWifiWindow(NetWorkType.WIFI_CONNECTBYHANDNO);
            bool? isWinConfirm = win.ShowDialog();
            if (true == isWinConfirm)
            {
                if (WifiSurccess.WifiConnecting_OK == win.WifiConnecting)
                {
                    this.GoToNextState(StateId.State_ProcessBar_Install_WiFi);
                }
                else if (WifiSurccess.WifiConnectingt_NO == win.WifiConnecting)
                {
                    this.GoToNextState(StateId.State_CheckConnectWifiFail);
                }
                else
                {
                    this.GoToNextState(StateId.State_Select_PrinterBySSIDEx);
                }
            }
            else
            {
                /// 退出安装程序
                this.GoToNextState(StateId.State_Exit);
            }
        }
    }
}
