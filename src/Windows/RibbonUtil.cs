using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCADM.Windows;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using AcadException = Autodesk.AutoCAD.Runtime.Exception;

namespace Autodesk.AutoCADM.Windows
{
    static class RibbonUtil
    {
        /// <summary>
        /// To delete the GDI object, we need to call DeleteObject from Win32
        /// </summary>
        /// <param name="handle">The intergerated value of the GDI bitmapsource handle</param>
        /// <returns>true if succeed, false if fail</returns>
        [DllImport("gdi32.dll")]
        public static extern bool DeleteObject(IntPtr handle);

        /// <summary>
        /// Create WPF image bitmap source from System.Drawing.Bitmap
        /// </summary>
        /// <param name="bitmap">A System.Drawing.Bitmap containing the image</param>
        /// <returns> The converted BitmapSource</returns>
        public static BitmapSource CreateBitmapSourceFromBitmap(Bitmap bitmap)
        {
            // An empty rect and empty size options convert the whole bitmap at its native size
            // with no palette.
            return CreateBitmapSourceFromBitmap(bitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Create WPF image bitmap source from System.Drawing.Bitmap
        /// </summary>
        /// <param name="bitmap">A System.Drawing.Bitmap containing the image</param>
        /// <param name="palette">The IntPtr for palette</param>
        /// <param name="sourceRect">The source Rect</param>
        /// <param name="sizeOptions">The size options for bitmap image</param>
        /// <returns>The converted BitmapSource</returns>
        public static BitmapSource CreateBitmapSourceFromBitmap(Bitmap bitmap, IntPtr palette, System.Windows.Int32Rect sourceRect, BitmapSizeOptions sizeOptions)
        {
            if (bitmap == null)
                return null;

            // GetHbitmap creates a new GDI bitmap that this method owns. It must be released with
            // DeleteObject or a GDI handle leaks.
            IntPtr bitmapHandle = bitmap.GetHbitmap();
            if (bitmapHandle == IntPtr.Zero)
                return null;

            BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(bitmapHandle, palette, sourceRect, sizeOptions);
            DeleteObject(bitmapHandle);

            return bitmapSource;
        }

        /// <summary>
        /// For the input bitmap handle, create a BitmapSource 
        /// </summary>
        /// <param name="hBitmap">BitmapHandle created by LoadBitmap or LoadImage</param>
        /// <returns>BitmapSource associated with the hBitmap</returns>
        public static BitmapSource GetBitmapSourceFromHBitmap(IntPtr hBitmap)
        {
            // The caller keeps ownership of hBitmap; it is not deleted here.
            if (hBitmap == IntPtr.Zero)
                return null;

            BitmapSource bitmapSource = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            return bitmapSource;
        }

        /// <summary>
        /// Runs a macro in the active document. It returns silently when the macro is null or
        /// empty, when there is no active document, or when AutoCAD throws.
        /// </summary>
        internal static void SendStringToExecute(
           string sMacro,
           bool echoCommand,
           bool bCancelCurrentCmd,
           bool bRestoreSelection,
           bool bMenuMacro,
           bool bSynchronous)
        {
            if (string.IsNullOrEmpty(sMacro))
                return;

            Document doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
                return;

            string command = sMacro;
            if (bCancelCurrentCmd)
            {
                // Two Ctrl+C characters are prefixed to cancel the running command, e.g. "LINE "
                // becomes "\x03\x03LINE ". No prefix is added when the macro starts with a quote,
                // '*' or Ctrl+C, or already contains "^C".
                if (command[0] != '\'' && command[0] != '*' && command[0] != '\x0003')
                {
                    int result = sMacro.IndexOf("^C");
                    if (result < 0)
                    {
                        command = string.Format("{0}{1}{2}", Convert.ToChar(3), Convert.ToChar(3), command);
                    }
                }
            }
            try
            {
                // Only AutoCAD runtime exceptions are swallowed; any other exception propagates.
                Utils.Do_Cmd(command, bRestoreSelection, bMenuMacro, !echoCommand, bSynchronous);
            }
            catch (AcadException)
            {
                //Command fail. Nothing to do.
            }
            return;
        }
    }
}
