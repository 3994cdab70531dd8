// Plain stand-in for the CAD host's HostApplicationServices (the host is not rebuilt here).
namespace Autodesk.AutoCAD.DatabaseServices
{
    /// <summary>
    /// The host's application services: the product's registry root.
    /// </summary>
    public class HostApplicationServices
    {
        private static HostApplicationServices mCurrent = new HostApplicationServices();

        /// <summary>
        /// The services of the running host.
        /// </summary>
        public static HostApplicationServices Current
        {
            get { return mCurrent; }
        }

        /// <summary>
        /// The product's key under HKEY_LOCAL_MACHINE, with the host's ":NNN" locale suffix.
        /// </summary>
        public string MachineRegistryProductRootKey
        {
            get { return "Software\\HostStub\\Product\\R1.0:409"; }
        }
    }
}
