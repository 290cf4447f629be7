/*
 * Returns law categories for one language, codified or not, with a local SQLite cache in front of
 * the backend. When offline it returns whatever is cached, even if expired. When online it returns
 * unexpired cache entries. Otherwise it fetches from the backend with retries and caches the
 * result.
 */
using System;
using System.Collections.Generic;
using Refit;
using System.Net.Http;
using System.Threading.Tasks;
using Polly;
using Evvilor.Quaterix.Common;
using Evvilor.Quaterix.Models;
using Xamarin.Essentials;

namespace Evvilor.Quaterix.Services
{
    public class LawCategoryDataStore : ILawCategoryStore<LawCategory>
    {
        public LawCategoryDataStore()
        {
        }

        public async Task<IEnumerable<LawCategory>> GetListAsync(bool isCodifiedLaw, string language)
        {
            // Each kind and language gets its own entry, for example true and "en" give
            // "CodifiedLawCategories_en".
            var cacheKey = (isCodifiedLaw == false ? "LawCategories" : "CodifiedLawCategories") + $"_{language}";

            var networkAccess = Connectivity.NetworkAccess;
            if (networkAccess == NetworkAccess.None)
            {
                return await MonkeyCache.SQLite.Barrel.Current.GetAsync<IEnumerable<LawCategory>>(cacheKey);
            }

            var expired = await MonkeyCache.SQLite.Barrel.Current.IsExpiredAsync(cacheKey);

            if (expired == false)
            {
                return await MonkeyCache.SQLite.Barrel.Current.GetAsync<IEnumerable<LawCategory>>(cacheKey);
            }

            var maxRetryAttempts = 2;
            var retryDelay = TimeSpan.FromSeconds(2);
            // Incremented before each attempt, so GetHostURL receives 1, then 2 and 3 on retries,
            // up to three attempts.
            var executionCount = 0;

            // Only a failed request (HttpRequestException, or Refit's ApiRequestException around it)
            // triggers a retry, two seconds apart; any other exception
            // propagates at once.
            var policy = Policy.Handle<HttpRequestException>().Or<ApiRequestException>()
                .WaitAndRetryAsync(maxRetryAttempts, retryAttempt => retryDelay, (ex, time) =>
                {
                    Console.WriteLine($"Something went wrong: {ex.Message}, retrying...");
                });

            var lawCategories = await policy.ExecuteAsync(async () => await RestService.For<ILawCategoryBackendService>(ApplicationConstants.GetHostURL(++executionCount))
            .GetLawCategories(isCodifiedLaw, language));

            // Reached only after a successful fetch. If every attempt fails, the exception
            // propagates and the old entry stays.
            await MonkeyCache.SQLite.Barrel.Current.AddAsync(cacheKey, lawCategories, TimeSpan.FromDays(1));

            return lawCategories;
        }
    }
}
