/*
 * A ribbon gallery for one symbol library type and the item class it shows. Clicking the split
 * button's main part runs CmdStr. The drop-down holds a library category filled by UpdateAll from
 * SymbolLibData, and a recently used group seeded from the library's recommended indices. Picking
 * an item runs its command, puts a copy into the recent group and saves the object ids of every
 * recent item back through SymbolLibData. UpdateAll runs from OnApplyTemplate when
 * SymbolGalleryUpdate is already true, or from the property callback once the template exists. A
 * theme change reloads the button image.
 */
using Autodesk.AutoCADM.Interop.Ribbon;
using Autodesk.AutoCADM.Interop.RibbonCIP;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

namespace Autodesk.AutoCADM.Windows
{
    public class SymbolLibraryControl : CategorizedGallery
    {
        /// <summary>
        /// Setting this to true refills the gallery through OnSymbolGalleryUpdateChanged or, before
        /// the template exists, through OnApplyTemplate.
        /// </summary>
        public static readonly DependencyProperty SymbolGalleryUpdateProperty = DependencyProperty.Register("SymbolGalleryUpdate", typeof(bool), typeof(SymbolLibraryControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure, new PropertyChangedCallback(OnSymbolGalleryUpdateChanged)));
        /// <summary>
        /// Defaults to true, so the gallery uses the vertical layout unless this is set to false
        /// before the template is applied.
        /// </summary>
        public static readonly DependencyProperty IsVerticalProperty = DependencyProperty.Register("IsVertical", typeof(bool), typeof(SymbolLibraryControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));
        /// <summary>
        /// An attached property with the accessor pair below; it is inherited down the element tree
        /// and affects measure.
        /// </summary>
        public static readonly DependencyProperty MouseInTopProperty = DependencyProperty.RegisterAttached("MouseInTop", typeof(bool), typeof(SymbolLibraryControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.Inherits | FrameworkPropertyMetadataOptions.AffectsMeasure));
        /// <summary>
        /// Number of item rows the library viewer shows; with ItemHeight 44 the viewer is 6 * 44 =
        /// 264 high.
        /// </summary>
        private static readonly int libraryReservedNum = 6;
        /// <summary>
        /// Caps the recent group and sizes its panel, whose minimum height is 3 + 15 + 3 * 44 =
        /// 150.
        /// </summary>
        private static readonly int RecentReservedNum = 3;
        /// <summary>
        /// Read from resources once, when the type is initialized, and used as the heading of the
        /// library category.
        /// </summary>
        private static readonly string LibraryCategoryName = Properties.Resources.IDS_RIBBON_LIBRARYCATEGORY_LABEL;

        private string mCmdStr = string.Empty;
        /// <summary>
        /// mStdName and mSymStdClassName are taken from the library list in UpdateAll and passed
        /// into the recent record in SelectItem; they stay empty until a non-empty list has been
        /// loaded.
        /// </summary>
        private string mStdName = string.Empty;
        private string mSymStdClassName = string.Empty;

        /// <summary>
        /// Chooses which library UpdateAll requests and is sent with every command; derived
        /// constructors set it through SymbolType.
        /// </summary>
        private int mSymbolType = -1;
        private string mImageUri = string.Empty;
        private string mMenuImageUri = string.Empty;
        protected string mMacroId = string.Empty;

        /// <summary>
        /// The library category, its scroll viewer and its grid are created together on the first
        /// UpdateAll and reused by later calls.
        /// </summary>
        private Category mLibCategory = null;
        private ScrollViewer mLibViewer = null;
        private Border mButtonCovering = null;
        private UniformGrid mLibGrid = null;
        private bool mIsLoadFromLibrary = false;

        public static void SetMouseInTop(UIElement element, bool value)
        {
            element.SetValue(MouseInTopProperty, value);
        }

        public static bool GetMouseInTop(UIElement element)
        {
            return (bool)element.GetValue(MouseInTopProperty);
        }

        static SymbolLibraryControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SymbolLibraryControl), new FrameworkPropertyMetadata(typeof(SymbolLibraryControl)));
        }

        /// <summary>
        /// Subscribes to the shared themed image source, so the button image follows theme changes.
        /// </summary>
        public SymbolLibraryControl()
            : base()
        {
            Loaded += SymbolLibraryControl_Loaded;
            ObservableThemedSource.Instance.PropertyChanged += ObservableThemedSource_PropertyChanged;
        }

        /// <summary>
        /// Same setup as the rectangle gallery, but with 175-by-44 items. It must run after
        /// ImageUri, MenuImageUri and mMacroId are set, because it reads them.
        /// </summary>
        public void Init()//因为mMacroId类中变量会比这个时候改变
        {
            this.Image = ObservableThemedSource.Instance.Images[this.ImageUri] as BitmapSource;
            this.ItemHeight = 44;
            this.ItemWidth = 175;
            this.TTip = CategorizedGallery.GetTooltip(mMacroId);
            this.AddMenuItem(Properties.Resources.IDS_RIBBON_SYMBOL_PROPMT, mMenuImageUri, this.mTtip, false, new EventHandler(CmdSelected));
        }

        public bool SymbolGalleryUpdate
        {
            get
            {
                return (bool)GetValue(SymbolGalleryUpdateProperty);
            }
            set
            {
                SetValue(SymbolGalleryUpdateProperty, value);
            }
        }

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
        /// Follows the same steps as the rectangle gallery, but hides the content scroll bar and
        /// keeps up to three recent items. The recent template is used with no null check, so
        /// mRecently must already have a template. The library is filled here only when
        /// SymbolGalleryUpdate is already true.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            Thickness resizerBorder = new Thickness(1, 0, 1, 1);                //have a rectangle border or not
            if (mResizer != null)
            {
                mResizer.BorderThickness = resizerBorder;
            }

            StackPanel recentlyPanel = this.mRecently.Template.FindName("StackPanel", this.mRecently) as StackPanel;       //the height of the recently panel 
            if (recentlyPanel != null)
            {
                recentlyPanel.MinHeight = 3 + 15 + RecentReservedNum * ItemHeight;
            }

            mContent.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
            Popup popup = this.Template.FindName("PART_GalleryControlPopup", this) as Popup;
            SplitButton button = this.Template.FindName("PART_GalleryControlSplitButton", this) as SplitButton;
            button.IsVertical = IsVertical;

            Style style = (Style)Module.Resources["RibbonSplitButton"];
            if (style != null)
            {
                button.Style = style;
            }
            button.ApplyTemplate();

            StackPanel ribbonPanel = button.Template.FindName("RibbonPanel", button) as StackPanel;
            this.mButtonCovering = (Border)button.Template.FindName("Covering", button);


            AcmToggleButton toggleButton = button.Template.FindName("PART_GalleryControlSplitButtonDropdown", button) as AcmToggleButton;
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


            mRecently.LimitedNumber = RecentReservedNum;                            //the most number of items limited
            mRecently.ColumnsNumber = this.ColumnsNumber;                  //the Columns number of Recently
            // Covers a SymbolGalleryUpdate value set before the template existed, when the
            // property callback could not yet fill the gallery.
            if (SymbolGalleryUpdate)
            {
                UpdateAll();
            }
        }

        /// <summary>
        /// Escape closes the drop-down after the base class has handled the key.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (Key.Escape == e.Key)
            {
                this.IsDropDownOpen = false;
            }
        }

        private void SymbolLibraryControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Only a change reported for "Images" reloads the button image; other property names are
        /// ignored.
        /// </summary>
        private void ObservableThemedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Images")
            {
                this.Image = ObservableThemedSource.Instance.Images[this.ImageUri] as BitmapSource;
            }
        }

        protected override void OnSplitButton(object sender, RoutedEventArgs e)
        {
            if (this.mSplitButton.IsChecked)                //如果splitbutton有焦点这个为true,不为true弹出图库时会执行本命令
                return;

            mIsLoadFromLibrary = false;
            ExecuteCmd(CmdStr);     //cmd executed
        }

        /// <summary>
        /// Does what the rectangle gallery does, then saves the recent list. The record holds the
        /// symbol type, the standard, the class name and the ObjectId of each item now in the
        /// recent group, in that order. The foreach casts every entry, so the recent group must
        /// hold only SymbolLibraryControlItem.
        /// </summary>
        protected override void SelectItem(object sender, EventArgs e)
        {
            SymbolLibraryControlItem source = sender as SymbolLibraryControlItem;
            if (source != null)
            {
                this.IsDropDownOpen = false;
                mIsLoadFromLibrary = true;
                ExecuteCmd(source.Cmd);     //execute

                SymbolLibraryControlItem item = source.Clone() as SymbolLibraryControlItem;
                item.Width = this.ItemWidth;
                item.Height = this.ItemHeight;
                item.MouseLeftButtonDown += SelectItem;
                this.mRecently.AddItem(item);

                RecentLibSymbols recentSymbols = new RecentLibSymbols(this.mSymbolType, this.mStdName, this.mSymStdClassName);
                foreach (SymbolLibraryControlItem thisItem in this.mRecently.Items)
                {
                    recentSymbols.ObjIds.Add(thisItem.ObjectId);
                }

                SymbolLibData.SaveSymbolLibraryRecentlyUsed(recentSymbols);
            }
        }          //when one item be selected

        /// <summary>
        /// Rebuilds both groups. The first call creates and styles the library category, adds it to
        /// mCategoryPanel, applies its template and sizes the viewer: 264 high and, with 3 columns,
        /// 3 * 175 + 10 = 535 wide. Later calls only clear the grid. A null or empty list returns
        /// early and leaves both groups empty. Otherwise each library entry becomes an item whose
        /// ID is its list index. Each recommended index is then matched to an item by ID, and a
        /// clone of that item is added to the recent group.
        /// </summary>
        protected void UpdateAll()
        {
            if (this.mRecently != null)
            {
                this.mRecently.Items.Clear();
            }
            if ((this.mLibCategory != null) && (this.mLibGrid != null))
            {
                this.mLibGrid.Children.Clear();
            }
            else
            {
                mLibCategory = new Category(LibraryCategoryName);
                mLibCategory.ColumnsNumber = this.ColumnsNumber;
                Style libraryCategoryStyle = (Style)Module.Resources["LibraryGalleryStyle"];
                if (libraryCategoryStyle != null)
                {
                    this.mLibCategory.Style = libraryCategoryStyle;
                }
                this.mCategoryPanel.Children.Add(mLibCategory);

                mLibCategory.ApplyTemplate();
                // The viewer is used with no null check, so the library style's template must
                // contain LibraryScrollViewer and PART_CatigoryGrid.
                this.mLibViewer = this.mLibCategory.Template.FindName("LibraryScrollViewer", mLibCategory) as ScrollViewer;
                this.mLibGrid = this.mLibCategory.Template.FindName("PART_CatigoryGrid", mLibCategory) as UniformGrid;
                this.mLibViewer.Height = libraryReservedNum * (this.ItemHeight);
                this.mLibViewer.Width = ColumnsNumber * (this.ItemWidth) + 10;
            }

            SymbolLibData list = SymbolLibData.GetSymbolLibraryList(this.mSymbolType);
            if(list == null || list.SymLibs.Count == 0)
            {
                return;
            }

            this.mStdName = list.Standard;
            this.mSymStdClassName = list.SymStdClassName;

            for (int i = 0; i < list.SymLibs.Count; i++)
            {
                SymbolLibDatum symbolLibDatum = list.SymLibs[i];
                BitmapSource bmp = RibbonUtil.GetBitmapSourceFromHBitmap(symbolLibDatum.HBMP);

                // The item ID is the position in SymLibs, which is what the recommended-index
                // lookup below matches against.
                SymbolLibraryControlItem item = new SymbolLibraryControlItem(i, symbolLibDatum.Name, bmp, symbolLibDatum.Tooltip, symbolLibDatum.Command, symbolLibDatum.ObjectId);

                item.Width = this.ItemWidth;
                item.Height = this.ItemHeight;

                item.MouseLeftButtonDown += SelectItem;
                this.mLibGrid.Children.Add(item);
            }

            // Runs only after the loop has turned every HBMP into a BitmapSource.
            list.DeleteBMPs();
            // 根据推荐IDS设置链接库中的推荐图库项目
            foreach (int id in list.RecIndices)
            {
                // Only the first item with a matching ID is cloned; an index with no matching item
                // is skipped.
                foreach (SymbolLibraryControlItem itemIns in this.mLibGrid.Children)
                {
                    if (itemIns.ID == id)
                    {
                        SymbolLibraryControlItem item = itemIns.Clone() as SymbolLibraryControlItem;
                        item.MouseLeftButtonDown += SelectItem;
                        // Clones keep the size of the library item, which was set to ItemWidth and
                        // ItemHeight above.
                        this.mRecently.Items.Add(item);
                        break;
                    }
                }
            }
        }

        public int SymbolType
        {
            get
            {
                return this.mSymbolType;
            }
            set
            {
                this.mSymbolType = value;
            }
        }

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

        /// <summary>
        /// Returns the split button or the drop-down button depending on GalleryControlMode, and
        /// null for any other mode.
        /// </summary>
        public UIElement KeyTipActivationTarget
        {
            get
            {
                switch (this.GalleryControlMode)
                {
                    case GalleryControlMode.SplitButton:
                        return this.mSplitButton;
                    case GalleryControlMode.DropDownButton:
                        return this.mDropDownButton;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Ignores a change to false and any element that is not this control type. It refills only
        /// when the template has already supplied mCategoryPanel.
        /// </summary>
        private static void OnSymbolGalleryUpdateChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            if ((bool)args.NewValue != true)
                return;

            SymbolLibraryControl galleryControl = element as SymbolLibraryControl;
            if (galleryControl == null)
                return;

            // Without the template's category panel, OnApplyTemplate fills the library later.
            if (galleryControl.mCategoryPanel != null)
                galleryControl.UpdateAll();
        }

        /// <summary>
        /// Queues the command with the host, then sends a library info record carrying mSymbolType
        /// and mIsLoadFromLibrary; the placeholder arguments are overwritten before the record is
        /// sent.
        /// </summary>
        private void ExecuteCmd(string cmd)
        {
            RibbonUtil.SendStringToExecute(cmd, true, true, false, true, false);
            SymbolLibRibbonCIPInfo symbolLibRibbonCIPInfo = new SymbolLibRibbonCIPInfo(0, "", false);
            symbolLibRibbonCIPInfo.symType = mSymbolType;
            symbolLibRibbonCIPInfo.Load = mIsLoadFromLibrary;
            SymbolLibRibbonCIPInfoServer.sendSymbolLibRibbonCIPInfo(symbolLibRibbonCIPInfo);
        }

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
    /// A gallery item with an empty category that carries its command and the native object id
    /// supplied by the library entry; SelectItem saves that id into the recent record.
    /// </summary>
    public class SymbolLibraryControlItem : GalleryControlItem
    {
        private string mCommand = string.Empty;
        private IntPtr mObjectId = IntPtr.Zero;
        static SymbolLibraryControlItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(SymbolLibraryControlItem), new FrameworkPropertyMetadata(typeof(SymbolLibraryControlItem)));
        }

        public SymbolLibraryControlItem(int id, string text, BitmapSource image, object tooltip, string cmdStr, IntPtr objId)
            : base(id, text, image, "", tooltip)
        {
            this.mCommand = cmdStr;
            this.mObjectId = objId;
            // Both constructors left-align the item; Clone sets the same alignment on each copy.
            this.HorizontalAlignment = HorizontalAlignment.Left;
        }

        public SymbolLibraryControlItem(int id, string text, string image, object tooltip, string cmdStr, IntPtr objId)
            : base(id, text, image, "", tooltip, false)
        {
            this.mCommand = cmdStr;
            this.mObjectId = objId;
            this.HorizontalAlignment = HorizontalAlignment.Left;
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

        public IntPtr ObjectId
        {
            get
            {
                return mObjectId;
            }

            set
            {
                mObjectId = value;
            }
        }

        /// <summary>
        /// Copies the text, image, tooltip, command and object id, then the original ID, style and
        /// size. Event handlers are not copied, so callers attach SelectItem again.
        /// </summary>
        public override GalleryControlItem Clone()
        {
            SymbolLibraryControlItem newItem = new SymbolLibraryControlItem(-1, this.Text, this.Image, this.Tooltip, this.mCommand, this.mObjectId);
            newItem.ID = this.ID;
            newItem.Style = this.Style;
            newItem.Width = this.Width;
            newItem.Height = this.Height;
            newItem.HorizontalAlignment = HorizontalAlignment.Left;
            return newItem;
        }
    }
}
