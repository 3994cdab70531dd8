// Plain stand-in for the CAD host's application event manager (the host is not rebuilt here).
using System;

namespace Autodesk.AutoCAD.Internal.Reactors
{
    /// <summary>
    /// Handles a move of the main window.
    /// </summary>
    public delegate void ApplicationMainWindowMovedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Handles a resize of the main window.
    /// </summary>
    public delegate void ApplicationMainWindowSizedEventHandler(object sender, EventArgs e);

    /// <summary>
    /// Application-wide events: the main window moving or resizing.
    /// </summary>
    public class ApplicationEventManager
    {
        private static ApplicationEventManager mInstance = new ApplicationEventManager();

        /// <summary>
        /// Raised when the main window moves.
        /// </summary>
        public event ApplicationMainWindowMovedEventHandler ApplicationMainWindowMoved;

        /// <summary>
        /// Raised when the main window is resized.
        /// </summary>
        public event ApplicationMainWindowSizedEventHandler ApplicationMainWindowSized;

        /// <summary>
        /// The one manager.
        /// </summary>
        public static ApplicationEventManager Instance()
        {
            return mInstance;
        }

        internal void OnMainWindowMoved()
        {
            if (ApplicationMainWindowMoved != null)
            {
                ApplicationMainWindowMoved(this, EventArgs.Empty);
            }
        }

        internal void OnMainWindowSized()
        {
            if (ApplicationMainWindowSized != null)
            {
                ApplicationMainWindowSized(this, EventArgs.Empty);
            }
        }
    }
}
