/*
 * Tests the framework's file repository and its shared HTTP client against the stub server and a
 * status-only server. The repository is made for folder F10; downloads land under
 * TestDevice.FilesDir in that folder and are compared byte for byte with the stub's data files.
 * Error statuses are checked both for the exception type and for how many requests the status
 * server counted. The client-storage test checks that leases are taken one at a time and when a
 * new client is built.
 */
using System;
using System.IO;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using Skeleton.Mobile.Framework.Data.Http.Files;
using Skeleton.Mobile.Framework.Data.Http.Tools;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Device.Exceptions;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.Data
{
    [Collection("server")]
    public class HttpTests
    {
        private readonly ServerFixture server;
        private readonly FileWebRepository repository = new FileWebRepository("F10");

        public HttpTests(ServerFixture server)
        {
            this.server = server;
            // Reading TestDevice.Shared runs its setup before any repository call, since
            // downloaded paths are resolved against TestDevice.FilesDir.
            _ = TestDevice.Shared;
        }

        [Fact]
        public async Task DownloadSavesTheFileInInternalStorage()
        {
            string url = server.Address + "/files/photos/jnovak.png";

            // GetFileName gives "jnovak.png" here, and the returned path is relative: the folder
            // plus that name.
            string path = await repository.DownloadFile(url, repository.GetFileName(url, "png"), CancellationToken.None);

            Assert.Equal(Path.Combine("F10", "jnovak.png"), path);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Repository.Root, "stubs", "server", "data", "photos", "jnovak.png")), File.ReadAllBytes(Path.Combine(TestDevice.FilesDir, path)));
        }

        [Theory]
        [InlineData(400, typeof(NetworkConnectionError))]
        [InlineData(401, typeof(VerificationException))]
        [InlineData(500, typeof(InternalServerErrorException))]
        [InlineData(503, typeof(ServiceUnavailableException))]
        public async Task ErrorStatusIsTriedTwiceThenThrownTyped(int status, Type expected)
        {
            using (var statusServer = new StatusServer())
            {
                // ThrowsAnyAsync accepts any derived type, so IsType below pins the exact one per
                // status.
                var error = await Assert.ThrowsAnyAsync<Exception>(() => repository.GetFileFromUrl(statusServer.Address + status, CancellationToken.None));
                Assert.IsType(expected, error);
                // Two requests: the first attempt and one retry.
                Assert.Equal(2, statusServer.Requests);
            }
        }

        [Fact]
        public async Task OtherStatusOrBadUrlSavesNothingWithoutRetry()
        {
            using (var statusServer = new StatusServer())
            {
                // A 404 returns an empty path after one request, with no retry.
                Assert.Equal(string.Empty, await repository.DownloadFile(statusServer.Address + "404", "missing.jpg", CancellationToken.None));
                Assert.Equal(1, statusServer.Requests);
                Assert.Equal(string.Empty, await repository.DownloadFile("http://bad host/x.jpg", "bad.jpg", CancellationToken.None));
                // The malformed host fails without reaching the status server, so its count stays
                // at 1.
                Assert.Equal(1, statusServer.Requests);
            }
            Assert.False(File.Exists(Path.Combine(TestDevice.FilesDir, "F10", "missing.jpg")));
        }

        [Fact]
        public async Task ClientIsLeasedOneAtATimeAndRebuiltOnlyForANewTimeout()
        {
            var first = await HttpClientStorage.GetSafetyHttpClient(15);
            var client = first.Client;
            // A lease asked for without a timeout waits while the first lease is held, and is
            // still incomplete 100 ms later.
            var waiting = HttpClientStorage.GetSafetyHttpClient();
            await Task.Delay(100);
            Assert.False(waiting.IsCompleted);

            first.Dispose();
            using (var second = await waiting)
            {
                // Releasing the first lease hands the same client to the waiter, since no new
                // timeout was asked for.
                Assert.Same(client, second.Client);
            }
            using (var third = await HttpClientStorage.GetSafetyHttpClient(7))
            {
                // A new timeout of 7 seconds yields a different client built with that timeout.
                Assert.NotSame(client, third.Client);
                Assert.Equal(TimeSpan.FromSeconds(7), third.Client.Timeout);
            }

            // A caller asking for another timeout waits until the holder's lease ends.
            var holder = await HttpClientStorage.GetSafetyHttpClient(7);
            var rebuilding = HttpClientStorage.GetSafetyHttpClient(9);
            await Task.Delay(100);
            // While the 9-second request waits, the holder's client keeps its 7-second timeout.
            Assert.Equal(TimeSpan.FromSeconds(7), holder.Client.Timeout);
            holder.Dispose();
            using (var rebuilt = await rebuilding)
            {
                // Once the holder releases, the waiter gets a client rebuilt with 9 seconds.
                Assert.Equal(TimeSpan.FromSeconds(9), rebuilt.Client.Timeout);
            }
        }

        [Fact]
        public void FileNamesComeFromTheIdOrTheUrlsOwnName()
        {
            // An ID query value names the file with the given extension; a URL's own name keeps
            // its base, drops the query and ends in .jpg when no extension is given.
            Assert.Equal("42.png", repository.GetFileName("http://host/Document?ID=42", "png"));
            Assert.Equal("foto.jpg", repository.GetFileName("http://host/files/foto.gif?size=2"));
            Assert.Equal(string.Empty, repository.GetFileName(null));
            // GetImageName keeps .png and turns .bmp into .jpg.
            Assert.Equal("5.png", repository.GetImageName(5, "a/b.png"));
            Assert.Equal("5.jpg", repository.GetImageName(5, "a/b.bmp"));
        }
    }
}
