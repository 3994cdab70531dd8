/*
 * Lists how a gallery control is shown: none, window, split button or drop-down button.
 */
namespace Autodesk.AutoCADM.Windows
{
    public enum GalleryControlMode
    {
        None = 0,
        Window = 1,
        SplitButton = 2,
        DropDownButton = 3
    }
}
