using System.Windows;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// The gallery resources: button styles and templates, category styles and themed brushes.
    /// </summary>
    public class Module
    {
        private static ResourceDictionary mResourceDictionary;

        internal static ResourceDictionary Resources
        {
            get
            {
                // Loaded on first use and shared by every control.
                if (mResourceDictionary == null)
                {
                    System.Uri uri = new System.Uri("/AmWindows;component/Resource/ModuleResource.xaml", System.UriKind.Relative);
                    mResourceDictionary = (ResourceDictionary)Application.LoadComponent(uri);
                }
                return mResourceDictionary;
            }
        }
    }
}
