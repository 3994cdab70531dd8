using System;
using System.Collections.Generic;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// A gallery category: a group headed by its name, whose items can be updated by text and
    /// which can hold menu items under its grid.
    /// </summary>
    public class Category : GalleryControlItemsGroup
    {
        private List<GalleryMenuItem> mMenuItems = new List<GalleryMenuItem>();

        /// <summary>
        /// Creates an empty category headed by name.
        /// </summary>
        public Category(string name)
            : base(name, name)
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            foreach (GalleryMenuItem menuItem in mMenuItems)
            {
                if ((mPanel != null) && (menuItem.Parent == null))
                {
                    mPanel.Children.Add(menuItem);
                }
            }
        }

        /// <summary>
        /// Replaces the item that has the same Text, keeping its place.
        /// </summary>
        public void UpdateItem(GalleryControlItem item)
        {
            if (mGrid != null)
            {
                for (int i = 0; i < mGrid.Children.Count; i++)
                {
                    GalleryControlItem old = mGrid.Children[i] as GalleryControlItem;
                    if ((old != null) && (old.Text == item.Text))
                    {
                        mGrid.Children.RemoveAt(i);
                        mGrid.Children.Insert(i, item);
                        item.ApplyTemplate();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a menu item under the grid; a click calls handler with the menu item, whose
        /// Category is this category's heading.
        /// </summary>
        public void AddMenuItem(string text, string imagePath, object tooltip, bool isDialog, EventHandler handler)
        {
            GalleryMenuItem menuItem = new GalleryMenuItem(text, GalleryControlItem.LoadImage(imagePath, isDialog), tooltip, this.Heading, handler);
            mMenuItems.Add(menuItem);
            if (mPanel != null)
            {
                mPanel.Children.Add(menuItem);
            }
        }
    }
}
