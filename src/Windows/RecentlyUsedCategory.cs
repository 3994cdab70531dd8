namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// The recently-used group of a gallery: the last picked item comes first, an item picked
    /// again moves to the front, and at most LimitedNumber items are kept.
    /// </summary>
    public class RecentlyUsedCategory : Category
    {
        private int mLimitedNumber = 5;

        /// <summary>
        /// Creates the group headed "Recent".
        /// </summary>
        public RecentlyUsedCategory()
            : base(Properties.Resources.IDS_GALLERY_CATEGORY_RECENT)
        {
        }

        /// <summary>
        /// Most items kept; 5 by default.
        /// </summary>
        public int LimitedNumber
        {
            get { return mLimitedNumber; }
            set { mLimitedNumber = value; }
        }

        /// <summary>
        /// Puts the item first, dropping an item with the same ID and those past LimitedNumber.
        /// </summary>
        public override void AddItem(GalleryControlItem item)
        {
            if (mGrid == null)
            {
                return;
            }
            for (int i = mGrid.Children.Count - 1; i >= 0; i--)
            {
                GalleryControlItem old = mGrid.Children[i] as GalleryControlItem;
                if ((old != null) && (old.ID == item.ID))
                {
                    mGrid.Children.RemoveAt(i);
                }
            }
            mGrid.Children.Insert(0, item);
            item.ApplyTemplate();
            while (mGrid.Children.Count > mLimitedNumber)
            {
                mGrid.Children.RemoveAt(mGrid.Children.Count - 1);
            }
        }
    }
}
