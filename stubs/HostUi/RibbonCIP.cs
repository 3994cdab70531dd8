// Plain stand-in for the product's native bridge (its usage-report servers); nothing is sent anywhere.
namespace Autodesk.AutoCADM.Interop.RibbonCIP
{
    /// <summary>
    /// A usage report of a symbol gallery: the symbol type, and whether the symbol came from the library.
    /// </summary>
    public class SymbolLibRibbonCIPInfo
    {
        /// <summary>
        /// Creates a report.
        /// </summary>
        public SymbolLibRibbonCIPInfo(int type, string name, bool load)
        {
            symType = type;
            Name = name;
            Load = load;
        }

        /// <summary>The symbol type.</summary>
        public int symType { get; set; }

        /// <summary>The name reported.</summary>
        public string Name { get; set; }

        /// <summary>True when the symbol was picked from the library.</summary>
        public bool Load { get; set; }
    }

    /// <summary>
    /// Receives the symbol galleries' usage reports; sends nothing.
    /// </summary>
    public static class SymbolLibRibbonCIPInfoServer
    {
        /// <summary>
        /// Takes a report and drops it.
        /// </summary>
        public static void sendSymbolLibRibbonCIPInfo(SymbolLibRibbonCIPInfo info)
        {
        }
    }

    /// <summary>
    /// A usage report of the rectangle gallery: the symbol type, and whether the item came from the library.
    /// </summary>
    public class RectangleLibRibbonCIPInfo
    {
        /// <summary>
        /// Creates a report.
        /// </summary>
        public RectangleLibRibbonCIPInfo(int type, string name, bool load)
        {
            symType = type;
            Name = name;
            Load = load;
        }

        /// <summary>The symbol type.</summary>
        public int symType { get; set; }

        /// <summary>The name reported.</summary>
        public string Name { get; set; }

        /// <summary>True when the item was picked from the library.</summary>
        public bool Load { get; set; }
    }

    /// <summary>
    /// Receives the rectangle gallery's usage reports; sends nothing.
    /// </summary>
    public static class RectangleLibRibbonCIPInfoServer
    {
        /// <summary>
        /// Takes a report and drops it.
        /// </summary>
        public static void sendRectangleLibRibbonCIPInfo(RectangleLibRibbonCIPInfo info)
        {
        }
    }
}
