/*
 * Returns the judgment categories for one language, preferring the cache. When the device is
 * offline or the cached entry is unexpired, it answers from Barrel. Otherwise it asks the backend
 * through a retry policy and caches the answer for one day.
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
    public class JudgmentCategoryDataStore : IJudgmentCategoryStore<JudgmentCategory>
    {
        public JudgmentCategoryDataStore()
        {
        }

        public async Task<IEnumerable<JudgmentCategory>> GetListAsync(string language)
        {
            // One entry per language; for example, "en" gives "JudgmentCategories_en", so
            // languages never share a list.
            string cacheKey = $"JudgmentCategories_{language}";

            // Offline, the cached entry is returned whatever its age, because a request could not
            // reach the backend.
            if (Connectivity.NetworkAccess == NetworkAccess.None)
            {
                return await Barrel.Current.GetAsync<IEnumerable<JudgmentCategory>>(cacheKey);
            }

            if (!await Barrel.Current.IsExpiredAsync(cacheKey))
            {
                return await Barrel.Current.GetAsync<IEnumerable<JudgmentCategory>>(cacheKey);
            }

            var executionCount = 0;

            // Two retries after the first try give at most three attempts, 2 seconds apart; only
            // a failed request (HttpRequestException, or Refit's ApiRequestException around it)
            // triggers a retry, and other errors propagate at once.
            var judgmentCategories = await Policy
                .Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(2, retryAttempt => TimeSpan.FromSeconds(2), (ex, time) =>
                {
                    Console.WriteLine($@"Something went wrong: {ex.Message}, retrying...");
                })
                .ExecuteAsync(async () =>
                {
                    // Counted before the client is built, so the three attempts pass 1, 2 and 3 to
                    // GetHostURL. Each attempt builds a fresh Refit client for that host.
                    executionCount++;
                    var judgmentCategoryBackendService = RestService.For<IJudgmentCategoryBackendService>(ApplicationConstants.GetHostURL(executionCount));
                    return await judgmentCategoryBackendService.GetJudgmentCategories(language);
                });

            // Reached only after a successful attempt. If every attempt fails, the exception
            // reaches the caller and nothing is cached.
            await Barrel.Current.AddAsync(cacheKey, judgmentCategories, TimeSpan.FromDays(1));

            return judgmentCategories;
        }
    }
}
