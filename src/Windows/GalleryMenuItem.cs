using System;
using System.Windows.Controls;
using System.Windows.Media;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// A command entry of a gallery or of one of its categories.
    /// </summary>
    public class GalleryMenuItem : MenuItem
    {
        private string mCategory;

        /// <summary>
        /// A click calls handler with this menu item as sender.
        /// </summary>
        public GalleryMenuItem(string text, ImageSource image, object tooltip, string category, EventHandler handler)
        {
            this.Header = text;
            this.ToolTip = tooltip;
            this.mCategory = category;
            if (image != null)
            {
                this.Icon = new Image() { Source = image, Width = 16, Height = 16 };
            }
            this.Click += (sender, e) => handler(this, e);
        }

        /// <summary>
        /// The heading of the category that holds the menu item; empty for the gallery's own.
        /// </summary>
        public string Category
        {
            get { return mCategory; }
        }
    }
}
