// Plain stand-in for the CAD host's document collection (the host is not rebuilt here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// Handles a document activation.
    /// </summary>
    public delegate void DocumentCollectionEventHandler(object sender, DocumentCollectionEventArgs e);

    /// <summary>
    /// Handles a document being closed.
    /// </summary>
    public delegate void DocumentDestroyedEventHandler(object sender, DocumentDestroyedEventArgs e);

    /// <summary>
    /// The document an event is about.
    /// </summary>
    public class DocumentCollectionEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for a document.
        /// </summary>
        public DocumentCollectionEventArgs(Document document)
        {
            Document = document;
        }

        /// <summary>
        /// The document.
        /// </summary>
        public Document Document { get; private set; }
    }

    /// <summary>
    /// The name of a document being closed.
    /// </summary>
    public class DocumentDestroyedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates the arguments for a closing document.
        /// </summary>
        public DocumentDestroyedEventArgs(string fileName)
        {
            FileName = fileName;
        }

        /// <summary>
        /// The document's name.
        /// </summary>
        public string FileName { get; private set; }
    }

    /// <summary>
    /// The open documents, in opening order, and the active one.
    /// </summary>
    public class DocumentCollection : IEnumerable
    {
        private List<Document> mDocuments = new List<Document>();
        private Document mActive;

        /// <summary>
        /// Raised when another document becomes the active one.
        /// </summary>
        public event DocumentCollectionEventHandler DocumentActivated;

        /// <summary>
        /// Raised when a document closes, before it leaves the collection.
        /// </summary>
        public event DocumentDestroyedEventHandler DocumentDestroyed;

        /// <summary>
        /// The number of open documents.
        /// </summary>
        public int Count
        {
            get { return mDocuments.Count; }
        }

        /// <summary>
        /// The active document, or null when none is open. Setting it activates an open document.
        /// </summary>
        public Document MdiActiveDocument
        {
            get { return mActive; }
            set
            {
                if (value == mActive || (value != null && !mDocuments.Contains(value)))
                {
                    return;
                }
                mActive = value;
                if (value != null && DocumentActivated != null)
                {
                    DocumentActivated(this, new DocumentCollectionEventArgs(value));
                }
            }
        }

        /// <summary>
        /// Opens a new, empty document with the given name and activates it.
        /// </summary>
        public Document Add(string name)
        {
            Document doc = new Document(name);
            mDocuments.Add(doc);
            MdiActiveDocument = doc;
            return doc;
        }

        /// <summary>
        /// Enumerates the open documents.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return mDocuments.GetEnumerator();
        }

        internal void Close(Document doc)
        {
            if (!mDocuments.Contains(doc))
            {
                return;
            }
            if (DocumentDestroyed != null)
            {
                DocumentDestroyed(this, new DocumentDestroyedEventArgs(doc.Name));
            }
            mDocuments.Remove(doc);
            if (mActive == doc)
            {
                mActive = null;
                MdiActiveDocument = mDocuments.Count > 0 ? mDocuments[mDocuments.Count - 1] : null;
            }
        }
    }
}
