// Plain stand-in for the CAD host's runtime exception (the host is not rebuilt here).
namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>
    /// An error the host reports.
    /// </summary>
    public class Exception : System.Exception
    {
        /// <summary>
        /// Creates the exception with a message.
        /// </summary>
        public Exception(string message) : base(message)
        {
        }
    }
}
