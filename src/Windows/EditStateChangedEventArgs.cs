using System;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// Carries the edit state a control has just entered.
    /// </summary>
    public class EditStateChangedEventArgs : EventArgs
    {
        private EditState mState;

        public EditStateChangedEventArgs(EditState state)
        {
            mState = state;
        }

        /// <summary>
        /// The new edit state.
        /// </summary>
        public EditState State
        {
            get { return mState; }
        }
    }
}
