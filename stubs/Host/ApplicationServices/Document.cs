// Plain stand-in for the CAD host's document (the host is not rebuilt here).
using System.Collections.Generic;
using System.Drawing;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// An open drawing: its database, editor and window, the command macros sent to it, and its
    /// saved views.
    /// </summary>
    public class Document
    {
        private List<string> mMacros = new List<string>();
        private List<SavedView> mSavedViews = new List<SavedView>();

        internal Document(string name)
        {
            Name = name;
            Database = new Database();
            Editor = new Editor();
            Window = new Window();
        }

        /// <summary>
        /// The document's name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// The drawing's database.
        /// </summary>
        public Database Database { get; private set; }

        /// <summary>
        /// The document's command-line editor.
        /// </summary>
        public Editor Editor { get; private set; }

        /// <summary>
        /// The document's window.
        /// </summary>
        public Window Window { get; private set; }

        /// <summary>
        /// The command macros queued on this document, oldest first.
        /// </summary>
        public List<string> Macros
        {
            get { return mMacros; }
        }

        /// <summary>
        /// The drawing's saved views, in their order, for the thumbnail enumerator.
        /// </summary>
        public List<SavedView> SavedViews
        {
            get { return mSavedViews; }
        }

        /// <summary>
        /// True when the drawing is standard content, in which no new view is made.
        /// </summary>
        public bool IsStandardContent { get; set; }

        /// <summary>
        /// Closes the document without saving.
        /// </summary>
        public void CloseAndDiscard()
        {
            Core.Application.DocumentManager.Close(this);
        }
    }

    /// <summary>
    /// A view saved in a drawing, with its thumbnail.
    /// </summary>
    public class SavedView
    {
        /// <summary>
        /// The view's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// True for a view that is not saved yet.
        /// </summary>
        public bool IsUnsaved { get; set; }

        /// <summary>
        /// The view's thumbnail.
        /// </summary>
        public Bitmap Thumbnail { get; set; }
    }
}
