using System;
using System.Windows.Controls;
using System.Windows.Input;

namespace Autodesk.AutoCADM.Windows.Controls
{
    /// <summary>
    /// A read-only name label under a preview thumbnail that turns into an editor on Activate.
    /// Enter or losing focus commits the edit, Escape restores the old name.
    /// </summary>
    public class NameTextBox : TextBox
    {
        #region Members

        private string mOldName;

        #endregion

        #region Constructors

        public NameTextBox()
        {
            IsReadOnly = true;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Enters edit mode with the whole name selected.
        /// </summary>
        public void Activate()
        {
            mOldName = Text;
            IsReadOnly = false;
            Focus();
            SelectAll();
            OnEditStateChanged(EditState.ReadWrite);
        }

        /// <summary>
        /// Leaves edit mode; a changed name raises Renamed.
        /// </summary>
        public void Update()
        {
            if (IsReadOnly)
            {
                return;
            }
            IsReadOnly = true;
            OnEditStateChanged(EditState.Read);
            if (Text != mOldName && Renamed != null)
            {
                Renamed(this, new RenamedEventArgs(mOldName, Text));
            }
        }

        #endregion

        #region Overrides

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (!IsReadOnly && (e.Key == Key.Enter || e.Key == Key.Escape))
            {
                if (e.Key == Key.Escape)
                {
                    Text = mOldName;
                }
                Update();
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Update();
        }

        #endregion

        #region Events

        private void OnEditStateChanged(EditState state)
        {
            if (EditStateChanged != null)
            {
                EditStateChanged(this, new EditStateChangedEventArgs(state));
            }
        }

        /// <summary>
        /// Raised when an edit ends with a new name.
        /// </summary>
        public event EventHandler<RenamedEventArgs> Renamed;

        /// <summary>
        /// Raised when the box enters or leaves edit mode.
        /// </summary>
        public event EditStateChangedEventHandler EditStateChanged;

        #endregion
    }

    /// <summary>
    /// The names before and after a rename in a NameTextBox.
    /// </summary>
    public class RenamedEventArgs : EventArgs
    {
        private string mOldName;
        private string mNewName;

        public RenamedEventArgs(string oldName, string newName)
        {
            mOldName = oldName;
            mNewName = newName;
        }

        public string OldName
        {
            get { return mOldName; }
        }

        public string NewName
        {
            get { return mNewName; }
        }
    }
}
