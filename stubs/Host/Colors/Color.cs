// Plain stand-in for the CAD host's colour type (the host is not rebuilt here).
namespace Autodesk.AutoCAD.Colors
{
    /// <summary>
    /// A host colour. The project only names the type.
    /// </summary>
    public class Color
    {
    }
}
