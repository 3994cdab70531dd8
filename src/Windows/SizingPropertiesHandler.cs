using System.Windows;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// Sizes that a gallery hands down to its items.
    /// </summary>
    public static class SizingPropertiesHandler
    {
        /// <summary>
        /// Width of an item's image; inherited, 32 by default.
        /// </summary>
        public static readonly DependencyProperty CategoryImageWidthProperty = DependencyProperty.RegisterAttached("CategoryImageWidth", typeof(double), typeof(SizingPropertiesHandler), new FrameworkPropertyMetadata(32d, FrameworkPropertyMetadataOptions.Inherits));
    }
}
