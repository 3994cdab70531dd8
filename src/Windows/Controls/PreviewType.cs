namespace Autodesk.AutoCADM.Windows.Controls
{
    /// <summary>
    /// The number of preview levels each kind of preview manager shows; passed to the
    /// BasePreviewManager constructor.
    /// </summary>
    public static class PreviewType
    {
        /// <summary>
        /// The content view shows one level: a thumbnail for each saved view.
        /// </summary>
        public const int eContentView = 1;
    }
}
