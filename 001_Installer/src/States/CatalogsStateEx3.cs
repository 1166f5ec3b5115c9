/*
 * Runs the catalog-selection step of the installer's state flow. It first compares the setup.ini
 * product version with the version stored in the registry and sets App.gbIsInstallOld when the
 * setup is older. It then shows CatalogsWindow3 modally and turns the choice into the next StateId
 * for the manager. The USB and Wi-Fi choices both go through a USB connection check, and
 * cancelling the window leads to State_Exit.
 */
using System;
using System.Windows;
using Ini;

namespace Installer.States {
    public class CatalogsStateEx3 : State {

        public CatalogsStateEx3(StateManager manager, Window stateWindow)
            : base(manager, stateWindow) {

        }
        public override void DoAction() {

            Boolean? result = default(Boolean?);
            // The ini path goes up from App.currentFolder, so setup.ini is read from an Install
            // folder that sits beside it.
            IniFile ini = new IniFile(App.currentFolder + "\\..\\Install\\setup.ini");
            string szVersion = ini.IniReadValue("Startup", "ProductVersion");
            string key = Constant.REGKEY;
            Object oVersion;
            // The key is opened read-only; if it is missing, the version check is skipped and
            // gbIsInstallOld keeps its earlier value.
            Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key, false);
            if (regKey != null) {
                oVersion = regKey.GetValue("version", "");
                string val = oVersion.ToString();
                // The versions are compared part by part as numbers, so "10.0" is above "9.0". A
                // missing registry value is "", which does not parse and never marks the setup as
                // older.
                Version verSetup, verInstalled;
                if (Version.TryParse(szVersion, out verSetup) && Version.TryParse(val, out verInstalled) && verSetup < verInstalled) {
                    App.gbIsInstallOld = true;
                }
                regKey.Close();
            }

            CatalogsWindow3 catalogSelector = new CatalogsWindow3();
            result = catalogSelector.ShowDialog();
            if ((result == true)) {
                if (catalogSelector.CurrentChoice == CatalogOptions.Catalog_USB) {
                    // A zero result from the USB check sends the flow to the no-connection state.
                    if (Win32.CheckUSBConnectionUSB(true) == 0) {
                        GoToNextState(StateId.State_UsbNoConnection);
                    } else {
                        // As on the start screen, a Wi-Fi model gets the environment check first.
                        GoToNextState(App.gSupportWifi ? StateId.State_CheckInstallEnvironmentState : StateId.State_ProcessBar_Install_USB);
                    }
                } else if (catalogSelector.CurrentChoice == CatalogOptions.Catelog_SSID) {
                    GoToNextState(StateId.State_Select_PrinterEx);
                } else if (catalogSelector.CurrentChoice == CatalogOptions.Catalog_WiFi) {
                    App.WriteMsg("");
                    App.WriteMsg("//-----------------------------StateId.Catalog_WiFi ------------------");
                    try {
                        // The Wi-Fi route also requires the USB check, called with false here; any
                        // exception is shown in a message box, and no next state is set.
                        if (Win32.CheckUSBConnectionUSB(false) == 0) {
                            GoToNextState(StateId.State_UsbNoConnection);
                        } else {
                            App.WriteMsg("//-----------------------------State_CheckInstallEnvironmentState------------------");
                            GoToNextState(StateId.State_CheckInstallEnvironmentState);
                        }
                    } catch (System.Exception ex) {
                        MessageBox.Show(ex.ToString());
                    }
                } else if (catalogSelector.CurrentChoice == CatalogOptions.Catalog_Connected) {
                    GoToNextState(StateId.State_ProcessBar_CheckNetwork);
                } else if (catalogSelector.CurrentChoice == CatalogOptions.Catalog_Software) {
                } else {
                    // Any other choice, such as Catalog_higher_Version, returns to State_Startup
                    // when run as setup or goes to State_Exit when run to add a printer. The
                    // Catalog_Software branch above sets nothing, so the manager's current state
                    // id stays as it was.
                    if (App.gRunApMode == RunAppType.APP_Statup) {
                        GoToNextState(StateId.State_Startup);
                    } else if (App.gRunApMode == RunAppType.APP_AddPrinter) {
                        GoToNextState(StateId.State_Exit);
                    }
                }
            } else {
                GoToNextState(StateId.State_Exit);
            }
        }
    }
}
