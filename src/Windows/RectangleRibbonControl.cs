/*
 * Sets up the rectangle gallery's command, label, icons and macro id, and calls Init last because
 * Init reads the image path and macro id.
 */
namespace Autodesk.AutoCADM.Windows
{   
    public class RectangleRibbonControl : RectangleLibraryControl
    {
        public RectangleRibbonControl()
            : base()
        {
            this.CmdStr = "_amrectang";

            this.LabelText = Properties.Resources.IDS_GALLERY_CATEGORY_RECTANGLES;
            this.ImageUri = "res:///acadm.dll/$10/$RC_AMRECTANG_16/22";
            this.MenuImageUri = "res:///acadm.dll/$10/$RC_AMRECTANG_16/22";
            this.mMacroId = "amid_amrectang";
            Init();
        }
    }  
}
