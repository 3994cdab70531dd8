/*
 * Loads the string resource dictionary from the AmWindows assembly on first access and caches it
 * in a static field for every later lookup.
 */
using acAp = Autodesk.AutoCAD.ApplicationServices;
using System;
using System.Windows;

namespace Autodesk.AutoCADM.Windows.Controls
{
    public class CVModule
    {
        private static ResourceDictionary mResourceDictionary;

        internal static ResourceDictionary Resources
        {
            get
            {
                if(mResourceDictionary == null)
                {
                    System.Uri uri = new System.Uri("/AmWindows;component/Resource/StringResource.xaml", System.UriKind.Relative);
                    // The direct cast throws if the loaded XAML root is not a ResourceDictionary.
                    mResourceDictionary = (ResourceDictionary)Application.LoadComponent(uri);
                }
                return mResourceDictionary;
            }
        }
    }
}
