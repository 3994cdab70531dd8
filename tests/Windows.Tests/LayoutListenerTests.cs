using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCADM.Windows.Controls;
using Xunit;

namespace Autodesk.AutoCADM.Windows.Tests
{
    /// <summary>
    /// BasePreviewLayoutEventsListener, driven by layout changes in a stand-in database.
    /// </summary>
    public class LayoutListenerTests
    {
        #region Helpers
        private static DBDictionary Layouts(Database db)
        {
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                return (DBDictionary)transaction.GetObject(db.LayoutDictionaryId, OpenMode.ForWrite);
            }
        }
        #endregion

        [Fact]
        public void ChangedLayoutIsReportedUntilReset()
        {
            Database db = new Database();
            Layout layout = new Layout();
            Layouts(db).SetAt("Layout1", layout);
            BasePreviewLayoutEventsListener listener = new BasePreviewLayoutEventsListener(db);
            Assert.Equal(BasePreviewLayoutUpdateState.eNotModified, listener.State);

            // A property change on a layout in the dictionary counts as a layout change.
            layout.TabSelected = true;
            Assert.Equal(BasePreviewLayoutUpdateState.eLayoutModified, listener.State);

            listener.ResetState();
            Assert.Equal(BasePreviewLayoutUpdateState.eNotModified, listener.State);
        }

        [Fact]
        public void LayoutCountChangeIsReportedAndNotDowngraded()
        {
            Database db = new Database();
            Layout layout = new Layout();
            Layouts(db).SetAt("Layout1", layout);
            BasePreviewLayoutEventsListener listener = new BasePreviewLayoutEventsListener(db);

            // The count goes from one to two, so the dictionary state is reported.
            Layouts(db).SetAt("Layout2", new Layout());
            Assert.Equal(BasePreviewLayoutUpdateState.eLayoutDictionaryModified, listener.State);
            // A smaller change after a count change keeps the larger state.
            layout.TabSelected = true;
            Assert.Equal(BasePreviewLayoutUpdateState.eLayoutDictionaryModified, listener.State);
            // A second dictionary change at the same count keeps the rebuild.
            Layouts(db).SetAt("Layout2", new Layout());
            Assert.Equal(BasePreviewLayoutUpdateState.eLayoutDictionaryModified, listener.State);

            // Same count as at the last check: only the contents changed.
            listener.ResetState();
            // The last check saw two layouts; replacing Layout2 leaves two, so only
            // eLayoutModified is reported.
            Layouts(db).SetAt("Layout2", new Layout());
            Assert.Equal(BasePreviewLayoutUpdateState.eLayoutModified, listener.State);

            // Removing Layout2 drops the count from two to one.
            Layouts(db).Remove("Layout2");
            Assert.Equal(BasePreviewLayoutUpdateState.eLayoutDictionaryModified, listener.State);
        }

        [Fact]
        public void UnsubscribedListenerIgnoresChanges()
        {
            Database db = new Database();
            Layout layout = new Layout();
            Layouts(db).SetAt("Layout1", layout);
            BasePreviewLayoutEventsListener listener = new BasePreviewLayoutEventsListener(db);

            listener.UnsubscribeLayoutEvents();
            layout.TabSelected = true;
            // Both a layout change and a count change from one to two go unnoticed after
            // unsubscribing.
            Layouts(db).SetAt("Layout2", new Layout());
            Assert.Equal(BasePreviewLayoutUpdateState.eNotModified, listener.State);
        }
    }
}
