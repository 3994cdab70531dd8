using System.Windows;
using acAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using System.Windows.Controls;
using Autodesk.AutoCAD.DatabaseServices;
using acWin = Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Runtime;
using System.Runtime.InteropServices;

namespace Autodesk.AutoCADM.Windows.Controls
{
    /// <summary>
    /// This is frame for the preview. It is placed in a window above the status bar to
    /// allow visibility of the canvas.  It holds the Preview User Control.
    /// 
    /// </summary>
    public class BasePreviewFrame : Window
    {
        double mPreviewBorderThickness;

        [DllImport("user32.dll")]
        static extern int GetSystemMetrics(int smIndex);
        /// <summary>
        /// Float window which show the preview window
        /// </summary>

        private BasePreviewFrame()
        {
        }

        public BasePreviewFrame(int nLevel)
        {
            // System metric 33 is the vertical sizing-frame height. It is counted on both top and
            // bottom edges when sizing the window.
            mPreviewBorderThickness = GetSystemMetrics(33);

            this.Height = BasePreviewControl.GetPreviewControlMaximumHeight(nLevel) + 2 * mPreviewBorderThickness;

            UpdatePreviewPlacement(this.Height);
        }

        public void UpdatePreviewPlacement(double qvCtrlHeight, bool bTop = true, bool bLeft = true)
        {
            acWin.Window mainWindow = acAp.MainWindow;
            acWin.StatusBar statusBar = Autodesk.AutoCAD.ApplicationServices.Application.StatusBar;

            if (bLeft)
            {
                int x = 0;
                System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
                // Moves the frame to the leftmost working area when there are several monitors.
                // With one monitor, or all at or right of 0, it stays at 0.
                if (screens.Length > 1)
                {
                    for (int i = 0; i < screens.Length; i++)
                    {
                        if (x > screens[i].WorkingArea.Left)
                            x = screens[i].WorkingArea.Left;
                    }
                }
                this.Left = x;
            }

            if (bTop)
            {
                double statusBarHeight = statusBar.Window.DeviceIndependentSize.Height;

                // A STATUSBAR value of 0 means the status bar is hidden, so no room is kept for
                // it.
                int statusBarSetting = (short)Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("STATUSBAR");
                if (statusBarSetting == 0)
                    statusBarHeight = 0;

                // Added 8 pixels to gap between preview window and status bar

                this.Top = (mainWindow.DeviceIndependentLocation.Y + mainWindow.DeviceIndependentSize.Height -
                    (qvCtrlHeight + statusBarHeight +
                    (2 * 4) // to include gap
                    + mPreviewBorderThickness));
            }
        }
    }
}
