using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Autodesk.Windows;
using Autodesk.AutoCADM.Windows.Interop;
using Autodesk.Windows.Events;
using System.ComponentModel;
using System.Windows.Media;
using System.Collections.Generic;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// Gallery Control
    /// </summary>
    public class RectangleLibraryControl : CategorizedGallery
    {
        /// <summary>
        /// MouseInTop
        /// </summary>
        public static readonly DependencyProperty MouseInTopProperty;

        /// <summary>
        /// RectangleGalleryUpdate changed.
        /// </summary>
        public static readonly DependencyProperty RectangleGalleryUpdateProperty;

        /// <summary>
        /// Returns a value indicating if this Rectangle library gallery is in vertical.
        /// </summary>
        public static readonly DependencyProperty IsVerticalProperty;

        /// <summary>
        /// Rectangle library gallery items.
        /// </summary>
        protected static Dictionary<int, AmrectangLibraryControlItem> RectangleGalleryItems;
        private GalleryControlItemsGroup RectCorner = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CORNER, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES);
        private GalleryControlItemsGroup RectBase = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES);
        private GalleryControlItemsGroup RectHeight = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES);
        private GalleryControlItemsGroup RectCentre = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES);

        private GalleryControlItemsGroup SquareCorner = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CORNER, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES);
        private GalleryControlItemsGroup SquareBase = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES);
        private GalleryControlItemsGroup SquareHeight = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES);
        private GalleryControlItemsGroup SquareCentre = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES);

        string mImageUri;
        string mMenuImageUri;
        string mCmdStr = string.Empty;
        string mStdName = string.Empty;
        string mSymStdClassName = string.Empty;
        private Category mLibCategory;
        private UniformGrid mLibGrid;
        protected string mMacroId;
        protected static Dictionary<string, Category> Categories;
        private static readonly string LibraryCategoryName;

        /// <summary>
        /// Set if the mouse is in the top of the ribbon panel of the item.
        /// </summary>
        /// <param name="element">The item to set the property for.</param>
        /// <param name="value">True - if the mouse is over the top of the item, false - if the mouse is over the bottom of the item.</param>
        public static void SetMouseInTop(UIElement element, bool value)
        {
            element.SetValue(MouseInTopProperty, value);
        }

        /// <summary>
        /// Gets the value indicating if the mouse is in the top of the ribbon panel of the item.
        /// </summary>
        /// <param name="element">The item to set the property for.</param>
        public static bool GetMouseInTop(UIElement element)
        {
            return (bool)element.GetValue(MouseInTopProperty);
        }

        static RectangleLibraryControl()
        {
            // The update flag affects measure, arrange and render, so setting it to true also
            // invalidates layout.
            RectangleGalleryUpdateProperty = DependencyProperty.Register("RectangleGalleryUpdate", typeof(bool), typeof(RectangleLibraryControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, OnRectangleGalleryUpdateChanged));
            IsVerticalProperty = DependencyProperty.Register(@"IsVertical", typeof(bool), typeof(RectangleLibraryControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            // This is an attached property. Any UIElement can carry it, and it defaults to false.
            MouseInTopProperty = DependencyProperty.RegisterAttached("MouseInTop",
                typeof(bool),
                typeof(RectangleLibraryControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            // Items are keyed by their position in the gallery. LoadItems walks keys 0 to Count -
            // 1 and assigns groups by key, so here the key decides display order, not the first
            // argument. For example, key 10 holds id 11 and is placed before key 11, which holds
            // id 10.
            RectangleGalleryItems = new Dictionary<int, AmrectangLibraryControlItem>()
            {
                { 0, new AmrectangLibraryControlItem(0, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_co_1c2c.tif", @"_amrectang", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CORNER, GetTooltip("amid_amrectang")) },
                { 1, new AmrectangLibraryControlItem(1, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_co_1c2fb3fh.tif", @"_amrectxwh", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CORNER, GetTooltip("amid_amrectxwh")) },
                { 2, new AmrectangLibraryControlItem(2, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_mb_1mb2c.tif", @"_amrectby", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, GetTooltip("amid_amrectby")) },
                { 3, new AmrectangLibraryControlItem(3, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_mb_1mb2fb3fh.tif", @"_amrectbwh", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, GetTooltip("amid_amrectbwh")) },
                { 4, new AmrectangLibraryControlItem(4, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_mb_1mb2hb3fh.tif", @"_amrectbwh2", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, GetTooltip("amid_amrectbwh2")) },
                { 5, new AmrectangLibraryControlItem(5, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_mh_1mh2c.tif", @"_amrectly", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, GetTooltip("amid_amrectly")) },
                { 6, new AmrectangLibraryControlItem(6, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_mh_1mh2fb3fh.tif", @"_amrectlwh", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, GetTooltip("amid_amrectlwh")) },
                { 7, new AmrectangLibraryControlItem(7, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_mh_1mh2fb3hh.tif", @"_amrectlwh2", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, GetTooltip("amid_amrectlwh2")) },
                { 8, new AmrectangLibraryControlItem(8, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_ce_1ce2c.tif", @"_amrectcy", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, GetTooltip("amid_amrectcy")) },
                { 9, new AmrectangLibraryControlItem(9, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_ce_1ce2fb3fh.tif", @"_amrectcwh", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, GetTooltip("amid_amrectcwh")) },
                { 11, new AmrectangLibraryControlItem(10, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_ce_1ce2hb3fh.tif", @"_amrectcw2h", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, GetTooltip("amid_amrectcw2h")) },
                { 10, new AmrectangLibraryControlItem(11, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_ce_1ce2fb3hh.tif", @"_amrectcwh2", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, GetTooltip("amid_amrectcwh2")) },
                { 12, new AmrectangLibraryControlItem(12, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, @"Images/Light/re_ce_1ce2hb3hh.tif", @"_amrectcw2h2", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, GetTooltip("amid_amrectcw2h2")) },
                { 13, new AmrectangLibraryControlItem(13, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, @"Images/Light/sq_co_1c2fb.tif", @"_amrectqxy", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CORNER, GetTooltip("amid_amrectqxy")) },
                { 15, new AmrectangLibraryControlItem(14, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, @"Images/Light/sq_mb_1mb2hb.tif", @"_amrectqby", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, GetTooltip("amid_amrectqby")) },
                { 14, new AmrectangLibraryControlItem(15, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, @"Images/Light/sq_mb_1mb2fb.tif", @"_amrectqbt", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, GetTooltip("amid_amrectqbt")) },
                { 16, new AmrectangLibraryControlItem(16, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, @"Images/Light/sq_mh_1mh2fb.tif", @"_amrectqlr", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, GetTooltip("amid_amrectqlr")) },
                { 17, new AmrectangLibraryControlItem(17, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, @"Images/Light/sq_mh_1mh2hb.tif", @"_amrectqly", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, GetTooltip("amid_amrectqly")) },
                { 19, new AmrectangLibraryControlItem(18, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, @"Images/Light/sq_ce_1ce2hb.tif", @"_amrectqcr", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, GetTooltip("amid_amrectqcr")) },
                { 18, new AmrectangLibraryControlItem(19, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, @"Images/Light/sq_ce_1ce2fb.tif", @"_amrectqcw", Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, GetTooltip("amid_amrectqcw")) },
            };

            Categories =
            new Dictionary<string, Category>()
            {
                { Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, new Category(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES) },
                { Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, new Category(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES) },
            };
            LibraryCategoryName = Autodesk.AutoCADM.Windows.Properties.Resources.IDS_RIBBON_LIBRARYCATEGORY_LABEL;

            // Tells WPF to look up the default style keyed by this type, not the style of the base
            // gallery.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RectangleLibraryControl), new FrameworkPropertyMetadata(typeof(RectangleLibraryControl)));
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public RectangleLibraryControl()
            : base()
        {
            Loaded += new RoutedEventHandler(RibbonLibraryControl_Loaded);
            // The singleton keeps a reference to this handler for as long as the control exists,
            // and it is never removed. Each instance therefore stays reachable and keeps reacting
            // to theme changes.
            ObservableThemedSource.Instance.PropertyChanged += new PropertyChangedEventHandler(ObservableThemedSource_PropertyChanged);
        }

        /// <summary>
        /// Initializes the RibbonGallery control
        /// </summary>
        public void Init()
        {
            // The indexer throws if ImageUri is not a key in the themed image set, and it fails on
            // null. ImageUri must therefore be set before Init is called.
            Image = ObservableThemedSource.Instance.Images[this.ImageUri] as BitmapSource;
            // These are fixed pixel sizes for the gallery cell, 45 high and 284 wide.
            ItemHeight = 45;
            ItemWidth = 284;
            // The tooltip comes from mMacroId, which this class never assigns. A derived class or
            // caller has to set it before Init.
            TTip = GetTooltip(mMacroId);
        }

        /// <summary>
        /// Rectangle library gallery is gets updated
        /// </summary>
        public bool RectangleGalleryUpdate
        {
            get { return (bool)GetValue(RectangleGalleryUpdateProperty); }
            set { SetValue(RectangleGalleryUpdateProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating if this ribbon library gallery is in vertical.
        /// </summary>
        public bool IsVertical
        {
            get { return (bool)GetValue(IsVerticalProperty); }
            set { SetValue(IsVerticalProperty, value); }
        }

        private Border mButtonCovering;

        /// <summary>
        /// Override the OnApplyTemplate method
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Because the top thickness is 0, the resizer draws borders only on the left, right
            // and bottom, so it joins the gallery above it.
            Thickness th = new Thickness(1, 0, 1, 1);

            if (null != mResizer)
                mResizer.BorderThickness = th;

            // The scroll bar is hidden, so content beyond the viewport can be reached only through
            // the resizer or the popup.
            mContent.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;

            // These template part names must exist in the control template. A missing split button
            // or popup causes a null dereference further down.
            Popup popup = (Popup)Template.FindName("PART_GalleryControlPopup", this);

            SplitButton splitBtn = (SplitButton)Template.FindName("PART_GalleryControlSplitButton", this);
            // IsVertical is read only when the template is applied. Changing it later has no
            // effect until OnApplyTemplate runs again.
            splitBtn.IsVertical = IsVertical;
            Style bs = (Style)Autodesk.AutoCADM.Windows.Module.Resources["RibbonSplitButton"];
            if (null != bs)
            {
                splitBtn.Style = bs;
            }
            // The template is forced now so its named parts can be found right away, before the
            // first layout pass.
            splitBtn.ApplyTemplate();

            StackPanel ribbonPanel = (StackPanel)splitBtn.Template.FindName("RibbonPanel", splitBtn);

            mButtonCovering = (System.Windows.Controls.Border)splitBtn.Template.FindName("Covering", splitBtn);

            AcmToggleButton ddbtn = (AcmToggleButton)splitBtn.Template.FindName("PART_GalleryControlSplitButtonDropdown", splitBtn);

            if (IsVertical)
            {
                Border border = (Border)splitBtn.Template.FindName("ImgBorder2", splitBtn);
                if (border != null)
                {
                    // This adds 4 units of top padding to the image border in vertical mode.
                    Thickness t2 = new Thickness(0, 4, 0, 0);
                    border.Padding = t2;
                }

                ControlTemplate vt = (ControlTemplate)Autodesk.AutoCADM.Windows.Module.Resources["VToggleButton"];
                if (null != vt)
                {
                    ddbtn.Template = vt;
                }
                ddbtn.ApplyTemplate();
            }
            else
            {
                // In horizontal layout the popup is anchored to the split button itself, and the
                // button's panel lays out its image and text side by side.
                popup.PlacementTarget = splitBtn;
                ribbonPanel.Orientation = System.Windows.Controls.Orientation.Horizontal;

                ControlTemplate ht = (ControlTemplate)Autodesk.AutoCADM.Windows.Module.Resources["HToggleButton"];
                if (null != ht)
                {
                    ddbtn.Template = ht;
                }
                ddbtn.ApplyTemplate();
            }

            LoadItems();
        }
        /// <summary>
        /// Loads the gallery items
        /// </summary>
        protected void LoadItems()
        {
            Style style = (Style)Autodesk.AutoCADM.Windows.Module.Resources["LibraryRectGalleryStyle"];
            if (null != style)
            {
                RectCorner.Style = style;
                RectBase.Style = style;
                RectHeight.Style = style;
                RectCentre.Style = style;

                SquareCorner.Style = style;
                SquareBase.Style = style;
                SquareHeight.Style = style;
                SquareCentre.Style = style;
            }
           
            RectCorner.ApplyTemplate();
            RectBase.ApplyTemplate();
            RectHeight.ApplyTemplate();
            RectCentre.ApplyTemplate();

            SquareCorner.ApplyTemplate();
            SquareBase.ApplyTemplate();
            SquareHeight.ApplyTemplate();
            SquareCentre.ApplyTemplate();
            

            for (int i = 0; i < RectangleGalleryItems.Count; ++i)
            {
                // The loop reads entries by dictionary key, not by the id passed to the item, so
                // keys must run without gaps from 0 to Count - 1. A missing key throws
                // KeyNotFoundException, and any key at or above Count is never shown. Each entry
                // is cloned so the shared static template items are never parented into this
                // control's visual tree.
                var item = RectangleGalleryItems[i].Clone() as AmrectangLibraryControlItem;
                // Every item is set to a fixed 40 x 38 cell no matter what size its image has.
                item.Width = 40;
                item.Height = 38;
                // Both the mouse-down handler and the Click handler run SelectItem. If an item
                // raises both events for one click, its command is sent twice.
                item.MouseLeftButtonDown += SelectItem;

                // The key alone decides the group, so this switch must match the keys in the
                // static table. A key added without a case is built but never displayed, because
                // the default branch drops it.
                switch(i)
                {
                    case 0:
                    case 1:
                        RectCorner.AddItem(item);
                        item.Click += this.SelectItem;
                        break;
                    case 2:
                    case 3:
                    case 4:
                        RectBase.AddItem(item);
                        item.Click += this.SelectItem;
                        break;
                    case 5:
                    case 6:
                    case 7:
                        RectHeight.AddItem(item);
                        item.Click += this.SelectItem;
                        break;
                    case 8:
                    // Keys 8 to 12 give the centre group five icons, more than any other rectangle
                    // group. Keys 13 to 19 are the seven square items.
                    case 9:
                    case 10:
                    case 11:
                    case 12:
                        RectCentre.AddItem(item);
                        item.Click += this.SelectItem;
                        break;
                    case 13:
                        SquareCorner.AddItem(item);
                        item.Click += this.SelectItem;
                        break;
                    case 14:
                    case 15:
                         SquareBase.AddItem(item);
                        item.Click += this.SelectItem;
                        break;
                    case 16:
                    case 17:                       
                        SquareHeight.AddItem(item);
                        item.Click += this.SelectItem;
                        break;
                    case 18:
                    case 19:
                        SquareCentre.AddItem(item);
                        item.Click += this.SelectItem;
                        break;
                    default:
                        break;
                }
            }

            foreach (KeyValuePair<string, Category> entry in Categories)
            {
                mLibCategory = entry.Value;
                // The column count is copied into each category on every load, so a changed
                // ColumnsNumber takes effect the next time items are loaded.
                mLibCategory.ColumnsNumber = ColumnsNumber;

                Style style2 = (Style)Autodesk.AutoCADM.Windows.Module.Resources["LibraryRectRibbonGalleryStyle"];

                if (null != style2)
                {
                    mLibCategory.Style = style2;
                }

                // A category object is static and shared by every instance. It is detached from
                // its current panel first, because WPF throws if an element that already has a
                // logical or visual parent is added to a second panel.
                DependencyObject parent = VisualTreeHelper.GetParent(mLibCategory);
                Panel panel = parent as Panel;
                if (panel != null)
                {
                    panel.Children.Remove(mLibCategory);
                }

                mCategoryPanel.Children.Add(mLibCategory);

                mLibCategory.ApplyTemplate();

                // The part name must match the spelling used in the category template exactly.
                mLibGrid = (UniformGrid)mLibCategory.Template.FindName("PART_CatigoryGrid", mLibCategory);

                // Clearing only at exactly four children avoids duplicate groups when the template
                // is applied again after a theme change. The four groups from the last pass are
                // removed before they are re-added.
                if (mLibGrid.Children.Count == 4)
                {
                    mLibGrid.Children.Clear();
                }
  
                // Any category whose heading is not the rectangles heading gets the square groups.
                // A third entry in Categories would therefore get the square groups as well.
                if (mLibCategory.Heading.Equals(Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES))
                {
                    mLibGrid.Children.Add(RectCorner);
                    mLibGrid.Children.Add(RectBase);
                    mLibGrid.Children.Add(RectHeight);
                    mLibGrid.Children.Add(RectCentre);               
                }
                else
                {
                    mLibGrid.Children.Add(SquareCorner);
                    mLibGrid.Children.Add(SquareBase);
                    mLibGrid.Children.Add(SquareHeight);
                    mLibGrid.Children.Add(SquareCentre);
                }
            }
        }

        /// <summary>
        /// Override On Key Down event
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Escape closes the dropdown after the base handler has processed the key.
            if (e.Key == Key.Escape)
            {
                IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Handles the Loaded event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RibbonLibraryControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }


        /// <summary>
        /// A theme switch swaps the image set. Items are cleared and the template is re-applied so
        /// cloned items are rebuilt against the new images. This clear must run before
        /// OnApplyTemplate, which calls LoadItems and adds every item again.
        /// </summary>
        private void ObservableThemedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Images")
            {
                Image = ObservableThemedSource.Instance.Images[this.ImageUri] as BitmapSource;
                ThemeSourceUpdateClearItems();
                this.OnApplyTemplate();
            }
        }

        private void ThemeSourceUpdateClearItems()
        {
            RectCorner.ClearItems();
            RectBase.ClearItems();
            RectHeight.ClearItems();
            RectCentre.ClearItems();

            SquareCorner.ClearItems();
            SquareBase.ClearItems();
            SquareHeight.ClearItems();
            SquareCentre.ClearItems();
        }

        /// <summary>
        /// OnSplitButton!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnSplitButton(object sender, RoutedEventArgs e)
        {
            // While the dropdown half is checked, a click only toggles the popup. The default
            // command runs only when the main half is pressed.
            if (mSplitButton.IsChecked)
                return;
            else
                ExecuteCmd(CmdStr);
        }

        /// <summary>
        /// Handles select the menu item.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>        
        protected override void SelectItem(object sender, EventArgs e)
        {
            // Senders of any other type are ignored, so the popup stays open and no command runs.
            var item = sender as AmrectangLibraryControlItem;
            if (null != item)
            {
                // The dropdown is closed before the command is sent, so the popup is not left open
                // while the command prompts for input.
                IsDropDownOpen = false;
                ExecuteCmd(item.Cmd);
            }
        }

        /// <summary>
        /// Method to execute a command
        /// </summary>
        /// <param name="cmd"></param>
        private void ExecuteCmd(string cmd)
        {
            // The four flag values are passed unchanged to RibbonUtil. Their meaning lives in that
            // helper, so keep this call the same for item clicks, split button clicks and
            // CmdSelected.
            RibbonUtil.SendStringToExecute(cmd, true, true, false, true, false);
        }

        /// <summary>
        /// Updates event
        /// </summary>
        protected void UpdateAll()
        {
           
        }

       
        /// <summary>
        /// Command string;
        /// </summary>
        public string CmdStr
        {
            get { return mCmdStr; }
            set { mCmdStr = value; }
        }

        /// <summary>
        /// Image URI!
        /// </summary>
        public string ImageUri
        {
            get { return mImageUri; }
            set { mImageUri = value; }
        }

        /// <summary>
        /// Menu image URI!
        /// </summary>
        public string MenuImageUri
        {
            get { return mMenuImageUri; }
            set { mMenuImageUri = value; }
        }

        /// <summary>
        /// Ribbon KeyTip activation target!
        /// </summary>
        public UIElement KeyTipActivationTarget
        {
            get
            {
                // KeyTips target whichever button the current mode shows. Any other mode returns
                // null, and no KeyTip is available then.
                switch (this.GalleryControlMode)
                {
                    case Autodesk.AutoCADM.Windows.GalleryControlMode.SplitButton:
                        return mSplitButton;
                    case Autodesk.AutoCADM.Windows.GalleryControlMode.DropDownButton:
                        return mDropDownButton;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Handles RectangleGalleryUpdate changed
        /// </summary>
        /// <param name="element"></param>
        /// <param name="args"></param>
        private static void OnRectangleGalleryUpdateChanged(DependencyObject element,
            DependencyPropertyChangedEventArgs args)
        {
            // Only a change to true triggers an update. Resetting the flag to false does nothing,
            // so a caller must set it back to false before it can trigger the next update.
            if (!(bool)args.NewValue)
            {
                return;
            }

            RectangleLibraryControl gallery = element as RectangleLibraryControl;
            if (null == gallery)
            {
                return;
            }

            gallery.UpdateAll();

           
        }

        /// <summary>
        /// CmdSelected!
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void CmdSelected(object sender, EventArgs e)
        {
            // A null sender is ignored and runs nothing. Any other sender runs CmdStr, the split
            // button's default command.
            if (null != sender)
            {
                IsDropDownOpen = false;

                ExecuteCmd(CmdStr);
            }

        }
    }
}
