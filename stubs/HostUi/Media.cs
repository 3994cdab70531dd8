// Plain stand-in for the host's UI toolkit (colour themes and its adaptive bitmap); the host is not rebuilt here.
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Autodesk.Windows.Media
{
    /// <summary>
    /// The values of the host's colour theme (the COLORTHEME system variable).
    /// </summary>
    public enum ColorThemeEnum
    {
        /// <summary>Dark theme (0).</summary>
        ColorThemeDark = 0,
        /// <summary>Light theme (1).</summary>
        ColorThemeLight = 1
    }

    /// <summary>
    /// A bitmap loaded from a URI. Images kept in the host's native resource modules ("res"
    /// scheme) can't be read here and show as a blank placeholder; other URIs load as usual.
    /// </summary>
    public class AdaptiveBitmap : BitmapSource
    {
        private static BitmapSource mBlank;

        private Uri mUriSource;
        private BitmapSource mSource = Blank;

        #region Properties

        /// <summary>
        /// The image's address; setting it loads the image.
        /// </summary>
        public Uri UriSource
        {
            get { return mUriSource; }
            set
            {
                WritePreamble();
                mUriSource = value;
                mSource = (value == null || (value.IsAbsoluteUri && value.Scheme == "res")) ? Blank : BitmapFrame.Create(value);
                WritePostscript();
            }
        }

        /// <summary>The width in pixels.</summary>
        public override int PixelWidth
        {
            get { return mSource.PixelWidth; }
        }

        /// <summary>The height in pixels.</summary>
        public override int PixelHeight
        {
            get { return mSource.PixelHeight; }
        }

        /// <summary>The horizontal resolution.</summary>
        public override double DpiX
        {
            get { return mSource.DpiX; }
        }

        /// <summary>The vertical resolution.</summary>
        public override double DpiY
        {
            get { return mSource.DpiY; }
        }

        /// <summary>The pixel format.</summary>
        public override PixelFormat Format
        {
            get { return mSource.Format; }
        }

        /// <summary>The palette, if any.</summary>
        public override BitmapPalette Palette
        {
            get { return mSource.Palette; }
        }

        private static BitmapSource Blank
        {
            get
            {
                if (mBlank == null)
                {
                    mBlank = BitmapSource.Create(16, 16, 96, 96, PixelFormats.Bgra32, null, new byte[16 * 16 * 4], 16 * 4);
                    mBlank.Freeze();
                }
                return mBlank;
            }
        }

        #endregion

        #region BitmapSource

        /// <summary>Copies the pixels of a rectangle.</summary>
        public override void CopyPixels(Int32Rect sourceRect, Array pixels, int stride, int offset)
        {
            mSource.CopyPixels(sourceRect, pixels, stride, offset);
        }

        /// <summary>Copies the pixels of a rectangle to a buffer.</summary>
        public override void CopyPixels(Int32Rect sourceRect, IntPtr buffer, int bufferSize, int stride)
        {
            mSource.CopyPixels(sourceRect, buffer, bufferSize, stride);
        }

        /// <summary>Copies all pixels.</summary>
        public override void CopyPixels(Array pixels, int stride, int offset)
        {
            mSource.CopyPixels(pixels, stride, offset);
        }

        /// <summary>Creates an empty bitmap.</summary>
        protected override Freezable CreateInstanceCore()
        {
            return new AdaptiveBitmap();
        }

        /// <summary>Copies another bitmap's image.</summary>
        protected override void CloneCore(Freezable source)
        {
            base.CloneCore(source);
            CopyFrom((AdaptiveBitmap)source);
        }

        /// <summary>Copies another bitmap's image.</summary>
        protected override void CloneCurrentValueCore(Freezable source)
        {
            base.CloneCurrentValueCore(source);
            CopyFrom((AdaptiveBitmap)source);
        }

        /// <summary>Copies another bitmap's image.</summary>
        protected override void GetAsFrozenCore(Freezable source)
        {
            base.GetAsFrozenCore(source);
            CopyFrom((AdaptiveBitmap)source);
        }

        /// <summary>Copies another bitmap's image.</summary>
        protected override void GetCurrentValueAsFrozenCore(Freezable source)
        {
            base.GetCurrentValueAsFrozenCore(source);
            CopyFrom((AdaptiveBitmap)source);
        }

        #endregion

        private void CopyFrom(AdaptiveBitmap source)
        {
            mUriSource = source.mUriSource;
            mSource = source.mSource;
        }
    }
}
