/*
 * Represents one level of a preview control as a Grid that hosts a ListBox of ContentPreviewData
 * items. Changes to ScrollOffset scroll that list's ScrollViewer horizontally, and changes to
 * ActiveIndex raise ActiveIndexChanged with the old and new index. The level animates the image
 * width of every item and its own left margin. When each animation completes, it removes the
 * animation and writes the target as the base value. After the margin animation, an active level
 * asks its templated BasePreviewControl to show the child level for the active list item.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace Autodesk.AutoCADM.Windows.Controls
{
    public class ContentPreviewLevel : Grid
    {
        //Level of the parent control that the ContentPreviewLevel is referring to
        private int mLevel = -1;

        /// <summary>
        /// Read only when the margin animation completes, to decide whether the child level of the
        /// active item is shown.
        /// </summary>
        private bool mActive = false;
        private int mOldIndex = -1;
        /// <summary>
        /// Left margin that the newest margin animation targets; it is written as the base Margin
        /// when that animation completes.
        /// </summary>
        private double mFinalMargin;
        /// <summary>
        /// Target width of the newest width animation; it is set only after the animation was
        /// applied to the items.
        /// </summary>
        private double mFinalWidth;
        private BasePreviewControl mTopParent;
        /// <summary>
        /// Kept so the Completed handler can be detached from this animation when a newer one
        /// replaces it.
        /// </summary>
        private DoubleAnimation mLastWidthAnimation;
        private ThicknessAnimation mLastMarginAnimation;

        //Bildhöhe als Dependency Property
        public static readonly DependencyProperty mImageHeightProperty =
            DependencyProperty.RegisterAttached("ImageHeight", typeof(double), typeof(ContentPreviewLevel));

        //ScrollOffset-Dependency Property
        public static readonly DependencyProperty mScrollOffsetProperty =
            DependencyProperty.RegisterAttached("ScrollOffset", typeof(double), typeof(ContentPreviewLevel));

        //ActiveIndex-Dependency Property
        public static readonly DependencyProperty mActiveIndexProperty =
            DependencyProperty.RegisterAttached("ActiveIndex", typeof(int), typeof(ContentPreviewLevel));

        //Bildhöhe
        public double ImageHeight
        {
            set
            {
                SetValue(mImageHeightProperty, value);
            }
            get
            {
                return (double)GetValue(mImageHeightProperty);
            }
        }

        public double ScrollOffset
        {
            set
            {
                SetValue(mScrollOffsetProperty, value);
            }
            get
            {
                return (double)GetValue(mScrollOffsetProperty);
            }
        }

        public int Level
        {
            get
            {
                return mLevel;
            }
            set
            {
                mLevel = value;
            }
        }

        public bool Active
        {
            set
            {
                mActive = value;
            }
            get
            {
                return mActive;
            }
        }

        public int ActiveIndex
        {
            set
            {
                // Captures the previous index before the set; the change event reports the old
                // value that the property system gives, so a direct set is reported the same way.
                mOldIndex = (int)GetValue(mActiveIndexProperty);
                SetValue(mActiveIndexProperty, value);
            }
            get
            {
                return (int)GetValue(mActiveIndexProperty);
            }
        }

        public double FinalMargin
        {
            set
            {
                mFinalMargin = value;
            }
            get
            {
                return mFinalMargin;
            }
        }

        /// <summary>
        /// Only ActiveIndex and ScrollOffset get extra handling here; all other changes are passed
        /// on to the Grid unchanged.
        /// </summary>
        protected override void OnPropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);

            // The old index comes from the property system, and the new one is read back from the
            // property.
            if (e.Property == mActiveIndexProperty && ActiveIndexChanged != null)
                ActiveIndexChanged(this, new ActiveIndexChangedArgs((int)e.OldValue, ActiveIndex));

            // If there is no ListBox child or no ScrollViewer under it, the offset is stored but
            // nothing scrolls.
            if (e.Property == mScrollOffsetProperty)
            {
                ListBox lBox = GetListBox();
                if (lBox == null)
                    return;

                ScrollViewer sViewer = Util.FindVisualChild<ScrollViewer>(lBox);
                if (sViewer == null)
                    return;

                sViewer.ScrollToHorizontalOffset(ScrollOffset);
            }
        }

        /// <summary>
        /// Carries the index before and after a change of ActiveIndex.
        /// </summary>
        public class ActiveIndexChangedArgs : EventArgs
        {
            private int mNew;
            private int mOld;

            public ActiveIndexChangedArgs(int oldIndex, int newIndex)
            {
                mOld = oldIndex;
                mNew = newIndex;
            }

            public int New
            {
                get
                {
                    return mNew;
                }
            }

            public int Old
            {
                get
                {
                    return mOld;
                }
            }
        }

        public delegate void ActiveIndexChangedEventHandler(object sender, ActiveIndexChangedArgs e);
        public event ActiveIndexChangedEventHandler ActiveIndexChanged;

        /// <summary>
        /// Returns the first ListBox among the direct children in child order, or null if there is
        /// none.
        /// </summary>
        public ListBox GetListBox()
        {
            IEnumerator eColl = Children.GetEnumerator();
            while (eColl.MoveNext())
            {
                if ((eColl.Current as ListBox) != null)
                    return (ListBox)eColl.Current;
            }
            return null;
        }

        /// <summary>
        /// The result is cached after the first lookup with a parent. With no parent, null is
        /// returned and nothing is cached, so a later call tries again.
        /// </summary>
        private BasePreviewControl GetTopParent()
        {
            if (mTopParent == null)
            {
                // The explicit cast throws if the parent is not a StackPanel.
                StackPanel sPanel = (StackPanel)this.Parent;

                if (sPanel == null)
                    return null;

                mTopParent = (BasePreviewControl)sPanel.TemplatedParent;
            }

            return mTopParent;
        }

        /// <summary>
        /// One DoubleAnimation object is started on the ImageWidth of every item in the list, so
        /// all items move toward the same width over the same duration.
        /// </summary>
        public void BeginWidthAnimation(double finalWidth, Duration duration)
        {
            // Detaching the handler from the previous animation stops a replaced animation from
            // running the completion step.
            if (mLastWidthAnimation != null)
                mLastWidthAnimation.Completed -= new EventHandler(WidthAnimation_Completed);

            DoubleAnimation widthAnimation = new DoubleAnimation();
            mLastWidthAnimation = widthAnimation;
            widthAnimation.Duration = duration;
            widthAnimation.To = finalWidth;
            widthAnimation.Completed += new EventHandler(WidthAnimation_Completed);

            ListBox lBox = GetListBox();
            // Without a list or items, the method returns before any animation starts, and
            // mFinalWidth keeps its older value.
            if (lBox == null)
                return;

            List<ContentPreviewData> collection = (List<ContentPreviewData>)lBox.ItemsSource;
            if (collection == null)
                return;

            foreach (ContentPreviewData curData in collection)
            {
                curData.BeginAnimation(ContentPreviewData.mImageWidthProperty, widthAnimation);
            }

            mFinalWidth = finalWidth;
        }

        /// <summary>
        /// Removing an animation makes the property fall back to its base value, for example back
        /// to 100 after an animation from 100 to 200. Setting ImageWidth afterwards keeps the final
        /// 200.
        /// </summary>
        private void WidthAnimation_Completed(object sender, EventArgs e)
        {
            ListBox lBox = GetListBox();
            if (lBox == null)
                return;

            // The items source may have been cleared while the animation ran. The cast requires
            // the items source to be a List of ContentPreviewData.
            List<ContentPreviewData> collection = (List<ContentPreviewData>)lBox.ItemsSource;
            if (collection == null)
                return;

            foreach (ContentPreviewData curData in collection)
            {
                // A null animation removes the running animation from this property of the item.
                curData.BeginAnimation(ContentPreviewData.mImageWidthProperty, null);
                curData.ImageWidth = mFinalWidth;
            }
        }

        /// <summary>
        /// Animates only the left margin of this level, toward xFinalMargin.
        /// </summary>
        public void BeginMarginAnimation(double xFinalMargin, Duration duration)
        {
            if (mLastMarginAnimation != null)
                mLastMarginAnimation.Completed -= new EventHandler(MarginAnimation_Completed);

            ThicknessAnimation marginAnimation = new ThicknessAnimation();
            mLastMarginAnimation = marginAnimation;
            marginAnimation.Duration = duration;
            // Top, right and bottom are animated to 0, so any earlier margin on those sides is
            // lost.
            marginAnimation.To = new Thickness(xFinalMargin, 0, 0, 0);
            marginAnimation.Completed += new EventHandler(MarginAnimation_Completed);

            this.BeginAnimation(Grid.MarginProperty, marginAnimation);

            // Stored right away, so the completion step sets the target of the newest animation.
            FinalMargin = xFinalMargin;
        }

        private void MarginAnimation_Completed(object sender, EventArgs e)
        {
            // The animation is removed first and the final left margin is then set as the base
            // value, so the margin stays at the target instead of falling back.
            this.BeginAnimation(Grid.MarginProperty, null);
            this.Margin = new Thickness(mFinalMargin, 0, 0, 0);

            if (GetTopParent() == null)
                return;

            // Only the active level opens a child level, and only when the templated parent was
            // found.
            if (mActive)
                mTopParent.ShowChildLevelForActiveLBI();
        }
    }
}
