/*
 * Reports whether a preview's layouts are unchanged, a single layout changed, or the layout
 * dictionary changed.
 */
using Autodesk.AutoCAD.DatabaseServices;


namespace Autodesk.AutoCADM.Windows.Controls
{
    public enum BasePreviewLayoutUpdateState
    {
        eNotModified = 0,
        eLayoutModified = 1,
        eLayoutDictionaryModified = 2,
    }
}
