using System.Collections.Generic;
using System.Windows;
using Autodesk.AutoCAD.DatabaseServices;
using acAp = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Autodesk.AutoCAD.Internal.Reactors;
using Autodesk.AutoCAD.Internal;
using acWin = Autodesk.AutoCAD.Windows;

namespace Autodesk.AutoCADM.Windows.Controls
{
    public abstract class BasePreviewDataManager
    {
        #region Init
        public abstract List<ContentPreviewData> GetListBoxData(int iLevel, int iPrevLevelItem);

        #endregion Init
        #region Free
        /// <summary>
        /// Derived class should override this method to free up
        /// any data that needs to be freed.
        /// </summary>
        public virtual void FreeData()
        { }

        #endregion Free
        #region Idle

        /// <summary>
        /// Derived class should override this method to handle OnIdle
        /// and perform desired action.
        /// </summary>
        public virtual void OnIdle()
        { }

        #endregion Idle
    }

    /// <summary>
    /// Tracks whether layouts changed so previews can be refreshed. The state moves from
    /// not-modified to a modified value, and ResetState returns it after handling.
    /// </summary>
    public class BasePreviewLayoutEventsListener
    {
        BasePreviewLayoutUpdateState mState;

        DictionaryEventManager mDbEvents;
        Database mDb;

        int mnItem;

        public BasePreviewLayoutUpdateState State
        {
            get { return mState; }
        }

        public void ResetState()
        {
            mState = BasePreviewLayoutUpdateState.eNotModified;
        }

        public BasePreviewLayoutEventsListener(Database db)
        {
            SubscribeLayoutEvents(db);
        }

        /// <summary>
        /// Frees previously held database events and stores the
        /// new database, then watches its layout dictionary.
        /// </summary>
        /// <param name="db"></param>
        private void SubscribeLayoutEvents(Database db)
        {
            // A null database keeps the earlier subscription and database.
            if (db == null)
            {
                return;
            }

            // free up previously held database events
            if (mDbEvents != null)
            {
                mDbEvents.Dispose();
                mDbEvents = null;
            }

            mDb = db;
            mDbEvents = new DictionaryEventManager(db, db.LayoutDictionaryId);
            mDbEvents.ObjectModified += DbEvents_ObjectModified;
            mDbEvents.DictionaryModified += DbEvents_DictionaryModified;
        }

        public void UnsubscribeLayoutEvents()
        {
            // Returns early when there are no events, so mDb is kept in that case.
            if (mDbEvents == null)
            {
                return;
            }

            mDbEvents.Dispose();
            mDbEvents = null;

            mDb = null;
        }

        /// Layout object is modified
        /// 
        private void DbEvents_ObjectModified(object sender, System.EventArgs e)
        {
            // Only upgrades from not-modified, so an earlier dictionary-modified state is not
            // downgraded by a plain object change.
            if (mState == BasePreviewLayoutUpdateState.eNotModified)
            {
                mState = BasePreviewLayoutUpdateState.eLayoutModified;
            }
        }

        /// Layout dictionary is modified
        /// Test to see if the total number of layouts has changed
        /// 
        private void DbEvents_DictionaryModified(object sender, System.EventArgs e)
        {
            int iItem = BasePreviewManagerUtility.GetItemCount(mDb);

            // A change in layout count means items were added or removed, which needs a rebuild;
            // otherwise only contents changed, which does not downgrade an earlier rebuild.
            // mnItem starts at 0, so the first check flags any non-empty dictionary as changed.
            if (iItem != mnItem)
            {
                mState = BasePreviewLayoutUpdateState.eLayoutDictionaryModified;
                mnItem = iItem;
            }
            else if (mState == BasePreviewLayoutUpdateState.eNotModified)
            {
                mState = BasePreviewLayoutUpdateState.eLayoutModified;
            }
        }
    }
}
