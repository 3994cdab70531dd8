// Plain stand-in for the CAD host's dictionary event manager (the host is not rebuilt here).
using System;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.AutoCAD.Internal.Reactors
{
    /// <summary>
    /// Watches one dictionary of a database: DictionaryModified when entries are added or removed,
    /// ObjectModified when an object stored in it changes. Dispose stops both.
    /// </summary>
    public class DictionaryEventManager : IDisposable
    {
        private DBDictionary mDictionary;

        /// <summary>
        /// Starts watching the dictionary with that id.
        /// </summary>
        public DictionaryEventManager(Database db, ObjectId dictionaryId)
        {
            using (Transaction transaction = db.TransactionManager.StartOpenCloseTransaction())
            {
                mDictionary = (DBDictionary)transaction.GetObject(dictionaryId, OpenMode.ForNotify);
            }
            mDictionary.Modified += Dictionary_Modified;
            mDictionary.EntryModified += Entry_Modified;
        }

        /// <summary>
        /// Raised when an object in the dictionary changes.
        /// </summary>
        public event EventHandler ObjectModified;

        /// <summary>
        /// Raised when the dictionary's entries change.
        /// </summary>
        public event EventHandler DictionaryModified;

        /// <summary>
        /// Stops watching.
        /// </summary>
        public void Dispose()
        {
            if (mDictionary != null)
            {
                mDictionary.Modified -= Dictionary_Modified;
                mDictionary.EntryModified -= Entry_Modified;
                mDictionary = null;
            }
        }

        private void Dictionary_Modified(object sender, EventArgs e)
        {
            if (DictionaryModified != null)
            {
                DictionaryModified(sender, e);
            }
        }

        private void Entry_Modified(object sender, EventArgs e)
        {
            if (ObjectModified != null)
            {
                ObjectModified(sender, e);
            }
        }
    }
}
