/*
 * Exception for HTTP REST requests that can carry the HttpWebResponse of a failed call. It stays
 * serializable through the base serialization constructor.
 */
using System;
using System.Net;
using System.Runtime.Serialization;

namespace Autodesk.AutoCADM.WebServices.Clients
{
    /// <summary>
    /// This is the exception class for all HTTP REST requests. 
    /// </summary>
    [Serializable]
    public class HttpWebRequestException : Exception
    {
        /// <summary>
        /// Only the constructor that takes a response sets this; the other two constructors leave
        /// it null.
        /// </summary>
        public HttpWebResponse Response { get; private set; }

        public HttpWebRequestException() { }

        public HttpWebRequestException(HttpWebResponse response)
        {
            this.Response = response;
        }

        protected HttpWebRequestException(SerializationInfo info, StreamingContext context)
            : base(info, context) { }
    }
}
