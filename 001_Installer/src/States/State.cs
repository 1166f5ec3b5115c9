using System.Windows;

namespace Installer.States {

    /// <summary>
    /// Represent an abstract state class which contains the generic information of a state.
    /// </summary>
    public abstract class State {
        /// <summary>
        /// The constructor of base State class.
        /// </summary>
        /// <param name="manager">A reference to manager which contains this state.</param>
        /// <param name="stateWindow">A reference to state window which contains this state.</param>
        public State(StateManager manager, Window stateWindow) {
            this.manager = manager;
            this.stateWindow = stateWindow;
        }

        /// <summary>
        /// To be implemented by sub state classes to provide the specified operation.
        /// </summary>
        public virtual void DoAction() {

        }

        /// <summary>
        /// Go to the next state specified by input StateId.
        /// </summary>
        /// <param name="stateId">The StateId of next state. </param>
        public virtual void GoToNextState(StateId stateId) {
            // With no manager the call is ignored; when several calls are made, the last one wins.
            if (manager != null) manager.CurrentStateId = stateId;
        }

        /// <summary>
        /// Close the current state window.
        /// </summary>
        public virtual void CloseStateWindow() {
            // Closing is left to the caller; GoToNextState does not close the window.
            if (stateWindow != null) stateWindow.Close();
        }

        /// <summary>
        /// A window instance that the state belongs to.
        /// </summary>
        protected Window stateWindow;

        /// <summary>
        /// A instance of the parent manager class StateManager.
        /// </summary>
        protected StateManager manager;
    }
}
