// Plain stand-in for the CAD host's window wrappers (the host is not rebuilt here).
using System;
using Autodesk.AutoCAD.Internal.Reactors;

namespace Autodesk.AutoCAD.Windows
{
    /// <summary>
    /// A host window: handle, state, and place and size in device-independent units. Moving or
    /// sizing the main window raises the application event manager's events.
    /// </summary>
    public class Window
    {
        /// <summary>
        /// A window's display state.
        /// </summary>
        public enum State
        {
            /// <summary>Neither minimized nor maximized.</summary>
            Normal,
            /// <summary>Minimized.</summary>
            Minimized,
            /// <summary>Maximized.</summary>
            Maximized
        }

        private System.Windows.Point mLocation = new System.Windows.Point(0, 0);
        private System.Windows.Size mSize = new System.Windows.Size(1280, 800);

        /// <summary>
        /// The native handle (none here).
        /// </summary>
        public IntPtr Handle
        {
            get { return IntPtr.Zero; }
        }

        /// <summary>
        /// The display state.
        /// </summary>
        public State WindowState { get; set; }

        /// <summary>
        /// The top-left corner.
        /// </summary>
        public System.Windows.Point DeviceIndependentLocation
        {
            get { return mLocation; }
            set
            {
                mLocation = value;
                if (this == ApplicationServices.Core.Application.MainWindow)
                {
                    ApplicationEventManager.Instance().OnMainWindowMoved();
                }
            }
        }

        /// <summary>
        /// The width and height.
        /// </summary>
        public System.Windows.Size DeviceIndependentSize
        {
            get { return mSize; }
            set
            {
                mSize = value;
                if (this == ApplicationServices.Core.Application.MainWindow)
                {
                    ApplicationEventManager.Instance().OnMainWindowSized();
                }
            }
        }
    }

    /// <summary>
    /// The host's status bar.
    /// </summary>
    public class StatusBar
    {
        private Window mWindow = new Window { DeviceIndependentSize = new System.Windows.Size(1280, 30) };

        /// <summary>
        /// The status bar's window.
        /// </summary>
        public Window Window
        {
            get { return mWindow; }
        }
    }
}
