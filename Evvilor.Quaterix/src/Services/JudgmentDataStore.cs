/*
 * Serves single judgments, pages of judgments, search results and their counts, all by the same
 * read-through steps. Each method builds a cache key from its arguments and answers from Barrel
 * when the device is offline or the entry is unexpired. Otherwise it calls IJudgmentBackendService
 * under a Polly policy allowing up to three attempts two seconds apart, then caches the result for
 * one day. The methods keep nothing in memory between calls; only the cache carries results across
 * them. A failure on the last attempt, or any exception the policy does not handle, reaches the
 * caller with nothing cached.
 */
using MonkeyCache;
using MonkeyCache.SQLite;
using Polly;
using Refit;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Evvilor.Quaterix.Common;
using Evvilor.Quaterix.Models;
using Xamarin.Essentials;

namespace Evvilor.Quaterix.Services
{
    public class JudgmentDataStore : IJudgmentDataStore<Judgment>
    {
        readonly List<Judgment> judgments;

        public JudgmentDataStore()
        {
            judgments = new List<Judgment>();
        }

        public async Task<Judgment> GetAsync(int judgmentId, string language)
        {
            // Judgment 42 in "en" gives "Judgment_42_en", so each language version is cached on
            // its own.
            string cacheKey = $"Judgment_{judgmentId}_{language}";
            
            // Offline, the cached value is returned however old it is, since no request could
            // succeed.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return await Barrel.Current.GetAsync<Judgment>(cacheKey);
            }

            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
            {
                return await Barrel.Current.GetAsync<Judgment>(cacheKey);
            }

            var executionCount = 0;

            // Only HttpRequestException and ApiRequestException are retried, with two retries at a
            // fixed 2-second wait and a console log before each.
            var judgment = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2), (ex, time) =>
                {
                    Console.WriteLine($@"Something went wrong: {ex.Message}, retrying...");
                })
                .ExecuteAsync(async () =>
                {
                    // Counted before the client is built, so attempts 1, 2 and 3 pass 1, 2 and 3
                    // to GetHostURL, each with a new Refit client.
                    executionCount++;
                    var judgmentBackendService = RestService.For<IJudgmentBackendService>(ApplicationConstants.GetHostURL(executionCount));
                    // The stored ApplicationId must parse as a GUID. Otherwise Guid.Parse throws
                    // FormatException, which the policy does not handle, so it reaches the caller
                    // at once without a retry.
                    return await judgmentBackendService.GetJudgment(judgmentId, language, Guid.Parse(Preferences.Get("ApplicationId", string.Empty)));
                });
            // Runs only after a successful attempt, and the stored entry lives one day before the
            // next online call fetches it again.
            await Barrel.Current.AddAsync(cacheKey, judgment, TimeSpan.FromDays(1));

            return judgment;
        }

        public async Task<IEnumerable<Judgment>> GetListAsync(int skip, int size, int categoryId, int subCategoryId, string language, bool forceRefresh = false)
        {
            // Every argument but forceRefresh is in the key. Skip 20, size 10, category 3,
            // subcategory 0 and "en" give "Judgments_20_10_3_0_en", so each page and filter is
            // cached apart.
            string cacheKey = $"Judgments_{skip}_{size}_{categoryId}_{subCategoryId}_{language}";

            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return await Barrel.Current.GetAsync<IEnumerable<Judgment>>(cacheKey);
            }

            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
            {
                return await Barrel.Current.GetAsync<IEnumerable<Judgment>>(cacheKey);
            }

            var executionCount = 0;

            var judgments = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2), (ex, time) =>
                {
                    Console.WriteLine($@"Something went wrong: {ex.Message}, retrying...");
                })
                .ExecuteAsync(async () =>
                {
                    // Same numbering as the other methods: the first try passes 1, and the two
                    // retries pass 2 and 3.
                    executionCount++;
                    var judgmentBackendService = RestService.For<IJudgmentBackendService>(ApplicationConstants.GetHostURL(executionCount));
                    return await judgmentBackendService.GetJudgments(skip, size, categoryId, subCategoryId, language);
                });

            await Barrel.Current.AddAsync(cacheKey, judgments, TimeSpan.FromDays(1));

            return judgments;
        }

        public async Task<int> GetCountAsync(int categoryId, int subCategoryId, string language)
        {
            // The key leaves out skip and size, so one cached total serves every page of the same
            // category, subcategory and language.
            string cacheKey = $"JudgmentsCount_{categoryId}_{subCategoryId}_{language}";

            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return await Barrel.Current.GetAsync<int>(cacheKey);
            }

            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
            {
                return await Barrel.Current.GetAsync<int>(cacheKey);
            }

            var executionCount = 0;

            var judgmentsCount = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2), (ex, time) =>
                {
                    Console.WriteLine($@"Something went wrong: {ex.Message}, retrying...");
                })
                .ExecuteAsync(async () =>
                {
                    executionCount++;
                    var judgmentBackendService = RestService.For<IJudgmentBackendService>(ApplicationConstants.GetHostURL(executionCount));
                    return await judgmentBackendService.GetJudgmentsCount(categoryId, subCategoryId, language);
                });

            // Cached with the same one-day life as the pages but fetched on its own, so a cached
            // total and a cached page can come from different moments.
            await Barrel.Current.AddAsync(cacheKey, judgmentsCount, TimeSpan.FromDays(1));

            return judgmentsCount;
        }

        public async Task<IEnumerable<Judgment>> GetSearchListAsync(int skip, int size, string language, string searchText, bool forceRefresh = false)
        {
            // The search text goes into the key as given, so texts that differ in any character
            // get separate entries.
            string cacheKey = $"SearchedJudgments_{skip}_{size}_{searchText}_{language}";

            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return await Barrel.Current.GetAsync<IEnumerable<Judgment>>(cacheKey);
            }

            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
            {
                return await Barrel.Current.GetAsync<IEnumerable<Judgment>>(cacheKey);
            }

            var executionCount = 0;

            var searchedJudgments = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2), (ex, time) =>
                {
                    // Here the counter moves inside onRetry, which Polly runs after a failure and
                    // before the next try. The attempts therefore pass 0, 1 and 2 to GetHostURL,
                    // not 1, 2 and 3 as in the other methods.
                    executionCount++;
                    Console.WriteLine($@"Something went wrong: {ex.Message}, retrying...");
                })
                .ExecuteAsync(async () =>
                {
                    // The first attempt runs before any retry, so it builds its client with a
                    // counter of 0.
                    var judgmentBackendService = RestService.For<IJudgmentBackendService>(ApplicationConstants.GetHostURL(executionCount));
                    return await judgmentBackendService.GetSearchJudgments(skip, size, searchText, language);
                });

            await Barrel.Current.AddAsync(cacheKey, searchedJudgments, TimeSpan.FromDays(1));

            return searchedJudgments;
        }

        public async Task<int> GetSearchCountAsync(string language, string searchText)
        {
            // With no skip or size in the key, one count is kept per search text and language.
            string cacheKey = $"SearchedJudgmentsCount_{searchText}_{language}";

            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return await Barrel.Current.GetAsync<int>(cacheKey);
            }

            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
            {
                return await Barrel.Current.GetAsync<int>(cacheKey);
            }

            var executionCount = 0;

            var searchedJudgmentsCount = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2), (ex, time) =>
                {
                    Console.WriteLine($@"Something went wrong: {ex.Message}, retrying...");
                })
                .ExecuteAsync(async () =>
                {
                    // Counted before the client is built, as in the non-search methods, so the
                    // attempts use 1, 2 and 3.
                    executionCount++;
                    var judgmentBackendService = RestService.For<IJudgmentBackendService>(ApplicationConstants.GetHostURL(executionCount));
                    return await judgmentBackendService.GetSearchJudgmentsCount(searchText, language);
                });

            // Reached only on success. A final failure leaves any earlier cached count in place
            // and surfaces the exception.
            await Barrel.Current.AddAsync(cacheKey, searchedJudgmentsCount, TimeSpan.FromDays(1));

            return searchedJudgmentsCount;
        }
    }
}
