using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.ComponentModel;
using Autodesk.Windows.Media;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Windows.Data;
using System.IO;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// Singleton that follows the COLORTHEME system variable. On a theme change it raises
    /// PropertyChanged for "Images" and "Colors", so bindings such as "Colors[name]" re-read their
    /// indexers under the new theme.
    /// </summary>
    public class ObservableThemedSource : INotifyPropertyChanged
    {
        private static ObservableThemedSource mInstance;
        //singleton instance
        public static ObservableThemedSource Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ObservableThemedSource();
                }
                return mInstance;
            }
        }
        private ObservableThemedSource()
        {
            // Monitor changes to COLORTHEME
            SystemVariable colortheme = Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.SystemVariables["COLORTHEME"];
            // If COLORTHEME is not found, mCurrentTheme keeps the enum default and theme changes
            // are never observed.
            if (colortheme != null)
            {
                // Value arrives boxed, so it is unboxed as short before converting to the enum.
                mCurrentTheme = (ColorThemeEnum)(short)colortheme.Value;
                colortheme.PropertyChanged += NotifyColorThemeChanged;
            }
        }

        private ColorThemeEnum mCurrentTheme;
        public ColorThemeEnum CurrentTheme
        {
            get { return mCurrentTheme; }
        }

        private void NotifyColorThemeChanged(object sender, PropertyChangedEventArgs e)
        {
            //Update current value. This value should not be stored in binding resources 
            //for the purpose of this sample since the sender can be used to have access 
            //to the current value.
            SystemVariable variable = sender as SystemVariable;
            if (variable != null)
            {
                // A sender that is not a SystemVariable leaves the stored theme unchanged, but
                // both notifications are still raised.
                mCurrentTheme = (ColorThemeEnum)(short)variable.Value;
            }

            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Images"));
                PropertyChanged(this, new PropertyChangedEventArgs("Colors"));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The provider objects hold no theme state and read Instance.CurrentTheme on every lookup,
        /// so one shared instance serves every theme.
        /// </summary>
        private static ThemedImageSource mThemedImageSource;
        public ThemedImageSource Images
        {
            get
            {
                if (mThemedImageSource == null)
                {
                    mThemedImageSource = new ThemedImageSource();
                }
                return mThemedImageSource;
            }
        }

        private static ThemedImageUri mThemedImageUri;
        public ThemedImageUri Uris
        {
            get
            {
                if (mThemedImageUri == null)
                {
                    mThemedImageUri = new ThemedImageUri();
                }

                return mThemedImageUri;
            }
        }

        private static ThemedColorSource mThemedColorSource;
        public ThemedColorSource Colors
        {
            get
            {
                if (mThemedColorSource == null)
                {
                    mThemedColorSource = new ThemedColorSource();
                }

                return mThemedColorSource;
            }
        }
    } // public class ObservableThemedSource

    public class ThemedColorSource
    {
        /// <summary>
        /// Key is the name plus a theme suffix, e.g. "Border" becomes "BorderDark" or
        /// "BorderLight". Any other theme value uses the bare name. The cast throws if the resource
        /// is not a Brush.
        /// </summary>
        public Brush this[string value]
        {
            get
            {
                string resourceKey = value;
                if (ColorThemeEnum.ColorThemeDark == ObservableThemedSource.Instance.CurrentTheme)
                {
                    resourceKey += "Dark";
                }
                if (ColorThemeEnum.ColorThemeLight == ObservableThemedSource.Instance.CurrentTheme)
                {
                    resourceKey += "Light";
                }
                return (Brush)Module.Resources[resourceKey];
            }
        }

        public Binding ColorResourceBinding(string colorResName)
        {
            // Path goes through the Colors indexer on the singleton, so the binding is refreshed
            // when "Colors" is raised.
            Binding colorBinding = new Binding("Colors[" + colorResName + "]");
            colorBinding.Source = ObservableThemedSource.Instance;
            return colorBinding;
        }
    };

    /// <summary>
    /// Image Uri Path provider the source supports controlling the current theme by changing 
    /// the verbosity of image. For example 
    /// first <Image UriSource = ObservableThemedSource.Uris[res://MyResources/MyImage.png]>
    /// will be changed to MyImage_light.png if the current theme is light
    /// and remains this way if the current theme is dark.
    /// In addition this provides a path for images that might not come from a binding source
    /// such as tooltip images.
    /// </summary>
    public class ThemedImageUri
    {
        public ThemedImageUri()
        {
        }

        public Uri this[string value]
        {
            get
            {
                Uri uri;
                GetImageSource(value, out uri);
                return uri;
            }
        }

        /// <summary>
        /// Only the light theme rewrites the path, and only for the res scheme. Other schemes and
        /// themes pass through unchanged. new Uri throws UriFormatException for a relative or
        /// malformed string.
        /// </summary>
        private void GetImageSource(string str, out Uri uri)
        {
            if (ColorThemeEnum.ColorThemeLight == ObservableThemedSource.Instance.CurrentTheme)
            {
                Uri tempUri = new Uri(str);
                if (tempUri.Scheme == "res")
                {
                    // Folders are skipped: the first segment with an extension names the file,
                    // e.g. "acadm.dll/" in "res:///acadm.dll/$10/..." or "MyImage.png".
                    int iSegment = 1;
                    while (iSegment < tempUri.Segments.Length - 1 && !Path.HasExtension(tempUri.Segments[iSegment].TrimEnd('/')))
                    {
                        iSegment++;
                    }
                    string strFileName = tempUri.Segments[iSegment];
                    // Drops the last character of the segment before taking the extension.
                    strFileName = strFileName.Remove(strFileName.Length - 1);
                    string stExtension = Path.GetExtension(strFileName);
                    str = str.Insert(str.IndexOf(stExtension), "_light");
                }
            }
            uri = new Uri(str);
        }
    }; // ThemedImageUri  

    public class ThemedImageSource : ThemedImageUri
    {
        public ImageSource this[string value]
        {
            get
            {
                //Parse Image uri to remove the size suffix as we don't support it yet.
                string[] segments = value.Split('/');
                int size = 0;
                // A positive integer last segment is treated as a size and dropped, e.g.
                // ".../MyImage.png/16" becomes ".../MyImage.png". Zero, negative or non-numeric
                // segments are kept.
                if((segments.Length > 1) && int.TryParse(segments[segments.Length-1], out size) && (size > 0))
                {
                    value = string.Join("/", segments, 0, segments.Length - 1);
                }
                // A new bitmap is built on every lookup; nothing is cached.
                AdaptiveBitmap bitmapImage = new AdaptiveBitmap();
                bitmapImage.UriSource = base[value];
                return bitmapImage;
            }
        }
    }; // ThemedImageSource

}
