/*
 * Reports whether a command subkey exists under the product's machine registry root, opening the
 * key on every read instead of caching the answer.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.AutoCADM.Windows
{
    static class IvRegUtil
    {
        public static bool IsIvInstalled
        {
            get
            {
                string productRootKey = HostApplicationServices.Current.MachineRegistryProductRootKey;
                string ivKeyPath = productRootKey + "\\Applications\\InventorCompanion\\Commands";

                RegistryKey key = Registry.LocalMachine.OpenSubKey(ivKeyPath);
                if (key == null)
                    return false;

                // Only the key's presence matters, so it is closed at once and its values are
                // never read.
                key.Close();
                return true;
            }
        }
    }
}
