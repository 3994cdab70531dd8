/*
 * The first call to InitHelpButton reads ComponentManager.HelpButton and then sets a static flag,
 * so every later call does nothing.
 */
using Autodesk.Windows;


namespace Autodesk.AutoCADM.Windows.AppFrame
{
    public static class HelpButtonServices
    {
        static private bool m_bInitHelpButton = false;

        public static void InitHelpButton()
        {
            if (m_bInitHelpButton == false)
            {
                Autodesk.Windows.RibbonMenuButton helpButton = ComponentManager.HelpButton;
                
                m_bInitHelpButton = true;
            }
        }
    }
}
