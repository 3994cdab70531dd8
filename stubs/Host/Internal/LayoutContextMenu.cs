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
    /// The layout-tab context menu and the entries it shows.
    /// </summary>
    public class LayoutContextMenu
    {
        private List<Menu> mEntries = new List<Menu>();

        /// <summary>
        /// Creates the menu with every entry; the host runs the callback for a chosen command.
        /// </summary>
        public LayoutContextMenu(Func<Menu, bool> callback)
        {
            Reset();
        }

        /// <summary>
        /// Puts every entry back.
        /// </summary>
        public void Reset()
        {
            mEntries.Clear();
            mEntries.AddRange((Menu[])Enum.GetValues(typeof(Menu)));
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
        /// Shows the menu for an item; the stand-in has no screen to show it on.
        /// </summary>
        public void Show(int item)
        {
        }
    }
}
