/*
 * Runs the Wi-Fi connection dialog as a modal step and maps its outcome to the next installer
 * state. After a confirmed close, the dialog's Result picks the route: OK goes to the second
 * connecting step, and NO returns to where the run started. BACK returns either there or to the
 * SSID printer list, depending on App.gwifisettingmodel, and any other result goes to the USB
 * install progress step. Closing without confirmation exits the installer.
 */
using System.Windows;

namespace Installer.States
{
    /// <summary>
    /// 连接无线WIFI
    /// </summary>
    internal class ConnectWifiState : State
    {
        public ConnectWifiState(StateManager manager, Window stateWindow) :
            base(manager, stateWindow)
        {
        }

        public override void DoAction()
        {
            ConnectWifiWindow win = null;
            bool? isWinConfirm = null;
            win = new ConnectWifiWindow();
            if (null != win)
            {
                isWinConfirm = win.ShowDialog();
                if (null != isWinConfirm && true == isWinConfirm)
                {
                    // Result is read only after a confirmed close; OK goes on to the connecting
                    // step.
                    if (ResultType.OK == win.Result)
                    {
                        this.GoToNextState(StateId.State_ConnectingWifiSecond);
                    }
                    else if (ResultType.NO == win.Result)
                    {
                        /// 返回主界面
                        if (App.gRunApMode == RunAppType.APP_MAINFRM)
                        {
                            // The launch mode decides where to return: main window mode goes back
                            // to the startup state, and add-printer mode goes to the catalog step.
                            // In any other mode no transition is requested here.
                            this.GoToNextState(StateId.State_Startup);
                        }
                        else if (App.gRunApMode == RunAppType.APP_AddPrinter)
                        {
                            Win32.IsSupportWin7();
                            this.GoToNextState(StateId.State_CatalogsEx3); //!!! add printer !!!
                        }
                    }
                    else if (ResultType.BACK == win.Result)
                    {
                        /// 返回射频环境列表
                        if (1 != App.gwifisettingmodel)
                        {
                            // Any value of gwifisettingmodel other than 1 treats BACK the same as
                            // NO; only 1 leads to the SSID-based printer selection list.
                            if (App.gRunApMode == RunAppType.APP_MAINFRM)
                            {
                                this.GoToNextState(StateId.State_Startup);
                            }
                            else if (App.gRunApMode == RunAppType.APP_AddPrinter)
                            {
                                Win32.IsSupportWin7();
                                this.GoToNextState(StateId.State_CatalogsEx3); //!!! add printer !!!
                            }
                        }
                        else
                        {
                            this.GoToNextState(StateId.State_Select_PrinterBySSID);
                        }
                    }
                    else
                    {
                        /// 成功
                        this.GoToNextState(StateId.State_ProcessBar_Install_USB);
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
