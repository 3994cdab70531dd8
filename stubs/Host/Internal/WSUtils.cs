// Plain stand-in for the CAD host's sign-in helper (the sign-in service is not rebuilt here):
// always signed in with a stand-in token until a caller, such as a test, signs out.
using System;

namespace Autodesk.AutoCAD.Internal
{
    /// <summary>
    /// The host user's sign-in state and the server it signs in to.
    /// </summary>
    public static class WSUtils
    {
        /// <summary>
        /// The sign-in servers.
        /// </summary>
        public enum Server
        {
            Staging,
            Production
        }

        /// <summary>
        /// The token handed to signed requests while signed in.
        /// </summary>
        public const string StandInToken = "stand-in-token";

        /// <summary>
        /// Sets/gets whether the user is signed in; only a test's own call signs out.
        /// </summary>
        public static bool LoggedIn { get; set; } = true;

        /// <summary>
        /// Makes sure the user is signed in; the stand-in cannot prompt, so it answers the state.
        /// </summary>
        public static bool Login()
        {
            return LoggedIn;
        }

        /// <summary>
        /// Whether the user is signed in.
        /// </summary>
        public static bool IsLoggedIn()
        {
            return LoggedIn;
        }

        /// <summary>
        /// Whether the sign-in is still valid.
        /// </summary>
        public static bool IsLoginValid()
        {
            return LoggedIn;
        }

        /// <summary>
        /// The access token for the scopes, or null when signed out.
        /// </summary>
        public static string GetO2tk(string scopes)
        {
            return LoggedIn ? StandInToken : null;
        }

        /// <summary>
        /// The server named by the environment variable HOSTSTUB_SERVER ("Staging" or
        /// "Production"); Production when it names none.
        /// </summary>
        public static Server GetServer()
        {
            Server server;
            return Enum.TryParse(Environment.GetEnvironmentVariable("HOSTSTUB_SERVER"), true, out server)
                ? server : Server.Production;
        }
    }
}
