using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCADM.WebServices.Clients;
using Autodesk.AutoCADM.WebServices.Clients.Nitrogen;
using Autodesk.AutoCADM.WebServices.ContentService;
using Microsoft.Win32;
using StorageServer;
using Xunit;

// ContentService, NitrogenClient and WSUtils keep static state: run one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WebServices.Tests
{
    /// <summary>
    /// One storage stand-in for the tests, joined as the host does: its address in the registry,
    /// then ServiceConfigurator.Configure().
    /// </summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// Port 0 makes StorageService pick a free loopback port, so Prefix is known before the
        /// constructor body writes it to the registry.
        /// </summary>
        public StorageService Server { get; } = new StorageService();

        public ServerFixture()
        {
            Server.Start();
            Configure(Server.Prefix);
        }

        /// <summary>
        /// Writes url (or removes the value when null) where GetServiceURL reads it, then configures.
        /// </summary>
        public static void Configure(string url)
        {
            // Keeps only the text before the first colon, so a root such as Software\X\R1.0:409
            // becomes Software\X\R1.0.
            string root = HostApplicationServices.Current.MachineRegistryProductRootKey.Split(':')[0];
            string name = WSUtils.GetServer() == WSUtils.Server.Production ? "NITROGENPRODURL" : "NITROGENSTAGINGURL";
            using (var key = Registry.LocalMachine.CreateSubKey(root + "\\Applications\\AcCloudRender"))
            {
                // The false argument makes a missing value no error, so clearing twice is
                // harmless.
                if (url == null)
                    key.DeleteValue(name, false);
                else
                    key.SetValue(name, url);
            }
            // Must run after the registry write; the test at the Configure case shows ServiceUrl
            // is taken from this value when present.
            ServiceConfigurator.Configure();
        }

        public void Dispose()
        {
            Server.Stop();
        }
    }

    public class ContentServiceTests : IClassFixture<ServerFixture>
    {
        private readonly string mPrefix;

        public ContentServiceTests(ServerFixture fixture)
        {
            mPrefix = fixture.Server.Prefix;
        }

        /// <summary>
        /// GetTempFileName creates an empty file; with text, the file is overwritten with that
        /// content in UTF-8 without a byte order mark.
        /// </summary>
        private static string TempFile(string text = null)
        {
            string path = Path.GetTempFileName();
            if (text != null)
                File.WriteAllText(path, text);
            return path;
        }

        /// <summary>
        /// The upload is asserted first, so a failed upload stops the test here rather than at a
        /// later null.
        /// </summary>
        private static NitrogenFile Upload(string name, string text)
        {
            Assert.True(ContentService.UploadContentFile(TempFile(text), name));
            return ContentService.GetContentFile(name);
        }

        /// <summary>
        /// Forgets the cached content folder, so the next call looks it up again.
        /// </summary>
        private static void ForgetContentFolder()
        {
            // If the private static field is renamed, GetField gives null and SetValue throws
            // NullReferenceException, failing every test that calls this.
            typeof(ContentService).GetField("contentFolder", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        #region Jobs

        [Fact]
        public void UploadThenListShowsFilesInOneContentFolder()
        {
            Upload("list-a.txt", "a");
            // Forget the cached folder: the next call must find the one made before, not make another.
            ForgetContentFolder();
            Upload("list-b.txt", "b");

            // Other tests share the fixture's server, so the folder may hold more files; the check
            // is that exactly one OnlineContent folder exists under the root.
            Assert.Single(NitrogenClient.ListChildFolders("@root"), f => f.Name == "OnlineContent");
            // Contains rather than Equal, because files uploaded by other tests in the class stay
            // on the shared server.
            var names = ContentService.ListContentFiles().Select(f => f.Name).ToArray();
            Assert.Contains("list-a.txt", names);
            Assert.Contains("list-b.txt", names);
        }

        [Fact]
        public void GetGivesTheFileByName()
        {
            var file = Upload("get.txt", "four");
            Assert.Equal("get.txt", file.Name);
            Assert.Equal(4, file.FileSize);
            Assert.False(String.IsNullOrEmpty(file.Id));
        }

        [Fact]
        public void DownloadWritesTheSameBytes()
        {
            Upload("down.txt", "same bytes");
            string local = TempFile();
            Assert.True(ContentService.DownloadContentFile(local, "down.txt"));
            Assert.Equal("same bytes", File.ReadAllText(local));
        }

        [Fact]
        public void DeleteRemovesTheFile()
        {
            Upload("del.txt", "x");
            Assert.True(ContentService.DeleteContentFile("del.txt"));
            Assert.Null(ContentService.GetContentFile("del.txt"));
        }

        [Fact]
        public void DownloadExchangeFileWritesTheFileAndRunsTheCallback()
        {
            var file = Upload("exchange.txt", "signed");
            string local = TempFile();
            bool called = false;
            var status = ContentService.DownloadExchangeFile(mPrefix + "exchange?id=" + file.Id, local, () => called = true);
            Assert.Equal(UpDownloadStatus.OK, status);
            Assert.Equal("signed", File.ReadAllText(local));
            Assert.True(called);
        }

        [Fact]
        public void DownloadFileFetchesAPlainLink()
        {
            var file = Upload("plain.txt", "plain");
            string local = TempFile();
            Assert.Equal(UpDownloadStatus.OK, ContentService.DownloadFile(mPrefix + "links/" + file.Id, local));
            Assert.Equal("plain", File.ReadAllText(local));
        }

        [Fact]
        public void ConfigureTakesTheRegistryAddressAndTheFixedOneOnlyWithoutIt()
        {
            try
            {
                // Removing the registry value makes Configure fall back to an https address.
                ServerFixture.Configure(null);
                Assert.StartsWith("https://", NitrogenClient.ServiceUrl);
            }
            finally
            {
                ServerFixture.Configure(mPrefix);
            }
            Assert.Equal(mPrefix, NitrogenClient.ServiceUrl);
        }

        #endregion

        #region Error paths

        [Fact]
        public void NothingRunsWhenNotSignedIn()
        {
            string local = TempFile();
            // LoggedIn is static, so it is reset in finally; otherwise every later test would see
            // a signed-out client.
            WSUtils.LoggedIn = false;
            try
            {
                Assert.False(ContentService.UploadContentFile(local, "out.txt"));
                Assert.Null(ContentService.ListContentFiles());
                Assert.Null(ContentService.GetContentFile("out.txt"));
                Assert.False(ContentService.DownloadContentFile(local, "out.txt"));
                Assert.False(ContentService.DeleteContentFile("out.txt"));
                Assert.Equal(UpDownloadStatus.NotLoggedIn, ContentService.DownloadExchangeFile(mPrefix + "exchange?id=x", local));
                Assert.Equal(UpDownloadStatus.NotLoggedIn, ContentService.DownloadFile(mPrefix + "links/x", local));
            }
            finally
            {
                WSUtils.LoggedIn = true;
            }
        }

        [Fact]
        public void ANameThatIsNotThereIsNotFound()
        {
            // A name that was never uploaded gives null or false rather than an exception.
            Assert.Null(ContentService.GetContentFile("missing.txt"));
            Assert.False(ContentService.DownloadContentFile(TempFile(), "missing.txt"));
            Assert.False(ContentService.DeleteContentFile("missing.txt"));
        }

        [Fact]
        public void AFailedStorageRequestAnswersNullOrFalse()
        {
            // Find the content folder first, then point the client at an address the service does not serve.
            ContentService.ListContentFiles();
            NitrogenClient.ServiceUrl = mPrefix + "gone";
            try
            {
                Assert.Null(ContentService.ListContentFiles());
                Assert.Null(ContentService.GetContentFile("failed.txt"));
                Assert.False(ContentService.DeleteContentFile("failed.txt"));
                Assert.False(ContentService.UploadContentFile(TempFile("x"), "failed.txt"));
                Assert.False(ContentService.DownloadContentFile(TempFile(), "failed.txt"));

                // Without the cached folder, which can now be neither found nor created.
                ForgetContentFolder();
                // This second pass covers the folder lookup failing, not only the file request.
                Assert.Null(ContentService.ListContentFiles());
                Assert.Null(ContentService.GetContentFile("failed.txt"));
                Assert.False(ContentService.DeleteContentFile("failed.txt"));
                Assert.False(ContentService.DownloadContentFile(TempFile(), "failed.txt"));
            }
            finally
            {
                NitrogenClient.ServiceUrl = mPrefix;
            }
        }

        [Theory]
        [InlineData(HttpStatusCode.NotFound, UpDownloadStatus.NotFound)]
        [InlineData(HttpStatusCode.Unauthorized, UpDownloadStatus.Unauthorized)]
        [InlineData(HttpStatusCode.Forbidden, UpDownloadStatus.Forbidden)]
        [InlineData(HttpStatusCode.InternalServerError, UpDownloadStatus.InternalServerError)]
        public void HttpStatusesMapToTheirStatus(HttpStatusCode code, UpDownloadStatus expected)
        {
            string prefix = "http://127.0.0.1:" + StorageService.FreePort() + "/";
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                // The callback answers a single request with the given status and closes it, so
                // DownloadFile sees only that code.
                listener.BeginGetContext(result =>
                {
                    var response = listener.EndGetContext(result).Response;
                    response.StatusCode = (int)code;
                    response.Close();
                }, null);
                // Disposing the listener at the end of the using block frees the port for the next
                // InlineData case.
                Assert.Equal(expected, ContentService.DownloadFile(prefix + "any", TempFile()));
            }
        }

        [Fact]
        public void ExchangeErrorPaths()
        {
            // The stored file is JSON without a DownloadUrl key; it is used in the third case
            // below.
            var json = Upload("nolink.json", "{\"Other\": 1}");
            // The file starts with known text so the last assertion can show it was never
            // overwritten.
            string local = TempFile("untouched");
            bool called = false;

            // An item the signed-link service does not hold.
            Assert.Equal(UpDownloadStatus.NotFound, ContentService.DownloadExchangeFile(mPrefix + "exchange?id=none", local));
            // A repeated query key.
            Assert.Equal(UpDownloadStatus.NotFound, ContentService.DownloadExchangeFile(mPrefix + "exchange?id=a&id=b", local));
            // A JSON answer without DownloadUrl writes nothing but still runs the callback.
            var status = ContentService.DownloadExchangeFile(mPrefix + "links/" + json.Id, local, () => called = true);
            // Reading from links/ returns the stored JSON as is. It has no DownloadUrl, so nothing
            // is downloaded, yet the status is OK.
            Assert.Equal(UpDownloadStatus.OK, status);
            Assert.True(called);
            Assert.Equal("untouched", File.ReadAllText(local));
        }

        #endregion
    }
}
