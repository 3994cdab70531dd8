// Plain stand-in for the CAD host's internal utilities (the host is not rebuilt here).
using Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.AutoCAD.Internal
{
    /// <summary>
    /// Command helpers.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Queues a command macro on the active document (see <see cref="Document.Macros"/>).
        /// </summary>
        /// <exception cref="Runtime.Exception">No document is open.</exception>
        public static void Do_Cmd(string macro, bool restoreSelection, bool menuMacro, bool noEcho, bool synchronous)
        {
            Document doc = ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            if (doc == null)
            {
                throw new Runtime.Exception("No active document");
            }
            doc.Macros.Add(macro);
        }
    }
}
