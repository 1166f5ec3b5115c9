/*
 * Runs the progress window in network-check mode and, once it ends normally, sends the user to a
 * printer list. That is State_Select_Printer when SearchPrinter.Coll_SearchPrinterInfo holds
 * entries and State_Select_Printer3 when it is empty; an abnormal end exits.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class ProcessBarCheckNetworkState : State
    {

        public ProcessBarCheckNetworkState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;

            ProcessBarWindow win = null;

            win = new ProcessBarWindow(App.gstrWait, App.gstrCheckingEnviroment,
              ProcessBarOptions.Process_CheckNetWorkStatus, 30 * 1000);

            dialogResult = win.ShowDialog();

            // bNormalExit is read after ShowDialog returns; when it is false the dialog result is
            // ignored and the installer exits.
            if (win.bNormalExit == true)
            {
                // Both dialog results route the same way, so only the count of found printers
                // decides; for example, 0 found gives State_Select_Printer3.
                if (dialogResult == true)
                {
                    if (SearchPrinter.Coll_SearchPrinterInfo.Count != 0)
                    {
                        GoToNextState(StateId.State_Select_Printer);

                    }
                    else
                    {
                        GoToNextState(StateId.State_Select_Printer3);
                    }
                }
                else
                {
                    if (SearchPrinter.Coll_SearchPrinterInfo.Count != 0)
                    {
                        GoToNextState(StateId.State_Select_Printer);

                    }
                    else
                    {
                        GoToNextState(StateId.State_Select_Printer3);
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
