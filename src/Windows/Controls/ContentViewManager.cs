/*
 * Runs a single content preview window for the layouts of the active drawing. The window is
 * created on demand and torn down when its frame closes. GetInstance builds the manager, which
 * attaches a data manager, a DocumentActivated handler and a layout events listener on the active
 * database. QVContent shows the frame with a new ContentPreviewControl. On each idle pass the
 * listener's state becomes update flags, the layout data is refreshed when a flag is set, and the
 * listener is reset. Thumbnail tasks come back through PerformTask, and closing saves the preview
 * size and clears the singleton.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Input;

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCADM.Windows.Controls
{
    public class ContentViewManager : BasePreviewManager
    {
        /// <summary>
        /// The one live instance, set by GetInstance and cleared in BasePreviewFrame_Closed, so a
        /// view that has been closed is rebuilt from scratch on next use.
        /// </summary>
        private static ContentViewManager mSelf;
        private bool mStandardContent;
        private bool mGettingListBoxData;
        /// <summary>
        /// Starts true so the first idle pass does a full layout refresh, and DocumentActivated
        /// sets it again for a newly activated drawing.
        /// </summary>
        private bool mRegenAll = true;
        /// <summary>
        /// Set on idle when the listener reports a layout change, and cleared once the data manager
        /// has refreshed.
        /// </summary>
        private bool mUpdateLayout;
        /// <summary>
        /// Watches the layouts of one database and is replaced whenever another document is
        /// activated; it stays null when no database was available.
        /// </summary>
        private BasePreviewLayoutEventsListener mEventsListener;

        #region Properties
        public bool GettingListBoxData
        {
            get { return mGettingListBoxData; }
            set { mGettingListBoxData = value; }
        }

        public bool StandardContent
        {
            get { return mStandardContent; }
            set { mStandardContent = value; }
        }
        #endregion


        #region Constructor/Destructor
        /// <summary>
        /// Private, so instances come only through GetInstance; the data manager exists before any
        /// AutoCAD handler is attached.
        /// </summary>
        private ContentViewManager() : base(PreviewType.eContentView)
        {
            mPreviewDataMgr = new ContentViewDataManager(this);
            AddAdditionalAcadEventHandlers();
        }
        #endregion

        #region Event Handlers dealing with Drawing changes
        private void AddAdditionalAcadEventHandlers()
        {
            DocumentCollection docCol = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
            docCol.DocumentActivated += DocCollection_DocumentActivated;

            // register the DatabaseModified event handler
            Database db = null;
            
            // MdiActiveDocument is null when no drawing is open, so the dereference throws and no
            // listener is created.
            try
            {
                db = docCol.MdiActiveDocument.Database;
            }
            catch (NullReferenceException)
            {
                db = null;
            }

            // register the DatabaseModified event handler
            if (db != null)
            {
                mEventsListener = new BasePreviewLayoutEventsListener(db);
            }
        }
        private void RemoveAdditionalAcadEventHandlers()
        {
            DocumentCollection docCol = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager;
            docCol.DocumentActivated -= DocCollection_DocumentActivated;

            if (mEventsListener != null)
            {
                mEventsListener.UnsubscribeLayoutEvents();
            }
        }
        /// <summary>
        /// Marks data, margins and a full layout rebuild for the new drawing and moves the listener
        /// from the old database to the new one.
        /// </summary>
        private void DocCollection_DocumentActivated(object sender, DocumentCollectionEventArgs e)
        {
            mUpdateData = true;
            mUpdateMargin = true;
            mRegenAll = true;

            if (mEventsListener != null)
            {
                mEventsListener.UnsubscribeLayoutEvents();
                mEventsListener = null;
            }

            Document doc = e.Document;
            Database db = null;
            
            try
            {
                db = doc.Database;
            }
            catch (NullReferenceException)
            {
                db = null;
            }

            // register the DatabaseModified event handler
            if (db != null)
            {
                mEventsListener = new BasePreviewLayoutEventsListener(db);
            }
        }
        #endregion

        #region Start/Stop Control
        public static ContentViewManager GetInstance()
        {
            if (mSelf == null)
            {
                mSelf = new ContentViewManager();
            }

            return mSelf;
        }
        
        public static bool IsExist()
        {
            if (mSelf == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Closing first means a repeated call replaces the open viewer rather than adding a second
        /// frame; GetInstance creates the manager if none exists.
        /// </summary>
        public static void QVContent()
        {
            if (IsExist())
            {
                // Ensure only one viewer is displayed
                QVContentClose(); 
            }

            if (GetInstance() != null)
            {
                GetInstance().InvokeControl();
            }
        }

        /// <summary>
        /// Returns early when no manager exists, so it never creates an instance just to close it.
        /// </summary>
        public static void QVContentClose()
        {
            if (!IsExist())
            {
                return;
            }
            if (GetInstance() != null)
            {
                // Hide the frame
                GetInstance().CloseControl();
            }
        }

        /// <summary>
        /// ShowNewButton is the inverse of StandardContent, so standard content hides the New
        /// button.
        /// </summary>
        protected override void UpdatePreviewControl()
        {
            base.UpdatePreviewControl();
            ContentPreviewControl control = (ContentPreviewControl)mPreviewFrame.Content;
            if (control == null)
                return;
                   
            control.ShowNewButton = !StandardContent;
            
            control.UpdateNewButton();
        }
        #endregion

        #region Private helper functions

        internal override void InvokeControl()
        {
            base.InvokeControl();
            if (mPreviewFrame != null)
            {

                // The preview size is read from QVDRAWINGPREVIEWSIZE as a 16-bit integer and
                // written back on close; list box rows are pulled through the data manager's
                // GetListBoxData.
                ContentPreviewControl control = new ContentPreviewControl(mPreviewDataMgr.GetListBoxData,
                    (Int16)(Autodesk.AutoCAD.ApplicationServices.Core.Application.GetSystemVariable("QVDRAWINGPREVIEWSIZE")));

                control.ShowNewButton = !StandardContent;
                // Thumbnail actions in the control are routed back to
                // ContentPreviewControl_PerformTask.
                control.PerformTask += new BasePreviewControl.PerformTaskEventHandler(ContentPreviewControl_PerformTask);

                mPreviewFrame.Content = control;
                mPreviewFrame.Title = (string)CVModule.Resources["ContentViewTitle"];
                mPreviewFrame.Show();
                // Pin state and the New button are applied after Show, once the frame is
                // displayed.
                UpdatePopupStyle();
            }
        }
       
        // Called from Preview Control
        public void ContentPreviewControl_PerformTask(object sender, BasePreviewControl.PerformTaskEventArgs e)
        {
            if (e == null)
                return;

            BasePreviewControl thePreview = (BasePreviewControl)mPreviewFrame.Content;
            if (thePreview != null)
            {
                // A task that arrives while the control is busy is dropped before the frame is
                // disabled.
                if (thePreview.Idle == false)
                    return; // This blocks task from external command

            }
            // The frame stays disabled until LayoutTask re-enables it after a level 0 thumbnail
            // task, or else until the next idle pass does.
            EnableViewFrame(false);

            int level = e.Level;

            // Only level 0 tasks are dispatched; any other level leaves the frame disabled here.
            if (level == 0)
            {

                LayoutTask(e);
            }
        }
        protected override void BasePreviewFrame_MouseLeave(object sender, MouseEventArgs e)
        {
            // True if Mouse is leaving FloatingFrame and over something else.  
            if (mPreviewFrame != null && ((ContentPreviewControl)mPreviewFrame.Content) != null)
            {

                if (((ContentPreviewControl)mPreviewFrame.Content).InvokedExternalUI == false)
                {
                    // When launch File Dialog from ContentView do not hide ContentView Preview Frame
                    // Found when the file dialog pops up that it's ok to call this, but we can't have it hide because we're invoking the
                    // file dialog.
                    // So this flag is to disable it when we know we're invoking another dialog on top of the ContentView
                    base.BasePreviewFrame_MouseLeave(sender, e);
                }
            }

        }

        /// <summary>
        /// Applies the control's default pin state to both the control and the frame's pin button,
        /// then refreshes the New button through UpdatePreviewControl.
        /// </summary>
        private void UpdatePopupStyle()
        {
            ContentPreviewControl control = (ContentPreviewControl)mPreviewFrame.Content;
            if (control == null)
                return;
            bool pinned = control.DefaultPinnedState;
            if (pinned != control.IsPinned)
                // Only update if is different, if not then event toggle occurs and control state gets messed up
                control.IsPinned = pinned;
            UpdatePreviewPinButtonState(pinned);

            control.ShowNewButton = !StandardContent;

            UpdatePreviewControl();
        }

        /// <summary>
        /// The empty override means the base class's closing handling does not run for this view.
        /// </summary>
        protected override void BasePreviewFrame_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        protected override void BasePreviewFrame_Closed(object sender, EventArgs e)
        {
            try
            {
                if (mPreviewFrame != null)
                {
                    BasePreviewControl thePreview = (BasePreviewControl)mPreviewFrame.Content;
                    if (thePreview != null)
                    {
                        // Keeps the zoom set with the mouse wheel for the next time the view
                        // opens.
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.SetSystemVariable("QVDRAWINGPREVIEWSIZE", thePreview.nMouseWheel);
                    }
                }
            }
            catch (Autodesk.AutoCAD.Runtime.Exception exception)
            {
                // Only AutoCAD runtime errors are caught here, so the cleanup below still runs
                // after a failed write.
                System.Diagnostics.Debug.Print(exception.StackTrace);
            }
            base.BasePreviewFrame_Closed(sender, e);
            RemoveAdditionalAcadEventHandlers();
            // Cleared last, so the next GetInstance builds a new manager with fresh handlers.
            mSelf = null;
        }
        protected override void AcadApplication_SystemVariableChanged(object sender, Autodesk.AutoCAD.ApplicationServices.SystemVariableChangedEventArgs e)
        {
            base.AcadApplication_SystemVariableChanged(sender, e);
        }

        protected override void AcadApplication_Idle(object sender, EventArgs e)
        {
            if (mEventsListener != null)
            {
                // A single layout change needs only a layout refresh, while a dictionary change
                // also marks data and margins for update.
                switch (mEventsListener.State)
                {
                    case BasePreviewLayoutUpdateState.eLayoutModified:
                        mUpdateLayout = true;
                        break;

                    case BasePreviewLayoutUpdateState.eLayoutDictionaryModified:
                        mUpdateData = true;
                        mUpdateMargin = true;
                        break;
                }
            }

            base.AcadApplication_Idle(sender, e);

            if(mUpdateLayout || mRegenAll)
            {
                // The flags are cleared only after a refresh, so with no data manager they stay
                // set and the refresh is tried again on the next idle pass. RefreshLayoutData
                // receives true for a full rebuild, as happens right after construction or
                // document activation.
                if (mPreviewDataMgr != null)
                {
                    ((ContentViewDataManager)mPreviewDataMgr).RefreshLayoutData(mRegenAll);
                    UpdatePreviewControl();
                    mUpdateLayout = false;
                    mRegenAll = false;
                }
            }

            if (mEventsListener != null)
            {
                // Reset on every pass, so one change is acted on once.
                mEventsListener.ResetState();
            }

            // The content view closes itself while the Quick View manager is active.
            if (Autodesk.AutoCAD.Ribbon.Commands.IsQuickViewManagerActive)
            {
                QVContentClose();
            }
        }
        #endregion
        #region private layout block stuff
        /// <summary>
        /// Only Thumbnail tasks activate a layout, the one at e.Index in LayoutDataList, and
        /// re-enable the frame; other sources leave it disabled.
        /// </summary>
        private void LayoutTask(BasePreviewControl.PerformTaskEventArgs e)
        {
            System.Diagnostics.Debug.Print("LayoutTask");
            if (mPreviewDataMgr == null || e == null)
                return;

            BasePreviewControl.TaskSource taskSource = e.TaskSource;

            if (taskSource == BasePreviewControl.TaskSource.Thumbnail)
            {
                BasePreviewManagerUtility.ActivateView(((ContentViewDataManager)mPreviewDataMgr).LayoutDataList, e.Index);

                System.Diagnostics.Debug.Print("end of Layout Task");
                EnableViewFrame(true);
            }

        }
        #endregion
    }

}
