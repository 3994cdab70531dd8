using System.Windows.Controls.Primitives;

namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// The drop-down part of a gallery's button; the gallery gives it the VToggleButton or
    /// HToggleButton template of Module.Resources.
    /// </summary>
    public class AcmToggleButton : ToggleButton
    {
    }
}
