// Plain stand-in for the product's native bridge (its registry helper), over the current user's registry.
using Microsoft.Win32;

namespace Autodesk.AutoCADM.Interop.Windows
{
    /// <summary>
    /// Reads and writes string values under the product's key in the current user's registry.
    /// </summary>
    public static class RegUtil
    {
        private const string ProductRootKey = @"Software\HostStub\Product\R1.0:409";

        /// <summary>
        /// The value of name under the product's subKey, or "" when it is missing.
        /// </summary>
        public static string get(string subKey, string name)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ProductRootKey + "\\" + subKey))
            {
                object value = (key == null) ? null : key.GetValue(name);
                return (value == null) ? string.Empty : value.ToString();
            }
        }

        /// <summary>
        /// Writes value as name under the product's subKey, creating the key when needed.
        /// </summary>
        public static void set(string subKey, string name, string value)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ProductRootKey + "\\" + subKey))
            {
                key.SetValue(name, value);
            }
        }
    }
}
