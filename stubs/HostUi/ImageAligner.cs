// Plain stand-in for the host's UI toolkit (its image holder); the host is not rebuilt here.
using System.Windows.Controls;

namespace Autodesk.Internal.Windows
{
    /// <summary>
    /// Holds one image (its Child), as the content of a button.
    /// </summary>
    public class ImageAligner : Decorator
    {
    }
}
