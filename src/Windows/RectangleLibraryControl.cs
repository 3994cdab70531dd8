/*
 * A ribbon gallery for rectangles and the item types it displays. Clicking the split button's main
 * part or its menu item runs CmdStr. Picking a gallery item runs that item's own command and puts
 * a copy into the recently used group. ExecuteCmd handles every run: it sends the command text to
 * the host, then sends an info record with the symbol type and a flag saying whether the command
 * came from a gallery item. OnApplyTemplate restyles the split button for vertical or horizontal
 * layout and then loads the items. GalleryControlItemsGroup is a headed grid of items that does
 * nothing until its template supplies the grid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Autodesk.AutoCADM.Interop.Ribbon;
using System.Windows.Controls.Primitives;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// Control used in a Ribbon that can organize a number of related commands into a Category.
    /// It is used Inside a Ribbon.
    /// </summary>
    public partial class RectangleLibraryControl : CategorizedGallery
    {
        /// <summary>
        /// Registered as inherited, so descendants share the value, with a default of false; every
        /// change is routed to OnGalleryUpdateChanged.
        /// </summary>
        public static readonly DependencyProperty GalleryUpdateProperty = DependencyProperty.Register("GalleryUpdate", typeof(bool), typeof(RectangleLibraryControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(OnGalleryUpdateChanged)));
        /// <summary>
        /// Reuses the width property declared by SizingPropertiesHandler and adds this class as an
        /// owner, so the same property and metadata can be set on this control.
        /// </summary>
        public static readonly DependencyProperty CategoryImageWidthProperty = SizingPropertiesHandler.CategoryImageWidthProperty.AddOwner(typeof(RectangleLibraryControl));
        private static readonly int libraryReservedNum = 8;
        /// <summary>
        /// The most items the recently used group keeps; OnApplyTemplate assigns it to
        /// mRecently.LimitedNumber.
        /// </summary>
        private static readonly int RecentReservedNum = 4; 

        /// <summary>
        /// The command run from the split button's main part and from the menu item; derived
        /// constructors assign it through CmdStr.
        /// </summary>
        private string mCmdStr = string.Empty;
        private int mSymbolType = -1;

        /// <summary>
        /// Key into ObservableThemedSource.Instance.Images, which Init uses to look up the button
        /// image.
        /// </summary>
        private string mImageUri = string.Empty;
        private string mMenuImageUri = string.Empty;
        /// <summary>
        /// Protected so that a derived constructor can assign it before calling Init, which uses it
        /// to fetch the tooltip.
        /// </summary>
        protected string mMacroId = string.Empty;

        private Category mLibCategory = null;
        private ScrollViewer mLibViewer = null;
        private Border mButtonCovering = null;
        private UniformGrid mLibGrid = null;
        /// <summary>
        /// Set just before each ExecuteCmd call, true for a gallery item and false for the plain
        /// command, and read by ExecuteCmd when it builds the info record.
        /// </summary>
        private bool mIsLoadFromLibrary = false;

        /// <summary>
        /// Builds the button image, the item size, the tooltip and the single menu item. It must
        /// run after ImageUri, MenuImageUri and mMacroId are assigned, because it reads all three.
        /// </summary>
        public void Init()//因为mMacroId类中变量会比这个时候改变
        {
            Image = ObservableThemedSource.Instance.Images[this.ImageUri] as BitmapSource;
            // Every item sized here is 284 wide and 45 high; recent copies take the same size in
            // SelectItem, and OnApplyTemplate uses the height for the recent panel.
            ItemHeight = 45;
            ItemWidth = 284;
            this.TTip = CategorizedGallery.GetTooltip(mMacroId);
            // The menu item calls CmdSelected, which runs CmdStr with the library flag cleared.
            this.AddMenuItem(Properties.Resources.IDS_RIBBON_SYMBOL_PROPMT, mMenuImageUri, this.mTtip, false, new EventHandler(CmdSelected));
        }

        public bool GalleryUpdate
        {
            get
            {
                return (bool)GetValue(GalleryUpdateProperty);
            }
            set
            {
                SetValue(GalleryUpdateProperty, value);
            }
        }

        /// <summary>
        /// In this class the value is read only in OnApplyTemplate, so it has to be set before the
        /// template is applied to affect the layout.
        /// </summary>
        public bool IsVertical
        {
            get
            {
                return (bool)GetValue(IsVerticalProperty);
            }

            set
            {
                SetValue(IsVerticalProperty, value);
            }
        }


        /// <summary>
        /// Adjusts the template parts in a fixed order. The split button gets its template applied
        /// before its named parts are looked up. The dropdown toggle is then given the vertical or
        /// horizontal template. The recent group's limits are set before LoadItems runs.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            if ((this.mResizer != null) && (this.mResizer.Template != null))
            {
                this.mResizer.BorderThickness = new Thickness(1d, 0.0d, 1d, 1d);
            }
            if ((this.mRecently != null) && (this.mRecently.Template != null))
            {
                StackPanel panel = this.mRecently.Template.FindName("StackPanel", this.mRecently) as StackPanel;
                if (panel != null)
                {
                    // Leaves room for one row of items plus an 18 strip; with ItemHeight 45 the
                    // minimum is 18 + 45 = 63.
                    panel.MinHeight = 18 + 1 * ItemHeight;
                }
            }
            this.mSplitButton.PlacementTarget = this;
            this.mContent.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
            // The split button is used with no null check, so the template must contain
            // PART_GalleryControlSplitButton; in horizontal mode it must also contain the popup.
            Popup popup = this.Template.FindName("PART_GalleryControlPopup", this) as Popup;
            SplitButton button = this.Template.FindName("PART_GalleryControlSplitButton", this) as SplitButton;
            button.IsVertical = this.IsVertical;

            // The shared style is applied only when Module.Resources provides one; otherwise the
            // button keeps the style it already has.
            Style style = (Style)Module.Resources["RibbonSplitButton"];
            if (style != null)
            {
                button.Style = style;
            }
            // Builds the button's visual tree now, so the FindName calls below can find
            // RibbonPanel, Covering and the dropdown toggle.
            button.ApplyTemplate();         //template applied

            StackPanel ribbonPanel = button.Template.FindName("RibbonPanel", button) as StackPanel;
            this.mButtonCovering = (Border)button.Template.FindName("Covering", button);

            AcmToggleButton toggleButton = button.Template.FindName("PART_GalleryControlSplitButtonDropdown", button) as AcmToggleButton;
            // In vertical mode the image border gets 4 of top padding and the toggle uses
            // VToggleButton. In horizontal mode the popup is anchored to the button, the panel
            // lays out horizontally and the toggle uses HToggleButton.
            if (IsVertical)
            {
                Border borderImage = button.Template.FindName("ImgBorder2", button) as Border;
                if (borderImage != null)
                {
                    Thickness padding = new Thickness(0, 4, 0, 0);
                    borderImage.Padding = padding;
                }

                ControlTemplate template = (ControlTemplate)Module.Resources["VToggleButton"];
                if (template != null)
                {
                    toggleButton.Template = template;
                }

                // Applying the template again right after replacing it builds the new toggle
                // visuals at once.
                toggleButton.ApplyTemplate();
            }
            else
            {
                popup.PlacementTarget = button;
                ribbonPanel.Orientation = Orientation.Horizontal;

                ControlTemplate template = (ControlTemplate)Module.Resources["HToggleButton"];
                if (template != null)
                {
                    toggleButton.Template = template;
                }

                toggleButton.ApplyTemplate();

            }

            // The recent group holds at most 4 items and uses the same number of columns as the
            // gallery.
            mRecently.LimitedNumber = RecentReservedNum;                            //the most number of items limited
            mRecently.ColumnsNumber = this.ColumnsNumber;                  //the Columns number of Recently

            LoadItems();
        }

        /// <summary>
        /// Runs CmdStr only when the main part is clicked while the split button is not checked,
        /// and marks the run as not coming from the library.
        /// </summary>
        protected override void OnSplitButton(object sender, RoutedEventArgs e)
        {
            if (this.mSplitButton.IsChecked)                //如果splitbutton有焦点这个为true,不为true弹出图库时会执行本命令
                return;

            mIsLoadFromLibrary = false;
            ExecuteCmd(CmdStr);     //cmd executed
        }

        /// <summary>
        /// Handler attached to every gallery item and to every recent copy. It closes the
        /// drop-down, runs the item's command with the library flag set, and adds a clone to the
        /// recent group. A clone is used because a WPF element can have only one visual parent. The
        /// handler is attached again because Clone does not copy event handlers.
        /// </summary>
        protected override void SelectItem(object sender, EventArgs e)
        {
            AmrectangLibraryControlItem source = sender as AmrectangLibraryControlItem;
            if (source != null)
            {
                this.IsDropDownOpen = false;
                mIsLoadFromLibrary = true;
                ExecuteCmd(source.Cmd);     //execute

                AmrectangLibraryControlItem item = source.Clone() as AmrectangLibraryControlItem;
                item.Width = this.ItemWidth;
                item.Height = this.ItemHeight;
                item.MouseLeftButtonDown += SelectItem;
                this.mRecently.AddItem(item);
            }
        }          //when one item be selected

        /// <summary>
        /// Command text is sent as is; derived classes add any trailing carriage return themselves.
        /// </summary>
        public string CmdStr
        {
            get
            {
                return this.mCmdStr;
            }

            set
            {
                this.mCmdStr = value;
            }
        }

        public string ImageUri
        {
            get
            {
                return this.mImageUri;
            }
            set
            {
                this.mImageUri = value;
            }
        }

        public string MenuImageUri
        {
            get
            {
                return this.mMenuImageUri;
            }
            set
            {
                this.mMenuImageUri = value;
            }
        }

        private static void OnGalleryUpdateChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            if ((bool)args.NewValue != true)
                return;

            RectangleLibraryControl galleryControl = element as RectangleLibraryControl;
            if (galleryControl == null)
                return;
        }

        /// <summary>
        /// Queues the command with the host first and only then sends the info record. The record
        /// is built with placeholder arguments, and its symbol type and load flag are filled from
        /// this control's fields.
        /// </summary>
        private void ExecuteCmd(string cmd)
        {
            RibbonUtil.SendStringToExecute(cmd, true, true, false, true, false);
            Interop.RibbonCIP.RectangleLibRibbonCIPInfo rectRibbonCIPInfo = new Interop.RibbonCIP.RectangleLibRibbonCIPInfo(0, "", false);
            rectRibbonCIPInfo.symType = mSymbolType;
            rectRibbonCIPInfo.Load = mIsLoadFromLibrary;
            Interop.RibbonCIP.RectangleLibRibbonCIPInfoServer.sendRectangleLibRibbonCIPInfo(rectRibbonCIPInfo);
        }


        /// <summary>
        /// Menu item handler: a null sender is ignored; otherwise it closes the drop-down and runs
        /// CmdStr with the library flag cleared.
        /// </summary>
        protected void CmdSelected(object sender, EventArgs e)
        {
            if (sender != null)
            {
                this.IsDropDownOpen = false;
                mIsLoadFromLibrary = false;
                ExecuteCmd(CmdStr);     //execute
            }
        }
    }

    /// <summary>
    /// A gallery item that carries its own command and a subcategory next to the base item's text,
    /// image, category and tooltip. One constructor takes a BitmapSource and the other a string
    /// image.
    /// </summary>
    public class AmrectangLibraryControlItem : GalleryControlItem
    {
        private string mCommand = string.Empty;
        private string mSubCategory = string.Empty;

        static AmrectangLibraryControlItem()
        {
            // Makes WPF look up the default style keyed by this type instead of the base item's
            // style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(AmrectangLibraryControlItem), new FrameworkPropertyMetadata(typeof(AmrectangLibraryControlItem)));
        }

        public AmrectangLibraryControlItem(int id, string text, BitmapSource image, string cmdStr,string category, string subcategory,object tooltip)
            : base(id, text, image, category, tooltip)
        {
            this.mCommand = cmdStr;
            this.mSubCategory = subcategory;
        }

        public AmrectangLibraryControlItem(int id, string text, string image,  string cmdStr, string category, string subcategory, object tooltip)
            : base(id, text, image, category, tooltip, false)
        {
            this.mCommand = cmdStr;
            this.mSubCategory = subcategory;
        }

        public string Cmd
        {
            get
            {
                return this.mCommand;
            }

            set
            {
                this.mCommand = value;
            }
        }

        /// <summary>
        /// Builds a new item with id -1 and then copies the original ID, so the copy and the
        /// original share an ID. Style and size are copied and the alignment is forced to the left.
        /// Event handlers are not carried over.
        /// </summary>
        public override GalleryControlItem Clone()
        {
            AmrectangLibraryControlItem newItem = new AmrectangLibraryControlItem(-1, this.Text, this.Image, this.mCommand, this.Category, this.mSubCategory, this.Tooltip);
            newItem.ID = this.ID;
            newItem.Style = this.Style;
            newItem.Width = this.Width;
            newItem.Height = this.Height;
            newItem.HorizontalAlignment = HorizontalAlignment.Left;
            return newItem;
        }
    }

    /// <summary>
    /// A headed group of gallery items shown in the UniformGrid named PART_CatigoryGrid. Before the
    /// template is applied, every method that needs the grid does nothing, IsEmpty returns true and
    /// Items returns null.
    /// </summary>
    [TemplatePart(Name = "PART_CatigoryGrid", Type = typeof(UniformGrid))]
    public class GalleryControlItemsGroup : Control
    {
        /// <summary>
        /// Heading defaults to an empty string and ColumnsNumber to 5. Both are inherited and
        /// affect measure.
        /// </summary>
        public static readonly DependencyProperty HeadingProperty = DependencyProperty.Register("Heading", typeof(string), typeof(GalleryControlItemsGroup), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));
        public static readonly DependencyProperty ColumnsNumberProperty = DependencyProperty.Register("ColumnsNumber", typeof(int), typeof(GalleryControlItemsGroup), new FrameworkPropertyMetadata(5, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));

        /// <summary>
        /// The UniformGrid holds all the controls, by default it's generate by Category, when add a item to the Category, add it to this grid instead.
        /// </summary>
        protected UniformGrid mGrid = null;

        /// <summary>
        /// Show the name of the category.
        /// </summary>
        protected TextBlock mHeading = null;

        /// <summary>
        /// Found by name in OnApplyTemplate and stays null if the template has no StackPanel.
        /// </summary>
        protected StackPanel mPanel = null;

        /// <summary>
        /// The category name passed to the constructor.
        /// </summary>
        protected string Category;

        /// <summary>
        /// 标题
        /// </summary>
        public string Heading
        {
            get
            {
                return (string)GetValue(HeadingProperty);
            }
            set
            {
                SetValue(HeadingProperty, value);
            }
        }

        /// <summary>
        /// 设置列数
        /// </summary>
        public int ColumnsNumber
        {
            get
            {
                return (int)GetValue(ColumnsNumberProperty);
            }
            set
            {
                SetValue(ColumnsNumberProperty, value);
            }
        }

        static GalleryControlItemsGroup()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GalleryControlItemsGroup), new FrameworkPropertyMetadata(typeof(GalleryControlItemsGroup)));
        }

        /// <summary>
        /// Creates a GalleryControlItemsGroup with the given name and category
        /// </summary>
        public GalleryControlItemsGroup(string subcategory, string category)
        {
            Heading = subcategory;
            Focusable = false;
            this.Category = category;
        }

        /// <summary>
        /// Looks up the three parts by name; any part that is missing stays null, and the methods
        /// below check mGrid for null.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            mGrid = this.Template.FindName("PART_CatigoryGrid", this) as UniformGrid;
            mHeading = this.Template.FindName("Heading", this) as TextBlock;
            mPanel = this.Template.FindName("StackPanel", this) as StackPanel;
        }

        /// <summary>
        /// Add one item to the UniformGrid
        /// </summary>
        public virtual void AddItem(GalleryControlItem item)
        {
            // An item added before the template is applied is dropped silently. ApplyTemplate is
            // called so the item's visuals exist at once.
            if (mGrid != null)
            {
                mGrid.Children.Add(item);
                item.ApplyTemplate();
            }
        }

        /// <summary>
        /// Delete Items of the UniformGrid by item's name
        /// </summary>
        public void DeleteItem(string itemName)
        {
            // Removes every item whose Text equals itemName. For example, with children A, B, B, C
            // and name B: at index 1 the first B is removed and the index returns to 1; the second
            // B is removed the same way; then C is checked.
            if (mGrid != null)
            {
                for (int i = 0; i < mGrid.Children.Count; i++)
                {
                    GalleryControlItem item = mGrid.Children[i] as GalleryControlItem;
                    if (item != null)
                    {
                        if (item.Text == itemName)
                        {
                            // The next item moves into place i, so i is checked again.
                            mGrid.Children.RemoveAt(i--);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clear Items in the UniformGrid
        /// </summary>
        public void ClearItems()
        {
            if (mGrid != null)
            {
                mGrid.Children.Clear();
            }
        }

        public bool IsEmpty()
        {
            if (this.mGrid != null)
            {
                return (this.mGrid.Children.Count == 0);
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Returns the heading's rendered height, so it is 0 before layout or when the template has
        /// no Heading part.
        /// </summary>
        public double HeadingHeight()
        {
            if (this.mHeading != null)
            {
                return (this.mHeading.ActualHeight);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Get all items in the UniformGrid
        /// </summary>
        public UIElementCollection Items
        {
            // Returns the grid's live child collection, so changes to it change the grid directly;
            // callers must handle null before the template is applied.
            get
            {
                if (mGrid == null)
                {
                    return null;
                }
                return this.mGrid.Children;
            }
        }
    }
}
