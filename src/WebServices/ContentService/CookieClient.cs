/*
 * WebClient subclass that keeps one CookieContainer for every request it makes. Cookies added to
 * it, and cookies set by responses, are then sent on later requests from the same instance.
 */
using System.Net;

namespace Autodesk.AutoCADM.WebServices.ContentService
{
    public class CookieClient : WebClient
    {
        public CookieContainer CookieContainer { get; private set; }

        public CookieClient()
        {
            CookieContainer = new CookieContainer();
        }

        protected override WebRequest GetWebRequest(System.Uri address)
        {
            WebRequest request = base.GetWebRequest(address);

            HttpWebRequest webRequest = request as HttpWebRequest;
            // A container that is already on the request is kept, and non-HTTP requests pass
            // through unchanged.
            if (webRequest != null && webRequest.CookieContainer == null)
            {
                webRequest.CookieContainer = CookieContainer;
            }

            return request;
        }
    }
}
