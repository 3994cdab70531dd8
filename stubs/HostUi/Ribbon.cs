// Plain stand-in for the host's UI toolkit (its ribbon and component manager); the host is not rebuilt here.
namespace Autodesk.Windows
{
    /// <summary>
    /// A ribbon button that opens a menu.
    /// </summary>
    public class RibbonMenuButton
    {
    }

    /// <summary>
    /// The host's UI component manager: the help button of the application frame.
    /// </summary>
    public static class ComponentManager
    {
        private static RibbonMenuButton mHelpButton = new RibbonMenuButton();

        /// <summary>
        /// The help button of the application frame; always the same instance.
        /// </summary>
        public static RibbonMenuButton HelpButton
        {
            get { return mHelpButton; }
        }
    }
}
