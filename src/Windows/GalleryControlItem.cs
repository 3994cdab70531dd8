using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Autodesk.Windows.Media;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// One entry of a gallery: an image and a text in a category. The gallery raises Click when
    /// the entry is clicked.
    /// </summary>
    public class GalleryControlItem : Control
    {
        #region Dependency properties
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(GalleryControlItem), new FrameworkPropertyMetadata(""));
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register("Image", typeof(BitmapSource), typeof(GalleryControlItem));
        #endregion

        #region Fields
        private int mId;
        private string mImagePath;
        private string mCategory;
        private bool mIsDialog;
        #endregion

        /// <summary>
        /// Raised by the gallery when the item is clicked.
        /// </summary>
        public event EventHandler Click;

        static GalleryControlItem()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(GalleryControlItem), new FrameworkPropertyMetadata(typeof(GalleryControlItem)));
        }

        /// <summary>
        /// Creates an item with an image that is already loaded.
        /// </summary>
        public GalleryControlItem(int id, string text, BitmapSource image, string category, object tooltip)
        {
            this.mId = id;
            this.Text = text;
            this.Image = image;
            this.mCategory = category;
            this.ToolTip = tooltip;
        }

        /// <summary>
        /// Creates an item whose image is loaded from a path of this assembly, such as
        /// "Images/Light/Diameter.tif".
        /// </summary>
        public GalleryControlItem(int id, string text, string imagePath, string category, object tooltip, bool isDialog = false)
            : this(id, text, (BitmapSource)null, category, tooltip)
        {
            this.mImagePath = imagePath;
            this.mIsDialog = isDialog;
            this.Image = GetImage();
        }

        #region Properties
        /// <summary>
        /// The item's number; clones keep it.
        /// </summary>
        public int ID
        {
            get { return mId; }
            set { mId = value; }
        }

        /// <summary>
        /// The item's name.
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// The item's image.
        /// </summary>
        public BitmapSource Image
        {
            get { return (BitmapSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        /// <summary>
        /// The path the image was loaded from, or null.
        /// </summary>
        public string ImagePath
        {
            get { return mImagePath; }
        }

        /// <summary>
        /// The name of the category that shows the item.
        /// </summary>
        public string Category
        {
            get { return mCategory; }
        }

        /// <summary>
        /// The tooltip given at construction.
        /// </summary>
        public object Tooltip
        {
            get { return this.ToolTip; }
        }

        /// <summary>
        /// True when the item sits in a dialog: its image ignores the colour theme.
        /// </summary>
        public bool IsDialog
        {
            get { return mIsDialog; }
            set { mIsDialog = value; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Loads the image of ImagePath for the current colour theme, or for the light theme in
        /// a dialog.
        /// </summary>
        public BitmapSource GetImage()
        {
            return LoadImage(mImagePath, mIsDialog);
        }

        /// <summary>
        /// A host resource address ("res:...") goes through the themed image source; a path of
        /// this assembly under Images/Light is read from Images/Dark in the dark theme, unless
        /// isDialog. An empty path gives null.
        /// </summary>
        internal static BitmapSource LoadImage(string path, bool isDialog)
        {
            if (string.IsNullOrEmpty(path))
            {
                return null;
            }
            if (path.Contains(":"))
            {
                return ObservableThemedSource.Instance.Images[path] as BitmapSource;
            }
            if (!isDialog && (ObservableThemedSource.Instance.CurrentTheme == ColorThemeEnum.ColorThemeDark))
            {
                path = path.Replace("/Light/", "/Dark/");
            }
            return new BitmapImage(new Uri("pack://application:,,,/AmWindows;component/" + path));
        }

        /// <summary>
        /// A new item with the same number, text, image, category and size.
        /// </summary>
        public virtual GalleryControlItem Clone()
        {
            GalleryControlItem item = new GalleryControlItem(this.ID, this.Text, this.Image, this.Category, this.Tooltip);
            item.Style = this.Style;
            item.Width = this.Width;
            item.Height = this.Height;
            return item;
        }

        internal void PerformClick()
        {
            if (Click != null)
            {
                Click(this, EventArgs.Empty);
            }
        }
        #endregion
    }
}
