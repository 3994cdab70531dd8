// Plain stand-in for the CAD host's drawing database (the host is not rebuilt here).
using System;

namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// How an object is opened.
    /// </summary>
    public enum OpenMode
    {
        /// <summary>For reading.</summary>
        ForRead,
        /// <summary>For writing.</summary>
        ForWrite,
        /// <summary>For notification.</summary>
        ForNotify
    }

    /// <summary>
    /// Identifies an object of a database.
    /// </summary>
    public struct ObjectId
    {
        internal DBObject mObject;

        internal ObjectId(DBObject obj)
        {
            mObject = obj;
        }

        /// <summary>
        /// True when the id names no object.
        /// </summary>
        public bool IsNull
        {
            get { return mObject == null; }
        }
    }

    /// <summary>
    /// A drawing's database. It holds the layout dictionary, with the model layout in it.
    /// </summary>
    public class Database
    {
        private DBDictionary mLayoutDictionary = new DBDictionary();
        private TransactionManager mTransactionManager = new TransactionManager();

        /// <summary>
        /// Creates a database whose layout dictionary holds the "Model" layout.
        /// </summary>
        public Database()
        {
            mLayoutDictionary.SetAt("Model", new Layout());
        }

        /// <summary>
        /// The id of the layout dictionary.
        /// </summary>
        public ObjectId LayoutDictionaryId
        {
            get { return mLayoutDictionary.ObjectId; }
        }

        /// <summary>
        /// Starts the transactions objects are read through.
        /// </summary>
        public TransactionManager TransactionManager
        {
            get { return mTransactionManager; }
        }
    }

    /// <summary>
    /// Starts transactions.
    /// </summary>
    public class TransactionManager
    {
        /// <summary>
        /// Starts a transaction.
        /// </summary>
        public Transaction StartTransaction()
        {
            return new Transaction();
        }

        /// <summary>
        /// Starts a transaction that opens and closes objects directly.
        /// </summary>
        public Transaction StartOpenCloseTransaction()
        {
            return new Transaction();
        }
    }

    /// <summary>
    /// Opens objects by id. Changes apply at once; there is no undo.
    /// </summary>
    public class Transaction : IDisposable
    {
        /// <summary>
        /// Returns the object an id names.
        /// </summary>
        /// <exception cref="Runtime.Exception">The id is null.</exception>
        public DBObject GetObject(ObjectId id, OpenMode mode)
        {
            if (id.IsNull)
            {
                throw new Runtime.Exception("Null object id");
            }
            return id.mObject;
        }

        /// <summary>
        /// Ends the transaction, keeping its changes.
        /// </summary>
        public void Commit()
        {
        }

        /// <summary>
        /// Ends the transaction.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
