/*
 * Manages a borderless WPF preview frame owned by the AutoCAD main window and fills the preview
 * list from the thumbnail enumerator. BasePreviewManager subscribes to application, display, plot
 * and modal events. It keeps the frame hidden, re-placed or disabled while AutoCAD moves, resizes,
 * plots a preview or shows a modal dialog. Hiding happens right away on Escape or deactivation,
 * but closing a hidden, unpinned frame waits for the next Idle event, which also applies pending
 * data and margin updates. Closing the frame frees its data and removes every subscription, and
 * InvokeControl adds them back. BasePreviewManagerUtility builds ContentPreviewData entries from
 * valid thumbnails and switches views or layout tabs through AutoCAD commands and transactions.
 */
using System;
using System.Windows;
using System.Diagnostics;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.PlottingServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.ApplicationServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autodesk.AutoCADM.Windows.Controls
{    
    /// <summary>
    /// Derived managers supply the Closing handler and mPreviewDataMgr, while this base owns the
    /// frame's lifetime and event wiring. Event subscriptions start in the constructor, are removed
    /// when the frame closes, and are added again by the next InvokeControl.
    /// </summary>
    public abstract class BasePreviewManager
    {
        [DllImport("user32.dll")]
        protected static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Disables or enables the frame's native window, so it ignores input while AutoCAD shows a
        /// modal dialog.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool EnableWindow(IntPtr hwnd, bool bEnable);

        // Data Members of this class
        protected BasePreviewFrame mPreviewFrame = null;
        /// <summary>
        /// Released in the frame's Closed handler and given an OnIdle call on each application Idle
        /// event while set.
        /// </summary>
        protected BasePreviewDataManager mPreviewDataMgr = null;
        /// <summary>
        /// Delays re-showing the frame after the main window moves or resizes; its Tick handler is
        /// attached and detached together with the application events.
        /// </summary>
        private DispatcherTimer mAcadResponseTimer = new DispatcherTimer();
        /// <summary>
        /// Pending update requests, together with mUpdateMargin, which the next Idle event applies
        /// through UpdatePreviewUI and then resets to false.
        /// </summary>
        protected bool mUpdateData = false;
        protected bool mUpdateMargin = false;
        /// <summary>
        /// Level count handed to every new BasePreviewFrame.
        /// </summary>
        private int mMaxLevel = 1;
        /// <summary>
        /// Interop helper of the current frame; its handle is what the modal handlers enable and
        /// disable.
        /// </summary>
        protected WindowInteropHelper mWih = null;
        /// <summary>
        /// Non-null exactly while the application event handlers are subscribed;
        /// RemoveAcadEventHandlers sets it to null, and InvokeControl uses that to know it must
        /// subscribe again.
        /// </summary>
        protected PlotReactorManager mPlotReactorManager = null;

        /// <summary>
        /// Subscribes to the application events at once, so a manager listens before any frame
        /// exists.
        /// </summary>
        public BasePreviewManager(int nLevel)
        {
            mMaxLevel = nLevel;
            AddAcadEventHandlers();
        }

        protected abstract void BasePreviewFrame_Closing(object sender, CancelEventArgs e);

        /// <summary>
        /// Passes the pin state to the hosted control and, once pinned, returns keyboard focus to
        /// the AutoCAD main window. Nothing happens if the frame content is not a
        /// BasePreviewControl.
        /// </summary>
        protected virtual void UpdatePreviewPinButtonState(bool bPin)
        {
            BasePreviewControl mainPanel = mPreviewFrame.Content as BasePreviewControl;
            if (mainPanel != null)
            {
                mainPanel.UpdatePinState(bPin);
                if (mainPanel.IsPinned)
                {
                    SetFocus(AcadApp.MainWindow.Handle);
                }
            }
        }

        protected virtual void UpdatePreviewControl()
        {
        }

        public BasePreviewFrame ViewFrame
        {
            get { return mPreviewFrame; }
        }

        public bool UpdateData
        {
            get
            {
                return mUpdateData;
            }
            set
            { 
                mUpdateData = value;
            }
        }

        public bool UpdateMargin
        {
            get
            {
                return mUpdateMargin;
            }
            set
            {
                mUpdateMargin = value;
            }
        }

        /// <summary>
        /// Any previous unpinned and hidden frame is closed first, so at most one frame stays
        /// alive, and the application events that its closing removed are added again. The new
        /// frame is borderless, transparent and kept out of the taskbar.
        /// </summary>
        internal virtual void InvokeControl()
        {
            CloseHiddenViewWindow();
            if (mPlotReactorManager == null)
            {
                AddAcadEventHandlers();
            }

            mPreviewFrame = new BasePreviewFrame(mMaxLevel);
            mPreviewFrame.SizeToContent = SizeToContent.Width;
            mPreviewFrame.WindowStyle = WindowStyle.None;
            mPreviewFrame.ShowInTaskbar = false;
            mPreviewFrame.AllowsTransparency = true;
            mPreviewFrame.Background = Brushes.Transparent;
            mPreviewFrame.Deactivated += new EventHandler(BasePreviewFrame_Deactivated);
            mPreviewFrame.Closing += new CancelEventHandler(BasePreviewFrame_Closing);
            mPreviewFrame.Closed += new EventHandler(BasePreviewFrame_Closed);
            mPreviewFrame.MouseLeave += new MouseEventHandler(BasePreviewFrame_MouseLeave);
            mPreviewFrame.MouseEnter += new MouseEventHandler(BasePreviewFrame_MouseEnter);
            mPreviewFrame.KeyDown += new KeyEventHandler(BasePreviewFrame_KeyDown);
            mPreviewFrame.SourceInitialized += new EventHandler(BasePreviewFrame_SourceInitialized);

            // Making the main window the owner keeps the frame above it and ties the frame's
            // minimize and close behaviour to it.
            mWih = new WindowInteropHelper(mPreviewFrame);
            mWih.Owner = AcadApp.MainWindow.Handle;
        }

        private void BasePreviewFrame_SourceInitialized(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Escape hides the frame only when the control is neither pinned nor being edited. The
        /// hidden frame is then closed on the next Idle event by CloseHiddenViewWindow.
        /// </summary>
        private void BasePreviewFrame_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Escape != e.Key)
                return;

            if (mPreviewFrame == null)
                return;

            BasePreviewControl mainPanel = mPreviewFrame.Content as BasePreviewControl;
            if (mainPanel == null)
                return;

            if (!mainPanel.IsPinned && !mainPanel.IsEditMode)
                mPreviewFrame.Hide();
        }

        /// <summary>
        /// Close raises Closed, which frees the data and removes the event handlers before the
        /// reference is cleared here.
        /// </summary>
        internal void CloseControl()
        {
            if (mPreviewFrame != null)
            {
                mPreviewFrame.Close();
                mPreviewFrame = null;
            }
        }

        /// <summary>
        /// Only a change of the STATUSBAR variable re-places the frame, using its current height,
        /// since the status bar changes the space available to it.
        /// </summary>
        protected virtual void AcadApplication_SystemVariableChanged(object sender, Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventArgs e)
        {
            if (e.Changed)
            {
                if (string.CompareOrdinal(e.Name, "STATUSBAR") == 0)
                {
                    if (mPreviewFrame != null)
                    {
                        mPreviewFrame.UpdatePreviewPlacement(mPreviewFrame.ActualHeight, true, false);
                    }
                }
            }

        }

        /// <summary>
        /// Frees the data manager and removes every subscription, so a closed frame gets no more
        /// application events until InvokeControl runs again.
        /// </summary>
        protected virtual void BasePreviewFrame_Closed(object sender, EventArgs e)
        {
            if (mPreviewDataMgr != null)
            {
                mPreviewDataMgr.FreeData();
                mPreviewDataMgr = null;
            }

            RemoveAcadEventHandlers();
            mPreviewFrame = null;
        }

        /// <summary>
        /// Forwards the update request to the hosted control; it does nothing when there is no
        /// frame or the content is not a BasePreviewControl.
        /// </summary>
        protected void UpdatePreviewUI(bool bUpdateData, bool bUpdateMargin) 
        {
            if (mPreviewFrame != null)
            {
                BasePreviewControl mainPanel = mPreviewFrame.Content as BasePreviewControl;
                if (mainPanel != null)
                {
                    mainPanel.UpdatePreviewUI(bUpdateData, bUpdateMargin);
                }
            }
        }

        /// <summary>
        /// Closes the frame when the document manager reports exactly one document after a document
        /// is destroyed.
        /// </summary>
        protected virtual void DocCollection_DocumentDestroyed(object sender, Autodesk.AutoCAD.ApplicationServices.DocumentDestroyedEventArgs e)
        {
            if (AcadApp.DocumentManager.Count == 1)
            {
                CloseControl();
            }
        }

        /// <summary>
        /// A pinned, active frame that is not in edit mode gives focus back to the main window when
        /// the mouse leaves it. Any failure of SetFocus is ignored.
        /// </summary>
        protected virtual void BasePreviewFrame_MouseLeave(object sender, MouseEventArgs e)
        {
            if (mPreviewFrame == null)
                return;

            BasePreviewControl mainPanel = mPreviewFrame.Content as BasePreviewControl;
            if (mainPanel == null)
                return;

            if (mainPanel.IsPinned && !mainPanel.IsEditMode && mPreviewFrame.IsActive)
            {
                if (!mainPanel.IsContextMenuVisible)
                {
                    try
                    {
                        SetFocus(AcadApp.MainWindow.Handle);
                    }
                    catch
                    {
                    }
                }
                else
                {
                    // A leave caused by an open context menu only clears the flag, so focus stays
                    // in the frame; the next leave then gives focus back.
                    mainPanel.IsContextMenuVisible = false;
                }
            }
        }

        /// <summary>
        /// Writes the control's Idle flag only when it differs from the requested value; the Idle
        /// handler calls this with true on every idle pass.
        /// </summary>
        protected void EnableViewFrame(bool bEnable)
        {
            if (mPreviewFrame != null)
            {
                BasePreviewControl mainPanel = mPreviewFrame.Content as BasePreviewControl;
                if (mainPanel != null)
                {
                    if (mainPanel.Idle != bEnable)
                    {
                        mainPanel.Idle = bEnable;
                    }
                }
            }
        }

        private void BasePreviewFrame_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Finishing an edit commits the text through UpdateText before any hiding. An unpinned
        /// frame is hidden and focus goes back to the main window, and the next Idle event closes
        /// it; a pinned frame stays visible.
        /// </summary>
        private void BasePreviewFrame_Deactivated(object sender, EventArgs e)
        {
            if (mPreviewFrame == null)
                return;

            BasePreviewControl mainPanel = mPreviewFrame.Content as BasePreviewControl;
            if (mainPanel == null)
                return;

            if (mainPanel.IsEditMode)
            {
                mainPanel.UpdateText();
            }

            if (!mainPanel.IsPinned)
            {
                if (mPreviewFrame.IsVisible)
                    mPreviewFrame.Hide();

                SetFocus(AcadApp.MainWindow.Handle);
            }
        }

        /// <summary>
        /// Must stay in step with RemoveAcadEventHandlers: each handler added here is removed
        /// there. Creating a new PlotReactorManager at the end marks the handlers as subscribed.
        /// </summary>
        private void AddAcadEventHandlers()
        {
            AcadApp.SystemVariableChanged += new Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventHandler(this.AcadApplication_SystemVariableChanged);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(SystemEvents_DisplaySettingsChanged);
            AcadApp.Idle += new EventHandler(AcadApplication_Idle);

            Autodesk.AutoCAD.ApplicationServices.DocumentCollection docCollection = AcadApp.DocumentManager;
            docCollection.DocumentDestroyed += new Autodesk.AutoCAD.ApplicationServices.DocumentDestroyedEventHandler(DocCollection_DocumentDestroyed);

            Autodesk.AutoCAD.Internal.Reactors.ApplicationEventManager mgr = Autodesk.AutoCAD.Internal.Reactors.ApplicationEventManager.Instance();
            mgr.ApplicationMainWindowMoved += new Autodesk.AutoCAD.Internal.Reactors.ApplicationMainWindowMovedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            mgr.ApplicationMainWindowSized += new Autodesk.AutoCAD.Internal.Reactors.ApplicationMainWindowSizedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            // The timer's Tick is attached with the other handlers, so a closed manager no longer
            // re-shows a frame.
            mAcadResponseTimer.Tick += new EventHandler(AcadResponseTimer_Tick);

            AcadApp.EnterModal += new EventHandler(AcadApplication_EnterModal);
            AcadApp.LeaveModal += new EventHandler(AcadApplication_LeaveModal);

            mPlotReactorManager = new PlotReactorManager();
            mPlotReactorManager.BeginPlot += new BeginPlotEventHandler(PlotReactorManager_BeginPlot);
            mPlotReactorManager.EndPlot += new EndPlotEventHandler(PlotReactorManager_EndPlot);
        }

        /// <summary>
        /// Shows the frame again after any plot ends if it was hidden, including a frame hidden for
        /// another reason such as a move.
        /// </summary>
        private void PlotReactorManager_EndPlot(object sender, EndPlotEventArgs e) {
            if (mPreviewFrame != null )
            {
                if (mPreviewFrame.Visibility == Visibility.Hidden)
                {
                    mPreviewFrame.Visibility = Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Only a plot preview hides the frame, so it does not cover the preview window; other plot
        /// types leave it as it is.
        /// </summary>
        private void PlotReactorManager_BeginPlot(object sender, BeginPlotEventArgs e) {
            if (e != null)
            {
                if (e.PlotType == PlotType.Preview)
                {
                    if (mPreviewFrame != null)
                    {
                        mPreviewFrame.Visibility = Visibility.Hidden;
                    }
                }
            }
        }

        /// <summary>
        /// Event removal matches a delegate by target and method, so the new delegate instances
        /// here remove the ones added in AddAcadEventHandlers.
        /// </summary>
        private void RemoveAcadEventHandlers()
        {
            AcadApp.SystemVariableChanged -= new Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventHandler(this.AcadApplication_SystemVariableChanged);
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged -= new EventHandler(SystemEvents_DisplaySettingsChanged);
            AcadApp.Idle -= new EventHandler(AcadApplication_Idle);
            
            Autodesk.AutoCAD.ApplicationServices.DocumentCollection docCollection = AcadApp.DocumentManager;
            docCollection.DocumentDestroyed -= new Autodesk.AutoCAD.ApplicationServices.DocumentDestroyedEventHandler(DocCollection_DocumentDestroyed);

            Autodesk.AutoCAD.Internal.Reactors.ApplicationEventManager mgr = Autodesk.AutoCAD.Internal.Reactors.ApplicationEventManager.Instance();
            mgr.ApplicationMainWindowMoved -= new Autodesk.AutoCAD.Internal.Reactors.ApplicationMainWindowMovedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            mgr.ApplicationMainWindowSized -= new Autodesk.AutoCAD.Internal.Reactors.ApplicationMainWindowSizedEventHandler(ApplicationEventManager_ApplicationMainWindowMovedSized);
            mAcadResponseTimer.Tick -= new EventHandler(AcadResponseTimer_Tick);

            AcadApp.EnterModal -= new EventHandler(AcadApplication_EnterModal);
            AcadApp.LeaveModal -= new EventHandler(AcadApplication_LeaveModal);

            mPlotReactorManager.BeginPlot -= new BeginPlotEventHandler(PlotReactorManager_BeginPlot);
            mPlotReactorManager.EndPlot -= new EndPlotEventHandler(PlotReactorManager_EndPlot);
            // A null reactor manager tells InvokeControl that the handlers must be added again.
            mPlotReactorManager = null;
        }

        private void AcadApplication_LeaveModal(object sender, EventArgs e)
        {
            if( mWih != null)
            {
                EnableWindow(mWih.Handle, true);
            }
        }

        /// <summary>
        /// Paired with LeaveModal, which enables the same window again; nothing happens before
        /// InvokeControl has created the interop helper.
        /// </summary>
        private void AcadApplication_EnterModal(object sender, EventArgs e)
        {
            if(mWih != null)
            {
                EnableWindow(mWih.Handle, false);
            }
        }

        /// <summary>
        /// Debounces move and size events. A minimized main window just hides the frame. Otherwise
        /// the first event while the frame is shown hides it and starts a 500 ms timer. Each later
        /// event restarts the countdown, so the frame comes back 500 ms after the last move or
        /// resize.
        /// </summary>
        private void ApplicationEventManager_ApplicationMainWindowMovedSized(object sender, EventArgs e)
        {
            if (mPreviewFrame != null)
            {
                if (AcadApp.MainWindow.WindowState == Autodesk.AutoCAD.Windows.Window.State.Minimized)
                {
                    mPreviewFrame.Visibility = Visibility.Hidden;
                }
                else
                {
                    // Runs only when no countdown is pending and the frame is not already hidden,
                    // so the interval is set and the frame hidden once per series of events.
                    if (!mAcadResponseTimer.IsEnabled && mPreviewFrame.Visibility != Visibility.Hidden)
                    {
                        mAcadResponseTimer.Interval = TimeSpan.FromMilliseconds(500);
                        mAcadResponseTimer.Start();
                        mPreviewFrame.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Also reached when the frame was already hidden, for example after
                        // minimizing, so the coming tick shows it again.
                        mAcadResponseTimer.Stop();
                        mAcadResponseTimer.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Runs once per countdown. It applies a margin-only update, re-places the frame against
        /// the moved or resized main window, and then shows it.
        /// </summary>
        private void AcadResponseTimer_Tick(object sender, EventArgs e)
        {
            mAcadResponseTimer.Stop();
            if (mPreviewFrame != null)
            {
                UpdatePreviewUI(false, true);
                mPreviewFrame.UpdatePreviewPlacement(mPreviewFrame.ActualHeight, true, true);
                mPreviewFrame.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Closes the frame only when it is unpinned and not visible. A visible or pinned frame
        /// stays open. Closing raises Closed, which removes the event handlers.
        /// </summary>
        private void CloseHiddenViewWindow()
        {
            if (mPreviewFrame != null)
            {
                BasePreviewControl mainPanel = mPreviewFrame.Content as BasePreviewControl;
                if (mainPanel != null && !mainPanel.IsPinned && !mPreviewFrame.IsVisible)
                {
                    // Each window owned by the frame is handed to the main window first, so
                    // closing the frame does not take those windows with it.
                    WindowCollection wCol = mPreviewFrame.OwnedWindows;
                    foreach (Window w in wCol)
                    {
                        WindowInteropHelper wndHelper = new WindowInteropHelper(w);
                        wndHelper.Owner = AcadApp.MainWindow.Handle;
                    }
                    SetFocus(AcadApp.MainWindow.Handle);
                    mPreviewFrame.Close();
                }
            }
        }

        /// <summary>
        /// Defers work to idle time. While the control's animation runs, the pass returns at once
        /// and any pending flags wait. Otherwise the pass closes a hidden unpinned frame, gives the
        /// data manager its idle call, applies pending updates, marks the control idle and clears
        /// both flags.
        /// </summary>
        protected virtual void AcadApplication_Idle(object sender, EventArgs e)
        {
            if (mPreviewFrame != null)
            {
                BasePreviewControl mainPanel = mPreviewFrame.Content as BasePreviewControl;
                if (mainPanel.AnimationON)
                    return;
            }

            //Need to close view window at this time.
            CloseHiddenViewWindow();
            if (mPreviewDataMgr != null)
            {
                mPreviewDataMgr.OnIdle();
            }

            // For example, a display change alone sets only mUpdateMargin, so this calls
            // UpdatePreviewUI(false, true).
            if (mUpdateData || mUpdateMargin)
            {
                UpdatePreviewUI(mUpdateData, mUpdateMargin);
            }

            EnableViewFrame(true);
            mUpdateData = false;
            mUpdateMargin = false;
        }

        /// <summary>
        /// Only records the need for a margin update; the next Idle event applies it.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            mUpdateMargin = true;
        }
    }

    /// <summary>
    /// Stateless helpers that build ContentPreviewData lists from the thumbnail enumerator and act
    /// on AutoCAD documents and layouts.
    /// </summary>
    public static class BasePreviewManagerUtility
    {
        /// <summary>
        /// Returns the document at a zero-based position in the document collection, or null when
        /// the index is negative or not below the count.
        /// </summary>
        public static Document GetDocument( int iItem)
        {
            if (iItem < 0) 
                return null;

            Autodesk.AutoCAD.ApplicationServices.DocumentCollection docCollection = AcadApp.DocumentManager;

            // Can't select if there are less docs.
            if (iItem >= docCollection.Count)
                return null;

            // Cycle through the document looking for our document
            System.Collections.IEnumerator iter = docCollection.GetEnumerator();
            // Advances iItem + 1 times, because the enumerator starts before the first element;
            // for iItem 2 it stops on the third document.
            for (int i = 0; i <= iItem; i++)
                iter.MoveNext();

            return (Document)iter.Current;
        }

        [DllImport("user32.dll")]
        private static extern IntPtr SetFocus(IntPtr hWnd);

        /// <summary>
        /// Sends the command string to AutoCAD's command line, echoing it when echoCommand is true.
        /// It returns false only when sending throws an AutoCAD runtime exception.
        /// </summary>
        public static bool RunCommand(string command, string cipcommand, bool activate, bool wrapUpInactiveDoc, bool echoCommand)
        {
            bool retVal = true;
            try
            {
                RibbonUtil.SendStringToExecute(command, echoCommand, true, false, true, false);
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
                retVal = false;
            }

            return retVal;
        }

        /// <summary>
        /// Switches the drawing to the view at a zero-based position in layoutList, after restoring
        /// its document window if minimized. Nothing is sent unless the editor is quiescent, and
        /// AutoCAD runtime exceptions are ignored.
        /// </summary>
        public static void ActivateView(List<ContentPreviewData> layoutList, int iLevelItem)
        {
            System.Collections.IEnumerator iLayout = layoutList.GetEnumerator();

            // As in GetDocument, iLevelItem + 1 moves land on the element at index iLevelItem.
            for (int i = 0; i <= iLevelItem; i++)
                iLayout.MoveNext();

            Document doc = ((ContentPreviewData)iLayout.Current).CustomData as Document;
            if (doc != null)
            {
                if (doc.Window.WindowState == Autodesk.AutoCAD.Windows.Window.State.Minimized)
                {
                    doc.Window.WindowState = Autodesk.AutoCAD.Windows.Window.State.Maximized;
                }

                Autodesk.AutoCAD.ApplicationServices.DocumentCollection docs = AcadApp.DocumentManager;
        
                if ((doc.Editor != null) && (doc.Editor.IsQuiescent))
                {
                    try
                    {
                        ContentPreviewData layoutData = (ContentPreviewData)iLayout.Current;

                        // An entry without a view name cannot be switched to, so the editor shows
                        // a message from the module resources instead.
                        if (layoutData.ImageName == "")
                        {
                            string strMsg = (String)CVModule.Resources["ContentViewSwitchNotAllowed"];
                            strMsg += "\n";
                            doc.Editor.WriteMessage(strMsg);
                            return;
                        }

                        // For a view named View1 this sends "_amCSwitchView _S View1" followed by
                        // a newline, which ends the command input.
                        string cmd = "_amCSwitchView _S " + layoutData.ImageName + "\n";
                        RunCommand(cmd, "Switch View", false, true, true);
                    }
                    catch (Autodesk.AutoCAD.Runtime.Exception)
                    {
                    }
                }
            }
        }

        private enum Choice
        {
            Yes = 1001,
            No = 1002,
            Cancel = 1003
        }

        /// <summary>
        /// Returns the first entry whose ImageName equals name by ordinal string comparison, or
        /// null for a null list or no match.
        /// </summary>
        public static ContentPreviewData FindPreviewData(List<ContentPreviewData> list, string name)
        {
            if (list == null)
                return null;

            IEnumerator<ContentPreviewData> iter = list.GetEnumerator();
            while (iter.MoveNext())
            {
                if (iter.Current.ImageName == name)
                {
                    return iter.Current;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds a fresh placeholder image from the assembly resource, decoded at a width of 128
        /// pixels and frozen, so it cannot change and can be shared across threads.
        /// </summary>
        public static System.Windows.Media.Imaging.BitmapImage GetDefaultImage()
        {
            System.Windows.Media.Imaging.BitmapImage bmDefault = new System.Windows.Media.Imaging.BitmapImage();
            bmDefault.BeginInit();
            string uri = @"pack://application:,,,/AmWindows;component/Resource/Images/X_symbol.png";
            bmDefault.UriSource = new Uri(uri, UriKind.RelativeOrAbsolute);
            bmDefault.DecodePixelWidth = 128;
            bmDefault.EndInit();
            bmDefault.Freeze();

            return bmDefault;
        }

        public static System.Windows.Media.Imaging.BitmapSource CreateBitmapSourceFromBitmap(System.Drawing.Bitmap bitmap)
        {
            return RibbonUtil.CreateBitmapSourceFromBitmap(bitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, System.Windows.Media.Imaging.BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Fills an existing list from a new thumbnail enumeration with no capture flags and
        /// reports whether the content is standard through the ref argument.
        /// </summary>
        public static void UpdatePreviewDataForImages(List<ContentPreviewData> qvLayoutList, ref bool isStandardContent, Document doc, bool bRegenAll)
        {
            Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator.ThumbnailCaptureFlags flags = 0;
            Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator eThumbnail = Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator.EnumeratePreviewThumbnails(flags);

            UpdatePreviewDataForImages(qvLayoutList, eThumbnail);
            isStandardContent = eThumbnail.isStandardContent;
        }

        /// <summary>
        /// Matches valid thumbnails to list entries in order. Unsaved views are skipped without
        /// using an entry, and the walk ends when either side runs out. With thumbnails A, B
        /// (unsaved) and C and two entries, A fills the first entry and C the second.
        /// </summary>
        private static void UpdatePreviewDataForImages(List<ContentPreviewData> qvLayoutList, Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator eThumbnail)
        {
            List<ContentPreviewData>.Enumerator iter = qvLayoutList.GetEnumerator();
            eThumbnail.reset();
            // Short-circuit evaluation advances the list only for valid thumbnails; reset is
            // needed because CountValidThumbnail may already have run the enumerator to its end.
            while (eThumbnail.MoveNext() && (!ValidContent(eThumbnail) || iter.MoveNext()))
            {
                if (ValidContent(eThumbnail) == false)
                    continue;

                ContentPreviewData thisView = iter.Current;
                    
                thisView.ImageName = eThumbnail.PreviewName;
                try
                {
                    thisView.Image = CreateBitmapSourceFromBitmap(eThumbnail.Thumbnail);
                    // A failed conversion falls back to the default image; a real thumbnail clears
                    // any tooltip and is frozen.
                    if (thisView.Image == null)
                    {
                        thisView.Image = GetDefaultImage();
                    }
                    else
                    {
                        // Cleanup tool tip if the image is already there
                        thisView.ImageToolTip = null;
                        thisView.Image.Freeze();
                    }

                    // An AutoCAD runtime exception while converting leaves this entry with its new
                    // name but its old image and editability, and the walk goes on.
                    thisView.IsImageNameEditable = false;
                }
                catch (Autodesk.AutoCAD.Runtime.Exception)
                {
                }
            }
        }

        /// <summary>
        /// Adds nItems inactive, childless entries, numbered 0 to nItems - 1 at level iLevel. Each
        /// one carries the document and has ActiveChanged wired to switch layout tabs.
        /// </summary>
        private static void AddPreviewDataForLayouts(List<ContentPreviewData> qvLayoutList, int nItems, Document doc, int iLevel)
        {
            for (int i = 0; i < nItems; i++)
            {
                ContentPreviewData newLayout = new ContentPreviewData(iLevel, i);
                newLayout.ActiveChanged += new ContentPreviewData.ActiveChangedEventHandler(ContentPreviewData_ActiveChanged);
                newLayout.HasChild = false;
                newLayout.CustomData = doc;
                newLayout.Active = false;
                qvLayoutList.Add(newLayout);
            }
        }

        /// <summary>
        /// For a null document the list and isStandardContent stay as passed in. Otherwise the list
        /// gets one entry per valid thumbnail, so the walk that fills it pairs each thumbnail with
        /// its own entry.
        /// </summary>
        public static void AddPreviewDataForLayoutImages(List<ContentPreviewData> qvLayoutList, ref bool isStandardContent, Document doc, int iLevel)
        {
            int iItems = 0;

            if (doc != null)
            {
                Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator.ThumbnailCaptureFlags flags = 0;
                Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator eThumbnail = Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator.EnumeratePreviewThumbnails(flags);
                isStandardContent = eThumbnail.isStandardContent;
                iItems = CountValidThumbnail(eThumbnail);

                if (iItems > 0)
                {
                    AddPreviewDataForLayouts(qvLayoutList, iItems, doc, iLevel);
                    UpdatePreviewDataForImages(qvLayoutList, eThumbnail);
                }
            }
        }

        /// <summary>
        /// Mirrors an entry's Active flag onto the TabSelected state of the layout whose dictionary
        /// key matches the entry's ImageName. The change is made inside a committed transaction on
        /// the entry's document.
        /// </summary>
        private static void ContentPreviewData_ActiveChanged(object sender, EventArgs e)
        {
            ContentPreviewData cPreview = sender as ContentPreviewData;
            if (cPreview != null)
            {
                Document doc = cPreview.CustomData as Document;
                if(doc != null)
                {
                    Database db = doc.Database;
                    Transaction transaction = db.TransactionManager.StartTransaction();
                    using (transaction)
                    {
                        using (DBObject layoutDictObject = transaction.GetObject(db.LayoutDictionaryId,
                            Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead))
                        {
                            DBDictionary layoutDict =
                                layoutDictObject as DBDictionary;
                            foreach (DBDictionaryEntry item in layoutDict)
                            {
                                // Every layout in the dictionary is opened for write, though only
                                // the one whose key matches is changed.
                                Layout layout = (Layout)transaction.GetObject(
                                    item.Value, OpenMode.ForWrite);
                
                                if (item.Key.CompareTo(cPreview.ImageName) == 0)
                                {
                                    if (cPreview.Active)
                                    {
                                        layout.TabSelected = true;
                                    }
                                    else
                                    {
                                        layout.TabSelected = false;
                                    }
                                }
                            }
                        }
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Counts entries that are not unsaved views and leaves the enumerator at its end, so
        /// callers must reset it before reading it again.
        /// </summary>
        private static int CountValidThumbnail(Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator eThumbnail)
        {
            int nCount = 0;
            eThumbnail.reset();
            while (eThumbnail.MoveNext())
            {
                if (ValidContent(eThumbnail))
                {
                    nCount++;
                }
            }
            return nCount;
        }

        /// <summary>
        /// Only unsaved views are rejected, so any other thumbnail gets a preview entry.
        /// </summary>
        private static bool ValidContent(Autodesk.AutoCADM.Interop.ManagedWrapper.mgAcmContentPreviewEnumerator eThumbnail)
        {
            if (eThumbnail.IsUnsavedView)
                return false;

            return true;
        }

        /// <summary>
        /// Returns the number of entries in the layout dictionary, or 0 for a null database or when
        /// an AutoCAD runtime exception is thrown before the count is read.
        /// </summary>
        public static int GetItemCount(Database db)
        {
            if (db == null)
                return 0;

            int iCount = 0;

            try
            {
                Transaction transaction = db.TransactionManager.StartOpenCloseTransaction();
                using (transaction)
                {
                    using (Autodesk.AutoCAD.DatabaseServices.DBObject layoutDictObject = transaction.GetObject(db.LayoutDictionaryId,
                        Autodesk.AutoCAD.DatabaseServices.OpenMode.ForRead))
                    {
                        Autodesk.AutoCAD.DatabaseServices.DBDictionary layoutDict =
                            layoutDictObject as Autodesk.AutoCAD.DatabaseServices.DBDictionary;
                        iCount = layoutDict.Count;
                    }
                    transaction.Commit();

                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception)
            {
            }

            return iCount;
        }
    }
}
