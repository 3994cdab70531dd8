/*
 * Builds a ribbon gallery of rectangle and square drawing commands. A static table of twenty item
 * entries, each tagged with a category and a subcategory, is created once per type. LoadItems
 * clones those entries into eight groups that each instance owns: corner, base, height and centre
 * for each of the two shapes. It then places the groups into the grids of the two shared
 * categories, which are moved into mCategoryPanel. When the themed image source reports new
 * images, the control swaps its own image, empties every group and calls OnApplyTemplate. Setting
 * RectangleGalleryUpdate to true goes through a static change callback to UpdateAll.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Autodesk.Windows;
using System.ComponentModel;
using System.Windows.Media;
using System.Collections.Generic;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// Gallery Control
    /// </summary>
    public partial class RectangleLibraryControl : CategorizedGallery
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
        /// <summary>
        /// The four rectangle groups. The first constructor argument is the subcategory label and
        /// the second is the category label, the same strings used as the last two labels of the
        /// matching entries in RectangleGalleryItems. These are instance fields, so each control
        /// has its own groups, while the item table and the categories are static and shared.
        /// </summary>
        private GalleryControlItemsGroup RectCorner = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CORNER, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES);
        private GalleryControlItemsGroup RectBase = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES);
        private GalleryControlItemsGroup RectHeight = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES);
        private GalleryControlItemsGroup RectCentre = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES);

        /// <summary>
        /// The four square groups, built like the rectangle groups but under the squares category
        /// label. LoadItems fills them from keys 13 to 19.
        /// </summary>
        private GalleryControlItemsGroup SquareCorner = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CORNER, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES);
        private GalleryControlItemsGroup SquareBase = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_BASE, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES);
        private GalleryControlItemsGroup SquareHeight = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_HEIGHT, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES);
        private GalleryControlItemsGroup SquareCentre = new GalleryControlItemsGroup(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_SUBCATEGORY_CENTER, Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES);

        string mStdName = string.Empty;
        string mSymStdClassName = string.Empty;
        /// <summary>
        /// Keyed by the same resource string that each Category gets as its heading. LoadItems
        /// compares that heading to decide whether a category receives the rectangle groups or the
        /// square groups.
        /// </summary>
        protected static Dictionary<string, Category> Categories;
        private static readonly string LibraryCategoryName;

        /// <summary>
        /// Set if the mouse is in the top of the ribbon panel of the item.
        /// </summary>
        /// <param name="element">The item to set the property for.</param>
        /// <param name="value">True - if the mouse is over the top of the item, false - if the mouse is over the bottom of the item.</param>
        public static void SetMouseInTop(UIElement element, bool value)
        {
            // The value is stored on the element that is passed in, not on this control, so each
            // item can carry its own flag.
            element.SetValue(MouseInTopProperty, value);
        }

        /// <summary>
        /// Gets the value indicating if the mouse is in the top of the ribbon panel of the item.
        /// </summary>
        /// <param name="element">The item to set the property for.</param>
        public static bool GetMouseInTop(UIElement element)
        {
            // Unboxes the stored bool. An element that was never set returns the registered
            // default of false.
            return (bool)element.GetValue(MouseInTopProperty);
        }

        /// <summary>
        /// Runs once for the type, so the item table and the categories built here are shared by
        /// every RectangleLibraryControl instance.
        /// </summary>
        static RectangleLibraryControl()
        {
            // The AffectsMeasure, AffectsArrange and AffectsRender flags make every change
            // invalidate layout and redraw. The callback does something only when the new value is
            // true.
            RectangleGalleryUpdateProperty = DependencyProperty.Register("RectangleGalleryUpdate", typeof(bool), typeof(RectangleLibraryControl), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender, OnRectangleGalleryUpdateChanged));
            // IsVertical defaults to true and uses the same layout and render flags as
            // RectangleGalleryUpdate.
            IsVerticalProperty = DependencyProperty.Register(@"IsVertical", typeof(bool), typeof(RectangleLibraryControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            // Registered as attached, so it can be set on any UIElement, such as an individual
            // gallery item, through SetMouseInTop and GetMouseInTop.
            MouseInTopProperty = DependencyProperty.RegisterAttached("MouseInTop",
                typeof(bool),
                typeof(RectangleLibraryControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));

            // LoadItems reads this table by key, from 0 to Count-1, and its switch places each
            // item by key. The key, not the first constructor argument, therefore decides an
            // item's group and position. For example, key 10 holds the entry built with 11 and the
            // _amrectcwh2 command, so it is added to the centre group before the _amrectcw2h entry
            // stored under key 11. Keys must run from 0 to Count-1 with no gaps, because a missing
            // key makes the indexer throw KeyNotFoundException.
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

            // There are two categories, one per shape. The heading passed to each Category equals
            // its dictionary key.
            Categories =
            new Dictionary<string, Category>()
            {
                { Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES, new Category(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES) },
                { Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES, new Category(Autodesk.AutoCADM.Windows.Properties.Resources.IDS_GALLERY_CATEGORY_SQUARES) },
            };
            LibraryCategoryName = Autodesk.AutoCADM.Windows.Properties.Resources.IDS_RIBBON_LIBRARYCATEGORY_LABEL;

            // Makes WPF look up the default style keyed by this type instead of the one inherited
            // from CategorizedGallery.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(RectangleLibraryControl), new FrameworkPropertyMetadata(typeof(RectangleLibraryControl)));
        }

        /// <summary>
        /// Constructor 
        /// </summary>
        public RectangleLibraryControl()
            : base()
        {
            // Each instance subscribes to the shared themed image source. A theme image change
            // then reaches every live control through ObservableThemedSource_PropertyChanged.
            Loaded += new RoutedEventHandler(RectangleLibraryControl_Loaded);
            ObservableThemedSource.Instance.PropertyChanged += new PropertyChangedEventHandler(ObservableThemedSource_PropertyChanged);
        }

        /// <summary>
        /// Rectangle library gallery is gets updated
        /// </summary>
        public bool RectangleGalleryUpdate
        {
            get { return (bool)GetValue(RectangleGalleryUpdateProperty); }
            // Going through SetValue means OnRectangleGalleryUpdateChanged fires only when the
            // stored value actually changes.
            set { SetValue(RectangleGalleryUpdateProperty, value); }
        }

        /// <summary>
        /// Loads the gallery items
        /// </summary>
        protected void LoadItems()
        {
            // If the module has no such resource, the lookup yields null and the eight groups keep
            // whatever style they already have.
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
           
            // ApplyTemplate builds each group's templated visuals now, including any change from
            // the style set above, instead of waiting for the next layout pass. It runs even when
            // no style was found.
            RectCorner.ApplyTemplate();
            RectBase.ApplyTemplate();
            RectHeight.ApplyTemplate();
            RectCentre.ApplyTemplate();

            SquareCorner.ApplyTemplate();
            SquareBase.ApplyTemplate();
            SquareHeight.ApplyTemplate();
            SquareCentre.ApplyTemplate();
            

            // Count is 20 with the current table, so i covers keys 0 to 19 and each key is placed
            // by the switch below.
            for (int i = 0; i < RectangleGalleryItems.Count; ++i)
            {
                // The clone, not the shared table entry, is added to the tree. This keeps the
                // static entries out of any one control's visual tree and lets several controls
                // each show their own items.
                var item = RectangleGalleryItems[i].Clone() as AmrectangLibraryControlItem;
                // The image is read again, so a load after a theme switch shows the new theme's image.
                item.Image = RectangleGalleryItems[i].GetImage();
                // Every cloned item gets the same fixed size of 40 by 38.
                item.Width = 40;
                item.Height = 38;
                // Every clone gets SelectItem on MouseLeftButtonDown here. The Click subscription
                // is made only inside the cases that add the item to a group.
                item.MouseLeftButtonDown += SelectItem;

                // Keys 0 to 12 fill the rectangle groups (corner 2, base 3, height 3, centre 5)
                // and keys 13 to 19 fill the square groups (corner 1, base 2, height 2, centre 2),
                // which accounts for all 20 entries.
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
                    // A key above 19 would still be cloned and get the mouse handler, but it would
                    // join no group and would not be shown.
                    default:
                        break;
                }
            }

            // Both categories are processed on every load, and each one ends up in this instance's
            // mCategoryPanel holding four groups.
            foreach (KeyValuePair<string, Category> entry in Categories)
            {
                mLibCategory = entry.Value;
                // The column count is copied on each load, so a category follows the current
                // ColumnsNumber of the control that loads it.
                mLibCategory.ColumnsNumber = ColumnsNumber;

                Style categoryStyle = (Style)Autodesk.AutoCADM.Windows.Module.Resources["LibraryRectRibbonGalleryStyle"];

                if (null != categoryStyle)
                {
                    mLibCategory.Style = categoryStyle;
                }

                // A WPF element can have only one parent, and adding it to a second panel throws
                // InvalidOperationException. Because Categories is static, a category may still
                // sit in another control's panel or in this one from an earlier load, so it is
                // detached first.
                DependencyObject parent = VisualTreeHelper.GetParent(mLibCategory);
                Panel panel = parent as Panel;
                if (panel != null)
                {
                    panel.Children.Remove(mLibCategory);
                }

                mCategoryPanel.Children.Add(mLibCategory);

                mLibCategory.ApplyTemplate();

                // The grid is found by the exact part name as written in the category template,
                // PART_CatigoryGrid. ApplyTemplate above has to run first so that the part exists.
                mLibGrid = (UniformGrid)mLibCategory.Template.FindName("PART_CatigoryGrid", mLibCategory);

                // Four children means the groups from an earlier load are still in the grid. The
                // same group instances are added again below, so they are removed first to avoid
                // adding an element that already has a parent.
                if (mLibGrid.Children.Count == 4)
                {
                    mLibGrid.Children.Clear();
                }
  
                // Any heading other than the rectangles label receives the square groups, so with
                // the two current categories each set of four groups goes to exactly one grid.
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

            // Escape or Enter closes the dropdown after the base handler has processed the key.
            if (e.Key == Key.Escape || e.Key == Key.Enter)
            {
                IsDropDownOpen = false;
            }
        }

        /// <summary>
        /// Handles the Loaded event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RectangleLibraryControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {

        }


        private void ObservableThemedSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property changes on the shared source are ignored.
            if (e.PropertyName == "Images")
            {
                // The control's own image is taken from the themed image dictionary using this
                // control's ImageUri. A value that is not a BitmapSource becomes null.
                Image = ObservableThemedSource.Instance.Images[this.ImageUri] as BitmapSource;
                // The groups are emptied before OnApplyTemplate runs, so whatever the template
                // pass rebuilds starts from empty groups rather than on top of the old theme's
                // items.
                ThemeSourceUpdateClearItems();
                this.OnApplyTemplate();
            }
        }

        private void ThemeSourceUpdateClearItems()
        {
            // Only the items inside each group are removed. The groups themselves stay in their
            // category grids, which the four-children check in LoadItems then clears.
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
        /// Updates event
        /// </summary>
        protected void UpdateAll()
        {
           
        }

       
        /// <summary>
        /// Ribbon KeyTip activation target!
        /// </summary>
        public UIElement KeyTipActivationTarget
        {
            get
            {
                // Gives the ribbon KeyTip the button that matches the current gallery mode: the
                // split button or the drop-down button. Any other mode returns null.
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
            // Only a change to true does anything. Because WPF calls this callback only on a
            // change, setting true again while the value is already true has no effect until it is
            // first reset to false.
            if (!(bool)args.NewValue)
            {
                return;
            }

            // The callback is static and shared, so the element is cast back to this type, and any
            // other kind of element is ignored.
            RectangleLibraryControl gallery = element as RectangleLibraryControl;
            if (null == gallery)
            {
                return;
            }

            gallery.UpdateAll();

           
        }
    }
}
