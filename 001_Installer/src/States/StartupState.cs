/*
 * Implements the startup state. It records in App.gbIsInstallOld whether the registered version is
 * above the one packaged in setup.ini, shows StartupWindow3 and maps the choice to the next state.
 * USB and Wi-Fi choices call Win32.CheckUSBConnectionUSB first and send a 0 result to
 * State_UsbNoConnection. A passing USB check goes to the environment check on Wi-Fi models and
 * straight to the USB install otherwise. SSID, connected-network, higher-version and exit choices
 * route without a check, and a cancelled dialog exits.
 */
using System;
using System.Windows;
using System.Security.Principal;
using Ini;
using Microsoft.Win32;

namespace Installer.States
{
    public class StartupState : State
    {

        public StartupState(StateManager manager, StartupWindow3 stateWindow)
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

            // Read-only open; a missing key skips the comparison.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(Constant.REGKEY, false);

            if (rk != null)
            {
                curversion = rk.GetValue("version", "").ToString();

                // The flag is set when the registered version is numerically above the packaged
                // one, part by part; a version that does not parse leaves it unchanged.
                Version verPackaged, verRegistered;
                // For example, packaged 2.0 against registered 2.1 sets the flag, and nothing in
                // this method clears it once set.
                if (Version.TryParse(strVersion, out verPackaged) && Version.TryParse(curversion, out verRegistered) && verPackaged < verRegistered)
                {
                    App.gbIsInstallOld = true;
                }

                rk.Close();
            }

            // A new StartupWindow3 is shown each time; the window passed to the constructor is
            // only checked for null in this method.
            StartupWindow3 win = new StartupWindow3();

            dialogResult = win.ShowDialog();

            // Routing happens only when this state holds a window. StateManager gives it one only
            // in install mode: in update mode startWindow is still null, and in add-printer mode
            // null is passed. In those modes the dialog is shown but this method picks no next
            // state.
            if (this.stateWindow != null)
            {
                if (dialogResult == true)
                {
                    if (win.CurrentChoice == CatalogOptions.Catalog_USB)
                    {
                        // Called with true for the USB choice and false for Wi-Fi; only a 0 return
                        // routes to the no-connection state.
                        if (Win32.CheckUSBConnectionUSB(true) == 0)
                        {
                            //USB连接不通情况
                            GoToNextState(StateId.State_UsbNoConnection);
                            return;
                        }
                        else
                        {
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
                        // The catalog screen sends SSID to State_Select_PrinterEx, but this screen
                        // sends it to State_Select_PrinterBySSID.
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
                        // Other choices fall back by run mode; a mode other than install or
                        // add-printer chooses no next state.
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
