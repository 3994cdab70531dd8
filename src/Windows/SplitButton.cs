using System.Windows;
using System.Windows.Controls;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// The gallery's ribbon button: a click on its main part raises Click, and its drop-down
    /// part (PART_GalleryControlSplitButtonDropdown) toggles IsChecked, which opens the gallery.
    /// </summary>
    public class SplitButton : Button
    {
        public static readonly DependencyProperty IsCheckedProperty = DependencyProperty.Register("IsChecked", typeof(bool), typeof(SplitButton), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
        public static readonly DependencyProperty IsVerticalProperty = DependencyProperty.Register("IsVertical", typeof(bool), typeof(SplitButton), new FrameworkPropertyMetadata(true));
        /// <summary>
        /// The element the gallery's popup opens against; null for the gallery itself.
        /// </summary>
        public static readonly DependencyProperty PlacementTargetProperty = DependencyProperty.Register("PlacementTarget", typeof(UIElement), typeof(SplitButton));

        /// <summary>
        /// True while the drop-down part is pressed, that is while the gallery is open.
        /// </summary>
        public bool IsChecked
        {
            get { return (bool)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        /// <summary>
        /// True for the large ribbon layout: image over label.
        /// </summary>
        public bool IsVertical
        {
            get { return (bool)GetValue(IsVerticalProperty); }
            set { SetValue(IsVerticalProperty, value); }
        }

        /// <summary>
        /// The element the gallery's popup opens against.
        /// </summary>
        public UIElement PlacementTarget
        {
            get { return (UIElement)GetValue(PlacementTargetProperty); }
            set { SetValue(PlacementTargetProperty, value); }
        }
    }
}
