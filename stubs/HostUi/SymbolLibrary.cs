// Plain stand-in for the product's native bridge (its symbol libraries); the product is not rebuilt here.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Autodesk.AutoCADM.Interop.Ribbon
{
    /// <summary>
    /// One library entry: a symbol, or a note template. Its preview is a blank bitmap, made when
    /// HBMP is first read and freed by DeleteBMP.
    /// </summary>
    public class SymbolLibDatum
    {
        private IntPtr mHBMP = IntPtr.Zero;

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr handle);

        /// <summary>
        /// Creates an entry.
        /// </summary>
        public SymbolLibDatum(string name, string category, string tooltip, string command, IntPtr objectId)
        {
            Name = name;
            Category = category;
            Tooltip = tooltip;
            Command = command;
            ObjectId = objectId;
        }

        #region Properties

        /// <summary>The entry's name.</summary>
        public string Name { get; set; }

        /// <summary>The category the entry is listed under.</summary>
        public string Category { get; set; }

        /// <summary>The entry's tooltip; a note template's text.</summary>
        public string Tooltip { get; set; }

        /// <summary>The macro that inserts the symbol.</summary>
        public string Command { get; set; }

        /// <summary>The entry's object id.</summary>
        public IntPtr ObjectId { get; set; }

        /// <summary>True for the default template of its category.</summary>
        public bool IsDefault { get; set; }

        /// <summary>How many notes use the template.</summary>
        public int RefCount { get; set; }

        /// <summary>
        /// The preview as a GDI bitmap handle, owned by the entry until DeleteBMP.
        /// </summary>
        public IntPtr HBMP
        {
            get
            {
                if (mHBMP == IntPtr.Zero)
                {
                    using (System.Drawing.Bitmap bitmap = new System.Drawing.Bitmap(32, 32))
                    {
                        mHBMP = bitmap.GetHbitmap(System.Drawing.Color.White);
                    }
                }
                return mHBMP;
            }
        }

        #endregion

        /// <summary>
        /// Frees the preview bitmap.
        /// </summary>
        public void DeleteBMP()
        {
            if (mHBMP != IntPtr.Zero)
            {
                DeleteObject(mHBMP);
                mHBMP = IntPtr.Zero;
            }
        }
    }

    /// <summary>
    /// The recently used symbols of one symbol type, in the order to keep them.
    /// </summary>
    public class RecentLibSymbols
    {
        private List<IntPtr> mObjIds = new List<IntPtr>();

        /// <summary>
        /// Creates an empty list for a symbol type, standard and symbol class.
        /// </summary>
        public RecentLibSymbols(int symType, string stdName, string symStdClassName)
        {
            SymType = symType;
            StdName = stdName;
            SymStdClassName = symStdClassName;
        }

        /// <summary>The symbol type.</summary>
        public int SymType { get; private set; }

        /// <summary>The drafting standard.</summary>
        public string StdName { get; private set; }

        /// <summary>The symbol class of the standard.</summary>
        public string SymStdClassName { get; private set; }

        /// <summary>The object ids of the recent symbols.</summary>
        public List<IntPtr> ObjIds
        {
            get { return mObjIds; }
        }
    }

    /// <summary>
    /// The symbol library of one symbol type under the current standard, with the indices of its
    /// recently used symbols. Each type holds a few symbols; saved recent lists are kept in memory.
    /// </summary>
    public class SymbolLibData
    {
        private const string CurrentStandard = "ISO";
        private static readonly string[] sClassNames = { "Edge symbol", "Note", "Surface texture", "Welding symbol", "Feature control frame" };
        private static readonly string[] sCommands = { "_amedgesym", "_amnote", "_amsurfsym", "_amweldsym", "_amfcframe" };
        private const int SymbolsPerType = 3;
        private static Dictionary<string, List<IntPtr>> sRecent = new Dictionary<string, List<IntPtr>>();

        private List<SymbolLibDatum> mSymLibs = new List<SymbolLibDatum>();
        private List<int> mRecIndices = new List<int>();

        #region Symbol types

        /// <summary>The edge symbol type.</summary>
        public static int GetEdgeType() { return 0; }

        /// <summary>The note type.</summary>
        public static int GetNoteType() { return 1; }

        /// <summary>The surface texture type.</summary>
        public static int GetSurfType() { return 2; }

        /// <summary>The welding symbol type.</summary>
        public static int GetWeldingType() { return 3; }

        /// <summary>The feature control frame type.</summary>
        public static int GetFCFType() { return 4; }

        #endregion

        #region Properties

        /// <summary>The drafting standard of the library.</summary>
        public string Standard { get; private set; }

        /// <summary>The symbol class of the library in its standard.</summary>
        public string SymStdClassName { get; private set; }

        /// <summary>The library's symbols.</summary>
        public List<SymbolLibDatum> SymLibs
        {
            get { return mSymLibs; }
        }

        /// <summary>The indices in SymLibs of the recently used symbols, in the order saved.</summary>
        public List<int> RecIndices
        {
            get { return mRecIndices; }
        }

        #endregion

        /// <summary>
        /// The library of a symbol type, or null for an unknown type.
        /// </summary>
        public static SymbolLibData GetSymbolLibraryList(int symType)
        {
            if (symType < 0 || symType >= sClassNames.Length)
            {
                return null;
            }

            SymbolLibData data = new SymbolLibData();
            data.Standard = CurrentStandard;
            data.SymStdClassName = sClassNames[symType];
            for (int i = 0; i < SymbolsPerType; i++)
            {
                string name = string.Format("{0} {1}", sClassNames[symType], i + 1);
                string command = string.Format("{0} \"{1}\"\r", sCommands[symType], name);
                data.SymLibs.Add(new SymbolLibDatum(name, data.SymStdClassName, name, command, new IntPtr(1000 * (symType + 1) + i)));
            }

            List<IntPtr> recent;
            if (sRecent.TryGetValue(RecentKey(symType, data.Standard), out recent))
            {
                foreach (IntPtr id in recent)
                {
                    int index = data.SymLibs.FindIndex(s => s.ObjectId == id);
                    if (index >= 0)
                    {
                        data.RecIndices.Add(index);
                    }
                }
            }
            return data;
        }

        /// <summary>
        /// Keeps the recent list of a symbol type and standard, replacing the one kept before.
        /// </summary>
        public static void SaveSymbolLibraryRecentlyUsed(RecentLibSymbols recent)
        {
            sRecent[RecentKey(recent.SymType, recent.StdName)] = new List<IntPtr>(recent.ObjIds);
        }

        /// <summary>
        /// Frees the preview bitmaps of every symbol.
        /// </summary>
        public void DeleteBMPs()
        {
            foreach (SymbolLibDatum datum in mSymLibs)
            {
                datum.DeleteBMP();
            }
        }

        private static string RecentKey(int symType, string standard)
        {
            return symType + "/" + standard;
        }
    }
}
