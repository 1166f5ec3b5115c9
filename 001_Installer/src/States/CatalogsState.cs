/*
 * Shows the catalog dialog, where the user picks how the printer is connected, and sets the next
 * installer state from that choice. Before the dialog it reads the packaged product version from
 * setup.ini in an Install folder beside App.currentFolder. It compares that with the version
 * stored under the installer's registry key and sets App.gbIsInstallOld when the registered one is
 * higher. The USB and Wi-Fi choices first call Win32.CheckUSBConnectionUSB and send a 0 result to
 * the no-connection state. The other choices route without a check, and a cancelled dialog exits.
 */
using System;
using System.Windows;
using System.Security.Principal;
using Ini;
using Microsoft.Win32;

namespace Installer.States
{
    public class CatalogsState : State
    {

        public CatalogsState(StateManager manager, Window stateWindow)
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

            // Opened read-only; when the key is absent OpenSubKey returns null, the comparison is
            // skipped and gbIsInstallOld keeps its value.
            RegistryKey rk = Registry.LocalMachine.OpenSubKey(Constant.REGKEY, false);

            if (rk != null)
            {
                curversion = rk.GetValue("version", "").ToString();

                // The versions are compared part by part as numbers, so "10.0" is above "9.0". A
                // version that does not parse leaves the flag unchanged.
                Version verPackaged, verRegistered;
                if (Version.TryParse(strVersion, out verPackaged) && Version.TryParse(curversion, out verRegistered) && verPackaged < verRegistered)
                {
                    App.gbIsInstallOld = true;
                }

                rk.Close();
            }

            CatalogsWindow4 win = new CatalogsWindow4();

            dialogResult = win.ShowDialog();

            // ShowDialog returns a nullable bool; only true counts as a confirmed choice, while
            // false and null both exit below.
            if (dialogResult == true)
            {
                // The check is called with true here and with false on the Wi-Fi branch; in both
                // branches only a 0 return routes to State_UsbNoConnection.
                if (win.CurrentChoice == CatalogOptions.Catalog_USB)
                {
                    if (Win32.CheckUSBConnectionUSB(true) == 0)
                    {
                        //USB连接不通情况
                        GoToNextState(StateId.State_UsbNoConnection);
                        return;
                    }
                    else
                    {
                        // As on the start screen, a Wi-Fi model gets the environment check first.
                        GoToNextState(App.gSupportWifi ? StateId.State_CheckInstallEnvironmentState : StateId.State_ProcessBar_Install_USB);
                    }

                }
                else if (win.CurrentChoice == CatalogOptions.Catelog_SSID)
                {
                    GoToNextState(StateId.State_Select_PrinterEx);
                }
                else if (win.CurrentChoice == CatalogOptions.Catalog_WiFi)
                {
                    App.WriteMsg("");
                    App.WriteMsg("//-----------------------------StateId.Catalog_WiFi ------------------");
                    // An exception from the check or the state change is only shown in a message
                    // box, and this method then chooses no next state.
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
                else if (win.CurrentChoice == CatalogOptions.Catalog_Software)
                {
                    // No state change is made here, so Execute keeps running whatever state is
                    // current.
                    return;
                }
                else
                {
                    // Any other choice falls back by run mode: install returns to State_Startup
                    // and add-printer exits, while any other mode picks no next state.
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
