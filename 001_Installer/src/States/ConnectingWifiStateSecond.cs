/*
 * Shows the connecting dialog in its manual-connect mode and routes on the WifiConnecting outcome
 * it reports after a confirmed close. Success goes to the Wi-Fi install progress step, the NO
 * outcome goes to the Wi-Fi failure step, and any other value goes to the extended SSID printer
 * selection. The last two cases also write a log line, and an unconfirmed close exits.
 */
using System.Windows;

namespace Installer.States
{
    /// <summary>
    /// 连接AP WIFI
    /// </summary>
    internal class ConnectingWifiStateSecond : State
    {
        public ConnectingWifiStateSecond(StateManager manager, Window stateWindow) :
            base(manager, stateWindow)
        {
        }

        public override void DoAction()
        {
            ConnectingWifiWindow win = null;
            bool? isWinConfirm = null;
            win = new ConnectingWifiWindow(NetWorkType.WIFI_CONNECTBYHANDYES);
            if (null != win)
            {
                isWinConfirm = win.ShowDialog();
                if (null != isWinConfirm && true == isWinConfirm)
                {
                    if (WifiSurccess.WifiConnecting_OK == win.WifiConnecting)
                    {
                        //如果成功，跳转到“Processbar_Install.WIFI”状态
                        this.GoToNextState(StateId.State_ProcessBar_Install_WiFi);
                    }
                    else if (WifiSurccess.WifiConnectingt_NO == win.WifiConnecting)
                    {
                        /// 如果失败，跳转到“ConnectWifiFail”状态
                        this.GoToNextState(StateId.State_ConnectWifiFail);
                        // The log message is written after the transition is requested, so it runs
                        // only once GoToNextState has returned.
                        App.WriteMsg("No printer ip : ");
                    }
                    else
                    {
                        /// 如果连接AP失败，跳转到"Select_Printer_By_SSID_EX"状态
                        this.GoToNextState(StateId.State_Select_PrinterBySSIDEx);
                        App.WriteMsg("Connet ip Fail: ");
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
}
