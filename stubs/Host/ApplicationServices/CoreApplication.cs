// Plain stand-in for the CAD host's core application object (the host is not rebuilt here).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.ApplicationServices.Core
{
    /// <summary>
    /// Keeps the host's state: the document collection, the main window and the system-variable
    /// table.
    /// </summary>
    public static class Application
    {
        private static DocumentCollection mDocumentManager = new DocumentCollection();
        private static Window mMainWindow = new Window();
        private static Dictionary<string, object> mSystemVariables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "STATUSBAR", (short)1 },
            { "QVDRAWINGPREVIEWSIZE", (short)0 },
            { "COLORTHEME", (short)0 },
        };

        /// <summary>
        /// The open documents.
        /// </summary>
        public static DocumentCollection DocumentManager
        {
            get { return mDocumentManager; }
        }

        /// <summary>
        /// The host's main window.
        /// </summary>
        public static Window MainWindow
        {
            get { return mMainWindow; }
        }

        /// <summary>
        /// Returns the stored value of a system variable.
        /// </summary>
        /// <exception cref="Runtime.Exception">The variable is unknown.</exception>
        public static object GetSystemVariable(string name)
        {
            object value;
            if (name == null || !mSystemVariables.TryGetValue(name, out value))
            {
                throw new Runtime.Exception("Unknown system variable: " + name);
            }
            return value;
        }

        /// <summary>
        /// Stores a value, converted to the variable's type, and raises SystemVariableChanged.
        /// </summary>
        /// <exception cref="Runtime.Exception">The variable is unknown or the value doesn't convert.</exception>
        public static void SetSystemVariable(string name, object value)
        {
            object current = GetSystemVariable(name);
            try
            {
                mSystemVariables[name] = Convert.ChangeType(value, current.GetType());
            }
            catch (SystemException e)
            {
                throw new Runtime.Exception("Invalid value for " + name + ": " + e.Message);
            }
            ApplicationServices.Application.OnSystemVariableChanged(name);
        }
    }
}
