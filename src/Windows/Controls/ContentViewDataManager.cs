/*
 * Supplies the content view's preview list for the active document. At level 0 it builds entries
 * through BasePreviewManagerUtility and keeps the list for later refreshes and for FreeData. While
 * it fills the list, it sets the owning ContentViewManager's GettingListBoxData flag and copies
 * the StandardContent flag back to it. Other levels get an empty list.
 */
using System.Collections.Generic;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Application;

namespace Autodesk.AutoCADM.Windows.Controls
{
    class ContentViewDataManager : BasePreviewDataManager
    {
        private List<ContentPreviewData> mLayoutDataList = null;
        private ContentViewManager mContentViewManager = null;

        public List<ContentPreviewData> LayoutDataList
        {
            get
            {
                return mLayoutDataList;
            }
        }

        public ContentViewDataManager(ContentViewManager contentViewManager)
        {
            mContentViewManager = contentViewManager;
        }

        /// <summary>
        /// Runs the base cleanup and then empties the kept list; the list object itself stays in
        /// place.
        /// </summary>
        public override void FreeData()
        {
            base.FreeData();
            if (mLayoutDataList != null)
            {
                mLayoutDataList.Clear();
            }
        }

        /// <summary>
        /// Refills the existing entries from a new thumbnail enumeration instead of building new
        /// ones, then stores the standard-content result back on the manager.
        /// </summary>
        public void RefreshLayoutData(bool bRegenAll)
        {
            // Indicates it is in progress
            mContentViewManager.GettingListBoxData = true;

            Document doc = AcadApp.DocumentManager.MdiActiveDocument;
            bool bStandardContent = mContentViewManager.StandardContent;
            BasePreviewManagerUtility.UpdatePreviewDataForImages(mLayoutDataList, ref bStandardContent, doc, bRegenAll);
            mContentViewManager.StandardContent = bStandardContent;
        }

        public override List<ContentPreviewData> GetListBoxData(int iLevel, int iPrevLevelItem)
        {
            List<ContentPreviewData> qvLayoutList = new List<ContentPreviewData>();

            // Only the root level has data; any other level returns a new empty list and leaves
            // the kept list unchanged.
            if (iLevel == 0)
            {
                // Indicates it is in progress
                mContentViewManager.GettingListBoxData = true;

                // Get the root screen
                Document doc = AcadApp.DocumentManager.MdiActiveDocument;
                bool bStandardContent = mContentViewManager.StandardContent;
                BasePreviewManagerUtility.AddPreviewDataForLayoutImages(qvLayoutList, ref bStandardContent, doc, iLevel);

                // When the manager asks for updated data, the new entries are filled a second time
                // from a fresh enumeration.
                if (mContentViewManager.UpdateData == true)
                {
                    BasePreviewManagerUtility.UpdatePreviewDataForImages(qvLayoutList, ref bStandardContent, doc, false);
                }

                // The list is kept before the progress flag is cleared, so a later
                // RefreshLayoutData works on these entries.
                mLayoutDataList = qvLayoutList;
                mContentViewManager.GettingListBoxData = false;
                mContentViewManager.StandardContent = bStandardContent;
            }

            return qvLayoutList;
        }
    }
}
