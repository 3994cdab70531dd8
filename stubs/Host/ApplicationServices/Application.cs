// Plain stand-in for the CAD host's application object (the host is not rebuilt here).
using System;
using Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Windows.Data;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// Handles a system-variable change.
    /// </summary>
    public delegate void SystemVariableChangedEventHandler(object sender, SystemVariableChangedEventArgs e);

    /// <summary>
    /// The name of a system variable that was set, and whether the set succeeded.
    /// </summary>
    public class SystemVariableChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for one change.
        /// </summary>
        public SystemVariableChangedEventArgs(string name, bool changed)
        {
            Name = name;
            Changed = changed;
        }

        /// <summary>
        /// The variable's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// True when the new value was stored.
        /// </summary>
        public bool Changed { get; private set; }
    }

    /// <summary>
    /// The running host: its documents, windows, system variables and application events. The
    /// state is kept by <see cref="Core.Application"/>.
    /// </summary>
    public static class Application
    {
        private static StatusBar mStatusBar = new StatusBar();
        private static UIBindings mUIBindings = new UIBindings();

        #region Events
        /// <summary>
        /// Raised after SetSystemVariable stores a value.
        /// </summary>
        public static event SystemVariableChangedEventHandler SystemVariableChanged;

        /// <summary>
        /// Raised when the host has nothing left to do.
        /// </summary>
        public static event EventHandler Idle;

        /// <summary>
        /// Raised when the host shows a modal dialog.
        /// </summary>
        public static event EventHandler EnterModal;

        /// <summary>
        /// Raised when the host's modal dialog closes.
        /// </summary>
        public static event EventHandler LeaveModal;
        #endregion

        #region Properties
        /// <summary>
        /// The open documents.
        /// </summary>
        public static DocumentCollection DocumentManager
        {
            get { return Core.Application.DocumentManager; }
        }

        /// <summary>
        /// The host's main window.
        /// </summary>
        public static Window MainWindow
        {
            get { return Core.Application.MainWindow; }
        }

        /// <summary>
        /// The host's status bar.
        /// </summary>
        public static StatusBar StatusBar
        {
            get { return mStatusBar; }
        }

        /// <summary>
        /// The objects UI bindings read, such as the system variables.
        /// </summary>
        public static UIBindings UIBindings
        {
            get { return mUIBindings; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns the value of a system variable.
        /// </summary>
        public static object GetSystemVariable(string name)
        {
            return Core.Application.GetSystemVariable(name);
        }

        /// <summary>
        /// Sets the value of a system variable.
        /// </summary>
        public static void SetSystemVariable(string name, object value)
        {
            Core.Application.SetSystemVariable(name, value);
        }

        internal static void OnSystemVariableChanged(string name)
        {
            if (SystemVariableChanged != null)
            {
                SystemVariableChanged(null, new SystemVariableChangedEventArgs(name, true));
            }
        }
        #endregion
    }
}
