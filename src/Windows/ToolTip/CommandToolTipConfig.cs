/*
 * Declares a public tooltip configuration type that holds no data and defines no behaviour.
 */
namespace Autodesk.AutoCADM.Windows.ToolTip
{
    public class CommandToolTipConfig
    {
    }
}
