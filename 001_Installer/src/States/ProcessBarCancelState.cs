/*
 * Writes the string "Exit" to the Status value under Constant.REGKEY in HKEY_LOCAL_MACHINE, then
 * calls GoToNextState to move to State_Exit.
 */
using System;
using System.Windows;
using Microsoft.Win32;

namespace Installer.States
{
   public class ProcessBarCancelState : State
   {
      public ProcessBarCancelState(StateManager manager, Window stateWindow)
         : base(manager, stateWindow)
      {
      }

      public override void DoAction()
      {
         RegistryHelper reghelper = new RegistryHelper();
         reghelper.SetRegistryData(Registry.LocalMachine, Constant.REGKEY, "Status", "Exit", RegistryValueKind.String);

         GoToNextState(StateId.State_Exit);
      }
   }
}
