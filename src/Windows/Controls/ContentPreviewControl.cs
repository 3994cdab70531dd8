/*
 * Supplies the bindable data item and the concrete preview strip used for content views. Each
 * entry is a Freezable whose display fields are dependency properties for the list box templates,
 * and it raises ActiveChanged whenever its Active value changes. The control extends
 * BasePreviewControl with a panel of pin, new-view and close buttons built from a XAML resource
 * dictionary, plus a context menu on right click that is created once and reset before each
 * showing. Pin state and new-button visibility are static, so they carry over to later instances.
 * A static helper class creates, inserts and removes panel buttons by name and searches the visual
 * tree.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Input;
using System.Collections.Generic;
using System.Windows.Documents;
using Autodesk.Internal.Windows;
using acInt = Autodesk.AutoCAD.Internal;
using acAp = Autodesk.AutoCAD.ApplicationServices;
using acWin = Autodesk.AutoCAD.Windows;
using Autodesk.AutoCAD.Internal.LayoutTabCtrl;

namespace Autodesk.AutoCADM.Windows.Controls
{
    #region "ContentPreviewData"

    /// <summary>
    /// One entry in a preview list box; display values live in dependency properties so item
    /// templates can bind to them, while Level and Index are fixed at construction and identify the
    /// entry's level and position.
    /// </summary>
    public class ContentPreviewData : Animatable
    {
        #region Private: Members

        // properties of the image
        public static readonly DependencyProperty mHasChildProperty =
          DependencyProperty.RegisterAttached("HasChild", typeof(bool), typeof(ContentPreviewData));

        /// <summary>
        /// All of these are registered as attached properties owned by this class; the CLR wrappers
        /// below read and write them on this instance through GetValue and SetValue.
        /// </summary>
        public static readonly DependencyProperty mImageProperty =
          DependencyProperty.RegisterAttached("Image", typeof(BitmapSource), typeof(ContentPreviewData));

        public static readonly DependencyProperty mImageToolTipProperty =
          DependencyProperty.RegisterAttached("ImageToolTip", typeof(string), typeof(ContentPreviewData));

        /// <summary>
        /// Registered under the name "Active"; OnPropertyChanged compares against that exact string
        /// to raise ActiveChanged, so the two must stay in step.
        /// </summary>
        public static readonly DependencyProperty mActive =
          DependencyProperty.RegisterAttached("Active", typeof(bool), typeof(ContentPreviewData));

        public static readonly DependencyProperty mLeftButtonImageProperty =
            DependencyProperty.RegisterAttached("LeftButtonImage", typeof(BitmapImage), typeof(ContentPreviewData));

        public static readonly DependencyProperty mRightButtonImageProperty =
            DependencyProperty.RegisterAttached("RightButtonImage", typeof(BitmapImage), typeof(ContentPreviewData));

        public static readonly DependencyProperty mFileTypeIconProperty =
    DependencyProperty.RegisterAttached("FileTypeIcon", typeof(BitmapImage), typeof(ContentPreviewData));

        public static readonly DependencyProperty mImageNameProperty =
DependencyProperty.RegisterAttached("ImageName", typeof(string), typeof(ContentPreviewData));

        public static readonly DependencyProperty mIsImageNameEditableProperty =
        DependencyProperty.RegisterAttached("IsImageNameEditable", typeof(bool), typeof(ContentPreviewData));

        public static readonly DependencyProperty mCustomDataProperty =
DependencyProperty.RegisterAttached("CustomData", typeof(object), typeof(ContentPreviewData));

        public static readonly DependencyProperty mLeftButtonToolTipProperty =
                DependencyProperty.RegisterAttached("LeftButtonToolTip", typeof(string), typeof(ContentPreviewData));

        public static readonly DependencyProperty mRightButtonToolTipProperty =
                DependencyProperty.RegisterAttached("RightButtonToolTip", typeof(string), typeof(ContentPreviewData));

        public static readonly DependencyProperty mImageWidthProperty =
                DependencyProperty.RegisterAttached("ImageWidth", typeof(double), typeof(ContentPreviewData));

        /// <summary>
        /// Derived value kept in its own property so templates can bind to it; it is recomputed by
        /// the ImageWidth setter.
        /// </summary>
        public static readonly DependencyProperty mTextBoxMaxWidthProperty =
                DependencyProperty.RegisterAttached("TextBoxMaxWidth", typeof(double), typeof(ContentPreviewData));

        /// <summary>
        /// Stays -1 for instances made by the private constructor, such as those produced by
        /// CreateInstanceCore.
        /// </summary>
        private int mLevel = -1;
        private int mIndex = -1;

        #endregion Private CLR: Members

        #region Dependency Properies

        /// <summary>
        /// Returns true, if this node has child node, false otherwise.
        /// </summary>
        public bool HasChild
        {
            get { return (bool)GetValue(mHasChildProperty); }
            set { SetValue(mHasChildProperty, value); }
        }

        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(mImageProperty); }
            set { SetValue(mImageProperty, value); }
        }

        public string ImageToolTip
        {
            get { return (string)GetValue(mImageToolTipProperty); }
            set { SetValue(mImageToolTipProperty, value); }
        }


        public bool Active
        {
            get { return (bool)GetValue(mActive); }
            set { SetValue(mActive, value); }
        }

        public BitmapImage LeftButtonImage
        {
            get { return (BitmapImage)GetValue(mLeftButtonImageProperty); }
            set { SetValue(mLeftButtonImageProperty, value); }
        }

        public BitmapImage RightButtonImage
        {
            get { return (BitmapImage)GetValue(mRightButtonImageProperty); }
            set { SetValue(mRightButtonImageProperty, value); }
        }

        public BitmapImage FileTypeIcon
        {
            get { return (BitmapImage)GetValue(mFileTypeIconProperty); }
            set { SetValue(mFileTypeIconProperty, value); }
        }
        public string ImageName
        {
            get { return (string)GetValue(mImageNameProperty); }
            set { SetValue(mImageNameProperty, value); }
        }

        public bool IsImageNameEditable
        {
            get { return (bool)GetValue(mIsImageNameEditableProperty); }
            set { SetValue(mIsImageNameEditableProperty, value); }
        }

        /// <summary>
        /// Untyped slot for data a manager attaches to the entry; callers cast it back to whatever
        /// type they stored.
        /// </summary>
        public Object CustomData
        {
            get { return GetValue(mCustomDataProperty); }
            set { SetValue(mCustomDataProperty, value); }
        }

        public string LeftButtonToolTip
        {
            get { return (string)GetValue(mLeftButtonToolTipProperty); }
            set { SetValue(mLeftButtonToolTipProperty, value); }
        }

        public string RightButtonToolTip
        {
            get { return (string)GetValue(mRightButtonToolTipProperty); }
            set { SetValue(mRightButtonToolTipProperty, value); }
        }

        public double ImageWidth
        {
            get { return (double)GetValue(mImageWidthProperty); }
            set
            {
                // Only assignments through this CLR setter recompute TextBoxMaxWidth; a SetValue
                // or binding on mImageWidthProperty bypasses this code.
                SetValue(mImageWidthProperty, value);

                // Leaves room for the file type icon beside the name box, e.g. width 200 with a
                // 16-wide icon gives 184; with no icon the full width is used.
                if (FileTypeIcon == null)
                    this.TextBoxMaxWidth = this.ImageWidth;
                else
                    this.TextBoxMaxWidth = this.ImageWidth - FileTypeIcon.Width;

            }
        }

        public double TextBoxMaxWidth
        {
            get { return (double)GetValue(mTextBoxMaxWidthProperty); }
            set { SetValue(mTextBoxMaxWidthProperty, value); }
        }

        #endregion Dependency Properies
        #region UI-Required non-dependency properties

        // Level of this node.
        public int Level
        {
            get { return mLevel; }
        }

        // Index of this node.
        public int Index
        {
            get { return mIndex; }
        }

        #endregion UI-Required non-dependency properties
        #region Constructors

        /// <summary>
        /// Needed by CreateInstanceCore, which has no level or index to pass.
        /// </summary>
        private ContentPreviewData() { }

        /// <summary>
        /// A constructor to initialize this class instance with the
        /// appropriate level and index values.
        /// </summary>
        /// <param name="level">Integer value specifying level of this node.</param>
        /// <param name="index">Integer value specifying index of this node.</param>
        public ContentPreviewData(int level, int index)
        {
            mLevel = level;
            mIndex = index;
        }

        #endregion Constructors
        #region Overriden Methods
        /// <summary>
        /// Required by the Freezable class.
        /// </summary>
        /// <returns></returns>
        protected override Freezable CreateInstanceCore()
        {
            // Freezable cloning starts from this blank instance and copies dependency property
            // values; Level and Index are plain fields, so a clone keeps -1 for both.
            return new ContentPreviewData();
        }

        #endregion Overriden Methods
        public event ActiveChangedEventHandler ActiveChanged;

        public delegate void ActiveChangedEventHandler(Object sender, EventArgs e);

        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            // Raised for any change of Active, whether it becomes true or false; other property
            // changes only run the base handling.
            if (e.Property.Name == "Active")
            {
                if (ActiveChanged != null)
                {
                    ActiveChanged(this, new EventArgs());
                }
            }
        }
    }
    #endregion ContentPreviewData

    /// <summary>
    /// Hands out the default data list of one shared control held in a static field, so every
    /// provider instance sees whichever control was registered last.
    /// </summary>
    internal class BasePreviewDefaultDataProvider
    {
        private static BasePreviewControl mQVCtrl;

        /// <summary>
        /// Must run before GetQvDataList, which dereferences the stored control.
        /// </summary>
        public static void SetUIControl(BasePreviewControl qvCtrl)
        {
            mQVCtrl = qvCtrl;
        }

        public List<ContentPreviewData> GetQvDataList()
        {
            return mQVCtrl.QVDataDefaultList;
        }
    }

    public class ContentPreviewControl : BasePreviewControl
    {
        #region Member Variables
        /// <summary>
        /// Static so a pin toggle in one control becomes the starting state of the next one
        /// created.
        /// </summary>
        private static bool mContentIsPinned = true;

        /// <summary>
        /// Static and shared by all instances; GetControlPanel and UpdateNewButton read it to
        /// decide whether the new-view button sits in the panel.
        /// </summary>
        private static bool mContentShowNew = true;

        /// <summary>
        /// Created on the first right click and reused afterwards; it is reset and reconfigured
        /// before each showing.
        /// </summary>
        private acInt.LayoutContextMenu mMenu;
        private bool mInvokedExternalUI;
        #endregion


        #region Constructors

        /// <summary>
        /// Set true just before the context menu is shown and cleared inside the menu callback when
        /// a command is chosen.
        /// </summary>
        public static bool IsMenuOpen { get; set; }

        public ContentPreviewControl(GetListBoxData getListBoxData, int nMouseWheel) :
            base(getListBoxData, nMouseWheel)
        {
            CustomiseUI();
        }
        #endregion

        #region Public Properties

        public bool InvokedExternalUI
        {
            get
            {
                return mInvokedExternalUI;
            }
            set
            {
                mInvokedExternalUI = value;
            }
        }

        public bool DefaultPinnedState
        {
            get
            {
                return mContentIsPinned;
            }
        }
        public bool ShowNewButton
        {
            get { return mContentShowNew; }
            set { mContentShowNew = value; }
        }

        /// <summary>
        /// Brings the panel in line with ShowNewButton after it changes: inserts the new-view
        /// button right after the pin button, or removes it by name.
        /// </summary>
        public void UpdateNewButton()
        {
            // Returns quietly if the panel has not been built yet or the button's content is not
            // the expected image layout.
            if (this.mQVNewButton == null)
            {
                return;
            }

            ImageAligner imgAligner = (ImageAligner)mQVNewButton.Content;
            if (imgAligner == null)
            {
                return;
            }

            System.Windows.Controls.Image image = (System.Windows.Controls.Image)imgAligner.Child;
            if (image == null)
            {
                return;
            }

            // Searches every Border in the panel holder whose child is a StackPanel, since the
            // button row sits inside such a border.
            foreach (UIElement child in this.mControlPanelHolder.Children)
            {
                Border border = child as Border;
                if (border != null)
                {
                    StackPanel buttonsPanel = border.Child as StackPanel;
                    if (buttonsPanel != null)
                    {
                        if (this.ShowNewButton == true)
                        {
                            String pinButtonName = mQVPinButton.Name;
                            // InsertButton skips the insertion when a button with the same name is
                            // already in the row, so repeated calls do not duplicate it.
                            Util.InsertButton(this.mQVNewButton, pinButtonName, buttonsPanel);
                        }
                        else
                        {
                            String newButtonName = mQVNewButton.Name;
                            Util.RemoveButton(newButtonName, buttonsPanel);
                        }
                    }
                }
            }
        }

        #endregion


        #region Support Methods
        protected override void ListBoxItem_MouseEnter(object sender, MouseEventArgs e)
        {
            // Walks from the hovered image border up two templated parents to reach the
            // ListBoxItem that owns it.
            Border imgBorder = (Border)sender;
            if (imgBorder != null)
            {
                ContentPresenter cp = (ContentPresenter)imgBorder.TemplatedParent;
                if (cp != null)
                {
                    ListBoxItem lbi = (ListBoxItem)cp.TemplatedParent;
                    // Hovering a different item while every active-level preview is selected
                    // clears that group selection before the base hover handling runs.
                    if (this.mActiveLBI != lbi && this.mbAllActiveLevelPreviewsSelected)
                    {
                        UpdateAllActiveLevelPreviews(false);
                    }
                }
            }
            base.ListBoxItem_MouseEnter(sender, e);
        }

        // Handler for mouse right button up.
        protected override void ListBoxItem_MouseRightButtonUp(object sender, MouseButtonEventArgs e)
        {
            ListBoxItem li = GetListBoxItemFromImageBorder(sender);
            int nLevel = -1;
            int nItem = -1;

            // Returns without any menu when the item's level and index cannot be resolved.
            if (!FindLevelIndex(li, ref nLevel, ref nItem))
            {
                return;
            }

            // make sure this one is activated
            ActivateListBoxItem((Border)sender);

            ContentPreviewData nodeData = (ContentPreviewData)li.DataContext;

            // Before continuing, we need to determine if a command is
            // active (such as grip editing) by checking that the
            // editor is quiescent.

            Autodesk.AutoCAD.ApplicationServices.Document doc =
                acAp.Core.Application.DocumentManager.MdiActiveDocument;
            // The menu is only offered while the editor is quiescent, so it does not interrupt a
            // running command such as grip editing.
            if (doc == null || doc.Editor == null || !doc.Editor.IsQuiescent)
            {
                return;
            }
            // Index 0 clears any group selection of active-level previews before the menu appears.
            if (nodeData.Index == 0)
            {
                UpdateAllActiveLevelPreviews(false);
            }

            if (Util.IsDocumentInContentEditor(doc))
            {
                String mesg = (string)CVModule.Resources["ContentViewNotAvailable"];
                mesg += "\n";
                doc.Editor.WriteMessage(mesg);
                return;
            }
            // Initialize context menu
            if (this.mMenu == null)
            {
                // The callback is bound once; it receives the chosen command and returns true for
                // rename and generate, which it handles here, and false otherwise.
                this.mMenu = new acInt.LayoutContextMenu(delegate (acInt.LayoutTabCtrl.Menu cmd)
                {
                    bool ok = false;
                    if (cmd == acInt.LayoutTabCtrl.Menu.RENAME)
                    {
                        // Rename switches the active item's name box into edit mode instead of
                        // running a command.
                        NameTextBox tb = this.GetActiveImageTextBox();
                        tb.Activate();
                        ok = true;
                    }
                    else if (cmd == acInt.LayoutTabCtrl.Menu.GENERATE)
                    {
                        // Generate selects all active-level previews as a group.
                        this.UpdateAllActiveLevelPreviews(true);
                        ok = true;
                    }
                    else if (cmd == acInt.LayoutTabCtrl.Menu.PROPERTIES)
                    {
                        // Set the focus to the main window first.
                        BasePreviewControl.SetFocus(acAp.Core.Application.MainWindow.Handle);
                    }
                    // Cleared on every menu command, matching the true value set just before the
                    // menu is shown.
                    IsMenuOpen = false;

                    return ok;
                });
            }

            // Configure the menu
            this.mMenu.Reset();
            // Reset restores the full item set, so delete and copy must be removed again on every
            // showing.
            mMenu.Remove(acInt.LayoutTabCtrl.Menu.DELETE, acInt.LayoutTabCtrl.Menu.COPY);

            IsMenuOpen = true;
            // Show the menu
            this.mMenu.Show(nItem);

            // Base handling runs after the menu has been shown.
            base.ListBoxItem_MouseRightButtonUp(sender, e);
           
        }

        #endregion Support Methods
        #region "Tooltips, CustomisedUI, GetImageNameFromBorder, ChangePinButtonstate, NewViewButton_Click, ViewCntlPinButton_Click, ViewCntlCloseButton_Click"

        protected override void CustomiseUI()
        {
            base.CustomiseUI();
        }

        /// <summary>
        /// Loads the control panel resource dictionary on each call and fills its StackPanel in the
        /// order pin, new view, close; UpdateNewButton relies on the pin button being present to
        /// place the new-view button after it.
        /// </summary>
        protected override UIElement GetControlPanel()
        {
            // Create control panel, get the stack panel from the border
            // and then add a button to the panel.
            System.Uri uri = new System.Uri("/AmWindows;component/Resource/ControlPanelResource.xaml", System.UriKind.Relative);

            ResourceDictionary resourceDictionary = Application.LoadComponent(uri) as ResourceDictionary;

            if (resourceDictionary != null)
            {
                // The cast throws if the dictionary has no Border under this key.
                Border panel = (Border)resourceDictionary["QVControlPanel"];
                StackPanel pnl = panel.Child as StackPanel;

                // Pin
                mQVPinButton = Util.AddButton(resourceDictionary, "QVPinButton", ViewCntlPinButton_Click, pnl);
                // The pin tooltip starts in the unpinned wording; SetToolTipPinButton switches it
                // when the state changes.
                if (mQVPinButton != null)
                {
                    mQVPinButton.ToolTip = (string)CVModule.Resources["TT_VIEW_CP_PIN"];
                }

                // Create: new view
                if (ShowNewButton)
                {
                    mQVNewButton = Util.AddButton(resourceDictionary, "QVNewContentViewButton", NewViewButton_Click, pnl);
                }
                else
                {
                    // When hidden, the button is still created and wired, but not added, so
                    // UpdateNewButton can insert it later.
                    mQVNewButton = Util.CreateButton(resourceDictionary, "QVNewContentViewButton", NewViewButton_Click);
                }
                
                if (mQVNewButton != null)
                {
                    mQVNewButton.ToolTip = (string)CVModule.Resources["TT_VIEW_CP_NEW"];
                }

                // Close
                Button closeBtn = Util.AddButton(resourceDictionary, "QVCloseButton", ViewCntlCloseButton_Click, pnl);
                if (closeBtn != null)
                {
                    closeBtn.ToolTip = (string)CVModule.Resources["TT_VIEW_CP_CLOSE"];
                }

                return panel;
            }
            // Returned when the loaded resource is not a ResourceDictionary, leaving the control
            // without a panel.
            return null;
        }

        protected override void SetToolTipPinButton(bool bIsPinned)
        {
            if (this.mQVPinButton == null)
                return;

            // The tooltip names the action a click would take: unpin while pinned, pin while
            // unpinned.
            if (bIsPinned)
            {
                this.mQVPinButton.ToolTip = (string)CVModule.Resources["TT_VIEW_CP_UNPIN"];
            }
            else
            {
                this.mQVPinButton.ToolTip = (string)CVModule.Resources["TT_VIEW_CP_PIN"];
            }
        }

        private void NewViewButton_Click(object sender, RoutedEventArgs arg)
        {
            // Clicks are ignored unless the control reports Idle, so the command is not queued
            // during other work.
            if (!this.Idle)
            {
                return;
            }

            BasePreviewManagerUtility.RunCommand("_amCSwitchView _N ", "New View", false, true, true);
        }

        // Event handler for Pin button.
        // Toggles the pinned state and updates the pin button.
        private void ViewCntlPinButton_Click(object sender, RoutedEventArgs arg)
        {
            mIsPinned = !mIsPinned;
            // Copied to the static field so later controls start pinned or unpinned the same way.
            mContentIsPinned = mIsPinned;
            this.UpdatePinState(mIsPinned);
        }

        // Event handler for Close button.
        // Calls the QVContentClose module function.
        private void ViewCntlCloseButton_Click(object sender, RoutedEventArgs arg)
        {
            // Like the new-view button, closing is ignored unless the control is Idle.
            if (!this.Idle)
            {
                return;
            }

            ContentViewManager.QVContentClose();
        }

        #endregion
    }

    /// <summary>
    /// Button helpers identify buttons by their Name, which CreateButton sets from the resource
    /// key.
    /// </summary>
    internal static class Util
    {
        /// <summary>
        /// Look for the child of node specified by childItem
        /// </summary>
        /// <typeparam name="childItem"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static childItem FindVisualChild<childItem>(DependencyObject obj) where childItem : DependencyObject
        {
            if (obj != null)
            {
                // GetChildrenCount covers direct children only; the recursion below reaches deeper
                // levels.
                int childDepth = VisualTreeHelper.GetChildrenCount(obj);
                for (int i = 0; i < childDepth; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(obj, i);
                    // Depth first: a child that is not a match is searched fully before its next
                    // sibling is tested, so the first match in that order wins.
                    if (child != null && child is childItem)
                        return (childItem)child;
                    else
                    {
                        childItem childOfChild = FindVisualChild<childItem>(child);
                        if (childOfChild != null)
                            return childOfChild;
                    }
                }
            }
            // Reached when obj is null or no descendant has the requested type.
            return null;
        }//end FindVisualChild

        public static Button AddButton(ResourceDictionary rd, String buttonName, RoutedEventHandler routedEventHandler, 
            StackPanel stackPanel)
        {
            // Appends at the end of the panel, so call order sets button order.
            Button button = CreateButton(rd, buttonName, routedEventHandler);
            stackPanel.Children.Add(button);
            return button;
        }

        public static Button CreateButton(ResourceDictionary rd, String buttonName, RoutedEventHandler routedEventHandler)
        {
            // Throws if the key is missing or the resource is not a Button.
            Button button = (Button)rd[buttonName];
            button.Name = buttonName;
            // Handlers add up, so creating the same button twice with one handler wires the click
            // twice.
            button.Click += new RoutedEventHandler(routedEventHandler);
            return button;
        }

        public static Button RemoveButton(String buttonName, StackPanel stackPanel)
        {
            // Every child is cast to Button, so the panel must hold only buttons.
            foreach (Button button in stackPanel.Children)
            {
                if (button.Name == buttonName)
                {
                    // Returns right after removing, so the loop never steps on over the changed
                    // collection.
                    stackPanel.Children.Remove(button);
                    return button;
                }
            }
            return null;
        }

        /// <summary>
        /// Inserts insertbtn just after the button named buttonName; for example [Pin, Close] with
        /// Pin named gives index 1 and yields [Pin, New, Close].
        /// </summary>
        public static Button InsertButton(Button insertbtn, String buttonName, StackPanel stackPanel)
        {
            int index = 0;
            int insertIndex = 0;
            bool exists = false;

            foreach (Button button in stackPanel.Children)
            {
                // Incremented before the name test, so a match records the position after the
                // named button.
                index++;
                if (button.Name == buttonName)
                {
                    insertIndex = index;
                }

                if (button.Name == insertbtn.Name)
                {
                    exists = true;
                }
            }
            // If the named button is absent, insertIndex stays 0 and the button goes to the front;
            // if a button with insertbtn's name is already present, nothing is inserted.
            if (insertIndex >= 0 && exists == false)
            {
                stackPanel.Children.Insert(insertIndex, insertbtn);
            }

            return null;
        }

        public static void CloseContentView()
        {
            // Only closes when a content view instance already exists, so no new instance is
            // created just to close it.
            if (ContentViewManager.IsExist())
                ContentViewManager.GetInstance().CloseControl();
        }

        public static bool IsDocumentInContentEditor(acAp.Document doc)
        {                
            return true;
        }

    }
}
