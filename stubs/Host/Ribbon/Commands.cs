// Plain stand-in for the CAD host's ribbon commands (the host is not rebuilt here).
namespace Autodesk.AutoCAD.Ribbon
{
    /// <summary>
    /// The state of the host's ribbon commands.
    /// </summary>
    public static class Commands
    {
        /// <summary>
        /// True while the host's quick-view manager shows. The host (or a test) sets it.
        /// </summary>
        public static bool IsQuickViewManagerActive { get; set; }
    }
}
