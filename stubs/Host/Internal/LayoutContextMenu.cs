// Plain stand-in for the CAD host's layout-tab context menu (the host is not rebuilt here).
using System;
using System.Collections.Generic;
using Autodesk.AutoCAD.Internal.LayoutTabCtrl;

namespace Autodesk.AutoCAD.Internal.LayoutTabCtrl
{
    /// <summary>
    /// The commands of the layout-tab context menu.
    /// </summary>
    public enum Menu
    {
        /// <summary>Rename the layout.</summary>
        RENAME,
        /// <summary>Regenerate the previews.</summary>
        GENERATE,
        /// <summary>Show the layout's properties.</summary>
        PROPERTIES,
        /// <summary>Delete the layout.</summary>
        DELETE,
        /// <summary>Copy the layout.</summary>
        COPY
    }
}

namespace Autodesk.AutoCAD.Internal
{
    /// <summary>
    /// The layout-tab context menu: the entries it shows, and the callback that runs the chosen
    /// one.
    /// </summary>
    public class LayoutContextMenu
    {
        private Func<Menu, bool> mCallback;
        private List<Menu> mEntries = new List<Menu>();

        /// <summary>
        /// Creates the menu with every entry; the callback runs a chosen command.
        /// </summary>
        public LayoutContextMenu(Func<Menu, bool> callback)
        {
            mCallback = callback;
            Reset();
        }

        /// <summary>
        /// The item the menu was last shown for, or -1.
        /// </summary>
        public int ShownItem { get; private set; }

        /// <summary>
        /// Puts every entry back.
        /// </summary>
        public void Reset()
        {
            mEntries.Clear();
            mEntries.AddRange((Menu[])Enum.GetValues(typeof(Menu)));
            ShownItem = -1;
        }

        /// <summary>
        /// Removes entries.
        /// </summary>
        public void Remove(params Menu[] entries)
        {
            foreach (Menu entry in entries)
            {
                mEntries.Remove(entry);
            }
        }

        /// <summary>
        /// Shows the menu for an item.
        /// </summary>
        public void Show(int item)
        {
            ShownItem = item;
        }

        /// <summary>
        /// Chooses an entry, as the user would: runs the callback and returns its answer, or false
        /// when the menu doesn't show the entry.
        /// </summary>
        public bool Choose(Menu entry)
        {
            return mEntries.Contains(entry) && mCallback(entry);
        }
    }
}
