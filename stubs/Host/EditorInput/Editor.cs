// Plain stand-in for the CAD host's command-line editor (the host is not rebuilt here).
using System.Collections.Generic;

namespace Autodesk.AutoCAD.EditorInput
{
    /// <summary>
    /// A document's command line: whether a command runs, and the messages written to it.
    /// </summary>
    public class Editor
    {
        private List<string> mMessages = new List<string>();

        internal Editor()
        {
            IsQuiescent = true;
        }

        /// <summary>
        /// True when no command is running. The host (or a test) sets it.
        /// </summary>
        public bool IsQuiescent { get; set; }

        /// <summary>
        /// The messages written, oldest first.
        /// </summary>
        public List<string> Messages
        {
            get { return mMessages; }
        }

        /// <summary>
        /// Writes a message to the command line.
        /// </summary>
        public void WriteMessage(string message)
        {
            mMessages.Add(message);
        }
    }
}
