using System;
using System.Net;

using Autodesk.AutoCAD.Internal;

using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace Autodesk.AutoCADM.WebServices.Clients
{
    /// <summary>
    /// This is the base class for all OAuth clients.
    /// </summary>
    public abstract class OAuthClientBase
    {
        /// <summary>
        /// Sets/gets the Authentication consumer key.
        /// </summary>
        public static string ConsumerKey { get; set; }

        /// <summary>
        /// Sets/gets the Authentication consumer secret.
        /// </summary>
        public static string ConsumerSecret { get; set; }

        /// <summary>
        /// Function for creating a signed request for use with client HTTP requests to a server REST endpoint.
        /// </summary>
        /// <param name="httpMethod">HTTP method type for the request.</param>
        /// <param name="url">URL used for the HTTP request.</param>
        /// <returns>Returns the signed request.</returns>
        protected static HttpWebRequest CreateSignedRequest(HttpMethod httpMethod, string url, Dictionary<string, string> parameters = null)
        {
            // Checked here so the exception names the parameter before UriBuilder sees it.
            if (url == null)
                throw new ArgumentNullException("url");

            // create the uriBuilder - which will sanitize the URI for us
            var uriBuilder = new UriBuilder(url);
            
            // append the query
            if((parameters != null) && (parameters.Count > 0))
            {
                // Replaces any query already in url. Pairs are joined as given, without URL
                // encoding.
                uriBuilder.Query = string.Join("&", parameters.Select(kv => kv.Key + "=" + kv.Value).ToArray());
            }
            
            //prepare request
            var request = WebRequest.Create(uriBuilder.Uri) as HttpWebRequest;

            // Upper-cased because HTTP method names are case-sensitive, e.g. "GET".
            request.Method = httpMethod.ToString().ToUpperInvariant();


            string token = WSUtils.GetO2tk("data:write data:create");
            // A null or empty token throws before any header is added, so no request without
            // credentials is handed back.
            if (String.IsNullOrEmpty(token))
            {
                throw new ArgumentNullException("token");
            }
            // The token goes in the Authorization header here; GetSignedUrl puts it in the query
            // string instead.
            request.Headers.Add("Authorization", "Bearer " + token);
            return request;
        }
    }
}
