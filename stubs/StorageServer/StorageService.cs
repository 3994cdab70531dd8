// Small working stand-in for the cloud storage service and the signed-link download service,
// on 127.0.0.1 (the real services cannot be had here). It keeps folders and files in memory.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace StorageServer
{
    /// <summary>
    /// Serves, under Prefix:
    /// GET|POST folders/{id}/folders, GET|POST folders/{id}/files, GET|DELETE folders/{id}/files/{fileId}
    /// (Bearer token needed; "@root" is the root folder; names and metadata in x-ads-* headers);
    /// GET exchange?id={fileId}&amp;{token} (RequestAccessCookie cookie needed) answering
    /// {"DownloadUrl": Prefix + "links/{fileId}"}; and GET links/{fileId}, the file's bytes.
    /// </summary>
    public class StorageService
    {
        #region Fields

        private const string MetaKeyPrefix = "x-ads-";
        private const string IdKey = "x-ads-id";
        private const string ParentIdKey = "x-ads-parentid";

        private HttpListener mListener;

        // Each item's metadata; a file also has its bytes in mBytes.
        private readonly Dictionary<string, Dictionary<string, object>> mItems = new Dictionary<string, Dictionary<string, object>>();
        private readonly Dictionary<string, byte[]> mBytes = new Dictionary<string, byte[]>();

        #endregion

        #region Construction

        /// <summary>
        /// A server on the given port of 127.0.0.1 (a free one when 0) that accepts token.
        /// </summary>
        public StorageService(int port = 0, string token = "stand-in-token")
        {
            Prefix = "http://127.0.0.1:" + (port == 0 ? FreePort() : port) + "/";
            Token = token;
            mItems["@root"] = new Dictionary<string, object> { { IdKey, "@root" }, { ParentIdKey, "" } };
        }

        #endregion

        #region Properties

        /// <summary>
        /// The address served, e.g. "http://127.0.0.1:8765/".
        /// </summary>
        public string Prefix { get; private set; }

        /// <summary>
        /// The token that requests must carry.
        /// </summary>
        public string Token { get; private set; }

        #endregion

        #region Start and stop

        /// <summary>
        /// A port of 127.0.0.1 that nothing listens on.
        /// </summary>
        public static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Starts answering requests on a background thread.
        /// </summary>
        public void Start()
        {
            mListener = new HttpListener();
            mListener.Prefixes.Add(Prefix);
            mListener.Start();
            new Thread(Run) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Stops answering requests.
        /// </summary>
        public void Stop()
        {
            mListener.Close();
        }

        #endregion

        #region Requests

        private void Run()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = mListener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                try
                {
                    Answer(context.Request, context.Response);
                }
                catch (Exception)
                {
                    context.Response.StatusCode = 500;
                }
                context.Response.Close();
            }
        }

        private void Answer(HttpListenerRequest request, HttpListenerResponse response)
        {
            string[] path = request.Url.AbsolutePath.Trim('/').Split('/');
            string method = request.HttpMethod;
            response.StatusCode = 404;

            if (path[0] == "links" && path.Length == 2 && method == "GET" && mBytes.ContainsKey(path[1]))
            {
                Write(response, 200, mBytes[path[1]]);
            }
            else if (path[0] == "exchange" && method == "GET")
            {
                string id = request.QueryString["id"];
                if (!request.Url.Query.TrimStart('?').Split('&').Contains(Token))
                    response.StatusCode = 401;
                else if (request.Cookies["RequestAccessCookie"] == null)
                    response.StatusCode = 403;
                else if (id != null && mBytes.ContainsKey(id))
                    WriteJson(response, 200, new Dictionary<string, string> { { "DownloadUrl", Prefix + "links/" + id } });
            }
            else if (request.Headers["Authorization"] != "Bearer " + Token)
            {
                response.StatusCode = 401;
            }
            else if (path[0] == "folders" && path.Length >= 3 && mItems.ContainsKey(path[1]) && !mBytes.ContainsKey(path[1]))
            {
                AnswerFolder(request, response, path, method);
            }
        }

        private void AnswerFolder(HttpListenerRequest request, HttpListenerResponse response, string[] path, string method)
        {
            string folderId = path[1];
            bool files = path[2] == "files";
            if (path.Length == 3 && method == "GET")
            {
                WriteJson(response, 200, mItems.Values.Where(item => (string)item[ParentIdKey] == folderId
                    && mBytes.ContainsKey((string)item[IdKey]) == files).ToArray());
            }
            else if (path.Length == 3 && method == "POST" && (files || path[2] == "folders"))
            {
                var item = new Dictionary<string, object> { { IdKey, Guid.NewGuid().ToString("N") }, { ParentIdKey, folderId } };
                foreach (string key in request.Headers.AllKeys.Where(k => k.StartsWith(MetaKeyPrefix, StringComparison.OrdinalIgnoreCase)))
                {
                    item[key.ToLowerInvariant()] = Uri.UnescapeDataString(request.Headers[key]);
                }
                if (files)
                {
                    var body = new System.IO.MemoryStream();
                    request.InputStream.CopyTo(body);
                    mBytes[(string)item[IdKey]] = body.ToArray();
                    item["x-ads-filesize"] = body.Length;
                    item["x-ads-modifiedtime"] = DateTime.UtcNow.ToString("o");
                }
                mItems[(string)item[IdKey]] = item;
                WriteJson(response, 201, item);
            }
            else if (path.Length == 4 && files && mBytes.ContainsKey(path[3]) && (string)mItems[path[3]][ParentIdKey] == folderId)
            {
                if (method == "GET")
                {
                    Write(response, 200, mBytes[path[3]]);
                }
                else if (method == "DELETE")
                {
                    mItems.Remove(path[3]);
                    mBytes.Remove(path[3]);
                    response.StatusCode = 204;
                }
            }
        }

        private static void WriteJson(HttpListenerResponse response, int status, object value)
        {
            response.ContentType = "application/json";
            Write(response, status, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value)));
        }

        private static void Write(HttpListenerResponse response, int status, byte[] body)
        {
            response.StatusCode = status;
            response.ContentLength64 = body.Length;
            response.OutputStream.Write(body, 0, body.Length);
        }

        #endregion
    }
}
