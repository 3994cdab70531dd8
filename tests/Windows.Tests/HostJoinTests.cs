using System.Reflection;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCADM.Windows.AppFrame;
using Autodesk.AutoCADM.Windows.Controls;
using Xunit;
using AcadApp = Autodesk.AutoCAD.ApplicationServices.Core.Application;

// The tests share the host stand-in's documents and system variables: run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Autodesk.AutoCADM.Windows.Tests
{
    /// <summary>
    /// The non-visual code of src/Windows that joins the host: command macros, the document lookup,
    /// the layout count and the help button.
    /// </summary>
    public class HostJoinTests
    {
        #region Helpers
        /// <summary>
        /// Closes every document, then opens one per name; the last one is active.
        /// </summary>
        private static Document[] OpenOnly(params string[] names)
        {
            // The loop ends only if each CloseAndDiscard removes the active document from the
            // manager and another one, if any, becomes active.
            while (AcadApp.DocumentManager.Count > 0)
            {
                AcadApp.DocumentManager.MdiActiveDocument.CloseAndDiscard();
            }
            Document[] docs = new Document[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Documents are added in name order, and GetDocument's index follows this order:
                // docs[i] is the i-th added.
                docs[i] = AcadApp.DocumentManager.Add(names[i]);
            }
            return docs;
        }

        private static string RunAndGetLastMacro(Document doc, string macro)
        {
            // The new macro lands at the old count: with no macros before, it is Macros[0].
            int before = doc.Macros.Count;
            Assert.True(BasePreviewManagerUtility.RunCommand(macro, "Test", false, true, true));
            // Exactly one macro must be added per call, so a run that sent nothing or sent twice
            // fails here.
            Assert.Equal(before + 1, doc.Macros.Count);
            return doc.Macros[before];
        }
        #endregion

        #region Command macros
        [Fact]
        public void RunCommandSendsTheMacroToTheActiveDocumentAfterTwoCancels()
        {
            Document[] docs = OpenOnly("A", "B");

            // The macro gains two leading \x03 characters and reaches only B, the last opened and
            // so the active document; A stays untouched.
            Assert.Equal("\x03\x03_amCSwitchView _S Front\n", RunAndGetLastMacro(docs[1], "_amCSwitchView _S Front\n"));
            Assert.Empty(docs[0].Macros);
        }

        /// <summary>
        /// Each case starts with an apostrophe, an asterisk or \x03, or already holds ^C^C, and
        /// each comes back unchanged.
        /// </summary>
        [Theory]
        [InlineData("'_ZOOM ")]
        [InlineData("*_CANCEL ")]
        [InlineData("\x03_LINE ")]
        [InlineData("_LINE ^C^C_CIRCLE ")]
        public void NoCancelIsAddedToATransparentRepeatingOrCancellingMacro(string macro)
        {
            Document[] docs = OpenOnly("A");

            Assert.Equal(macro, RunAndGetLastMacro(docs[0], macro));
        }

        [Fact]
        public void NothingIsSentForAnEmptyMacroOrWithoutAnActiveDocument()
        {
            Document[] docs = OpenOnly("A");
            // RunCommand reports true even when an empty or null macro leads to nothing being
            // sent.
            Assert.True(BasePreviewManagerUtility.RunCommand("", "Test", false, true, true));
            Assert.True(BasePreviewManagerUtility.RunCommand(null, "Test", false, true, true));
            Assert.Empty(docs[0].Macros);

            // With no names, every document is closed and none is active; the call below must
            // still return true rather than throw.
            OpenOnly();
            Assert.True(BasePreviewManagerUtility.RunCommand("_LINE ", "Test", false, true, true));
        }
        #endregion

        #region Documents and layouts
        [Fact]
        public void GetDocumentFindsADocumentByPositionAndNothingOutOfRange()
        {
            Document[] docs = OpenOnly("A", "B", "C");

            Assert.Same(docs[0], BasePreviewManagerUtility.GetDocument(0));
            Assert.Same(docs[2], BasePreviewManagerUtility.GetDocument(2));
            // Index 3 equals the count of three documents, so it is just past the end.
            Assert.Null(BasePreviewManagerUtility.GetDocument(3));
            Assert.Null(BasePreviewManagerUtility.GetDocument(-1));
        }

        [Fact]
        public void GetItemCountCountsTheLayoutsOfADatabase()
        {
            Database db = new Database();
            using (Transaction transaction = db.TransactionManager.StartTransaction())
            {
                DBDictionary layouts = (DBDictionary)transaction.GetObject(db.LayoutDictionaryId, OpenMode.ForWrite);
                layouts.SetAt("Layout1", new Layout());
                layouts.SetAt("Layout2", new Layout());
                transaction.Commit();
            }

            // Two layouts are added yet 3 is expected, so the fresh database already holds one
            // layout that is counted too; a null database counts as 0.
            Assert.Equal(3, BasePreviewManagerUtility.GetItemCount(db));
            Assert.Equal(0, BasePreviewManagerUtility.GetItemCount(null));
        }
        #endregion

        #region Help button
        [Fact]
        public void InitHelpButtonRunsOnce()
        {
            // GetField returns null if the private field is renamed, and GetValue below then
            // throws, failing the test.
            FieldInfo initialised = typeof(HelpButtonServices).GetField("m_bInitHelpButton", BindingFlags.NonPublic | BindingFlags.Static);

            HelpButtonServices.InitHelpButton();
            // The second call must not fail; the assertion checks only that the flag ends up true.
            HelpButtonServices.InitHelpButton();

            Assert.True((bool)initialised.GetValue(null));
        }
        #endregion
    }
}
