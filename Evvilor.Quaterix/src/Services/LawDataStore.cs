/*
 * Fetches single laws, law lists, counts and search results, caching each result in the
 * MonkeyCache barrel for one day under a key built from its arguments. Every method follows the
 * same order. With no network access, it reads the cache key directly. With an unexpired entry, it
 * returns that entry. Otherwise it calls the backend through a Refit client under a Polly retry
 * policy, stores the result, and returns it. Each attempt passes an incremented counter to
 * ApplicationConstants.GetHostURL, so a retry can reach a different host.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Evvilor.Quaterix.Common;
using Evvilor.Quaterix.Models;
using Evvilor.Quaterix.Services;
using Xamarin.Essentials;
using MonkeyCache.SQLite;
using Polly;
using Refit;
using System.Net.Http;

namespace Evvilor.Quaterix.Services
{
    public class LawDataStore : ILawDataStore<Law>
    {
        public LawDataStore()
        {
        }

        public async Task<Law> GetAsync(int lawId, string language)
        {
            // Each language gets its own entry; lawId 15 with language "en" gives "Law_15_en".
            var cacheKey = $"Law_{lawId}_{language}";

            // Offline, the expiry check is skipped and the cached entry is read directly.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
                return await Barrel.Current.GetAsync<Law>(cacheKey);


            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
                return await Barrel.Current.GetAsync<Law>(cacheKey);

            // The lambda captures the counter and pre-increments it, so it keeps its value across
            // retries and the attempts call GetHostURL(1), (2) and (3) in turn.
            int executionCount = 0;

            // Only a failed request (HttpRequestException, which Refit wraps in ApiRequestException)
            // is retried, twice with 2 s waits, giving three attempts on
            // hosts 1, 2 and 3. Other exceptions, and a third failure, propagate and nothing is
            // cached. The ApplicationId preference must hold a GUID, or Guid.Parse throws before
            // any request.
            var law = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2),
                    (ex, time) =>
                    {
                        // The callback only logs. The wait is a fixed two seconds whatever the
                        // retry number.
                        Console.WriteLine($"Something went wrong: {ex.Message}, retrying...");
                    })
                .ExecuteAsync(async () => await RestService.For<ILawBackendService>(ApplicationConstants.GetHostURL(++executionCount)).GetLaw(lawId, language, Guid.Parse(Preferences.Get("ApplicationId", string.Empty))));

            // A successful fetch overwrites the old entry for one more day, so calls within that
            // day are served from the cache.
            await Barrel.Current.AddAsync(cacheKey, law, TimeSpan.FromDays(1));

            return law;
        }

        public async Task<IEnumerable<Law>> GetListAsync(int skip, int size, int categoryId, string language, int[] hierarchyTypes, int[] years, bool forceRefresh = false)
        {
            // hierarchyTypes and years must not be null, because string.Join throws on null before
            // any cache or network access. Element order matters. skip 0, size 20, category 4,
            // hierarchyTypes {1,2}, no years and language "en" give "Laws_0_20_4_1|2__en", while
            // {2,1} would give a separate entry.
            string cacheKey = $"Laws_{skip}_{size}_{categoryId}_{string.Join("|", hierarchyTypes)}_{string.Join("|", years)}_{language}";

            if (Connectivity.NetworkAccess == NetworkAccess.None)
                return await Barrel.Current.GetAsync<IEnumerable<Law>>(cacheKey);


            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
                return await Barrel.Current.GetAsync<IEnumerable<Law>>(cacheKey);

            int executionCount = 0;

            List<Law> laws = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2),
                    (ex, time) =>
                    {
                        Console.WriteLine($"Something went wrong: {ex.Message}, retrying...");
                    })
                .ExecuteAsync(async () => await RestService.For<ILawBackendService>(ApplicationConstants.GetHostURL(++executionCount)).GetLaws(skip, size, categoryId, language, hierarchyTypes, years));

            // The list is stored as fetched; the cache and offline branches read it back as
            // IEnumerable<Law>.
            await Barrel.Current.AddAsync(cacheKey, laws, TimeSpan.FromDays(1));

            return laws;
        }

        public async Task<int> GetCountAsync(int categoryId, string language, int[] hierarchyTypes, int[] years)
        {
            // No skip or size appears in the key, so every page of one filter shares a single
            // cached count. The same null and order rules for the arrays apply as in GetListAsync.
            string cacheKey = $"LawsCount__{categoryId}_{string.Join("|", hierarchyTypes)}_{string.Join("|", years)}_{language}";

            if (Connectivity.NetworkAccess == NetworkAccess.None)
                return await Barrel.Current.GetAsync<int>(cacheKey);


            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
                return await Barrel.Current.GetAsync<int>(cacheKey);

            int executionCount = 0;

            int lawsCount = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2),
                    (ex, time) =>
                    {
                        Console.WriteLine($"Something went wrong: {ex.Message}, retrying...");
                    })
                .ExecuteAsync(async () => await RestService.For<ILawBackendService>(ApplicationConstants.GetHostURL(++executionCount)).GetLawsCount(categoryId, hierarchyTypes, language, years));

            // The count is cached for a day like the lists, so it can lag behind a list fetched
            // later.
            await Barrel.Current.AddAsync(cacheKey, lawsCount, TimeSpan.FromDays(1));

            return lawsCount;
        }

        public async Task<IEnumerable<Law>> GetSearchListAsync(int skip, int size, string language, string searchText, bool forceRefresh = false)
        {
            // searchText goes into the key unchanged, so "tax" and "Tax " are cached separately;
            // skip 10, size 10, "tax", "en" give "SearchedLaws_10_10_tax_en".
            string cacheKey = $"SearchedLaws_{skip}_{size}_{searchText}_{language}";

            if (Connectivity.NetworkAccess == NetworkAccess.None)
                return await Barrel.Current.GetAsync<IEnumerable<Law>>(cacheKey);


            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
                return await Barrel.Current.GetAsync<IEnumerable<Law>>(cacheKey);

            int executionCount = 0;

            List<Law> searchedLaws = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2),
                    (ex, time) =>
                    {
                        Console.WriteLine($"Something went wrong: {ex.Message}, retrying...");
                    })
                .ExecuteAsync(async () => await RestService.For<ILawBackendService>(ApplicationConstants.GetHostURL(++executionCount)).GetSearchLaws(skip, size, searchText, language));

            await Barrel.Current.AddAsync(cacheKey, searchedLaws, TimeSpan.FromDays(1));

            return searchedLaws;
        }
        public async Task<int> GetSearchCountAsync(string language, string searchText)
        {
            // The key holds only the text and language, so one count serves every page of a
            // search.
            string cacheKey = $"SearchedLawsCount_{searchText}_{language}";

            if (Connectivity.NetworkAccess == NetworkAccess.None)
                return await Barrel.Current.GetAsync<int>(cacheKey);


            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
                return await Barrel.Current.GetAsync<int>(cacheKey);

            int executionCount = 0;

            int searchedLawsCount = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2),
                    (ex, time) =>
                    {
                        Console.WriteLine($"Something went wrong: {ex.Message}, retrying...");
                    })
                .ExecuteAsync(async () => await RestService.For<ILawBackendService>(ApplicationConstants.GetHostURL(++executionCount)).GetSearchLawsCount(language, searchText));

            // Stores the count for one day under the same key the cache checks above read.
            await Barrel.Current.AddAsync(cacheKey, searchedLawsCount, TimeSpan.FromDays(1));

            return searchedLawsCount;
        }
    }
}
