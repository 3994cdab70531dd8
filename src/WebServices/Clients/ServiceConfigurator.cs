/*
 * Chooses the OAuth consumer credentials and the Nitrogen service URL for the server that WSUtils
 * reports, and writes them into static properties of OAuthClientBase and NitrogenClient. Configure
 * asks GetServiceURL for a URL stored under the product's HKLM registry key. When that lookup
 * gives nothing, Configure falls back to a fixed storage endpoint. The values are static, so each
 * call to Configure replaces them for the whole process.
 */
using System;


using Autodesk.AutoCADM.WebServices.Clients;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.EditorInput;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Win32;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCADM.WebServices.Clients.Nitrogen;

namespace Autodesk.AutoCADM.WebServices.Clients
{
    public class ServiceConfigurator
    {
        public enum ServerType
        {
            Staging,
            Production
        };

        public enum ServiceType
        {
            RaaS,
            Neon,
            Nitrogen
        };

        /// <summary>
        /// This is appended to the machine product root key to form the subkey that holds the URL
        /// values.
        /// </summary>
        const string SERVICE_URL_REG_KEY = "\\Applications\\AcCloudRender";
        const string NITROGENPRODURL_REG_NAME = "NITROGENPRODURL";
        const string NITROGENSTAGINGURL_REG_NAME = "NITROGENSTAGINGURL";

        public static void Configure()
        {
            // If the server is neither staging nor production, the credentials stay as they were
            // and only the fallback check below runs.
            if (WSUtils.Server.Staging == WSUtils.GetServer())
            {
                OAuthClientBase.ConsumerKey = "<STAGING_CONSUMER_KEY>";
                OAuthClientBase.ConsumerSecret = "<STAGING_CONSUMER_SECRET>";
                NitrogenClient.ServiceUrl = GetServiceURL(ServiceType.Nitrogen, ServerType.Staging);
            }
            else if (WSUtils.GetServer() == WSUtils.Server.Production)
            {
                OAuthClientBase.ConsumerKey = "<PRODUCTION_CONSUMER_KEY>";
                OAuthClientBase.ConsumerSecret = "<PRODUCTION_CONSUMER_SECRET>";
                NitrogenClient.ServiceUrl = GetServiceURL(ServiceType.Nitrogen, ServerType.Production);
            }
            // This also runs when neither branch matched, so a ServiceUrl that is null or empty
            // after that path still gets the default.
            if (String.IsNullOrEmpty(NitrogenClient.ServiceUrl))
                NitrogenClient.ServiceUrl = "https://api.autodesk.com/storage";
        }


        public static string GetServiceURL(ServiceType serviceType, 
           ServerType serverType)
        {
            // Any server type other than Production selects the staging value name.
            string keyName = (serverType == ServerType.Production)
                ? NITROGENPRODURL_REG_NAME
                : NITROGENSTAGINGURL_REG_NAME;

            string url = String.Empty;
            RegistryKey regKey = null;

            try
            {
                // Look for the service URL under the HKLM registry key.
                // Convert the product root key, stripping off the trailing version number (if present).
                string sMachineProductRegRoot =
                    HostApplicationServices.Current.MachineRegistryProductRootKey;

                // This strips a trailing ":suffix". For example, "Root\Prod:123" becomes
                // "Root\Prod", and the subkey opened is then
                // "Root\Prod\Applications\AcCloudRender". A colon at index 0 is left in place
                // because of the > 0 test.
                int nColonIdx = sMachineProductRegRoot.LastIndexOf(':');
                if (nColonIdx > 0)
                {
                    sMachineProductRegRoot = sMachineProductRegRoot.Substring(0, nColonIdx);
                }

                // Now check for CloudServiceLocation under HKLM
                if (sMachineProductRegRoot != null)
                {
                    // The key is opened for reading only. It returns null when the subkey is
                    // missing, which falls through to the empty result.
                    regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey
                    (
                        sMachineProductRegRoot + SERVICE_URL_REG_KEY,
                        RegistryKeyPermissionCheck.ReadSubTree,
                        System.Security.AccessControl.RegistryRights.ExecuteKey
                    );

                    if (regKey != null)
                    {
                        // If the stored value is not a string, this cast throws, and the catch
                        // below turns that into the empty default.
                        url = (string)regKey.GetValue(keyName);

                        if (!String.IsNullOrEmpty(url))
                        {
                            return url;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Registry Access Error...
            }
            finally
            {
                // This runs on the early return and on the error path alike, so the key handle is
                // released either way.
                if (regKey != null)
                {
                    regKey.Close();
                }
            }

            // Return the empty string - default service location.
            return String.Empty;
        }
    }
}
