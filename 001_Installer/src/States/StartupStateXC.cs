/*
 * Implements the startup state variant built around StartupWindowXC, whose logic matches
 * StartupState. It sets App.gbIsInstallOld when the registered version is above the packaged one,
 * shows the window, and routes USB and Wi-Fi choices through Win32.CheckUSBConnectionUSB, where a
 * 0 result goes to State_UsbNoConnection. SSID goes to State_Select_PrinterBySSID and the
 * connected choice to the network check. Higher-version and exit choices go to State_Exit, and a
 * cancelled dialog exits.
 */
using System;
using System.Windows;
using System.Security.Principal;
using Ini;
using Microsoft.Win32;

namespace Installer.States
{
    public class StartupStateXC : State
    {

        public StartupStateXC(StateManager manager, StartupWindowXC stateWindow)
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
                // For example, packaged 1.10 against registered 1.9 does not set the flag, since
                // the part 10 compares above 9.
                if (Version.TryParse(strVersion, out verPackaged) && Version.TryParse(curversion, out verRegistered) && verPackaged < verRegistered)
                {
                    App.gbIsInstallOld = true;
                }

                rk.Close();
            }

            StartupWindowXC win = new StartupWindowXC();

            dialogResult = win.ShowDialog();

            // Routing runs only when this state was constructed with a non-null window; otherwise
            // the dialog is shown and this method chooses no next state.
            if (this.stateWindow != null)
            {
                if (dialogResult == true)
                {
                    if (win.CurrentChoice == CatalogOptions.Catalog_USB)
                    {
                        // The check gets true for the USB choice and false for Wi-Fi; only a 0
                        // return goes to State_UsbNoConnection, and the USB branch then returns at
                        // once.
                        if (Win32.CheckUSBConnectionUSB(true) == 0)
                        {
                            //USB连接不通情况
                            GoToNextState(StateId.State_UsbNoConnection);
                            return;
                        }
                        else
                        {
                            // After a passing USB check, a model with gSupportWifi set checks the
                            // install environment first; others install over USB directly.
                            if (App.gSupportWifi == true)
                            {
                                GoToNextState(StateId.State_CheckInstallEnvironmentState);
                            }
                            else
                            {
                                GoToNextState(StateId.State_ProcessBar_Install_USB);
                            }

                        }

                    }
                    else if (win.CurrentChoice == CatalogOptions.Catelog_SSID)
                    {
                        GoToNextState(StateId.State_Select_PrinterBySSID);
                    }
                    else if (win.CurrentChoice == CatalogOptions.Catalog_WiFi)
                    {
                        App.WriteMsg("//-----------------------------StateId.Catalog_WiFi ------------------");
                        try
                        {
                            if (Win32.CheckUSBConnectionUSB(false) == 0)
                            {
                                //USB连接不通情况
                                GoToNextState(StateId.State_UsbNoConnection);
                            }
                            else
                            {
                                App.WriteMsg("//-----------------------------State_CheckInstallEnvironmentState------------------");
                                GoToNextState(StateId.State_CheckInstallEnvironmentState);
                            }

                        }
                        catch (Exception e)
                        {
                            MessageBox.Show(e.ToString());
                        }
                    }
                    else if (win.CurrentChoice == CatalogOptions.Catalog_Connected)
                    {

                        GoToNextState(StateId.State_ProcessBar_CheckNetwork);
                    }
                    else if (win.CurrentChoice == CatalogOptions.Catalog_higher_Version)
                    {
                        GoToNextState(StateId.State_Exit);
                        return;
                    }
                    else if (win.CurrentChoice == CatalogOptions.Catelog_Exit)
                    {
                        GoToNextState(StateId.State_Exit);
                    }
                    else
                    {
                        // Fallback by run mode: install returns to State_Startup, add-printer
                        // exits, and any other mode picks nothing.
                        if (App.gRunApMode == RunAppType.APP_Install)
                        {
                            GoToNextState(StateId.State_Startup);
                        }
                        else if (App.gRunApMode == RunAppType.APP_AddPrinter)
                        {
                            GoToNextState(StateId.State_Exit);
                        }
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
