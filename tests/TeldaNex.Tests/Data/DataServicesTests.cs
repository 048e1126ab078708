/*
 * Runs the framework's data services against the shared stub server: a REST GET of the check state
 * compared with the server's own state.json, REST status and content rules, a caching document
 * manager whose web calls are counted, device-token subscription checked through files in the
 * server's state folder, and a SQLite repository round trip. Most tests reach the server through a
 * configuration factory made on the fixture's address. Effects on the server are proven by reading
 * what it wrote under the fixture's StateFolder rather than by the client's own answers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Skeleton.Mobile.Framework.Data.Models.Exceptions;
using Skeleton.Mobile.Framework.Data.Rest.RestWebRepository;
using Skeleton.Mobile.Framework.Data.SF.Cache.Managers;
using Skeleton.Mobile.Framework.Data.SF.Contracts.WebRepositories;
using Skeleton.Mobile.Framework.Data.SF.Notification;
using Skeleton.Mobile.Framework.Data.SF.WebApi.Document;
using Skeleton.Mobile.Framework.Data.SF.WebApi.WebRepositories;
using Skeleton.Mobile.Framework.Data.SQLitePCL.DatabaseRepositories;
using Skeleton.Mobile.Framework.Tools.Nullable;
using SQLite;
using TeldaNex.Tests.Support;
using Xunit;

namespace TeldaNex.Tests.Data
{
    /// <summary>
    /// Classes in the "server" collection share one ServerFixture and, under xUnit's collection
    /// rules, do not run in parallel with each other, so they share the stub's state folder one
    /// test at a time.
    /// </summary>
    [Collection("server")]
    public class DataServicesTests
    {
        private readonly ServerFixture server;
        private readonly TestConfigurationFactory factory;

        public DataServicesTests(ServerFixture server)
        {
            this.server = server;
            // The factory carries the fixture's address into every configured web service, and Api
            // reads the selected one back.
            factory = TestConfigurationFactory.On(server.Address);
        }

        private string Api => factory.AppWebServiceConfiguration.SelectedWebService.URL;

        /// <summary>
        /// Every member is nullable, so a field absent from the JSON stays null on both sides of
        /// the comparison instead of taking a default.
        /// </summary>
        public class CheckState
        {
            public string Message { get; set; }
            public bool? ShowPage { get; set; }
            public bool? IsUpdate { get; set; }
            public bool? IsContinue { get; set; }
            public int? Code { get; set; }
        }

        /// <summary>
        /// Sits between the caching manager and the real document repository and counts each
        /// GetDocument call before forwarding it, so a cache hit shows as an unchanged count.
        /// </summary>
        private class CountingRepository : IDocumentWebRepository
        {
            private readonly IDocumentWebRepository inner;
            public int Calls;

            public CountingRepository(IDocumentWebRepository inner)
            {
                this.inner = inner;
            }

            public Task<Document> GetDocument(int id, string hash, int width, int height, string mode, CancellationToken token)
            {
                Calls++;
                return inner.GetDocument(id, hash, width, height, mode, token);
            }
        }

        /// <summary>
        /// Overrides GetWebRepository so every fetch the cache lets through goes to the counter.
        /// </summary>
        private class DocumentManager : CachingDocumentManager
        {
            public readonly CountingRepository Counter;

            public DocumentManager(CountingRepository counter)
            {
                Counter = counter;
            }

            protected override IDocumentWebRepository GetWebRepository() => Counter;
        }

        /// <summary>
        /// The test relies on the insert writing the assigned Id back into the kept object, whose
        /// Id is then compared with the row read back.
        /// </summary>
        public class Row
        {
            [PrimaryKey, AutoIncrement]
            public int Id { get; set; }
            public string Name { get; set; }
        }

        [Fact]
        public async Task CheckStateIsReadFromTheConfiguredApi()
        {
            var state = await new RestManager<CheckState>(Api, string.Empty).SendGetRequest("CheckState", "?Key=k&Version=1.0&Platform=1&Lang=cs");

            // Both sides are compared as serialized JSON because CheckState has no equality of its
            // own, and round-tripping the file drops its formatting and any fields the class
            // lacks.
            var expected = JsonConvert.DeserializeObject<CheckState>(File.ReadAllText(Path.Combine(Repository.Root, "stubs", "server", "data", "state.json")));
            Assert.Equal(JsonConvert.SerializeObject(expected), JsonConvert.SerializeObject(state));
        }

        [Fact]
        public async Task RestStatusAndContentRules()
        {
            // The base ends in a slash so the request paths below are relative to the server root.
            var rest = new RestManager<CheckState>(server.Address + "/", string.Empty);
            // A method the stub does not serve yields null rather than an exception.
            Assert.Null(await rest.SendGetRequest("api/NoSuchMethod", string.Empty));
            // An XML body where JSON is expected raises BadContentFormatException, which keeps the
            // raw body; the check looks at its XML declaration.
            var error = await Assert.ThrowsAsync<BadContentFormatException>(() => rest.SendGetRequest("files/public/cs-CZ.xml", string.Empty));
            Assert.StartsWith("<?xml", error.Content);

            using (var statusServer = new StatusServer())
            {
                // A request to the status server's path "503" is expected to raise
                // ServiceUnavailableException.
                await Assert.ThrowsAsync<ServiceUnavailableException>(() => new RestManager<CheckState>(statusServer.Address, string.Empty).SendGetRequest("503", string.Empty));
            }
        }

        [Fact]
        public async Task DocumentIsFetchedOncePerIdAndHash()
        {
            var manager = new DocumentManager(new CountingRepository(new DocumentsWebRepository(Api, "Framework/Document/Detail", "Document")));
            // A fresh hash keeps the first Get a cache miss even if an entry under an earlier hash
            // remains, which the count of 1 below depends on.
            string hash = Guid.NewGuid().ToString("N");
            // Size and mode are fixed, so only id and hash vary between calls.
            Task<Document> Get(int id, string documentHash) => manager.GetImageDocumentWithCache(id, documentHash, 64, 64, "fit", CancellationToken.None);

            var fetched = await Get(8, hash);
            Assert.Equal(File.ReadAllBytes(Path.Combine(Repository.Root, "stubs", "server", "data", "documents", "8.png")), fetched.Content);
            // The second Get with the same id and hash is served from the cache, so Calls stays at
            // 1.
            Assert.Equal(fetched.Content, (await Get(8, hash)).Content);
            Assert.Equal(1, manager.Counter.Calls);

            // The same id under a changed hash is a miss: Calls goes from 1 to 2.
            await Get(8, "new");
            Assert.Equal(2, manager.Counter.Calls);
            // Without a hash nothing is cached.
            await Get(8, null);
            await Get(8, null);
            // Each null-hash Get reaches the server: 2 + 2 = 4.
            Assert.Equal(4, manager.Counter.Calls);
            // An id the server has no document for comes back as null.
            Assert.Null(await Get(99, hash));
        }

        private string Subscriptions()
        {
            // Returns an empty string while the file does not exist, so DoesNotContain holds
            // before any subscription was written.
            string file = Path.Combine(server.StateFolder, "subscriptions.json");
            return File.Exists(file) ? File.ReadAllText(file) : string.Empty;
        }

        [Fact]
        public async Task DeviceTokenIsSubscribedReplacedRemovedAndConfirmed()
        {
            var manager = new SkeletonDeviceTokenManager(factory);
            // GUID suffixes keep these tokens unique, so Contains cannot match entries left by
            // other runs.
            string first = "F16-" + Guid.NewGuid(), second = "F16-" + Guid.NewGuid();

            Assert.True(await manager.SubscribeDevice("TeldaNex", 1, "1", first, CancellationToken.None));
            Assert.Contains(first, Subscriptions());
            // The trailing argument is the token being replaced by the second one.
            Assert.True(await manager.SubscribeDevice("TeldaNex", 1, "1", second, CancellationToken.None, first));
            Assert.Contains(second, Subscriptions());
            // UnsubscribeDevice takes device id and token before the app name, unlike
            // SubscribeDevice.
            Assert.True(await manager.UnsubscribeDevice("1", second, "TeldaNex", CancellationToken.None));
            Assert.DoesNotContain(second, Subscriptions());

            Assert.True(await manager.ConfirmNotificationReceived(4716));
            // The confirmation id is looked for with a space before it in the server's
            // confirmations file.
            Assert.Contains(" 4716", File.ReadAllText(Path.Combine(server.StateFolder, "confirmations.txt")));
        }

        [Fact]
        public async Task CancelledTokenGivesFalseAndSubscribesNothing()
        {
            string token = "F16-" + Guid.NewGuid();
            // An already-cancelled token makes the manager return false instead of throwing, and
            // the server receives no subscription.
            Assert.False(await new SkeletonDeviceTokenManager(factory).SubscribeDevice("TeldaNex", 1, "1", token, new CancellationToken(true)));
            Assert.DoesNotContain(token, Subscriptions());
        }

        [Fact]
        public void RowsAreWrittenAndSurviveTheCommit()
        {
            // A fresh file name under F16 makes every run start from an empty table.
            string database = Path.Combine("F16", Guid.NewGuid().ToString("N") + ".db3");
            var table = new EditableDatabaseRepository<Row>(database, false);
            var kept = new Row { Name = "a" };
            var dropped = new Row { Name = "b" };
            // InsertItem, UpdateItem and DeleteItems each report the number of rows touched, 1
            // here.
            Assert.Equal(1, table.InsertItem(kept));
            table.InsertItem(dropped);
            kept.Name = "A";
            Assert.Equal(1, table.UpdateItem(kept));
            Assert.Equal(1, table.DeleteItems(new List<Row> { dropped }));

            // The cache is committed before a second repository opens the same file; that
            // repository must then see only kept, with the updated name.
            DatabaseRepository.CommitDatabaseCache();
            var row = Assert.Single(new EditableDatabaseRepository<Row>(database, true).GetItems());
            Assert.Equal((kept.Id, "A"), (row.Id, row.Name));
            DatabaseRepository.CommitDatabaseCache();
        }
    }
}
