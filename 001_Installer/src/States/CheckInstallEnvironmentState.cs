namespace Installer.States
{
    /// <summary>
    /// Before a Wi-Fi model is installed over USB: checks the PC's and the printer's Wi-Fi
    /// (ProcessBarWindowWifiCheck reads the printer's network list over USB), then offers the
    /// printer's Wi-Fi set-up, whose Skip installs over USB. Closing the check cancels.
    /// </summary>
    public class CheckInstallEnvironmentState : State
    {
        public CheckInstallEnvironmentState(StateManager manager, System.Windows.Window stateWindow)
            : base(manager, stateWindow)
        {
        }

        public override void DoAction()
        {
            ProcessBarWindowWifiCheck win = new ProcessBarWindowWifiCheck();
            bool? dialogResult = win.ShowDialog();
            if (dialogResult == true)
            {
                GoToNextState(StateId.State_ConnectWifi);
            }
            else
            {
                GoToNextState(StateId.State_ProcessBar_Cancel);
            }
        }
    }
}
