/*
 * Shows a stack of horizontally scrolling thumbnail rows. Row 0 comes from a data callback given
 * at construction, and hovering an item with children inserts a child row above it. Hover, arrow
 * keys and the mouse wheel all go through PreviewDisplayChanged, which records the active index,
 * raises DisplayChanged, adds or trims rows and animates widths and margins. Icon and thumbnail
 * clicks, Enter and renames are reported through PerformTask with the row and item index.
 * GetLevelXMargin centres each child row on its parent item, clamped to the combined screen
 * working area, and the Loaded handler must run first because it fills the root panel and row 0.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using Colors = System.Windows.Media.Colors;
using Window = Autodesk.AutoCAD.Windows.Window;
using System.Windows.Controls.Primitives;
using Brushes = System.Windows.Media.Brushes;
 
namespace Autodesk.AutoCADM.Windows.Controls
{
    // BasePreviewControl is a control derived from System.Windows.Controls.Control.
    // It will be initialized with parent who will provide
    // a callback method for retrieving data to list box on each level.
    //
    // Preview tree layout
    //
    // Root level - root is a listbox; child levels are inserted above their parent level.
    public abstract partial class BasePreviewControl : System.Windows.Controls.Control
    {
        #region PublicMemberVariables

        /// <summary>
        /// Pin button whose Content UpdatePinState expects to be an image aligner wrapping an
        /// Image; UpdatePinState returns early while this is null.
        /// </summary>
        public Button mQVPinButton;
        public Button mQVNewButton;
        /// <summary>
        /// Item currently shown as active. PreviewDisplayChanged replaces it, and FindLevelIndex on
        /// it gives the row and index used by the click handlers and GetActiveImageTextBox.
        /// </summary>
        protected ListBoxItem mActiveLBI = null;
        /// <summary>
        /// The item that was active before the last move up into a child row; moving back down to a
        /// lower row un-highlights its border.
        /// </summary>
        protected ListBoxItem mActiveParentLBI = null;
        /// <summary>
        /// Capacity of mLevelArray; mnLevelTotal must stay below it because each new row is stored
        /// at slot mnLevelTotal - 1 after the count is raised.
        /// </summary>
        protected const int MAX_LEVEL = 100;
        /// <summary>
        /// Rows indexed by level number, with slot 0 being the template's DefaultLevel. Slots 0 to
        /// mnLevelTotal - 1 are live, and trimmed slots are set back to null.
        /// </summary>
        protected ContentPreviewLevel[] mLevelArray;

        #endregion

        #region PrivateMemberVariables

        // root panel holds the control panel holder and the preview levels
        private StackPanel mRootPanel = null;
        /// <summary>
        /// Row 0, found in the control template; its ListBox is also the one searched by
        /// FindNameInListBoxControlTemplate.
        /// </summary>
        private ContentPreviewLevel mDefaultLevel;
        /// <summary>
        /// Count of live rows. It starts at 1 for the default row and rises or falls as child rows
        /// are inserted or trimmed.
        /// </summary>
        protected int mnLevelTotal = 1;
        /// <summary>
        /// Index of the last initial item flagged Active, applied to row 0 once the template loads;
        /// it stays -1 when no item is active.
        /// </summary>
        private int mDefaultLevelIndex = -1;
        protected StackPanel mControlPanelHolder;
        /// <summary>
        /// Leftmost and rightmost working-area edges over all screens, filled by InitScreenBounds;
        /// every horizontal position computed here is measured from mXScreenLeft.
        /// </summary>
        private int mXScreenLeft = 0;
        private int mXScreenRight = 0;
        /// <summary>
        /// Static, so the pinned state is shared by every instance of the control.
        /// </summary>
        protected static bool mIsPinned = false;
        /// <summary>
        /// Holds the last select flag passed to UpdateAllActiveLevelPreviews.
        /// </summary>
        protected bool mbAllActiveLevelPreviewsSelected = false;
        /// <summary>
        /// True while a name box is in ReadWrite state. Hover, keyboard handling and
        /// UpdatePreviewUI do nothing while it is set.
        /// </summary>
        private bool mIsEditMode = false;
        private bool mIsContextMenuVisible = false;
        /// <summary>
        /// Gates hover, clicks, keys and row scroll tracking: those handlers return early while it
        /// is false, and a finished rename sets it back to true.
        /// </summary>
        private bool mIdle = true;
        /// <summary>
        /// Set when row width and margin animations start and cleared only by
        /// ShowChildLevelForActiveLBI. While it is true, moving within the same row does not
        /// rebuild the child row.
        /// </summary>
        private bool mAnimationON = false;
        /// <summary>
        /// Set by arrow keys and plain wheel scrolling. While it is set, a mouse event at an
        /// unchanged screen point is ignored, so a still pointer does not take back the selection,
        /// and ScrollChanged re-positions the child row.
        /// </summary>
        private bool mKeyBoardNavigation = false;
        /// <summary>
        /// Keeps the Loaded setup from running twice, since WPF can raise Loaded more than once for
        /// the same control.
        /// </summary>
        private bool mControlLoaded = false;
        /// <summary>
        /// Row 0 items fetched from the callback in the constructor.
        /// </summary>
        private List<ContentPreviewData> mQVDataDefaultList;
        /// <summary>
        /// Data callback that takes a row number and a parent item index and returns that row's
        /// items; row 0 is requested with parent index -1.
        /// </summary>
        protected GetListBoxData mGetListBoxData;

        /// <summary>
        /// Zoom step, changed one unit at a time by Ctrl+wheel and kept between 0 and 24;
        /// GetImageBigSize scales both thumbnail sizes by it.
        /// </summary>
        private int mnMouseWheel = 0;
        /// <summary>
        /// Base sizes of active and inactive thumbnails at zoom step 0, before the wheel scaling
        /// and the 2 added in GetImageBigSize.
        /// </summary>
        private const int mnMinBigSize = 64;
        private const double mnMinSmallSize = 32.0;

        /// <summary>
        /// True while a scroll-offset animation runs on mScrollLevel. While it is set,
        /// PreviewDisplayChanged only moves the highlight and skips events, row changes and
        /// animation.
        /// </summary>
        private bool mAutoScrollOn = false;
        /// <summary>
        /// Auto-scroll speed of 1000 / 256, about 3.9 ms per pixel, so scrolling speed stays 256
        /// pixels per second whatever the distance.
        /// </summary>
        private const double mMilliSecondsPerPixel = 1000.0 / 256.0;

        /// <summary>
        /// The row under the pointer and its ListBox, ScrollViewer and arrow buttons. They are
        /// cached on MouseEnter, cleared on MouseLeave, and used by hover auto-scroll and arrow
        /// display.
        /// </summary>
        private int miScrollLevel = -1;
        private ContentPreviewLevel mScrollLevel;
        private ListBox mScrollListBox;
        private ScrollViewer mScrollScrollViewer;
        private Button mScrollLeftButton;
        private Button mScrollRightButton;

        /// <summary>
        /// Set when a child row is added. The next GetLevelXMargin call for an inactive row ignores
        /// the parent's scroll offset once and then clears this flag.
        /// </summary>
        private bool mLevelChanged = true;

        /// <summary>
        /// Screen point of the last mouse event, compared against new events during keyboard
        /// navigation.
        /// </summary>
        private System.Windows.Point mLastMousePoint = new System.Windows.Point(0, 0);
        #endregion

        #region PInvokeMethods

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern int GetSystemMetrics(int smIndex);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        protected static extern IntPtr SetFocus(IntPtr hWnd);

        #endregion 

        #region AbstractMethods

        /// <summary>
        /// Derived classes implement this; it is called with the current pinned state on every read
        /// or write of IsPinned.
        /// </summary>
        protected abstract void SetToolTipPinButton(bool bIsPinned);

        /// <summary>
        /// Supplies the element placed in the control panel holder when the template loads; a null
        /// return leaves the holder empty.
        /// </summary>
        protected abstract UIElement GetControlPanel();

        #endregion

        #region Constructors

        /// <summary>
        /// Reads screen bounds only. It sets no data callback and no row array, so this instance
        /// has no rows to work with.
        /// </summary>
        public BasePreviewControl()
        {
            InitScreenBounds();
            // Returns at once here, since mAutoScrollOn starts false.
            StopAutoScrolling();
        }

        /// <summary>
        /// Fetches row 0 with level 0 and parent index -1, sizes every item to the active thumbnail
        /// width, and remembers which item is flagged Active. The row itself is attached later, in
        /// the Loaded handler.
        /// </summary>
        public BasePreviewControl(GetListBoxData getListBoxData, int nMouseWheel)
        {
            InitScreenBounds();
            mGetListBoxData = getListBoxData;
            // The loop below enumerates this list, so the callback must return a list for row 0.
            mQVDataDefaultList = mGetListBoxData(0, -1);
            mnMouseWheel = nMouseWheel;
            int i = 0;
            foreach (ContentPreviewData data in mQVDataDefaultList)
            {
                // With zoom step 0, every item gets width 66 (64 + 0 + 2).
                data.ImageWidth = GetImageBigSize(true);
                if (data.Active)
                {
                    mDefaultLevelIndex = i;
                }
                i++;
            }
            mLevelArray = new ContentPreviewLevel[MAX_LEVEL];
            BasePreviewDefaultDataProvider.SetUIControl(this);
            InitializeComponent();
            StopAutoScrolling();
        }

        #endregion

        /// <summary>
        /// Returns 0 for zero or negative counts; otherwise the value grows linearly with the level
        /// count. For 3 levels it is 313 + 2 × 99 + 8 = 519.
        /// </summary>
        public static double GetPreviewControlMaximumHeight(int nLevel)
        {
            if (nLevel <= 0)
            {
                return 0;
            }
            return 313.0 + (nLevel - 1) * 99.0 + 8.0;
        }

        #region PublicProperties

        public List<ContentPreviewData> QVDataDefaultList
        {
            get
            {
                return mQVDataDefaultList;
            }
        }

        /// <summary>
        /// Both accessors call SetToolTipPinButton, so even reading the property refreshes the pin
        /// tooltip; the backing field is static.
        /// </summary>
        public bool IsPinned
        {
            get
            {
                SetToolTipPinButton(mIsPinned);
                return mIsPinned;
            }
            set
            {
                mIsPinned = value;
                SetToolTipPinButton(mIsPinned);
            }
        }

        public bool IsContextMenuVisible
        {
            get
            {
                return mIsContextMenuVisible;
            }
            set
            {
                mIsContextMenuVisible = value;
            }
        }

        public bool IsEditMode
        {
            get { return mIsEditMode; }
        }

        /// <summary>
        /// Asks the active item's name box to update itself. Nothing happens when no item is active
        /// or the item's template has no ImageTextName.
        /// </summary>
        public void UpdateText()
        {
            NameTextBox ctrl = GetActiveImageTextBox();
            if (ctrl != null)
            {
                ctrl.Update();
            }
        }


        public bool AnimationON
        {
            get
            {
                return mAnimationON;
            }
        }

        /// <summary>
        /// Callers set this to false to freeze interaction; NameTextBox_Renamed sets it back to
        /// true.
        /// </summary>
        public bool Idle
        {
            get
            {
                return mIdle;
            }
            set
            {
                mIdle = value;
            }
        }


        public int nMouseWheel
        {
            get
            {
                return mnMouseWheel;
            }
        }

        #endregion

        #region InheritiedMethods

        protected virtual void CustomiseUI()
        {
        }

        #endregion
        #region PrivateMethods

        /// <summary>
        /// Both bounds start at 0 and only widen, so the span always includes x = 0. With a monitor
        /// spanning -1920 to 0 and a primary monitor 1920 wide, the result is -1920 to 1920.
        /// </summary>
        private void InitScreenBounds()
        {
            int xScreenLeft = 0;
            int xScreenRight = 0;
            System.Windows.Forms.Screen[] screens = System.Windows.Forms.Screen.AllScreens;
            foreach (System.Windows.Forms.Screen sc in screens)
            {
                System.Drawing.Rectangle r = sc.WorkingArea;
                if (xScreenLeft > r.Left)
                {
                    xScreenLeft = r.Left;
                }
                if (xScreenRight < r.Right)
                {
                    xScreenRight = r.Right;
                }
            }
            mXScreenLeft = xScreenLeft;
            mXScreenRight = xScreenRight;
        }

        /// <summary>
        /// FindLevelIndex only checks that the active item has a valid level and index; the name
        /// box is then looked up in that item's data template.
        /// </summary>
        protected NameTextBox GetActiveImageTextBox()
        {
            int iLevel = -1, index = -1;

            if (FindLevelIndex(mActiveLBI, ref iLevel, ref index))
            {
                NameTextBox ctrl = (NameTextBox)FindNameInListBoxDataTemplate<NameTextBox>("ImageTextName");
                if (ctrl != null)
                {
                    return ctrl;
                }
            }

            return null;
        }
        /// <summary>
        /// Works on the active item's row. When select is true, items from iStartIndex onward are
        /// highlighted and flagged Active and the rest are cleared; when it is false, all items are
        /// cleared. Items whose container has not been generated are skipped.
        /// </summary>
        protected void UpdateAllActiveLevelPreviews(bool select, int iStartIndex = 0)
        {
            int iLevel = -1, index = -1;
            if (!FindLevelIndex(mActiveLBI, ref iLevel, ref index))
            {
                return;
            }
            if (iLevel < 0)
                return;

            ListBox listBox = mLevelArray[iLevel].GetListBox();
            if (listBox == null)
            {
                return;
            }
            int count = listBox.Items.Count;
            for (int i = 0; i < count; i++)
            {
                ListBoxItem lbi = (ListBoxItem)(listBox.ItemContainerGenerator.ContainerFromIndex(i));
                if (lbi != null)
                {
                    ContentPreviewData item = lbi.DataContext as ContentPreviewData;
                    if (item != null)
                    {
                        if (i >= iStartIndex && select)
                        {
                            HighlightListBoxItem(lbi);
                            item.Active = true;
                        }
                        else
                        {
                            UnHighlightListBoxItem(lbi, true);
                            item.Active = false;
                        }
                    }
                }
            }
            mbAllActiveLevelPreviewsSelected = select;
        }
        /// <summary>
        /// Refreshes each live row from row 0 upward. Order matters because each row's margin is
        /// derived from its parent's FinalMargin. bUpdateData re-queries the callback with the
        /// parent row's active index, and bUpdateMargin re-reads screen bounds, moves the control
        /// panel and recomputes every row's margin.
        /// </summary>
        public void UpdatePreviewUI(bool bUpdateData, bool bUpdateMargin)
        {
            if (IsEditMode)
                return;

            if (bUpdateMargin)
            {
                InitScreenBounds();
                mControlPanelHolder.Margin = new Thickness(GetControlPanelLeftEdge(), 0, 0, 0);
            }
            for (int i = 0; i < mnLevelTotal; i++)
            {
                if (bUpdateData)
                {
                    // Row 0 uses parent index -1; other rows use the active index of the row
                    // below.
                    int iItem = i > 0 ? mLevelArray[i - 1].ActiveIndex : -1;
                    List<ContentPreviewData> dataList = null;
                    // If the callback returns null, the loop steps back one parent item at a time
                    // and lowers the parent row's active index to match, until a list arrives or
                    // index 0 has been tried. For example, parent index 2 that returns null tries
                    // 1, then 0.
                    do
                    {
                        dataList = mGetListBoxData(i, iItem--);
                        if (dataList == null)
                        {
                            mLevelArray[i - 1].ActiveIndex = mLevelArray[i - 1].ActiveIndex - 1;
                        }
                    } while ((dataList == null) && (iItem >= 0));
                    double width = 0;
                    // A single row is always shown large; otherwise only the active row is.
                    if (mnLevelTotal == 1)
                    {
                        width = GetImageBigSize(true);
                    }
                    else
                    {
                        width = GetImageBigSize(mLevelArray[i].Active);
                    }
                    if (dataList != null)
                    {
                        foreach (ContentPreviewData item in dataList)
                        {
                            item.ImageWidth = width;
                        }
                    }

                    // A null list leaves the row's current items in place.
                    if (dataList != null)
                    {
                        mLevelArray[i].GetListBox().ItemsSource = dataList;
                    }
                }
                if (bUpdateMargin)
                {
                    double dLevelXMargin = GetLevelXMargin(i);
                    mLevelArray[i].FinalMargin = dLevelXMargin;
                    mLevelArray[i].Margin = new Thickness(dLevelXMargin, 0, 0, 0);
                }
            }
        }

        /// <summary>
        /// Highlights items that are generated with Active already set, because highlighting needs
        /// the item's template elements, which exist once it has loaded. When the current active
        /// item is in row 0, the newly loaded item is also made active through
        /// PreviewDisplayChanged.
        /// </summary>
        private void ListBoxItem_Loaded(object sender, RoutedEventArgs e)
        {
            ListBoxItem lbi = sender as ListBoxItem;
            if (lbi != null)
            {
                ContentPreviewData item = lbi.DataContext as ContentPreviewData;
                if (item != null && item.Active)
                {
                    HighlightListBoxItem(lbi);
                    if (mActiveLBI != null)
                    {
                        ContentPreviewData data = mActiveLBI.DataContext as ContentPreviewData;
                        if (data != null && data.Level == 0)
                        {
                            PreviewDisplayChanged(lbi);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Only records that a context menu is showing; derived classes can override this.
        /// </summary>
        protected virtual void ListBoxItem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            IsContextMenuVisible = true;
        }

        /// <summary>
        /// Makes the clicked item active first, so a click on an item that was not hovered still
        /// reports the right row and index. It then raises PerformTask with RightIcon.
        /// </summary>
        protected virtual void RightIcon_Click(object sender, RoutedEventArgs e)
        {
            if (!Idle)
            {
                return;
            }
            int iLevel = -1;
            int index = -1;

            // The button sits several elements below the item's outer border;
            // GetLbiBorderFromIconButtons walks up to that border.
            ActivateListBoxItem(GetLbiBorderFromIconButtons((Button)sender));
           

            if (FindLevelIndex(mActiveLBI, ref iLevel, ref index))
            {
                if (PerformTask != null)
                {
                    PerformTaskEventArgs args = new PerformTaskEventArgs(TaskSource.RightIcon, iLevel, index);
                    PerformTask(this, args);
                }
            }

        }

        /// <summary>
        /// Same flow as RightIcon_Click, reported with LeftIcon.
        /// </summary>
        protected virtual void LeftIcon_Click(object sender, RoutedEventArgs e)
        {
            if (!Idle)
            {
                return;
            }
            int iLevel = -1;
            int index = -1;

            ActivateListBoxItem(GetLbiBorderFromIconButtons((Button)sender));
            if (FindLevelIndex(mActiveLBI, ref iLevel, ref index))
            {
                if (PerformTask != null)
                {
                    PerformTaskEventArgs args = new PerformTaskEventArgs(TaskSource.LeftIcon,
                        iLevel, index);

                    PerformTask(this, args);
                }
            }
        }

        /// <summary>
        /// The sender is the item's outer border; the click is activated and then reported as a
        /// Thumbnail task through ActivatePreview.
        /// </summary>
        protected virtual void Image_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!Idle)
            {
                return;
            }
            int iLevel = -1;
            int index = -1;

            ActivateListBoxItem((System.Windows.Controls.Border)sender);

            if (FindLevelIndex(mActiveLBI, ref iLevel, ref index))
            {
                ActivatePreview(iLevel, index);
            }
        }

        /// <summary>
        /// Also used for Enter in the keyboard handler, so keyboard and mouse activation raise the
        /// same event.
        /// </summary>
        private void ActivatePreview(int level, int index)
        {
            if (PerformTask != null)
            {
                PerformTaskEventArgs args = new PerformTaskEventArgs(TaskSource.Thumbnail, level, index);
                PerformTask(this, args);
            }
        }
        /// <summary>
        /// Walks the fixed chain name box, StackPanel, StackPanel, Border, ContentPresenter,
        /// ListBoxItem from the item template. A parent of any other type gives null, and the catch
        /// turns a failed cast into null as well.
        /// </summary>
        private ListBoxItem GetLbiFromNameTextBox(NameTextBox ntb)
        {
            if (ntb == null)
            {
                return null;
            }

            try
            {
                StackPanel parentNTBSP = ntb.Parent as StackPanel;
                if (parentNTBSP == null)
                {
                    return null;
                }

                StackPanel parentParentNTBSP = parentNTBSP.Parent as StackPanel;
                if (parentParentNTBSP == null)
                {
                    return null;
                }

                Border parentParentParentNTBSB = parentParentNTBSP.Parent as Border;
                if (parentParentParentNTBSB == null)
                {
                    return null;
                }

                ContentPresenter parentParentParentParentNTBSCP = (ContentPresenter)parentParentParentNTBSB.TemplatedParent;
                if (parentParentParentParentNTBSCP == null)
                {
                    return null;
                }

                ListBoxItem lbi = (ListBoxItem)parentParentParentParentNTBSCP.TemplatedParent;

                return lbi;
            }
            catch
            {
                return null;
            }

        }

        /// <summary>
        /// Walks button, Grid, Grid, Border, StackPanel to the outer Border that
        /// ActivateListBoxItem and the hover handler take; it returns null when the layout differs.
        /// </summary>
        private Border GetLbiBorderFromIconButtons(Button btn)
        {
            if (btn == null)
            {
                return null;
            }
            try
            {
                Grid grid = btn.Parent as Grid;
                if (grid == null)
                {
                    return null;
                }
                grid = grid.Parent as Grid;
                if (grid == null)
                {
                    return null;
                }
                Border border = grid.Parent as Border;
                if (border == null)
                {
                    return null;
                }
                StackPanel stackPanel = border.Parent as StackPanel;
                if (stackPanel == null)
                {
                    return null;
                }
                Border lbi = stackPanel.Parent as Border;
                return lbi;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Resolves the border to its ListBoxItem through two TemplatedParent steps. A border that
        /// does not resolve, or an item that is already active, is left alone. Otherwise edit mode
        /// is cleared and the hover path runs with no mouse arguments, so the keyboard-navigation
        /// point check is skipped.
        /// </summary>
        protected void ActivateListBoxItem(System.Windows.Controls.Border bdr)
        {
            if (bdr == null)
            {
                return;
            }

            try
            {
                ContentPresenter contentPresenter = (ContentPresenter)bdr.TemplatedParent;
                if (contentPresenter == null)
                {
                    return;
                }
                ListBoxItem lbi = (ListBoxItem)contentPresenter.TemplatedParent;
                if (lbi == this.mActiveLBI)
                {
                    return;
                }
            }
            catch
            {
                return;
            }

            // Cleared first, because the hover handler ignores items while editing.
            mIsEditMode = false;
            this.ListBoxItem_MouseEnter(bdr, null);
        }

        /// <summary>
        /// Restores Idle before anything else, so interaction resumes even when the item cannot be
        /// resolved. It then reports a TextLabel task with the old and new names.
        /// </summary>
        protected virtual void NameTextBox_Renamed(object sender, RenamedEventArgs e)
        {
            this.Idle = true;
            NameTextBox txtBox = (NameTextBox)sender;
            ListBoxItem lbi = GetLbiFromNameTextBox(txtBox);

            int iLevel = -1, index = -1;
            if (FindLevelIndex(lbi, ref iLevel, ref index))
            {
                if (PerformTask != null)
                {
                    RenameTaskEventArgs args = new RenameTaskEventArgs(TaskSource.TextLabel,
                        iLevel, index, e.OldName, e.NewName);

                    PerformTask(this, args);
                }
            }
        }

        /// <summary>
        /// Climbs two StackPanels to the item's outer border and activates that item, so
        /// double-clicking a name first makes its item active.
        /// </summary>
        private void NameTextBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            NameTextBox nameTextBox = sender as NameTextBox;
            if (nameTextBox == null)
            {
                return;
            }

            StackPanel parent = nameTextBox.Parent as StackPanel;
            if (parent == null)
            {
                return;
            }

            StackPanel grandParent = parent.Parent as StackPanel;
            if (grandParent == null)
            {
                return;
            }

            Border bdr = grandParent.Parent as Border;

            this.ActivateListBoxItem(bdr);
        }

        /// <summary>
        /// For a StackPanel at the root of an item template, sets the ListBox selection on its
        /// item. This selection is separate from the highlight tracked by mActiveLBI.
        /// </summary>
        protected void SelectItem(object sender)
        {
            StackPanel sp = sender as StackPanel;
            if (sp != null)
            {
                ContentPresenter cp = (ContentPresenter)sp.TemplatedParent;
                if (cp != null)
                {
                    ListBoxItem lbi = (ListBoxItem)cp.TemplatedParent;
                    if (lbi != null)
                    {
                        lbi.IsSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Thumbnail width for an active row (bBig) or an inactive row; both grow with the zoom
        /// step and include 2 extra. At step 0 they are 66 and 34, and at step 24 they are 258 and
        /// 66.
        /// </summary>
        private double GetImageBigSize(bool bBig)
        {
            if (bBig)
            {
                return mnMinBigSize + 8 * mnMouseWheel + 1 + 1;
            }
            else
            {
                return mnMinSmallSize + 1.3333333333333333 * mnMouseWheel + 1 + 1;
            }
        }

        /// <summary>
        /// Reads the width stored on the first item's data; returns 0 when the row has no generated
        /// first item.
        /// </summary>
        private double GetImageWidthInLevel(int iLevel)
        {
            ListBox lb = mLevelArray[iLevel].GetListBox();
            if (lb != null)
            {
                ListBoxItem lbi = (ListBoxItem)lb.ItemContainerGenerator.ContainerFromIndex(0);
                if (lbi != null)
                {
                    ContentPreviewData data = (ContentPreviewData)lbi.DataContext;
                    return data.ImageWidth;
                }
            }
            return 0;
        }

        /// <summary>
        /// Duration grows with the gap between the two sizes. At step 0 it is (66 - 34) × 1000 /
        /// 240 ≈ 133 ms, and at step 24 it is 192 × 1000 / 240 = 800 ms.
        /// </summary>
        private Duration GetAnimationDuration()
        {
            // y = 1000/240 * x  y - time in millseconds, x - delta width in pixels
            double dMillseconds = (GetImageBigSize(true) - GetImageBigSize(false)) * 1000.0 / 240.0;
            return TimeSpan.FromMilliseconds(dMillseconds);
        }

        /// <summary>
        /// Builds a row only when the item's data reports children; otherwise it returns null. The
        /// row's items come from the callback for row iLevel + 1 under the given parent index and
        /// are sized as inactive thumbnails.
        /// </summary>
        private ContentPreviewLevel CreateChildLevel(ListBoxItem lbi, int iLevel, int index)
        {
            ContentPreviewLevel qvl = null;
            ContentPreviewData data = (ContentPreviewData)lbi.DataContext;

            if (data != null && data.HasChild)
            {
                qvl = CreateLevel();
                List<ContentPreviewData> dataList = mGetListBoxData(iLevel + 1, index);
                foreach (ContentPreviewData item in dataList)
                {
                    item.ImageWidth = GetImageBigSize(false);
                }
                qvl.GetListBox().ItemsSource = dataList;
            }
            return qvl;
        }

        /// <summary>
        /// Treats every move as an enter, so the active item follows the pointer even without a
        /// fresh enter event.
        /// </summary>
        private void ListBoxItem_MouseMove(object sender, MouseEventArgs e)
        {
            ListBoxItem_MouseEnter(sender, e);
        }
        /// <summary>
        /// While keyboard navigation is on, mouse events at an unchanged screen position are
        /// dropped, so a list scrolling under a still pointer does not pull the selection back; the
        /// first real move ends keyboard mode. A null e skips this check.
        /// </summary>
        protected virtual void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            if (e != null)
            {
                System.Windows.Point pt = e.MouseDevice.GetPosition(this);
                pt = this.PointToScreen(pt);
                if (mKeyBoardNavigation && pt == mLastMousePoint)
                {
                    return;
                }
                else
                {
                    mKeyBoardNavigation = false;
                    mLastMousePoint = pt;
                }

            }
            if (mIsEditMode || !Idle)
            {
                return;
            }
            // The sender is the outer Border in the item template; its TemplatedParent chain leads
            // to the ListBoxItem.
            Border outerBorder = (Border)sender;
            if (outerBorder != null)
            {
                ContentPresenter cp = (ContentPresenter)outerBorder.TemplatedParent;
                if (cp != null)
                {
                    ListBoxItem mouseEnterLBI = (ListBoxItem)cp.TemplatedParent;

                    // Entering the item that is already active skips the display change. An item
                    // without a valid level or index stops here, before the arrows update.
                    if ((this.mActiveLBI != mouseEnterLBI) && !PreviewDisplayChanged(mouseEnterLBI))
                    {
                        return;
                    }
                }
            }
            // Refreshes arrow visibility for the row whose scroll state is cached.
            ShowScrollArrows();
        }

        /// <summary>
        /// This method handles mouse over changed event by changing display
        /// to show preview data. It performs the followings in this order:
        /// 1. Sets mLevelArray[].ActiveIndex in level affected.
        /// 2. Add DisplayChanged event handler call. 
        /// 3. Add new level branch if any.
        /// 4. Make animation. This could happen on narrowing (remove) or enlarging (insert) branches.
        /// </summary>
        /// <param name="mouseEnterLBI">list box item that becomes active</param>
        private bool PreviewDisplayChanged(ListBoxItem mouseEnterLBI)
        {
            bool bRet = false;

            int iLevel = -1, index = -1;
            if (!FindLevelIndex(mouseEnterLBI, ref iLevel, ref index))
            {
                return bRet;
            }
            bRet = true;
            int iLevelPrev = -1;
            // Finds the first row flagged Active; it ends as -1 when no row is active, and that
            // row is treated as the previous one.
            while (++iLevelPrev < mnLevelTotal)
            {
                if (iLevelPrev != -1 && mLevelArray[iLevelPrev].Active)
                    break;
            }
            if (iLevelPrev == mnLevelTotal)
                iLevelPrev = -1;

            // The entered item's row becomes the only active row.
            mLevelArray[iLevel].ActiveIndex = index;
            mLevelArray[iLevel].Active = true;
            if ((iLevelPrev >= 0) && (iLevelPrev != iLevel))
                mLevelArray[iLevelPrev].Active = false;

            // previous active lbi becomes the parent when a child level is entered
            ListBoxItem previousLBI = mActiveLBI;
            mActiveLBI = mouseEnterLBI;
            // While hover auto-scroll runs, only the active index and highlight change; rows are
            // not added, removed or animated.
            if (!mAutoScrollOn)
            {
                if (DisplayChanged != null)
                {
                    // The previous row is -1 when no row was active before.
                    DisplayChangedEventArgs e = new DisplayChangedEventArgs(iLevelPrev, iLevel);
                    DisplayChanged(this, e);
                }

                // Moving to a higher row, for example from row 0 to row 1: a child row for the
                // entered item is appended if it has children, then the old row shrinks and the
                // new row grows.
                if (iLevel > iLevelPrev)
                {
                    ContentPreviewLevel qvl = CreateChildLevel(mouseEnterLBI, iLevel, index);
                    if (qvl != null)
                    {
                        // add new level
                        mnLevelTotal++;
                        // Stored in the new top slot and inserted at index 0 of the root panel, so
                        // it appears above all existing rows.
                        mLevelArray[mnLevelTotal - 1] = qvl;
                        mLevelArray[mnLevelTotal - 1].ActiveIndex = -1;
                        mRootPanel.Children.Insert(0, qvl);
                        double dLevelXMargin = GetLevelXMargin(mnLevelTotal - 1);
                        mLevelArray[mnLevelTotal - 1].FinalMargin = dLevelXMargin;
                        qvl.Margin = new Thickness(dLevelXMargin, 0, 0, 0);
                    }

                    // With iLevel 0 the previous row is -1, so there is no row to shrink.
                    if (iLevel > 0)
                    {
                        mAnimationON = true;
                        Duration dAnimationDuration = GetAnimationDuration();
                        // shrink old level
                        mLevelArray[iLevelPrev].BeginWidthAnimation(GetImageBigSize(false), dAnimationDuration);
                        mLevelArray[iLevelPrev].BeginMarginAnimation(GetLevelXMargin(iLevelPrev),
                            dAnimationDuration);
                        // expand new level
                        mLevelArray[iLevel].BeginWidthAnimation(GetImageBigSize(true), dAnimationDuration);
                        mLevelArray[iLevel].BeginMarginAnimation(GetLevelXMargin(iLevel), dAnimationDuration);
                    }
                    mActiveParentLBI = previousLBI;
                    // Hides the old item's options but keeps its border lit, marking the path to
                    // the child row.
                    UnHighlightListBoxItem(previousLBI, false);
                    // Makes the next margin calculation for an inactive row ignore the parent
                    // row's scroll offset once.
                    mLevelChanged = true;
                }
                else if (iLevel < iLevelPrev)
                {
                    // Moving back down removes every level above iLevel + 1 from the array and the
                    // root panel, leaving the entered level and one child, whose active index is
                    // reset.
                    while (mnLevelTotal - 1 > iLevel + 1)
                    {
                        // Each trimmed row is detached from its data, its handler and the panel
                        // before its slot is cleared. With four rows and row 1 entered, only row 3
                        // is removed, leaving rows 0 to 2.
                        mLevelArray[mnLevelTotal - 1].GetListBox().ItemsSource = null;
                        mLevelArray[mnLevelTotal - 1].ActiveIndex = -1;
                        mLevelArray[mnLevelTotal - 1].ActiveIndexChanged -= ContentPreviewLevel_ActiveIndexChanged;
                        mRootPanel.Children.Remove(mLevelArray[mnLevelTotal - 1]);
                        mLevelArray[mnLevelTotal - 1] = null;
                        mnLevelTotal--;
                    }
                    // The remaining top row is the entered row's child; its active index is reset
                    // so nothing in it stays selected.
                    mLevelArray[mnLevelTotal - 1].ActiveIndex = -1;
                    mAnimationON = true;
                    Duration dAnimationDuration = GetAnimationDuration();

                    // expand new level
                    mLevelArray[iLevel].BeginWidthAnimation(GetImageBigSize(true), dAnimationDuration);
                    mLevelArray[iLevel].BeginMarginAnimation(GetLevelXMargin(iLevel), dAnimationDuration);
                    // shrink old level
                    mLevelArray[iLevel + 1].BeginWidthAnimation(GetImageBigSize(false), dAnimationDuration);
                    mLevelArray[iLevel + 1].BeginMarginAnimation(GetLevelXMargin(iLevel + 1), dAnimationDuration);

                    // The old parent marker also has its border un-highlighted.
                    if (mActiveParentLBI != null)
                    {
                        UnHighlightListBoxItem(mActiveParentLBI, true);
                    }
                }
                else if (!mAnimationON)
                {
                    // iLevel == iLevelPrev, just change level preview which lbi active
                    ShowChildLevelForActiveLBI();
                }
            }
            // Runs whenever the entered item resolves, including during auto-scroll, so the new
            // active item always shows as active.
            HighlightListBoxItem(mActiveLBI);
            return bRet;
        }

        /// <summary>
        /// Without Ctrl, the wheel steps the active item through the row, up moving left and down
        /// moving right, and turns on keyboard navigation. With Ctrl, it changes the zoom step by
        /// one within 0 to 24 and animates every row to its new width and margin.
        /// </summary>
        protected void ContentPreviewLevel_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            ContentPreviewLevel qvl = sender as ContentPreviewLevel;
            if (qvl.Level < 0 || mnLevelTotal <= qvl.Level)
                return;
            if (!IsCtrlKeyPressed())
            {
                mKeyBoardNavigation = true;
                // catch mouse wheel while focus on tree view
                if (e.Delta > 0)
                {
                    ScrollLeft(qvl.Level);
                }
                else
                {
                    ScrollRight(qvl.Level);
                }
                return;
            }

            if (e.Delta > 0)
            {
                // mouse wheel - zoom in
                if (mnMouseWheel >= 24)
                {
                    return;
                }
                this.mnMouseWheel++;
            }
            else if (e.Delta < 0)
            {
                // mouse wheel - zoom out
                if (mnMouseWheel <= 0)
                {
                    return;
                }
                this.mnMouseWheel--;
            }
            // Zoom uses a fixed 400 ms rather than GetAnimationDuration.
            Duration dAnimationDuration = TimeSpan.FromMilliseconds(400.0);
            for (int i = 0; i < mnLevelTotal; i++)
            {
                mAnimationON = true;
                double width;
                // The row under the wheel is sized as active, whichever row was active before.
                if (i != qvl.Level)
                {
                    width = GetImageBigSize(false);
                }
                else
                {
                    width = GetImageBigSize(true);
                }

                mLevelArray[i].BeginWidthAnimation(width, dAnimationDuration);
                double dLevelXMargin = GetLevelXMargin(i);
                mLevelArray[i].BeginMarginAnimation(dLevelXMargin, dAnimationDuration);
            }
        }

        // find name in UI control template 
        protected TypeofName FindNameInListBoxControlTemplate<TypeofName>(string name)
        {
            // Looks up a named element in row 0's ListBox template.
            return (TypeofName)mDefaultLevel.GetListBox().Template.FindName(name, mDefaultLevel.GetListBox());
        }

        // find name in UI data template in current active list box item
        protected TypeofName FindNameInListBoxDataTemplate<TypeofName>(string name)
        {
            return FindNameInListBoxDataTemplate<TypeofName>(name, mActiveLBI);
        }
        /// <summary>
        /// Takes the item's first ContentPresenter descendant and searches its data template
        /// instance. It returns default, which is null for reference types, when the name, item,
        /// presenter or template is missing.
        /// </summary>
        protected TypeofName FindNameInListBoxDataTemplate<TypeofName>(string name, ListBoxItem lbi)
        {
            if (name != null && lbi != null)
            {
                ContentPresenter cp = Util.FindVisualChild<ContentPresenter>(lbi);
                if (cp != null)
                {
                    DataTemplate dt = cp.ContentTemplate;
                    if (dt != null)
                    {
                        return (TypeofName)dt.FindName(name, cp);
                    }
                }
            }
            return default(TypeofName);
        }


        /// <summary>
        /// Expects the chain Border, StackPanel, Border, ContentPresenter, ListBoxItem; an element
        /// of the wrong type gives null through the caught cast exception.
        /// </summary>
        protected ListBoxItem GetListBoxItemFromImageBorder(object sender)
        {
            ListBoxItem lbi = null;
            try
            {
                Border outerBorder = (Border)sender;
                if (outerBorder != null)
                {
                    StackPanel stackPanel = (StackPanel)outerBorder.Parent;
                    if (stackPanel != null)
                    {
                        Border parentBorder = (Border)stackPanel.Parent;
                        if (parentBorder != null)
                        {
                            ContentPresenter cp = (ContentPresenter)parentBorder.TemplatedParent;
                            if (cp != null)
                            {
                                lbi = (ListBoxItem)cp.TemplatedParent;
                            }
                        }
                    }
                }
            }
            catch (InvalidCastException)
            {
            }
            return lbi;
        }


        /// <summary>
        /// Uses the rendered width of the first generated item as the width of every item; returns
        /// 0 when none is generated.
        /// </summary>
        private double GetListBoxItemWidth(ListBox lb)
        {
            if (lb != null && lb.ItemContainerGenerator != null)
            {
                ListBoxItem lbi = (ListBoxItem)lb.ItemContainerGenerator.ContainerFromIndex(0);
                if (lbi != null)
                {
                    return lbi.ActualWidth;
                }
            }
            return 0;
        }

        /// <summary>
        /// Caches the row under the pointer and its ListBox, ScrollViewer and arrow buttons for the
        /// move handler and arrow display.
        /// </summary>
        private void ContentPreviewLevel_MouseEnter(object sender, MouseEventArgs e)
        {
            if (!Idle)
            {
                return;
            }
            mScrollLevel = sender as ContentPreviewLevel;
            if (mScrollLevel != null)
            {
                miScrollLevel = mScrollLevel.Level;
                mScrollListBox = mLevelArray[miScrollLevel].GetListBox();
                if (mScrollListBox != null)
                {
                    mScrollScrollViewer = Util.FindVisualChild<ScrollViewer>(mScrollListBox);
                }
            }
            mScrollLeftButton = GetArrow(mScrollLevel, "LeftScrollArrow");
            mScrollRightButton = GetArrow(mScrollLevel, "RightScrollArrow");
        }

        private void ContentPreviewLevel_MouseMove(object sender, MouseEventArgs e)
        {
            if (mScrollLevel == null || mScrollListBox == null || mScrollScrollViewer == null
                || mScrollLeftButton == null || mScrollRightButton == null || miScrollLevel == -1)
            {
                // when focus is on text it comes here.
                ContentPreviewLevel_MouseEnter(sender, e);
                // If the cache still cannot be filled, the move is ignored.
                if (mScrollLevel == null || mScrollListBox == null || mScrollScrollViewer == null
                    || mScrollLeftButton == null || mScrollRightButton == null || miScrollLevel == -1)
                {
                    return;
                }
            }

            // Half an item width marks the hot zone at each edge. With 74-pixel items, the outer
            // 37 pixels on each side start scrolling toward that end.
            double dItemWidth = GetListBoxItemWidth(mScrollListBox) / 2.0;
            System.Windows.Point pos = e.GetPosition(mScrollLevel);
            if (pos.X < dItemWidth)
            {
                if (mScrollScrollViewer.HorizontalOffset != 0)
                {
                    // Duration is the remaining distance times 3.9 ms, so an offset of 256 pixels
                    // scrolls back to 0 in 1000 ms.
                    double delta = mScrollScrollViewer.HorizontalOffset * mMilliSecondsPerPixel;
                    StartAutoScrolling(0, TimeSpan.FromMilliseconds(delta));
                }
                else
                {
                    // Already at the left end, so any running scroll stops.
                    StopAutoScrolling();
                }
            }
            else if (pos.X > mScrollLevel.ActualWidth - dItemWidth)
            {
                if (mScrollScrollViewer.HorizontalOffset < mScrollScrollViewer.ScrollableWidth)
                {
                    // The right-edge case animates to ScrollableWidth over the distance still left
                    // to scroll.
                    double delta = (mScrollScrollViewer.ScrollableWidth - mScrollScrollViewer.HorizontalOffset)
                        * mMilliSecondsPerPixel;
                    StartAutoScrolling(mScrollScrollViewer.ScrollableWidth, TimeSpan.FromMilliseconds(delta));
                }
                else
                {
                    StopAutoScrolling();
                }
            }
            else
            {
                // The pointer in the middle of the row stops scrolling.
                StopAutoScrolling();
            }
            ShowScrollArrows();
        }


        /// <summary>
        /// Clears the animation flag, then refills or creates the active item's child row; it runs
        /// after auto-scroll stops and on moves within a row.
        /// </summary>
        public void ShowChildLevelForActiveLBI()
        {
            mAnimationON = false;
            int iLevel = -1, index = -1;
            if (!FindLevelIndex(mActiveLBI, ref iLevel, ref index))
            {
                return;
            }
            ShowChildLevel(iLevel, index);
        }
        /// <summary>
        /// If a child row exists, it gets the new item list and its margin is set directly without
        /// animation; a null list from the callback leaves the row as it was. Otherwise a new row
        /// is created when the active item has children.
        /// </summary>
        private void ShowChildLevel(int iLevel, int index)
        {
            if (mLevelArray[iLevel + 1] != null && mLevelArray[iLevel + 1].GetListBox() != null)
            {
                List<ContentPreviewData> dataList = mGetListBoxData(iLevel + 1, index);
                if (dataList == null)
                {
                    return;
                }
                foreach (ContentPreviewData item in dataList)
                {
                    item.ImageWidth = GetImageBigSize(false);
                }
                mLevelArray[iLevel + 1].GetListBox().ItemsSource = dataList;

                double dLevelXMargin = GetLevelXMargin(iLevel + 1);
                mLevelArray[iLevel + 1].FinalMargin = dLevelXMargin;
                mLevelArray[iLevel + 1].Margin = new Thickness(dLevelXMargin, 0, 0, 0);
            }
            else
            {
                // add new level
                ContentPreviewLevel qvl = CreateChildLevel(mActiveLBI, iLevel, index);
                if (qvl != null)
                {
                    mnLevelTotal++;
                    mLevelArray[mnLevelTotal - 1] = qvl;
                    mLevelArray[mnLevelTotal - 1].ActiveIndex = -1;
                    mRootPanel.Children.Insert(0, qvl);
                    double dLevelXMargin = GetLevelXMargin(mnLevelTotal - 1);
                    mLevelArray[mnLevelTotal - 1].FinalMargin = dLevelXMargin;
                    qvl.Margin = new Thickness(dLevelXMargin, 0, 0, 0);
                }
            }
        }
        /// <summary>
        /// Empties the child row's items but keeps the row, so the slot and mnLevelTotal are
        /// unchanged; StartAutoScrolling uses this and StopAutoScrolling refills the row.
        /// </summary>
        private void HideChildLevel(int iLevel)
        {

            if (mLevelArray[iLevel + 1] != null && mLevelArray[iLevel + 1].GetListBox() != null)
            {
                mLevelArray[iLevel + 1].GetListBox().ItemsSource = null;
            }
        }

        /// <summary>
        /// Stops scrolling before clearing the cache, because StopAutoScrolling reads mScrollLevel.
        /// </summary>
        private void ContentPreviewLevel_MouseLeave(object sender, MouseEventArgs e)
        {
            HideScrollArrows();
            StopAutoScrolling();
            mScrollLevel = null;
            mScrollListBox = null;
            mScrollScrollViewer = null;
            miScrollLevel = -1;
            mScrollLeftButton = null;
            mScrollRightButton = null;
        }


        /// <summary>
        /// Captures the animated offset, removes the animation and writes the captured value back,
        /// so the row stays where it was instead of returning to its base value. It then rebuilds
        /// the active item's child row.
        /// </summary>
        private void StopAutoScrolling()
        {
            if (!mAutoScrollOn)
            {
                return;
            }
            double dOldScrollOffset = mScrollLevel.ScrollOffset;
            mScrollLevel.BeginAnimation(ContentPreviewLevel.mScrollOffsetProperty, null);
            mScrollLevel.ScrollOffset = dOldScrollOffset;
            mAutoScrollOn = false;
            ShowChildLevelForActiveLBI();
        }

        /// <summary>
        /// Does nothing while a scroll is already running, so repeated move events do not restart
        /// it. The child row is emptied for the duration of the scroll.
        /// </summary>
        private void StartAutoScrolling(double scrollTo, Duration duration)
        {
            if (mAutoScrollOn)
            {
                return;
            }
            HideChildLevel(miScrollLevel);

            DoubleAnimation animation = new DoubleAnimation();
            animation.To = scrollTo;
            animation.Duration = duration;
            mScrollLevel.BeginAnimation(ContentPreviewLevel.mScrollOffsetProperty, animation);
            mAutoScrollOn = true;
        }

        /// <summary>
        /// The left arrow shows while the offset is above 0, and the right arrow while the offset
        /// is below ScrollableWidth. Hidden keeps their layout space.
        /// </summary>
        private void ShowScrollArrows()
        {
            if (mScrollScrollViewer != null && mScrollLeftButton != null && mScrollRightButton != null)
            {
                if (mScrollScrollViewer.HorizontalOffset > 0.0d)
                {
                    mScrollLeftButton.Visibility = Visibility.Visible;
                }
                else
                {
                    mScrollLeftButton.Visibility = Visibility.Hidden;
                }
                if (mScrollScrollViewer.HorizontalOffset < mScrollScrollViewer.ScrollableWidth)
                {
                    mScrollRightButton.Visibility = Visibility.Visible;
                }
                else
                {
                    mScrollRightButton.Visibility = Visibility.Hidden;
                }
            }
        }

        private void HideScrollArrows()
        {
            if (mScrollLeftButton != null && mScrollRightButton != null)
            {
                mScrollLeftButton.Visibility = Visibility.Hidden;
                mScrollRightButton.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Searches the row's children for a Button with the given name; CreateLevel adds
        /// LeftScrollArrow and RightScrollArrow after the ListBox.
        /// </summary>
        private Button GetArrow(ContentPreviewLevel qvLevel, string arrowName)
        {
            System.Collections.IEnumerator chIte = qvLevel.Children.GetEnumerator();
            do
            {
                chIte.MoveNext();
                Button button = chIte.Current as Button;
                if (button != null)
                {
                    if (button.Name == arrowName)
                        return button;
                }
            } while (chIte.Current != null);
            return null;
        }

        private double GetControlPanelLeftEdge()
        {
            Autodesk.AutoCAD.Windows.Window window = Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow;
            // Example: a main window at x 100 and 1200 wide, screens spanning 0 to 1920, and a
            // panel 400 wide give a centre of 100 + 600 + 10 = 710 and a left edge of 510.
            double dLeftPointPosition = window.DeviceIndependentLocation.X - mXScreenLeft
                    + window.DeviceIndependentSize.Width / 2 + 10;

            double dRightPointPosition = dLeftPointPosition + mControlPanelHolder.ActualWidth / 2;
            double dLeftPointPositionLeftBorder = dLeftPointPosition - mControlPanelHolder.ActualWidth / 2;

            // The control panel is centred 10 px right of the main window's midpoint, then clamped
            // so it stays inside the combined working area of all screens. Positions are relative
            // to the left edge of that area.
            if (dRightPointPosition >= (mXScreenRight - mXScreenLeft))
            {
                // When the right edge passes the span, the panel is placed flush with the right
                // end.
                dLeftPointPositionLeftBorder = (mXScreenRight - mXScreenLeft - mControlPanelHolder.ActualWidth);
            }
            if (dLeftPointPositionLeftBorder <= 0)
            {
                dLeftPointPositionLeftBorder = 0;
            }
            return dLeftPointPositionLeftBorder;
        }

        /// <summary>
        /// Calculate mLevelArray[iLevel].Margin
        /// </summary>
        /// <param name="iLevel">level #</param>
        /// <returns>the calculated margin</returns>
        private double GetLevelXMargin(int iLevel)
        {
            bool bLargeBoxState = false;
            double dLargeBoxLeftMargin = 0;
            double dLargeBoxWidth = 0;
            double dScrollOffset = 0;
            // A row is drawn large when it is the only row or the active one.
            if (mnLevelTotal == 1 || mLevelArray[iLevel].Active)
            {
                bLargeBoxState = true;
            }



            Autodesk.AutoCAD.Windows.Window window = Autodesk.AutoCAD.ApplicationServices.Core.Application.MainWindow;
            if (iLevel == 0)
            {
                // Row 0 is centred 10 px right of the main window's midpoint, the same point the
                // control panel uses.
                dLargeBoxLeftMargin = window.DeviceIndependentLocation.X - mXScreenLeft
                    + window.DeviceIndependentSize.Width / 2 + 10;
                dLargeBoxWidth = GetImageBigSize(bLargeBoxState);
            }
            else if (iLevel >= 1)
            {
                // Rows above 0 are centred on their parent's active item.
                dLargeBoxWidth = GetImageBigSize(bLargeBoxState);
                double dBoxWidth = 0;
                if (bLargeBoxState)
                {
                    // For an active row, the parent's items are measured at the inactive width.
                    dBoxWidth = GetImageBigSize(false);
                }
                else
                {
                    // For an inactive row, the parent's horizontal scroll is subtracted only when
                    // the parent is active and no row was just added; either way mLevelChanged is
                    // cleared here.
                    if (mLevelArray[iLevel - 1].Active && !mLevelChanged)
                    {
                        ListBox qlib = mLevelArray[iLevel - 1].GetListBox();
                        ScrollViewer scrollViewer = null;
                        if (qlib != null)
                        {
                            scrollViewer = Util.FindVisualChild<ScrollViewer>(qlib);
                        }
                        if (scrollViewer != null)
                        {
                            dScrollOffset = scrollViewer.HorizontalOffset;
                        }
                    }
                    mLevelChanged = false;
                    dBoxWidth = GetImageBigSize(mLevelArray[iLevel - 1].Active);
                }

                // Centre of the parent's active item: the parent's left margin, plus ActiveIndex +
                // 0.5 item slots, plus 8 px per gap. With margin 100, ActiveIndex 2 and width 66,
                // this gives 100 + 2.5 × 74 + 3 × 8 = 309.
                dLargeBoxLeftMargin = mLevelArray[iLevel - 1].FinalMargin
                    + (mLevelArray[iLevel - 1].ActiveIndex + 0.5) * (dBoxWidth + 8)
                    + (mLevelArray[iLevel - 1].ActiveIndex + 1) * 8 - dScrollOffset;
            }
            int iCount = mLevelArray[iLevel].GetListBox().Items.Count;
            // Row width from the item count: 3 items at 66 give 3 × 74 + 4 × 8 = 254, so the row
            // starts 127 left of its centre.
            double dWidthTotal = iCount * (dLargeBoxWidth + 8) + (iCount + 1) * 8;

            double dRightPointPosition = dLargeBoxLeftMargin + dWidthTotal / 2;
            double dLeftPointPosition = dLargeBoxLeftMargin - dWidthTotal / 2;

            // Clamped the same way as the control panel: flush right if the row would pass the
            // span's right end, and never below 0.
            if (dRightPointPosition >= (mXScreenRight - mXScreenLeft))
            {
                dLeftPointPosition = (mXScreenRight - mXScreenLeft) - dWidthTotal;
            }

            if (dLeftPointPosition <= 0)
            {
                dLeftPointPosition = 0;
            }
            return dLeftPointPosition;
        }
        /// <summary>
        /// Order matters here. The root panel is found first because the holder is added to it, and
        /// row 0 must be in mLevelArray with its active index before GetLevelXMargin reads it.
        /// </summary>
        private void BasePreviewCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            if (mControlLoaded)
                return;

            mControlLoaded = true;
            mRootPanel = Template.FindName("RootPanel", this) as StackPanel;
            AddControlPanelHolder();

            AddControlPanel();
            mDefaultLevel = Template.FindName("DefaultLevel", this) as ContentPreviewLevel;
            // Row 0 gets the same ActiveIndexChanged handler that CreateLevel attaches to child
            // rows.
            mDefaultLevel.ActiveIndexChanged += ContentPreviewLevel_ActiveIndexChanged;
            mLevelArray[0] = mDefaultLevel;
            mLevelArray[0].ActiveIndex = mDefaultLevelIndex;
            double dLevelXMargin = GetLevelXMargin(0);
            mLevelArray[0].FinalMargin = dLevelXMargin;
            mDefaultLevel.Margin = new Thickness(dLevelXMargin, 0, 0, 0);
        }

        /// <summary>
        /// Keeps highlighting in step with a row's ActiveIndex: the item at the old index loses its
        /// highlight and the item at the new index gains it. A value of -1 on either side, as when
        /// a row is reset, is skipped.
        /// </summary>
        private void ContentPreviewLevel_ActiveIndexChanged(object sender, ContentPreviewLevel.ActiveIndexChangedArgs e)
        {
            ContentPreviewLevel contentPreviewLevel = sender as ContentPreviewLevel;
            if (contentPreviewLevel != null)
            {
                int iOldSelectedIndex = e.Old;
                if (iOldSelectedIndex >= 0)
                {
                    ListBoxItem lbi = (ListBoxItem)contentPreviewLevel.GetListBox().ItemContainerGenerator.ContainerFromIndex(iOldSelectedIndex);
                    UnHighlightListBoxItem(lbi, true);
                }
                int iNewSelectedIndex = e.New;
                if (iNewSelectedIndex >= 0)
                {
                    ListBoxItem lbi = (ListBoxItem)contentPreviewLevel.GetListBox().ItemContainerGenerator.ContainerFromIndex(iNewSelectedIndex);
                    HighlightListBoxItem(lbi);
                }
            }
        }

        /// <summary>
        /// Takes the holder from resources and adds it to the root panel. Its margin is set once it
        /// loads, because the placement needs its ActualWidth.
        /// </summary>
        private void AddControlPanelHolder()
        {
            mControlPanelHolder = (StackPanel)(this.FindResource("ControlPanelHolder"));
            mControlPanelHolder.Loaded += ControlPanelHolder_Loaded;
            if (mRootPanel != null && mControlPanelHolder != null)
            {
                mRootPanel.Children.Add(mControlPanelHolder);
            }

        }

        private void ControlPanelHolder_Loaded(object sender, RoutedEventArgs e)
        {
            // Top margin is 4 here, while UpdatePreviewUI later uses 0.
            mControlPanelHolder.Margin = new Thickness(GetControlPanelLeftEdge(), 4, 0, 0);
        }

        private void AddControlPanel()
        {
            UIElement uiElement = GetControlPanel();
            if (mControlPanelHolder != null && uiElement != null)
            {
                mControlPanelHolder.Children.Add(uiElement);
            }
        }
        /// <summary>
        /// Copies Level and Index from the item's data into the refs and reports whether both are
        /// non-negative. The refs are written even when it returns false, except for a null item.
        /// </summary>
        protected bool FindLevelIndex(ListBoxItem lbi, ref int iLevel, ref int index)
        {
            if (lbi == null)
                return false;
            ContentPreviewData data = (ContentPreviewData)lbi.DataContext;
            iLevel = data.Level;
            index = data.Index;
            if (iLevel < 0 || index < 0)
                return false;
            return true;
        }
        /// <summary>
        /// Builds a row as a styled ListBox followed by left and right arrow buttons named for
        /// GetArrow. Level is the current row count, which matches the slot the row gets after the
        /// caller raises mnLevelTotal.
        /// </summary>
        private ContentPreviewLevel CreateLevel()
        {
            ContentPreviewLevel qvl = new ContentPreviewLevel();
            qvl.Level = mnLevelTotal;
            qvl.Style = (Style)this.FindResource("ContentPreviewLevelStyle");
            qvl.ActiveIndexChanged += ContentPreviewLevel_ActiveIndexChanged;
            ListBox qlib = new ListBox();
            qlib.Style = (Style)this.FindResource("ListBoxStyle1");
            qlib.ItemContainerStyle = (Style)this.FindResource("ListBoxItemStyle1");
            qlib.ItemsPanel = (ItemsPanelTemplate)this.FindResource("ItemsPanelTemplate1");
            qvl.Children.Add(qlib);

            Button leftArrowButton = new Button();
            leftArrowButton.Name = "LeftScrollArrow";
            leftArrowButton.Style = (Style)this.FindResource("LeftArrowButton");
            qvl.Children.Add(leftArrowButton);

            Button rightArrowButton = new Button();
            rightArrowButton.Name = "RightScrollArrow";
            rightArrowButton.Style = (Style)this.FindResource("RightArrowButton");
            qvl.Children.Add(rightArrowButton);

            return qvl;
        }


        /// <summary>
        /// Handles only Up, Down, Left, Right and Enter, and only when idle and not editing. Up
        /// enters the first item of the child row, Down returns to the parent row's active item,
        /// Left and Right step within the row, and Enter reports the active item as a Thumbnail
        /// task and re-enters it.
        /// </summary>
        private void ContentPreviewLevel_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (!Idle)
            {
                return;
            }
            if (IsEditMode)
            {
                return;
            }
            if (e.Key != Key.Down && e.Key != Key.Up
                && e.Key != Key.Right && e.Key != Key.Left && e.Key != Key.Enter)
            {
                return;
            }
            // Set before moving, so the next mouse event at the same point is ignored.
            mKeyBoardNavigation = true;
            ContentPreviewLevel qvl = sender as ContentPreviewLevel;
            if (qvl.Level >= 0)
            {
                if (e.Key == Key.Up)
                {
                    // move up to child level
                    MoveToLevelItem(qvl.Level + 1, 0);
                }
                else if (e.Key == Key.Down)
                {
                    // move down to parent level
                    if (qvl.Level > 0)
                    {
                        int index = mLevelArray[qvl.Level - 1].ActiveIndex;
                        MoveToLevelItem(qvl.Level - 1, index);
                    }
                }
                else if (e.Key == Key.Left)
                {
                    // scroll listbox left
                    ScrollLeft(qvl.Level);
                }
                else if (e.Key == Key.Right)
                {
                    // scroll listbox right
                    ScrollRight(qvl.Level);
                }
                else if (e.Key == Key.Enter)
                {
                    ActivatePreview(qvl.Level, qvl.ActiveIndex);
                    MoveToLevelItem(qvl.Level, qvl.ActiveIndex);
                }
            }
        }

        /// <summary>
        /// Steps one item right, wrapping from the last item to the first: in a 5-item row, index 4
        /// goes to 0, and -1 goes to 0.
        /// </summary>
        private void ScrollRight(int currentLevel)
        {
            int currentIndex = mLevelArray[currentLevel].ActiveIndex;
            if (currentIndex == mLevelArray[currentLevel].GetListBox().Items.Count - 1)
            {
                currentIndex = -1;
            }
            MoveToLevelItem(currentLevel, currentIndex + 1);
        }

        /// <summary>
        /// Steps one item left, wrapping from the first item to the last: in a 5-item row, index 0
        /// or -1 becomes 5 and then 4. An empty row is left alone.
        /// </summary>
        private void ScrollLeft(int currentLevel)
        {
            int currentIndex = mLevelArray[currentLevel].ActiveIndex;
            if (currentIndex <= 0)
            {
                currentIndex = mLevelArray[currentLevel].GetListBox().Items.Count;
            }
            if (currentIndex > 0)
            {
                MoveToLevelItem(currentLevel, currentIndex - 1);
            }
        }

        /// <summary>
        /// Returns when the row does not exist. Otherwise it passes the item's container to
        /// PreviewDisplayChanged, which ignores a null container through FindLevelIndex.
        /// </summary>
        private void MoveToLevelItem(int level, int index)
        {
            if (level >= mnLevelTotal)
            {
                return;
            }
            ContentPreviewLevel contentLevel = mLevelArray[level];
            if (contentLevel != null)
            {
                ListBoxItem nextLBI = (ListBoxItem)contentLevel.GetListBox().ItemContainerGenerator.
                    ContainerFromIndex(index);
                PreviewDisplayChanged(nextLBI);
            }
        }

        /// <summary>
        /// Always hides the item's OptionsGrid, but resets the border brushes to the idle resources
        /// only when unhighlightBorder is true; this lets a parent item's border stay lit.
        /// </summary>
        protected void UnHighlightListBoxItem(ListBoxItem lbi, bool unhighlightBorder)
        {
            if (lbi != null)
            {
                if (unhighlightBorder)
                {
                    Border bdr = FindNameInListBoxDataTemplate<System.Windows.Controls.Border>("mOuterBorder", lbi);
                    if (bdr != null)
                    {
                        bdr.Background = (SolidColorBrush)(this.FindResource("PreviewThumbBorderBackgroundBrushIdle"));
                        bdr.BorderBrush = (SolidColorBrush)(this.FindResource("PreviewThumbBorderBorderBrushIdle"));
                    }
                }

                Grid grid = FindNameInListBoxDataTemplate<System.Windows.Controls.Grid>("OptionsGrid", lbi);
                if (grid != null)
                {
                    grid.Visibility = Visibility.Hidden;
                }
            }
        }

        /// <summary>
        /// Mirrors UnHighlightListBoxItem, using the active brush resources and showing
        /// OptionsGrid.
        /// </summary>
        protected void HighlightListBoxItem(ListBoxItem lbi)
        {
            if (lbi != null)
            {
                Border bdr = FindNameInListBoxDataTemplate<System.Windows.Controls.Border>("mOuterBorder", lbi);
                if (bdr != null)
                {
                    bdr.Background = (SolidColorBrush)(this.FindResource("PreviewThumbBorderBackgroundBrushActive"));
                    bdr.BorderBrush = (SolidColorBrush)(this.FindResource("PreviewThumbBorderBorderBrushActive"));
                }

                Grid grid = FindNameInListBoxDataTemplate<System.Windows.Controls.Grid>("OptionsGrid", lbi);
                if (grid != null)
                {
                    grid.Visibility = Visibility.Visible;
                }
            }
        }

        private bool IsCtrlKeyPressed()
        {
            bool ret = false;
            // Reads the current key states directly, so the result reflects the keyboard at the
            // moment of the wheel event.
            KeyStates leftKeys = System.Windows.Input.Keyboard.GetKeyStates(System.Windows.Input.Key.LeftCtrl);
            KeyStates rightKeys = System.Windows.Input.Keyboard.GetKeyStates(System.Windows.Input.Key.RightCtrl);

            // Either Ctrl key held counts as pressed.
            if ((leftKeys & KeyStates.Down) == KeyStates.Down || (rightKeys & KeyStates.Down) == KeyStates.Down)
            {
                ret = true;
            }
            return ret;
        }

        protected virtual void Control_KeyDown(object sender, KeyEventArgs args)
        {
        }

        #endregion
        /// <summary>
        /// Tracks edit mode from the name box state. In ReadWrite the box widens to the enclosing
        /// StackPanel's width minus its own side margins, so a panel 80 wide with margins 2 and 2
        /// gives 76; in Read its width returns to NaN, meaning automatic size.
        /// </summary>
        private void NameTextBox_EditStateChanged(object sender, EditStateChangedEventArgs e)
        {
            NameTextBox nameTextBox = sender as NameTextBox;
            if (nameTextBox == null)
            {
                return;
            }

            StackPanel parentNTBSP = nameTextBox.Parent as StackPanel;
            double dMarginLRDiff = nameTextBox.Margin.Left + nameTextBox.Margin.Right;
            if (parentNTBSP != null)
            {
                StackPanel grandNTBSP = parentNTBSP.Parent as StackPanel;
                if (grandNTBSP != null)
                {
                    if (e.State == EditState.Read)
                    {
                        mIsEditMode = false;
                        nameTextBox.Width = double.NaN;
                    }
                    else if (e.State == EditState.ReadWrite)
                    {
                        mIsEditMode = true;
                        nameTextBox.Width = grandNTBSP.ActualWidth - dMarginLRDiff;
                    }
                }
            }
        }

        /// <summary>
        /// During keyboard navigation, a scroll in a row re-positions that row's child at once,
        /// since the child's margin follows the parent's scroll offset. The sender is expected to
        /// be the row's ListBox.
        /// </summary>
        private void ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (mKeyBoardNavigation)
            {
                try
                {
                    ListBox listBox = sender as ListBox;
                    if (listBox == null)
                    {
                        return;
                    }

                    int iLevel = 0;
                    for (; iLevel < mnLevelTotal; iLevel++)
                    {
                        if (mLevelArray[iLevel].GetListBox() == listBox)
                        {
                            break;
                        }
                    }
                    // The top row has no child row, and an index equal to the count means the
                    // ListBox was not found.
                    if ((iLevel == mnLevelTotal - 1) || (iLevel == mnLevelTotal))
                    {
                        return;
                    }

                    double dLevelXMargin = GetLevelXMargin(iLevel + 1);
                    mLevelArray[iLevel + 1].FinalMargin = dLevelXMargin;
                    mLevelArray[iLevel + 1].Margin = new Thickness(dLevelXMargin, 0, 0, 0);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Swaps the pin button image between the on and off icons; it returns when the button, its
        /// aligner content or its image is missing.
        /// </summary>
        public void UpdatePinState(bool bPin)
        {
            if (mQVPinButton == null)
                return;
            Autodesk.Internal.Windows.ImageAligner ia = (Autodesk.Internal.Windows.ImageAligner)mQVPinButton.Content;
            if (ia == null)
                return;

            System.Windows.Controls.Image img = (System.Windows.Controls.Image)ia.Child;
            if (img == null)
                return;

            if (bPin)
            {
                img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AmWindows;component/Resource/Images/PinOn.ico", UriKind.Relative));
            }
            else
            {
                img.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("/AmWindows;component/Resource/Images/PinOff.ico", UriKind.Relative));
            }
        }

        #region Events

        /// <summary>
        /// Identifies which part of an item raised PerformTask.
        /// </summary>
        public enum TaskSource
        {
            LeftIcon = 0,
            RightIcon = 1,
            Thumbnail = 2,
            TextLabel = 3
        }

        /// <summary>
        /// Payload for PerformTask: the source plus the row and item index taken from
        /// FindLevelIndex.
        /// </summary>
        public class PerformTaskEventArgs : EventArgs
        {
            private TaskSource mTaskSource;
            private int mLevel;
            private int mIndex;

            public PerformTaskEventArgs(TaskSource taskSource, int level, int index)
            {
                mTaskSource = taskSource;
                mLevel = level;
                mIndex = index;
            }
            public TaskSource TaskSource
            {
                get { return mTaskSource; }
            }
            public int Level
            {
                get { return mLevel; }
            }
            public int Index
            {
                get { return mIndex; }
            }
        }

        /// <summary>
        /// Adds the old and new names from the name box's rename event; it is raised through the
        /// same PerformTask event with TaskSource TextLabel.
        /// </summary>
        public class RenameTaskEventArgs : PerformTaskEventArgs
        {
            private string mOldName;
            private string mNewName;

            public RenameTaskEventArgs(TaskSource taskSource, int level, int index, string oldName, string newName) :
                base(taskSource, level, index)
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

        /// <summary>
        /// The previous row is -1 when no row was active before the change.
        /// </summary>
        public class DisplayChangedEventArgs : EventArgs
        {
            private int mPreviousLevel = -1;
            private int mCurrentLevel = -1;

            public DisplayChangedEventArgs(int prevLevel, int curLevel)
            {
                mPreviousLevel = prevLevel;
                mCurrentLevel = curLevel;
            }

            public int PreviousLevel
            {
                get
                {
                    return mPreviousLevel;
                }
            }

            public int CurrentLevel
            {
                get
                {
                    return mCurrentLevel;
                }
            }
        }

        /// <summary>
        /// Returns the items for row iLevel under parent item iPrevLevelItem, with row 0 requested
        /// using -1; UpdatePreviewUI treats null as no data for that parent.
        /// </summary>
        public delegate List<ContentPreviewData> GetListBoxData(int iLevel, int iPrevLevelItem);

        public delegate void PerformTaskEventHandler(object sender, PerformTaskEventArgs e);

        public delegate void DisplayChangedEventHandler(object sender, DisplayChangedEventArgs e);

        /// <summary>
        /// Raised from the icon and thumbnail clicks, Enter and finished renames.
        /// </summary>
        public event PerformTaskEventHandler PerformTask;

        /// <summary>
        /// Raised from PreviewDisplayChanged before rows are added or removed, and not while hover
        /// auto-scroll runs.
        /// </summary>
        public event DisplayChangedEventHandler DisplayChanged;
        #endregion
    }
}
