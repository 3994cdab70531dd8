/*
 * Builds a WPF gallery of symbol items, each carrying a text control key, and hides the items that
 * a named standard excludes. On construction InitItems merges a per-standard list of hidden IDs
 * with extra IDs translated from the caller's filter, then fills Items with fresh clones of the
 * shared static item table that are not hidden. OnApplyTemplate restores the recently used list
 * from the registry, keyed by Symbol, and OnUnloaded writes it back as space-separated IDs.
 * Standard and Symbol must be set before InitItems and LoadRecentItems run, because both read
 * them.
 */
using System;
using System.Collections.Generic;
using Autodesk.AutoCADM.Windows.Properties;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Autodesk.AutoCADM.Interop.Windows;
namespace Autodesk.AutoCADM.Windows
{
    /// <summary>
    /// A gallery whose visible items depend on Standard and on an extra filter passed at
    /// construction. The static tables are shared by every instance, and per-instance state lives
    /// only in mActualStdFilters, mCurrentStdFilter and the cloned items.
    /// </summary>
    public class CommonSymbolPalette : CategorizedGallery
    {
        /// <summary>
        /// Each of these lists holds the palette item IDs that are hidden, not shown, when Standard
        /// names it in sStandardFilter. Every ID in them falls in the 40–67 range of sCSPItems, so
        /// the general items 0–23 are never hidden by a standard.
        /// </summary>
        protected static Collection<int> amse1994 = new Collection<int> { 40, 45, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> amse1988 = new Collection<int> { 40, 41, 45, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> bsi = new Collection<int> { 41, 42, 45, 46, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> csn = new Collection<int> { 40, 41, 42, 46, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> din = new Collection<int> { 40, 41, 42, 45, 46, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> gb = new Collection<int> { 46, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> gost = new Collection<int> { 40, 41, 45, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> iso = new Collection<int> { 40, 41, 42, 45, 46, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> jis1998 = new Collection<int> { 45, 46, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> jis1984 = new Collection<int> { 40, 42, 45, 46, 47, 48, 49, 51, 52, 53, 54, 55, 56, 57, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> iso2004 = new Collection<int> { 45, 46, 47, 48, 49, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        protected static Collection<int> gb2008 = new Collection<int> { 46, 47, 48, 49, 58, 59, 60, 61, 62, 63, 64, 65, 66, 67 };
        /// <summary>
        /// The shortest list. Under ISO2012 only items 45 to 48 are hidden, so most of the 40–67
        /// items stay visible.
        /// </summary>
        protected static Collection<int> iso2012 = new Collection<int> { 45, 46, 47, 48 };
        /// <summary>
        /// Translates IDs from the constructor's stdFilter into extra palette IDs to hide, for
        /// example 20 to 40 and 25 to 45. Keys cover 15–25 and 33–49, and every value is a key of
        /// sCSPItems. IDs in stdFilter that are not keys here are ignored.
        /// </summary>
        protected static Dictionary<int, int> symbolFilterMap = new Dictionary<int, int>{ {20, 40},
                                                                                  {19, 41},
                                                                                  {15, 42},
                                                                                  {16, 43},
                                                                                  {17, 44},
                                                                                  {25, 45},
                                                                                  {21, 46},
                                                                                  {18, 47},
                                                                                  {22, 48},
                                                                                  {24, 49},
                                                                                  {23, 50},
                                                                                  {33, 51},
                                                                                  {34, 52},
                                                                                  {35, 53},
                                                                                  {36, 54},
                                                                                  {37, 55},
                                                                                  {38, 56},
                                                                                  {39, 57},
                                                                                  {40, 58},
                                                                                  {41, 59},
                                                                                  {42, 60},
                                                                                  {43, 61},
                                                                                  {44, 62},
                                                                                  {45, 63},
                                                                                  {46, 64},
                                                                                  {47, 65},
                                                                                  {48, 66},
                                                                                  {49, 67} };
        /// <summary>
        /// Maps each Standard string to its hidden-ID list. Lookups use the default case-sensitive
        /// string comparer, so "iso" matches no entry. A Standard that matches no key hides
        /// nothing.
        /// </summary>
        protected static Dictionary<string, Collection<int>> sStandardFilter = new Dictionary<string, Collection<int>> { {"AMSE1994", amse1994},
                                                                                                                         {"AMSE1988", amse1988},
                                                                                                                         {"BSI", bsi},
                                                                                                                         {"CSN", csn},
                                                                                                                         {"DIN", din},
                                                                                                                         {"GB", gb},
                                                                                                                         {"GOST", gost},
                                                                                                                         {"ISO", iso},
                                                                                                                         {"JIS1998", jis1998},
                                                                                                                         {"JIS1984", jis1984},
                                                                                                                         {"ISO2004", iso2004},
                                                                                                                         {"GB2008", gb2008},
                                                                                                                         {"ISO2012", iso2012} };
        /// <summary>
        /// Key into sStandardFilter used by InitItems and LoadRecentItems. Changing it after
        /// construction does not rebuild Items by itself; InitItems has to be called again.
        /// </summary>
        public string Standard
        {
            get { return (string)GetValue(StandardProperty); }
            set { SetValue(StandardProperty, value); }
        }
        /// <summary>
        /// Master item table shared by all instances, keyed by the same ID each item stores. IDs
        /// run 0–23 for the general category and 40–67 for the other category, with no entries in
        /// between. Items are cloned before display, so these instances are never added to a
        /// gallery directly.
        /// </summary>
        protected static Dictionary<int, GalleryControlItem> sCSPItems = new Dictionary<int, GalleryControlItem>
        {
            {0, new CommonSymbolPaletteItem(0,Resources.IDS_CSP_GENERAL_DIAMETER,"Images/Light/Diameter.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "%%c")},
            {1, new CommonSymbolPaletteItem(1,Resources.IDS_CSP_GENERAL_PLUSMINUS,"Images/Light/Plusminus.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "%%p")},
            {2, new CommonSymbolPaletteItem(2,Resources.IDS_CSP_GENERAL_DEGREES,"Images/Light/Degrees.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "%%d")},
            {3, new CommonSymbolPaletteItem(3,Resources.IDS_CSP_GENERAL_SQUARE,"Images/Light/Square.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "{\\FAMGDT;o}")},
            {4, new CommonSymbolPaletteItem(4,Resources.IDS_CSP_GENERAL_CENTERLINE,"Images/Light/Centerline.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "{\\FAMGDT;q}")},
            {5, new CommonSymbolPaletteItem(5,Resources.IDS_CSP_GENERAL_CENTERPOINT,"Images/Light/Position.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "{\\FAMGDT;j}")},
            {6, new CommonSymbolPaletteItem(6,Resources.IDS_CSP_GENERAL_COUNTERBORE,"Images/Light/Counterbore.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "{\\FAMGDT;v}")},
            {7, new CommonSymbolPaletteItem(7,Resources.IDS_CSP_GENERAL_CONTERSINK,"Images/Light/Countersink.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "{\\FAMGDT;w}")},
            {8, new CommonSymbolPaletteItem(8,Resources.IDS_CSP_GENERAL_DEPTH,"Images/Light/Depth.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "{\\FAMGDT;x}")},
            {9, new CommonSymbolPaletteItem(9,Resources.IDS_CSP_GENERAL_CIRSECTION,"Images/Light/CirSection.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "{\\FAMGDT;<}")},
            {10, new CommonSymbolPaletteItem(10,Resources.IDS_CSP_GENERAL_CIRPROJ,"Images/Light/CirProj.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "{\\FAMGDT;>}")},
            {11, new CommonSymbolPaletteItem(11,Resources.IDS_CSP_GENERAL_NOTEQUAL,"Images/Light/Notequal.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+2260")},
            {12, new CommonSymbolPaletteItem(12,Resources.IDS_CSP_GENERAL_LOWERDELTA,"Images/Light/LowerDelta.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+03B4")},
            {13, new CommonSymbolPaletteItem(13,Resources.IDS_CSP_GENERAL_SECTION,"Images/Light/Section.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+00A7")},
            {14, new CommonSymbolPaletteItem(14,Resources.IDS_CSP_GENERAL_UPPERLAMDA,"Images/Light/UpperLambda.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+039B")},
            {15, new CommonSymbolPaletteItem(15,Resources.IDS_CSP_GENERAL_LOWERLAMDA,"Images/Light/LowerLambda.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+03BB")},
            {16, new CommonSymbolPaletteItem(16,Resources.IDS_CSP_GENERAL_DELTA,"Images/Light/Delta.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+0394")},
            {17, new CommonSymbolPaletteItem(17,Resources.IDS_CSP_GENERAL_OMEGA,"Images/Light/Omega.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+03A9")},
            {18, new CommonSymbolPaletteItem(18,Resources.IDS_CSP_GENERAL_NUMBER,"Images/Light/Number.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+2116")},
            {19, new CommonSymbolPaletteItem(19,Resources.IDS_CSP_GENERAL_SQUARED,"Images/Light/Squared.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+00B2")},
            {20, new CommonSymbolPaletteItem(20,Resources.IDS_CSP_GENERAL_CUBED,"Images/Light/Cubed.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+00B3")},
            {21, new CommonSymbolPaletteItem(21,Resources.IDS_CSP_GENERAL_ONEQUARTER,"Images/Light/Onequarter.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+00BC")},
            {22, new CommonSymbolPaletteItem(22,Resources.IDS_CSP_GENERAL_ONEHALF,"Images/Light/Onehalf.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+00BD")},
            {23, new CommonSymbolPaletteItem(23,Resources.IDS_CSP_GENERAL_THREEQUARTERS,"Images/Light/Threequarters.tif",Resources.IDS_CSP_CATEGORY_GENERAL, "\\U+00BE")},
            // FCF-28
            {40, new CommonSymbolPaletteItem(40,Resources.IDS_CSP_FCF_ENVELOPE,"Images/Light/Envelope.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;\\{}")},
            {41, new CommonSymbolPaletteItem(41,Resources.IDS_CSP_FCF_FREESTATE,"Images/Light/Freestate.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;@}")},
            {42, new CommonSymbolPaletteItem(42,Resources.IDS_CSP_FCF_ATLEAST,"Images/Light/AtLeast.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;l}")},
            {43, new CommonSymbolPaletteItem(43,Resources.IDS_CSP_FCF_MAXMATERIAL,"Images/Light/MaxMaterial.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;m}")},
            {44, new CommonSymbolPaletteItem(44,Resources.IDS_CSP_FCF_PROJTOL,"Images/Light/ProjTol.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;p}")},
            {45, new CommonSymbolPaletteItem(45,Resources.IDS_CSP_FCF_REGARDLESS,"Images/Light/Regardless.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;\\}}")},
            {46, new CommonSymbolPaletteItem(46,Resources.IDS_CSP_FCF_REGARDLESS2,"Images/Light/Regardless2.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;s}")},
            {47, new CommonSymbolPaletteItem(47,Resources.IDS_CSP_FCF_TANGENTPLANE,"Images/Light/Tangentplane.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;$}")},
            {48, new CommonSymbolPaletteItem(48,Resources.IDS_CSP_FCF_STATTOL,"Images/Light/StatTol.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;?}")},
            {49, new CommonSymbolPaletteItem(49,Resources.IDS_CSP_FCF_BETWEEN,"Images/Light/Between.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;#}")},
            {50, new CommonSymbolPaletteItem(50,Resources.IDS_CSP_FCF_DIAMETER2,"Images/Light/Diameter2.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;n}")},
            {51, new CommonSymbolPaletteItem(51,Resources.IDS_CSP_FCF_COMMONZONE,"Images/Light/CommonZone.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;C}{\\FAMGDT;Z}")},
            {52, new CommonSymbolPaletteItem(52,Resources.IDS_CSP_FCF_MINORDIAMETER,"Images/Light/MinDiameter.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;L}{\\FAMGDT;D}")},
            {53, new CommonSymbolPaletteItem(53,Resources.IDS_CSP_FCF_MAJORDIAMETER,"Images/Light/MajDiameter.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;M}{\\FAMGDT;D}")},
            {54, new CommonSymbolPaletteItem(54,Resources.IDS_CSP_FCF_PITCHDIAMETER,"Images/Light/PitchDiameter.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;P}{\\FAMGDT;D}")},
            {55, new CommonSymbolPaletteItem(55,Resources.IDS_CSP_FCF_LINEELEMENT,"Images/Light/LineElement.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;L}{\\FAMGDT;E}")},
            {56, new CommonSymbolPaletteItem(56,Resources.IDS_CSP_FCF_NOTCONVEX,"Images/Light/NotConvex.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;N}{\\FAMGDT;C}")},
            {57, new CommonSymbolPaletteItem(57,Resources.IDS_CSP_FCF_ANYCROSSSECTION,"Images/Light/AnyCrossSection.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;A}{\\FAMGDT;C}{\\FAMGDT;S}")},
            {58, new CommonSymbolPaletteItem(58,Resources.IDS_CSP_FCF_MEDIANFEAT,"Images/Light/Median_feature.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;!}")},
            {59, new CommonSymbolPaletteItem(59,Resources.IDS_CSP_FCF_FROMTO,"Images/Light/FromTo.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;%}")},
            {60, new CommonSymbolPaletteItem(60,Resources.IDS_CSP_FCF_UNEQUALDISP,"Images/Light/UnequalDiaposed.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;U}{\\FAMGDT;Z}")},
            {61, new CommonSymbolPaletteItem(61,Resources.IDS_CSP_FCF_ANYLONGSEC,"Images/Light/AnyLongSec.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;A}{\\FAMGDT;L}{\\FAMGDT;S}")},
            {62, new CommonSymbolPaletteItem(62,Resources.IDS_CSP_FCF_CONTACTFEAT,"Images/Light/ContactFeat.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;C}{\\FAMGDT;F}")},
            {63, new CommonSymbolPaletteItem(63,Resources.IDS_CSP_FCF_VARIABLEDIST,"Images/Light/VariableDist.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;D}{\\FAMGDT;V}")},
            {64, new CommonSymbolPaletteItem(64,Resources.IDS_CSP_FCF_POINT,"Images/Light/Point.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;P}{\\FAMGDT;T}")},
            {65, new CommonSymbolPaletteItem(65,Resources.IDS_CSP_FCF_STRAIGHTLINE,"Images/Light/Straightline.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;S}{\\FAMGDT;T}")},
            {66, new CommonSymbolPaletteItem(66,Resources.IDS_CSP_FCF_PLANE,"Images/Light/Plane.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;P}{\\FAMGDT;L}")},
            {67, new CommonSymbolPaletteItem(67,Resources.IDS_CSP_FCF_ORIENTCONST,"Images/Light/OrientConst.tif",Resources.IDS_CSP_CATEGORY_FCF, "{\\FAMGDT;&}")}
        };
        /// <summary>
        /// Registered with an empty-string default, which InitItems treats as an unknown standard.
        /// The metadata flags only trigger layout and render passes; no change callback is
        /// registered.
        /// </summary>
        public static readonly DependencyProperty StandardProperty = DependencyProperty.Register("Standard", typeof(string), typeof(CommonSymbolPalette), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Per-instance copy of sStandardFilter in which only the entry for the current Standard
        /// may be replaced by a merged list. This leaves the static collections unchanged when
        /// stdFilter IDs are added.
        /// </summary>
        protected Dictionary<string, Collection<int>> mActualStdFilters = new Dictionary<string, Collection<int>>();
        /// <summary>
        /// Extra filter IDs supplied by the caller, in symbolFilterMap key terms. This is an empty
        /// collection when the parameterless constructor is used.
        /// </summary>
        protected Collection<int> mCurrentStdFilter = new Collection<int>();
        /// <summary>
        /// Name of the registry value under CSP\Recent that holds this palette's recent items. An
        /// empty string turns off both loading and saving.
        /// </summary>
        public string Symbol
        {
            get { return (string)GetValue(SymbolProperty); }
            set { SetValue(SymbolProperty, value); }
        }
        public static readonly DependencyProperty SymbolProperty = DependencyProperty.Register("Symbol", typeof(string), typeof(CommonSymbolPalette), new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsMeasure | FrameworkPropertyMetadataOptions.AffectsArrange | FrameworkPropertyMetadataOptions.AffectsRender));
        /// <summary>
        /// Sets state in the order InitItems needs: IsDialog, Standard and mCurrentStdFilter must
        /// be in place before InitItems clones items and looks up filters.
        /// </summary>
        public CommonSymbolPalette(string std, string sym, Collection<int> stdFilter, bool isDialog) : base()
        {
            IsDialog = isDialog;
            ShowSelectedItem = true;
            Standard = std;
            Symbol = sym;
            // The caller's collection is stored by reference and read again on each later
            // InitItems call.
            mCurrentStdFilter = stdFilter;
            InitItems();
            Unloaded += OnUnloaded;
        }
        /// <summary>
        /// Builds an empty palette with Standard and Symbol at their "" defaults. Items stay empty
        /// until InitItems is called, though the recent list is still saved on unload.
        /// </summary>
        public CommonSymbolPalette() : base()
        {
            Unloaded += OnUnloaded;
        }
        /// <summary>
        /// Rebuilds Items from scratch, so it can be called again after Standard or the filter
        /// changes. Example: Standard "GB2008" with stdFilter {20, 99} gives gb2008's IDs plus 40,
        /// while 99 is dropped. The palette then shows 0–23, 41–45 and 50–57.
        /// </summary>
        public void InitItems()
        {
            // Resets to the static lists on every call, so merges from an earlier call with a
            // different Standard do not accumulate.
            mActualStdFilters.Clear();
            foreach (var key in sStandardFilter.Keys)
            {
                mActualStdFilters.Add(key, sStandardFilter[key]);
            }
            // Only the current standard's entry is merged. For an unknown Standard the loop below
            // shows every item.
            if (mActualStdFilters.ContainsKey(Standard))
            {
                // A new collection is built rather than appending to the stored one, because the
                // stored one is the shared static list. A mapped ID already in the list is added
                // twice, which Contains tolerates.
                Collection<int> filter = new Collection<int>();
                foreach (var i in mActualStdFilters[Standard])
                {
                    filter.Add(i);
                }
                foreach (var i in mCurrentStdFilter)
                {
                    if (symbolFilterMap.ContainsKey(i))
                        filter.Add(symbolFilterMap[i]);
                }
                mActualStdFilters[Standard] = filter;
            }
            // Clearing first keeps repeated calls from duplicating entries.
            Items.Clear();
            foreach (CommonSymbolPaletteItem item in sCSPItems.Values)
            {
                // An item is shown when the standard is unknown or its ID is not in the merged
                // hidden list. Items are added in the dictionary's enumeration order.
                if (!mActualStdFilters.ContainsKey(Standard) || (!mActualStdFilters[Standard].Contains(item.ID)))
                {
                    // Each instance gets its own clone because a WPF element can have only one
                    // parent, and IsDialog can differ per instance. The image is reloaded after
                    // IsDialog is set.
                    CommonSymbolPaletteItem cs = (CommonSymbolPaletteItem)item.Clone();
                    cs.IsDialog = IsDialog;
                    cs.ReloadImage();
                    Items.Add(cs);
                }
            }
            // The menu entry is added after the items on every call, and clicking it runs
            // MoreSymbols.
            AddMenuItem(Resources.IDS_CSP_MENU_MORESYMBOLS, "Images/Light/Moresymbols.tif", Resources.IDS_CSP_MENU_MORESYMBOLS_TOOLTIP, IsDialog, MoreSymbols);
        }
        /// <summary>
        /// The recent list is loaded here rather than in the constructor, after
        /// base.OnApplyTemplate has had the chance to set mRecently from the template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            LoadRecentItems();
            // Defaults the selection to the first visible item. It stays null when every item was
            // filtered out.
            if ((SelectedItem == null) && (Items.Count > 0))
            {
                SelectedItem = Items[0];
            }
        }
        /// <summary>
        /// Fills the recent list from the registry, using the format that SaveRecentItems writes.
        /// </summary>
        protected void LoadRecentItems()
        {
            // Clears first so a template reapplied later does not duplicate entries. When
            // mRecently is null, items are still passed to AddRecentItem.
            if (mRecently != null)
            {
                mRecently.Items.Clear();
            }
            if (Symbol != "")
            {
                // Reads the value named by Symbol under the CSP\Recent key, as a string of
                // space-separated item IDs.
                string recents = RegUtil.get(@"CSP\Recent", Symbol);
                // The saved string ends with a space, so Split yields a trailing empty entry,
                // which TryParse rejects and the loop skips. For example, "3 40 " gives "3", "40"
                // and "".
                string[] recentItems = recents.Split(' ');
                // The stored IDs are walked from last to first, so "3 40 " hands 40 to
                // AddRecentItem before 3.
                for (int i = recentItems.Length - 1; i >= 0; i--)
                {
                    int recentNum;
                    if (int.TryParse(recentItems[i], out recentNum))
                    {
                        // The parsed ID is used directly as a key of sCSPItems, and a fresh clone
                        // is taken so the static item is not shared.
                        CommonSymbolPaletteItem item = sCSPItems[recentNum].Clone() as CommonSymbolPaletteItem;
                        item.IsDialog = IsDialog;
                        // Recent items hidden by the current standard stay in the list but are
                        // disabled. They remain there to be saved again.
                        if (mActualStdFilters.ContainsKey(Standard) && (mActualStdFilters[Standard].Contains(item.ID)))
                            item.IsEnabled = false;
                        item.ReloadImage();
                        AddRecentItem(item);
                    }
                }
            }
        }
        //********************************************** Event Handler ********************************
        private void OnUnloaded(object sender, RoutedEventArgs a)
        {
            // mRecently is null when no template was applied, and there is then nothing to save.
            if (mRecently == null)
            {
                return;
            }
            SaveRecentItems();
        }
        /// <summary>
        /// Writes the recent items as their IDs, each followed by one space. The ID order follows
        /// mRecently's children, which is what LoadRecentItems reads back.
        /// </summary>
        protected void SaveRecentItems()
        {
            UIElementCollection recent = mRecently.Items;
            // An empty recent list writes nothing, so the value stored earlier is kept instead of
            // being overwritten with an empty string.
            if ((Symbol != "") && (recent != null) && (recent.Count > 0))
            {
                string recents = "";
                foreach (var i in recent)
                {
                    // Every child of the recent panel is expected to be a CommonSymbolPaletteItem,
                    // since that is all LoadRecentItems adds.
                    CommonSymbolPaletteItem item = (CommonSymbolPaletteItem)i;
                    recents += item.ID.ToString();
                    recents += " ";
                }
                RegUtil.set(@"CSP\Recent", Symbol, recents);
            }
        }
        /// <summary>
        /// Handler for the extra menu entry. It launches charmap.exe in a separate process and does
        /// not wait for it.
        /// </summary>
        private static void MoreSymbols(object sender, System.EventArgs args)
        {
            ProcessStartInfo start = new ProcessStartInfo();
            start.FileName = "charmap.exe";
            start.WorkingDirectory = ".\\";
            // A Win32Exception from Process.Start, raised when the program cannot be started, is
            // swallowed, so the click does nothing instead of throwing into the UI.
            try
            {
                Process.Start(start);
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }
    }
    /// <summary>
    /// A gallery item that carries a control key, the string the palette associates with the
    /// symbol, such as "%%c" for item 0.
    /// </summary>
    public class CommonSymbolPaletteItem : GalleryControlItem
    {
        private string mControlKey;
        /// <summary>
        /// Passes text, then five spaces, then controlkey, as the base constructor's fifth
        /// argument. Item 0, for example, gets its diameter label followed by "     %%c".
        /// </summary>
        public CommonSymbolPaletteItem(int id, string text, string image, string category, string controlkey) : base(id, text, image, category, text + "     " + controlkey)
        {
            mControlKey = controlkey;
        }
        /// <summary>
        /// Builds a new item from the same constructor arguments and then copies IDs, layout and
        /// dialog state. This way a clone added to a second panel does not share an element with
        /// the original.
        /// </summary>
        public override GalleryControlItem Clone()
        {
            // ControlKey is passed rather than mControlKey, so a value set through the property
            // after construction carries over to the clone.
            CommonSymbolPaletteItem item = new CommonSymbolPaletteItem(ID, Text, ImagePath, Category, ControlKey);
            item.IsDialog = IsDialog;
            item.Style = Style;
            item.Width = Width;
            item.Height = Height;
            item.ReloadImage();
            return item;
        }
        /// <summary>
        /// Writable, but the setter changes only mControlKey. The combined text built in the
        /// constructor keeps the old key.
        /// </summary>
        public string ControlKey
        {
            get { return (mControlKey); }
            set { mControlKey = value; }
        }
        /// <summary>
        /// Recomputes Image from the base class's GetImage. Callers run this after changing
        /// IsDialog so the image reflects the new state.
        /// </summary>
        public void ReloadImage()
        {
            Image = GetImage();
        }
    }
}
