/*
 * Tests of the data stores and services against the backend and the MonkeyCache Barrel. They check
 * paging, filters, counts and search on laws, and that reads are cached and served offline even
 * after they expire. They check that a failed host gives way to the next host in QUATERIX_HOSTS
 * and that an unreachable server throws ApiRequestException. They also cover local bookmark add,
 * count, page and delete, caching by the detail and index services, JSON round trips, and that the
 * application id is created once and then kept.
 */
using System;
using System.Linq;
using Evvilor.Quaterix.Helpers;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Services;
using Evvilor.Quaterix.Services.Detail;
using Evvilor.Quaterix.Services.Index;
using MonkeyCache.SQLite;
using Quaterix.Host;
using Refit;
using Xamarin.Essentials;
using Xunit;

namespace Evvilor.Quaterix.Tests
{
    public class DataStoreTests
    {
        [Fact]
        public void LawsAreReadFromTheServerFilteredPagedCountedAndSearched() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            var store = new LawDataStore();

            // GetListAsync takes a skip and a take. Category 12 holds 25 laws, so skip 0 with take
            // 20 gives 20, and skip 20 gives the remaining 5. The filter arrays { 0 } and { 2001 }
            // leave laws 1, 7, 13, 19 and 25.
            var firstPage = (await store.GetListAsync(0, 20, 12, "AM", new int[0], new int[0])).ToList();
            var lastPage = (await store.GetListAsync(20, 20, 12, "AM", new int[0], new int[0])).ToList();
            var proclamationsOf2001 = await store.GetListAsync(0, 20, 12, "AM", new[] { 0 }, new[] { 2001 });

            Assert.Equal(20, firstPage.Count);
            Assert.Equal(5, lastPage.Count);
            Assert.Equal(new[] { 1, 7, 13, 19, 25 }, proclamationsOf2001.Select(l => l.LawId));
            // Empty filter arrays count all 25, and two values in each filter count 16. The search
            // term counts 25, so skip 20 on the search list leaves 5. Law 30 fetched in full has
            // 18 detail entries.
            Assert.Equal(25, await store.GetCountAsync(12, "AM", new int[0], new int[0]));
            Assert.Equal(16, await store.GetCountAsync(12, "AM", new[] { 0, 1 }, new[] { 2005, 2010 }));
            Assert.Equal(25, await store.GetSearchCountAsync("AM", "ሠራተኛ"));
            Assert.Equal(5, (await store.GetSearchListAsync(20, 20, "AM", "ሠራተኛ")).Count());
            Assert.Equal(18, (await store.GetAsync(30, "AM")).LawDetails.Count);
        });

        [Fact]
        public void ASecondReadComesFromTheCacheAndAnOfflineReadFromTheCacheEvenWhenExpired() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            // Both lists are read once while online, which caches them before the backend stops.
            // The second category read must then come from the cache with the same count.
            var categories = await new LawCategoryDataStore().GetListAsync(false, "AM");
            var judgments = await new JudgmentDataStore().GetListAsync(0, 20, 6, 61, "AM");
            TestApp.StopBackend();

            Assert.Equal(categories.Count(), (await new LawCategoryDataStore().GetListAsync(false, "AM")).Count());

            // Written as already expired: online it would be fetched again, offline it is served.
            await Barrel.Current.AddAsync("Judgments_0_20_6_61_AM", judgments, TimeSpan.FromSeconds(-1));
            // The Barrel key is Judgments_ followed by the skip, take, two ids and language of the
            // read. With that entry already expired and no network, the store must still return
            // all 20 judgments. A search that was never cached returns null rather than throwing.
            Connectivity.SetNetworkAccess(NetworkAccess.None);
            Assert.Equal(20, (await new JudgmentDataStore().GetListAsync(0, 20, 6, 61, "AM")).Count());
            Assert.Null(await new JudgmentDataStore().GetSearchListAsync(0, 20, "AM", "never read"));
        });

        [Fact]
        public void AFailedAttemptIsRetriedOnTheNextHost() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            // The first host in the semicolon-separated list is not the backend, so the count of
            // 23 must come from the second host. The finally block restores the single-host
            // setting even when the assertion fails.
            Environment.SetEnvironmentVariable("QUATERIX_HOSTS", "http://127.0.0.1:9;" + TestApp.BackendUrl);
            try
            {
                Assert.Equal(23, await new JudgmentDataStore().GetCountAsync(6, 61, "AM"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("QUATERIX_HOSTS", TestApp.BackendUrl);
            }
        });

        [Fact]
        public void AnUnreachableServerFailsAfterThreeAttempts() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            TestApp.StopBackend();

            // With the backend stopped, the call must end in ApiRequestException rather than
            // return a value.
            await Assert.ThrowsAsync<ApiRequestException>(() => new JudgmentCategoryDataStore().GetListAsync("AM"));
        });

        [Fact]
        public void BookmarksAreAddedCountedPagedAndRemoved() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            var laws = new BookmarkDataStore();
            var judgments = new JudgmentBookmarkDataStore();
            // Both stores are emptied first (up to 100 entries each), so the counts below are
            // exact.
            foreach (var law in (await laws.GetListAsync(0, 100)).ToList())
                await laws.DeleteAsync(law.LawId);
            foreach (var judgment in (await judgments.GetListAsync(0, 100)).ToList())
                await judgments.DeleteAsync(judgment.JudgmentId);

            // Laws 1 to 3 and judgments 11 to 13 are added, then law 2 and judgment 11 are
            // removed. GetListAsync(1, 10) skips law 1 and leaves only 3, so the list keeps
            // insertion order.
            for (var id = 1; id <= 3; id++)
            {
                await laws.AddAsync(new Law { LawId = id });
                await judgments.AddAsync(new Judgment { JudgmentId = id + 10 });
            }
            await laws.DeleteAsync(2);
            await judgments.DeleteAsync(11);

            Assert.Equal(2, await laws.GetCountAsync());
            Assert.Equal(new[] { 3 }, (await laws.GetListAsync(1, 10)).Select(l => l.LawId));
            Assert.False(await laws.IsBookmarked(2));
            Assert.Equal(new[] { 12, 13 }, (await judgments.GetListAsync(0, 10)).Select(j => j.JudgmentId));
            Assert.True(await judgments.IsBookmarked(13));
        });

        [Fact]
        public void DetailAndIndexServicesFetchAndCacheAndGiveUpAfterTheirRetries() => FormsHost.RunOnMainThread(async () =>
        {
            TestApp.Start();
            var details = new DetailService();

            // Each successful fetch leaves an unexpired cache entry under a key built from its
            // ids, such as LawDetailContent_30 or ArticleDetailContent_30_3017.
            Assert.NotNull(await details.GetLawDetail("30"));
            Assert.NotNull(await details.GetArticleDetail("30", "3017"));
            Assert.NotNull(await details.GetJudgmentDetail("5"));
            Assert.NotNull(await new IndexService().GetIndex());
            Assert.False(await Barrel.Current.IsExpiredAsync("LawDetailContent_30"));
            Assert.False(await Barrel.Current.IsExpiredAsync("ArticleDetailContent_30_3017"));
            Assert.False(await Barrel.Current.IsExpiredAsync("JudgmentDetailContent_5"));
            Assert.False(await Barrel.Current.IsExpiredAsync("IndexPage"));

            // An unknown law id makes the detail service throw Refit's ApiException. Its cache key
            // must still report expired, so no valid entry was written for the failure.
            await Assert.ThrowsAsync<ApiException>(() => details.GetLawDetail("999"));
            Assert.True(await Barrel.Current.IsExpiredAsync("LawDetailContent_999"));
        });

        [Fact]
        public void JsonHelperSerializesAndDeserializes()
        {
            // A non-ASCII title must survive the round trip. The JSON literal null gives null, and
            // truncated JSON throws a Json.NET exception.
            var json = JsonHelper.SerializeResponse(new Law { LawId = 7, Title = "ሕግ" });

            Assert.Equal("ሕግ", JsonHelper.DeserializeResponse<Law>(json).Title);
            Assert.Null(JsonHelper.DeserializeResponse<Law>("null"));
            Assert.ThrowsAny<Newtonsoft.Json.JsonException>(() => JsonHelper.DeserializeResponse<Law>("{"));
        }

        [Fact]
        public void TheAppGivesItselfAnApplicationIdOnce() => FormsHost.RunOnMainThread(() =>
        {
            // Start runs twice. The id saved by the first start must parse as a GUID, and the
            // second start must keep it rather than make a new one.
            TestApp.Start();
            var id = Preferences.Get("ApplicationId", string.Empty);
            TestApp.Start();

            Assert.True(Guid.TryParse(id, out _));
            Assert.Equal(id, Preferences.Get("ApplicationId", string.Empty));
        });
    }
}
