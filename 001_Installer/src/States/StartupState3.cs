/*
 * Implements a startup screen with quick and custom install. After the same setup.ini versus
 * registry version check as the other startup states, it shows StartupWindow2 and maps the choice
 * to the next state. Quick install heads for the USB install, and custom install goes to
 * State_Catalogs or State_CatalogsEx3 depending on Win32.IsSupportWin7. Any other choice or a
 * cancelled dialog exits.
 */
using System;
using System.Windows;
using System.Security.Principal;
using Ini;
using Microsoft.Win32;

namespace Installer.States
{
    public class StartupState3 : State
    {

        public StartupState3(StateManager manager, StartupWindow2 stateWindow)
            : base(manager, stateWindow)
        {

        }

        public override void DoAction()
        {
            bool? dialogResult = null;

            string curversion;

            IniFile ini = new IniFile(App.currentFolder + "\\..\\Install\\setup.ini");

            //读取
            string strVersion = ini.IniReadValue("Startup", "ProductVersion");

            // A missing key leaves gbIsInstallOld unchanged; the versions are compared as numbers,
            // part by part.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(Constant.REGKEY, false);

            if (rk != null)
            {
                curversion = rk.GetValue("version", "").ToString();

                Version verPackaged, verRegistered;
                // For example, packaged 3.1 with registered 3.0 leaves the flag as it is.
                if (Version.TryParse(strVersion, out verPackaged) && Version.TryParse(curversion, out verRegistered) && verPackaged < verRegistered)
                {
                    App.gbIsInstallOld = true;
                }

                rk.Close();
            }

            StartupWindow2 win = new StartupWindow2();

            dialogResult = win.ShowDialog();

            // As in StartupState, routing needs a non-null state window.
            if (this.stateWindow != null)
            {
                if (dialogResult == true)
                {
                    if (win.CurrentChoice == InstallOptions.Install_Quick)
                    {
                        App.WriteMsg("");
                        App.WriteMsg("//-----------------------------StateId.Catalog_WiFi ------------------");
                        try
                        {
                            // Quick install calls the check with false first and calls it again
                            // with true only when that returns 0. It reaches
                            // State_UsbNoConnection_USB only when both calls return 0; a non-zero
                            // result from either call goes to State_ProcessBar_Install_USB.
                            if (Win32.CheckUSBConnectionUSB(false) == 0)
                            {
                                if (Win32.CheckUSBConnectionUSB(true) == 0)
                                {
                                    GoToNextState(StateId.State_UsbNoConnection_USB);
                                }
                                else
                                {
                                    GoToNextState(StateId.State_ProcessBar_Install_USB);

                                }
                            }
                            else
                            {
                                App.WriteMsg("//-----------------------------State_CheckInstallEnvironmentState------------------");
                                GoToNextState(StateId.State_ProcessBar_Install_USB);
                            }
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.ToString());
                        }
                    }
                    else if (win.CurrentChoice == InstallOptions.Install_Custom)
                    {
                        if (Win32.IsSupportWin7() == false)
                        {
                            GoToNextState(StateId.State_CatalogsEx3);
                        }
                        else
                        {
                            // Win7及以上进行安装
                            GoToNextState(StateId.State_Catalogs);
                        }
                    }
                    else
                    {
                        GoToNextState(StateId.State_Exit);
                    }

                }
                else
                {
                    GoToNextState(StateId.State_Exit);
                }
            }

        }

    }

}
