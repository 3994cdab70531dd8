using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace Autodesk.AutoCADM.WebServices.Clients.Nitrogen
{
    /// <summary>
    /// Client of the cloud storage service: folders and files under the root folder "@root". Each
    /// request is signed by OAuthClientBase; a failed request answers null or false.
    /// </summary>
    public class NitrogenClient : OAuthClientBase
    {
        #region Properties

        /// <summary>
        /// Sets/gets the address of the storage service, e.g. "https://host/storage".
        /// </summary>
        public static string ServiceUrl { get; set; }

        #endregion

        #region Folders

        /// <summary>
        /// Lists the folders in a folder. Returns null if the request fails.
        /// </summary>
        public static NitrogenFolder[] ListChildFolders(string folderId)
        {
            return Call(() => Read<NitrogenFolder[]>(CreateSignedRequest(HttpMethod.Get, FolderUrl(folderId) + "/folders")));
        }

        /// <summary>
        /// Creates a folder named name in the folder parentId. Returns null if the request fails.
        /// </summary>
        public static NitrogenFolder CreateFolder(string name, string parentId)
        {
            return Call(() =>
            {
                var request = CreateSignedRequest(HttpMethod.Post, FolderUrl(parentId) + "/folders");
                request.Headers.Add(NitrogenMetaKeys.Name, Uri.EscapeDataString(name));
                request.ContentLength = 0;
                return Read<NitrogenFolder>(request);
            });
        }

        #endregion

        #region Files

        /// <summary>
        /// Lists the files in a folder. Returns null if the request fails.
        /// </summary>
        public static NitrogenFile[] ListChildFiles(string folderId)
        {
            return Call(() => Read<NitrogenFile[]>(CreateSignedRequest(HttpMethod.Get, FolderUrl(folderId) + "/files")));
        }

        /// <summary>
        /// Uploads the local file filePath as fileName into a folder; each meta entry is sent under
        /// its key, which should begin with NitrogenMetaKeys.MetaKeyPrefix. Returns the stored
        /// file, or null if the request fails.
        /// </summary>
        public static NitrogenFile UploadFile(string filePath, string fileName, Dictionary<string, string> meta, string folderId)
        {
            return Call(() =>
            {
                var request = CreateSignedRequest(HttpMethod.Post, FolderUrl(folderId) + "/files");
                request.Headers.Add(NitrogenMetaKeys.Name, Uri.EscapeDataString(fileName));
                foreach (var entry in meta ?? new Dictionary<string, string>())
                {
                    request.Headers.Add(entry.Key, Uri.EscapeDataString(entry.Value));
                }
                return Read<NitrogenFile>(request, filePath);
            });
        }

        /// <summary>
        /// Downloads a file of a folder to the local path filePath. Returns false if the request
        /// fails.
        /// </summary>
        public static bool DownloadFile(string filePath, string fileId, string folderId)
        {
            return Call(() =>
            {
                using (var response = Send(CreateSignedRequest(HttpMethod.Get, FolderUrl(folderId) + "/files/" + fileId)))
                using (var file = File.Create(filePath))
                {
                    response.GetResponseStream().CopyTo(file);
                }
                return true;
            });
        }

        /// <summary>
        /// Deletes a file of a folder. Returns false if the request fails.
        /// </summary>
        public static bool DeleteFile(string fileId, string folderId)
        {
            return Call(() =>
            {
                Send(CreateSignedRequest(HttpMethod.Delete, FolderUrl(folderId) + "/files/" + fileId)).Close();
                return true;
            });
        }

        #endregion

        #region Requests

        private static string FolderUrl(string folderId)
        {
            return ServiceUrl.TrimEnd('/') + "/folders/" + folderId;
        }

        /// <summary>
        /// Runs a request; a failed one gives null or false.
        /// </summary>
        private static T Call<T>(Func<T> request)
        {
            try
            {
                return request();
            }
            catch (HttpWebRequestException)
            {
                return default(T);
            }
        }

        /// <summary>
        /// Sends the request, with the local file bodyPath as its body if given, and reads the
        /// JSON answer.
        /// </summary>
        private static T Read<T>(HttpWebRequest request, string bodyPath = null)
        {
            using (var response = Send(request, bodyPath))
            using (var reader = new StreamReader(response.GetResponseStream()))
            {
                return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
        }

        /// <summary>
        /// Sends the request; a failed HTTP status or connection throws HttpWebRequestException.
        /// </summary>
        private static HttpWebResponse Send(HttpWebRequest request, string bodyPath = null)
        {
            try
            {
                if (bodyPath != null)
                {
                    using (var file = File.OpenRead(bodyPath))
                    {
                        request.ContentLength = file.Length;
                        using (var body = request.GetRequestStream())
                        {
                            file.CopyTo(body);
                        }
                    }
                }
                return (HttpWebResponse)request.GetResponse();
            }
            catch (WebException ex)
            {
                throw new HttpWebRequestException(ex.Response as HttpWebResponse);
            }
        }

        #endregion
    }
}
