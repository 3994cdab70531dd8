/*
 * Supplies fixed help settings: the compiled help file name and the topic opened as the main help
 * page.
 */
namespace Autodesk.AutoCADM.Windows
{
    static class HelpUtil
    {
        public static string HelpSource
        {
            get
            {
                return "AMPP.CHM";
            }
        }
        public static string HelpTopicMain
        {
            get
            {
                return "ACADM_home";
            }
        }
    }
}
