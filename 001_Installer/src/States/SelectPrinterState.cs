/*
 * Holds two states that show a printer selection window and let that window decide where to go
 * next. SelectPrinterStateEx uses SelectPrinterWindowEx and SelectPrinterState uses
 * SelectPrinterWindow2. In both, a true dialog result moves to the window's nextStateId and
 * anything else exits.
 */
using System.Windows;
using System.Security.Principal;
using Ini;

namespace Installer.States
{
    public class SelectPrinterStateEx : State
    {

        public SelectPrinterStateEx(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;

            SelectPrinterWindowEx win = new SelectPrinterWindowEx();

            dialogResult = win.ShowDialog();

            if (dialogResult == true)
            {

                // nextStateId is read only after ShowDialog returns, so the window must set it
                // before it closes with true.
                GoToNextState(win.nextStateId);

            }
            else
            {
                GoToNextState(StateId.State_Exit);
            }

        }

    }

    public class SelectPrinterState : State
    {

        public SelectPrinterState(StateManager manager, Window stateWindow)
            : base(manager, stateWindow)
        {

        }


        public override void DoAction()
        {
            bool? dialogResult = null;

            SelectPrinterWindow2 win = new SelectPrinterWindow2();

            dialogResult = win.ShowDialog();

            if (dialogResult == true)
            {

                GoToNextState(win.nextStateId);

            }
            else
            {
                GoToNextState(StateId.State_Exit);
            }

        }

    }
}
