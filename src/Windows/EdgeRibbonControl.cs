/*
 * Sets up a symbol gallery for edge symbols by assigning its library type, its command (with a
 * trailing carriage return), label, icons and macro id, and calls Init last because Init reads
 * them.
 */
namespace Autodesk.AutoCADM.Windows
{
    public class EdgeRibbonControl : SymbolLibraryControl
    {
        public EdgeRibbonControl()
            : base()
        {
            this.SymbolType = Autodesk.AutoCADM.Interop.Ribbon.SymbolLibData.GetEdgeType();
            this.CmdStr = "_amedgesym" + "\r";
            this.LabelText = Properties.Resources.IDS_RIBBON_EDGE_LABEL;
            this.ImageUri = "res:///acadm.dll/$10/$RC_EDGE_16/22";
            this.MenuImageUri = "res:///acadm.dll/$10/$RC_EDGE_16/22";
            this.mMacroId = "amid_amedgesym";
            Init();
        }
    }
}
