/*
 * Defines an internal tooltip helper class whose only declared member is a public constructor that
 * does nothing.
 */
using System.Windows;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCADM.Windows.ToolTip
{
    class ToolTipUtil
    {
        public ToolTipUtil()
        {
        }
    }
}
