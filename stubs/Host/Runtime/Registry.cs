// Plain stand-in for the CAD host's registry helper, over Microsoft.Win32.Registry (the host is
// not rebuilt here).
using System;

namespace Autodesk.AutoCAD.Runtime
{
    /// <summary>
    /// The registry's root keys.
    /// </summary>
    public static class Registry
    {
        /// <summary>
        /// HKEY_LOCAL_MACHINE.
        /// </summary>
        public static readonly RegistryKey LocalMachine = new RegistryKey(Microsoft.Win32.Registry.LocalMachine);
    }

    /// <summary>
    /// A registry key.
    /// </summary>
    public sealed class RegistryKey : IDisposable
    {
        private Microsoft.Win32.RegistryKey mKey;

        internal RegistryKey(Microsoft.Win32.RegistryKey key)
        {
            mKey = key;
        }

        /// <summary>
        /// Opens a subkey for reading, or returns null when it doesn't exist.
        /// </summary>
        public RegistryKey OpenSubKey(string name)
        {
            Microsoft.Win32.RegistryKey key = mKey.OpenSubKey(name);
            return key == null ? null : new RegistryKey(key);
        }

        /// <summary>
        /// Closes the key.
        /// </summary>
        public void Close()
        {
            mKey.Close();
        }

        /// <summary>
        /// Closes the key.
        /// </summary>
        public void Dispose()
        {
            Close();
        }
    }
}
