using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCADM.WebServices.Clients;
using Autodesk.AutoCADM.WebServices.Clients.Nitrogen;
using Newtonsoft.Json;
using System.Net;

namespace Autodesk.AutoCADM.WebServices.ContentService
{
    /// <summary>
    /// Static access to one cloud folder named "OnlineContent" under the root. Each public call
    /// signs in first, then resolves that folder.
    /// </summary>
    public class ContentService
    {
        /// <summary>
        /// Once found or created, this is kept for the life of the process, and nothing in this
        /// class resets it.
        /// </summary>
        private static NitrogenFolder contentFolder;

        public static bool UploadContentFile(string filePath, string fileName)
        {
            if (!WSUtils.Login())
            {
                return false;
            }
            // Must run before contentFolder.Id is read. The private overload returns false if the
            // folder is still null.
            CheckContentFolder();
            var meta = new Dictionary<string, string>();
            return UploadContentFile(filePath, fileName, meta);
        }

        public static bool DownloadContentFile(string filePath, string fileName)
        {
            if (!WSUtils.Login())
            {
                return false;
            }
            CheckContentFolder();
            if (contentFolder == null) { return false; }
            var files = NitrogenClient.ListChildFiles(contentFolder.Id);
            // A null listing is reported the same way as a missing file.
            if (files != null)
            {
                // Exact, case-sensitive name match. If several files share the name, only the
                // first one listed is fetched.
                var file = files.FirstOrDefault(f => f.Name == fileName);
                if (file == null)
                { return false; }
                return NitrogenClient.DownloadFile(filePath, file.Id, contentFolder.Id);
            }
            return false;
        }

        public static NitrogenFile[] ListContentFiles()
        {
            // Null means sign-in failed or there is no content folder. Otherwise the listing is
            // returned as the client gave it.
            if (!WSUtils.Login())
            {
                return null;
            }
            CheckContentFolder();
            if (contentFolder == null) { return null; }
            return NitrogenClient.ListChildFiles(contentFolder.Id);
        }

        public static NitrogenFile GetContentFile(string fileName)
        {
            if (!WSUtils.Login())
            {
                return null;
            }
            CheckContentFolder();
            if (contentFolder == null) { return null; }
            var files = NitrogenClient.ListChildFiles(contentFolder.Id);
            // A null listing is reported the same way as a missing file.
            return files?.FirstOrDefault(f => f.Name == fileName);
        }

        /// <summary>
        /// Sign-in and folder lookup happen inside GetContentFile, which also sets contentFolder
        /// before its Id is used below.
        /// </summary>
        public static bool DeleteContentFile(string fileName)
        {
            var file = GetContentFile(fileName);
            if (file != null)
            {
                NitrogenClient.DeleteFile(file.Id, contentFolder.Id);
                // True only means a matching file was found and the delete was issued. The delete
                // call's own result is not read.
                return true;
            }
            return false;
        }

        /// <summary>
        /// Searches the root folders for "OnlineContent" and creates it only when the search finds
        /// none or the listing is null. The folder stays null only if creation also returns null.
        /// </summary>
        private static void CheckContentFolder()
        {
            if (contentFolder == null)
            {
                var folders = NitrogenClient.ListChildFolders("@root");
                if (folders != null)
                {
                    contentFolder = folders.FirstOrDefault(f => f.Name == "OnlineContent");
                }
                if (contentFolder == null)
                {
                    contentFolder = NitrogenClient.CreateFolder("OnlineContent", "@root");
                }
            }
        }

        private static bool UploadContentFile(string filePath, string fileName, Dictionary<string, string> meta)
        {
            // Covers the case where CheckContentFolder could neither find nor create the folder.
            if (contentFolder == null) { return false; }

            var file = NitrogenClient.UploadFile(filePath, fileName, meta, contentFolder.Id);

            // A null result from the upload counts as failure.
            if (file == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Function to get the signed url from the given url to download the object
        /// </summary>
        /// <param name="url"></param>
        /// <returns>signedURL</returns>
        public static string GetSignedUrl(string url, Dictionary<string, string> dict = null, bool staging = false)
        {
            var uriBuilder = new UriBuilder(url);

            // append the query
            if ((dict != null) && (dict.Count > 0))
            {
                // Replaces any query already in url. Pairs are joined as given, without URL
                // encoding, e.g. {a:1, b:2} gives "a=1&b=2".
                uriBuilder.Query = string.Join("&", dict.Select(kv => kv.Key + "=" + kv.Value).ToArray());
            }
 
            //prepare request
            var request = WebRequest.Create(uriBuilder.Uri) as HttpWebRequest;
            request.Method = HttpMethod.Get.ToString().ToUpperInvariant();

            // append the authentication token
            string token = WSUtils.GetO2tk("data:write data:create");
            // The Query getter includes the leading '?', so it is trimmed before re-assigning to
            // avoid a doubled '?'. Query "a=1" becomes "a=1&" followed by the token.
            if (String.IsNullOrEmpty(uriBuilder.Query))
            {
                uriBuilder.Query = token;
            }
            else
            {
                uriBuilder.Query = $"{uriBuilder.Query.TrimStart('?')}&{token}";
            }

            return uriBuilder.Uri.AbsoluteUri;
        }

        /// <summary>
        /// Function download file from Exchange Server, it also provides a call back to be executed after successful download.
        /// </summary>
        /// <param name="url">The url may carry query parameters (name=value pairs separated by '&amp;'),
        /// which are passed on to the signed url.
        /// </param>
        /// <param name="local"></param>
        /// <param name="onComplete"></param>
        /// <returns></returns>
        public static UpDownloadStatus DownloadExchangeFile(string url, string local, Func<bool> onComplete = null, bool staging = false)
        {
            // check if the login is valid
            if (!(WSUtils.IsLoggedIn() && WSUtils.IsLoginValid()))
            {
                return UpDownloadStatus.NotLoggedIn;
            }

            try
            {
                // Only the text between the first and second '?' becomes parameters; anything
                // after a second '?' is dropped.
                var parts = url.Split('?');
                string[] parameters = null;
                Dictionary<string, string> dict = null;

                url = parts[0];

                if(parts.Length > 1)
                {
                    parameters = parts[1].Split('&');

                    dict = new Dictionary<string, string>();

                    foreach (var param in parameters)
                    {
                        var val = param.Split('=');
                        // Segments without exactly one '=' are skipped, e.g. "flag" or "a=b=c". A
                        // repeated key makes Add throw ArgumentException, which is reported as
                        // NotFound below.
                        if (val.Length == 2)
                        {
                            dict.Add(val[0], val[1]);
                        }
                    }
                }

                var signedURL = GetSignedUrl(url, dict, staging);

                //using WebClient from System.Net
                // https://msdn.microsoft.com/en-us/library/system.net.webclient(v=vs.110).aspx
                using (var web = new CookieClient())
                {
                    //we need to authenticate to download files, so we need to add cookies here
                    web.CookieContainer.Add(new Uri(signedURL), new Cookie("RequestAccessCookie", "NonNull"));
                    // The signed URL carries the token and the cookie. Its response is expected to
                    // be a JSON object holding the real download address.
                    var result = web.DownloadString(signedURL);
                    var downloadResult = JsonConvert.DeserializeObject<Dictionary<string, dynamic>>(result);

                    // If the body is JSON null or lacks "DownloadUrl", nothing is written to
                    // local, but the callback still runs and OK is returned.
                    if (downloadResult != null)
                    {
                        if (downloadResult.ContainsKey("DownloadUrl"))
                        {
                            var downloadUrl = (string)downloadResult["DownloadUrl"];

                            if (string.IsNullOrEmpty(downloadUrl))
                            {
                                return UpDownloadStatus.NotFound;
                            }

                            // download the file here
                            web.DownloadFile(downloadUrl, local);
                        }
                    }

                    //call the callback after downloaded the file.
                    if (onComplete != null)
                    {
                        // Its return value is not read. An exception it throws lands in the catch
                        // blocks below and becomes the returned status, even though the file is
                        // already saved.
                        onComplete();
                    }
                }
                
                return UpDownloadStatus.OK;
            }
            catch (ArgumentException)
            {
                // Includes the duplicate query key case above and null-argument errors from
                // WebClient.
                return UpDownloadStatus.NotFound;
            }
            catch (WebException ex)
            {
                // Check the HTTP return code and map it to corresponding enum type.
                // Ideally we should check all HTTP status codes, but let's map those
                // we need their strong names only.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                // Only HTTP protocol errors with a response carry a status code. Timeouts, name
                // resolution and connection failures give Failed.
                if ((ex.Status == WebExceptionStatus.ProtocolError) && (response != null))
                {
                    return GetReturnCode(response.StatusCode);
                }
                return UpDownloadStatus.Failed;
            }
            catch (Exception)
            {
                return UpDownloadStatus.Failed;
            }
        }

        /// <summary>
        /// Plain WebClient with no cookie and no token; the url is used as given. A valid login is
        /// still required before anything is fetched.
        /// </summary>
        public static UpDownloadStatus DownloadFile(string url, string local, Func<bool> onComplete = null)
        {
            // check if the login is valid
            if (!(WSUtils.IsLoggedIn() && WSUtils.IsLoginValid()))
            {
                return UpDownloadStatus.NotLoggedIn;
            }

            try
            {
                //using WebClient from System.Net
                // https://msdn.microsoft.com/en-us/library/system.net.webclient(v=vs.110).aspx
                using (WebClient web = new WebClient())
                {
                    web.DownloadFile(url, local);
                    //call the callback after downloaded the file.
                    if (onComplete != null)
                    {
                        onComplete();
                    }
                }
                return UpDownloadStatus.OK;
            }
            catch (ArgumentException)
            {
                return UpDownloadStatus.NotFound;
            }
            catch (WebException ex)
            {
                // Check the HTTP return code and map it to corresponding enum type.
                // Ideally we should check all HTTP status codes, but let's map those
                // we need their strong names only.
                HttpWebResponse response = ex.Response as HttpWebResponse;
                if ((ex.Status == WebExceptionStatus.ProtocolError) && (response != null))
                {
                    return GetReturnCode(response.StatusCode);
                }
                return UpDownloadStatus.Failed;
            }
            catch (Exception)
            {
                return UpDownloadStatus.Failed;
            }
        }
        /// <summary>
        /// Any status not listed, e.g. 400 or 503, maps to Failed.
        /// </summary>
        private static UpDownloadStatus GetReturnCode(HttpStatusCode code)
        {
            switch (code)
            {
                case HttpStatusCode.NotFound:
                    return UpDownloadStatus.NotFound;
                case HttpStatusCode.Unauthorized:
                    return UpDownloadStatus.Unauthorized;
                case HttpStatusCode.RequestTimeout:
                    return UpDownloadStatus.RequestTimeout;
                case HttpStatusCode.InternalServerError:
                    return UpDownloadStatus.InternalServerError;
                case HttpStatusCode.Forbidden:
                    return UpDownloadStatus.Forbidden;
                case HttpStatusCode.BadGateway:
                    return UpDownloadStatus.BadGateway;
                default:
                    return UpDownloadStatus.Failed;
            }
        }



    }
}
