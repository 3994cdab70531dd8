// Plain stand-in for the CAD host's database objects (the host is not rebuilt here).
using System;
using System.Collections;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// An object of a database. Raises Modified when it changes.
    /// </summary>
    public class DBObject : IDisposable
    {
        /// <summary>
        /// Creates an object with its own id.
        /// </summary>
        public DBObject()
        {
            ObjectId = new ObjectId(this);
        }

        /// <summary>
        /// Raised after the object changes.
        /// </summary>
        public event EventHandler Modified;

        /// <summary>
        /// The object's id.
        /// </summary>
        public ObjectId ObjectId { get; private set; }

        /// <summary>
        /// Closes the object.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Raises Modified.
        /// </summary>
        protected void OnModified()
        {
            if (Modified != null)
            {
                Modified(this, EventArgs.Empty);
            }
        }
    }

    /// <summary>
    /// A name and the id of the object stored under it.
    /// </summary>
    public struct DBDictionaryEntry
    {
        /// <summary>
        /// Creates an entry.
        /// </summary>
        public DBDictionaryEntry(string key, ObjectId value)
        {
            Key = key;
            Value = value;
        }

        /// <summary>
        /// The name.
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// The object's id.
        /// </summary>
        public ObjectId Value { get; private set; }
    }

    /// <summary>
    /// Objects stored by name, in insertion order. Adding or removing an entry raises Modified;
    /// a change to a stored object raises EntryModified.
    /// </summary>
    public class DBDictionary : DBObject, IEnumerable<DBDictionaryEntry>
    {
        private List<KeyValuePair<string, DBObject>> mEntries = new List<KeyValuePair<string, DBObject>>();

        internal event EventHandler EntryModified;

        /// <summary>
        /// The number of entries.
        /// </summary>
        public int Count
        {
            get { return mEntries.Count; }
        }

        /// <summary>
        /// Stores an object under a name, replacing any object stored there, and returns its id.
        /// </summary>
        public ObjectId SetAt(string key, DBObject value)
        {
            int index = mEntries.FindIndex(e => e.Key == key);
            if (index >= 0)
            {
                mEntries[index].Value.Modified -= Entry_Modified;
                mEntries[index] = new KeyValuePair<string, DBObject>(key, value);
            }
            else
            {
                mEntries.Add(new KeyValuePair<string, DBObject>(key, value));
            }
            value.Modified += Entry_Modified;
            OnModified();
            return value.ObjectId;
        }

        /// <summary>
        /// Removes the entry of that name, if any.
        /// </summary>
        public void Remove(string key)
        {
            int index = mEntries.FindIndex(e => e.Key == key);
            if (index >= 0)
            {
                mEntries[index].Value.Modified -= Entry_Modified;
                mEntries.RemoveAt(index);
                OnModified();
            }
        }

        /// <summary>
        /// Enumerates the entries.
        /// </summary>
        public IEnumerator<DBDictionaryEntry> GetEnumerator()
        {
            foreach (KeyValuePair<string, DBObject> entry in mEntries.ToArray())
            {
                yield return new DBDictionaryEntry(entry.Key, entry.Value.ObjectId);
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        private void Entry_Modified(object sender, EventArgs e)
        {
            if (EntryModified != null)
            {
                EntryModified(sender, e);
            }
        }
    }

    /// <summary>
    /// A layout of a drawing.
    /// </summary>
    public class Layout : DBObject
    {
        private bool mTabSelected;

        /// <summary>
        /// True when the layout's tab is selected.
        /// </summary>
        public bool TabSelected
        {
            get { return mTabSelected; }
            set
            {
                if (mTabSelected != value)
                {
                    mTabSelected = value;
                    OnModified();
                }
            }
        }
    }
}
