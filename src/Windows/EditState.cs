/*
 * Declares the handler signature for edit state changes, and the two edit states, read-only and
 * read-write.
 */
using System;

namespace Autodesk.AutoCADM.Windows
{
    #region Delegate
    [Serializable]
    public delegate void EditStateChangedEventHandler(object sender, EditStateChangedEventArgs e);
    #endregion

    #region Enum
    public enum EditState
    {
        Read        = 0,
        ReadWrite   = 1,
    }
    #endregion
}
