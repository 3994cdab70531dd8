// Plain stand-in for the product's native thumbnail enumerator (the native bridge is not rebuilt
// here). It walks the active document's saved views.
using System.Collections.Generic;
using System.Drawing;
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCADM.Interop.ManagedWrapper
{
    /// <summary>
    /// Enumerates the saved views of the active document, with their thumbnails.
    /// </summary>
    public class mgAcmContentPreviewEnumerator
    {
        /// <summary>
        /// Options for capturing thumbnails.
        /// </summary>
        public enum ThumbnailCaptureFlags
        {
            /// <summary>No option.</summary>
            None = 0
        }

        private List<SavedView> mViews;
        private int mIndex = -1;

        private mgAcmContentPreviewEnumerator(Document doc)
        {
            mViews = doc == null ? new List<SavedView>() : new List<SavedView>(doc.SavedViews);
            isStandardContent = doc != null && doc.IsStandardContent;
        }

        /// <summary>
        /// Starts an enumeration over the active document's saved views (none without a document).
        /// </summary>
        public static mgAcmContentPreviewEnumerator EnumeratePreviewThumbnails(ThumbnailCaptureFlags flags)
        {
            return new mgAcmContentPreviewEnumerator(Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument);
        }

        /// <summary>
        /// True when the document is standard content.
        /// </summary>
        public bool isStandardContent { get; private set; }

        /// <summary>
        /// True when the current view is not saved.
        /// </summary>
        public bool IsUnsavedView
        {
            get { return Current.IsUnsaved; }
        }

        /// <summary>
        /// The current view's name.
        /// </summary>
        public string PreviewName
        {
            get { return Current.Name; }
        }

        /// <summary>
        /// The current view's thumbnail.
        /// </summary>
        public Bitmap Thumbnail
        {
            get { return Current.Thumbnail; }
        }

        private SavedView Current
        {
            get { return mViews[mIndex]; }
        }

        /// <summary>
        /// Goes back to before the first view.
        /// </summary>
        public void reset()
        {
            mIndex = -1;
        }

        /// <summary>
        /// Moves to the next view; false when there is none.
        /// </summary>
        public bool MoveNext()
        {
            if (mIndex < mViews.Count)
            {
                mIndex++;
            }
            return mIndex < mViews.Count;
        }
    }
}
