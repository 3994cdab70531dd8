using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// Ribbon gallery: a split button whose main part runs the default command and whose arrow
    /// opens a popup with a recently-used group, a scrolling panel of categories and menu items.
    /// </summary>
    [TemplatePart(Name = "PART_GalleryControlSplitButton", Type = typeof(SplitButton))]
    [TemplatePart(Name = "PART_GalleryControlPopup", Type = typeof(Popup))]
    public class CategorizedGallery : Control
    {
        #region Dependency properties
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(ImageSource), typeof(CategorizedGallery));
        public static readonly DependencyProperty LabelTextProperty = DependencyProperty.Register("LabelText", typeof(string), typeof(CategorizedGallery), new FrameworkPropertyMetadata(""));
        /// <summary>
        /// Shared with the categories, which inherit it.
        /// </summary>
        public static readonly DependencyProperty ColumnsNumberProperty = GalleryControlItemsGroup.ColumnsNumberProperty.AddOwner(typeof(CategorizedGallery));
        public static readonly DependencyProperty GalleryControlModeProperty = DependencyProperty.Register("GalleryControlMode", typeof(GalleryControlMode), typeof(CategorizedGallery), new FrameworkPropertyMetadata(GalleryControlMode.SplitButton));
        public static readonly DependencyProperty IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(CategorizedGallery), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnIsDropDownOpenChanged));
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(GalleryControlItem), typeof(CategorizedGallery), new FrameworkPropertyMetadata(null, OnSelectedItemChanged));
        #endregion

        /// <summary>
        /// The string table, so that derived galleries can name it Resources: the name would
        /// otherwise mean FrameworkElement.Resources there.
        /// </summary>
        internal new class Resources : Properties.Resources
        {
        }

        #region Fields
        /// <summary>
        /// Tooltip texts of the ribbon macros that have one.
        /// </summary>
        private static readonly Dictionary<string, string> sMacroTooltips = new Dictionary<string, string>
        {
            { "amid_amedgesym", Properties.Resources.IDS_RIBBON_EDGE_TOOLTIP },
            { "amid_amfcframe", Properties.Resources.IDS_RIBBON_FCF_TOOLTIP },
            { "amid_amnote", Properties.Resources.IDS_RIBBON_NOTE_TOOLTIP },
            { "amid_amsurfsym", Properties.Resources.IDS_RIBBON_SURF_TOOLTIP },
            { "amid_amweldsym", Properties.Resources.IDS_RIBBON_WELDING_TOOLTIP }
        };

        protected RecentlyUsedCategory mRecently = null;
        protected SplitButton mSplitButton = null;
        protected AcmToggleButton mDropDownButton = null;
        protected Thumb mResizer = null;
        protected ScrollViewer mContent = null;
        protected StackPanel mCategoryPanel = null;
        protected Dictionary<string, Category> mCategories = new Dictionary<string, Category>();
        protected List<GalleryControlItem> mItems = new List<GalleryControlItem>();
        protected object mTtip = null;

        private StackPanel mMenuPanel = null;
        private List<GalleryMenuItem> mMenuItems = new List<GalleryMenuItem>();
        private double mItemWidth = 32;
        private double mItemHeight = 32;
        private bool mShowSelectedItem = false;
        private bool mIsDialog = false;
        #endregion

        static CategorizedGallery()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CategorizedGallery), new FrameworkPropertyMetadata(typeof(CategorizedGallery)));
        }

        #region Properties
        /// <summary>
        /// The split button's image.
        /// </summary>
        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// The split button's label.
        /// </summary>
        public string LabelText
        {
            get { return (string)GetValue(LabelTextProperty); }
            set { SetValue(LabelTextProperty, value); }
        }

        /// <summary>
        /// Columns of the category grids.
        /// </summary>
        public int ColumnsNumber
        {
            get { return (int)GetValue(ColumnsNumberProperty); }
            set { SetValue(ColumnsNumberProperty, value); }
        }

        /// <summary>
        /// SplitButton shows the split button, DropDownButton a plain drop-down button.
        /// </summary>
        public GalleryControlMode GalleryControlMode
        {
            get { return (GalleryControlMode)GetValue(GalleryControlModeProperty); }
            set { SetValue(GalleryControlModeProperty, value); }
        }

        /// <summary>
        /// True while the popup shows.
        /// </summary>
        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        /// <summary>
        /// The last picked item. With ShowSelectedItem the split button shows its image and text.
        /// </summary>
        public GalleryControlItem SelectedItem
        {
            get { return (GalleryControlItem)GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        public bool ShowSelectedItem
        {
            get { return mShowSelectedItem; }
            set { mShowSelectedItem = value; }
        }

        /// <summary>
        /// True when the gallery sits in a dialog rather than the ribbon; its images then ignore
        /// the colour theme.
        /// </summary>
        public bool IsDialog
        {
            get { return mIsDialog; }
            set { mIsDialog = value; }
        }

        /// <summary>
        /// The split button's tooltip.
        /// </summary>
        public object TTip
        {
            get { return mTtip; }
            set { mTtip = value; }
        }

        /// <summary>
        /// Width of one item.
        /// </summary>
        public double ItemWidth
        {
            get { return mItemWidth; }
            set { mItemWidth = value; }
        }

        /// <summary>
        /// Height of one item.
        /// </summary>
        public double ItemHeight
        {
            get { return mItemHeight; }
            set { mItemHeight = value; }
        }

        /// <summary>
        /// The items that PopulateData shows, grouped by their Category.
        /// </summary>
        public List<GalleryControlItem> Items
        {
            get { return mItems; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// The tooltip of a ribbon macro, or null when it has none.
        /// </summary>
        public static object GetTooltip(string macroId)
        {
            string tooltip;
            if ((macroId != null) && sMacroTooltips.TryGetValue(macroId, out tooltip))
            {
                return tooltip;
            }
            return null;
        }

        /// <summary>
        /// Finds the template parts, adds the menu items and shows the items.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            mSplitButton = this.Template.FindName("PART_GalleryControlSplitButton", this) as SplitButton;
            mDropDownButton = this.Template.FindName("PART_GalleryControlDropDownButton", this) as AcmToggleButton;
            mResizer = this.Template.FindName("PART_Resizer", this) as Thumb;
            mContent = this.Template.FindName("PART_Content", this) as ScrollViewer;
            mCategoryPanel = this.Template.FindName("PART_CategoryPanel", this) as StackPanel;
            mMenuPanel = this.Template.FindName("PART_MenuPanel", this) as StackPanel;
            mRecently = this.Template.FindName("PART_Recently", this) as RecentlyUsedCategory;
            mRecently.ApplyTemplate();

            mSplitButton.Click -= OnSplitButton;
            mSplitButton.Click += OnSplitButton;
            mResizer.DragDelta -= OnResizerDragDelta;
            mResizer.DragDelta += OnResizerDragDelta;
            foreach (GalleryMenuItem menuItem in mMenuItems)
            {
                if (menuItem.Parent == null)
                {
                    mMenuPanel.Children.Add(menuItem);
                }
            }
            if ((mItems.Count > 0) || (mCategories.Count > 0))
            {
                PopulateData();
            }
        }

        /// <summary>
        /// Adds a menu item under the categories; a click calls handler with the menu item.
        /// </summary>
        public void AddMenuItem(string text, string imagePath, object tooltip, bool isDialog, EventHandler handler)
        {
            GalleryMenuItem menuItem = new GalleryMenuItem(text, GalleryControlItem.LoadImage(imagePath, isDialog), tooltip, string.Empty, handler);
            mMenuItems.Add(menuItem);
            if (mMenuPanel != null)
            {
                mMenuPanel.Children.Add(menuItem);
            }
        }

        /// <summary>
        /// Puts an item first in the recently-used group; clicking it selects it again.
        /// </summary>
        public void AddRecentItem(GalleryControlItem item)
        {
            item.Width = this.ItemWidth;
            item.Height = this.ItemHeight;
            item.Click += SelectItem;
            item.MouseLeftButtonUp += ItemClick;
            if (mRecently != null)
            {
                mRecently.AddItem(item);
            }
        }

        /// <summary>
        /// Shows Items in categories by their Category, creating the missing categories after those
        /// already in mCategories. A click on an item calls SelectItem.
        /// </summary>
        public void PopulateData()
        {
            if (mCategoryPanel == null)
            {
                ApplyTemplate();
            }
            foreach (GalleryControlItem item in mItems)
            {
                if (!mCategories.ContainsKey(item.Category))
                {
                    mCategories[item.Category] = new Category(item.Category);
                }
            }

            if (mCategoryPanel != null)
            {
                mCategoryPanel.Children.Clear();
            }
            foreach (Category category in mCategories.Values)
            {
                if (category.Style == null)
                {
                    category.Style = (Style)Module.Resources["LibraryGalleryStyle"];
                }
                if (mCategoryPanel != null)
                {
                    mCategoryPanel.Children.Add(category);
                }
                category.ApplyTemplate();
                category.ClearItems();
            }

            foreach (GalleryControlItem item in mItems)
            {
                item.Width = this.ItemWidth;
                item.Height = this.ItemHeight;
                item.Click -= SelectItem;
                item.Click += SelectItem;
                item.MouseLeftButtonUp -= ItemClick;
                item.MouseLeftButtonUp += ItemClick;
                mCategories[item.Category].AddItem(item);
            }
        }

        /// <summary>
        /// Mouse-up on an item: raises the item's Click.
        /// </summary>
        protected void ItemClick(object sender, MouseButtonEventArgs e)
        {
            GalleryControlItem item = sender as GalleryControlItem;
            if (item != null)
            {
                item.PerformClick();
            }
        }

        /// <summary>
        /// The main part of the split button: picks the selected item again, or opens the
        /// drop-down when nothing is selected.
        /// </summary>
        protected virtual void OnSplitButton(object sender, RoutedEventArgs e)
        {
            if (this.SelectedItem != null)
            {
                SelectItem(this.SelectedItem, e);
            }
            else
            {
                this.IsDropDownOpen = true;
            }
        }

        /// <summary>
        /// An item was picked: it becomes the selected item, a copy goes first in the recent
        /// group, and the drop-down closes.
        /// </summary>
        protected virtual void SelectItem(object sender, EventArgs e)
        {
            GalleryControlItem item = sender as GalleryControlItem;
            if (item != null)
            {
                this.IsDropDownOpen = false;
                this.SelectedItem = item;
                AddRecentItem(item.Clone());
            }
        }

        /// <summary>
        /// Called when the drop-down opens or closes.
        /// </summary>
        protected virtual void dropDownOpenChanged(bool isOpen)
        {
        }

        private void OnResizerDragDelta(object sender, DragDeltaEventArgs e)
        {
            mContent.Width = Math.Max(mContent.ActualWidth + e.HorizontalChange, this.ItemWidth);
            mContent.Height = Math.Max(mContent.ActualHeight + e.VerticalChange, this.ItemHeight);
        }

        private static void OnIsDropDownOpenChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            ((CategorizedGallery)element).dropDownOpenChanged((bool)args.NewValue);
        }

        private static void OnSelectedItemChanged(DependencyObject element, DependencyPropertyChangedEventArgs args)
        {
            CategorizedGallery gallery = (CategorizedGallery)element;
            GalleryControlItem item = args.NewValue as GalleryControlItem;
            if (gallery.ShowSelectedItem && (item != null))
            {
                gallery.Image = item.Image;
                gallery.LabelText = item.Text;
            }
        }
        #endregion
    }
}
