/*
 * Fetches the index page through a request method defined elsewhere in this partial class. The
 * fetch is retried on ApiException up to cacheSettings.RetryCount extra times with a fixed delay,
 * and each successful result is stored under the single IndexPageKey with the configured expiry.
 */
namespace Evvilor.Quaterix.Services.Index
{
    using System.Threading.Tasks;
    using MonkeyCache;
    using MonkeyCache.SQLite;
    using Polly;
    using Refit;
    using Evvilor.Quaterix.Serialization;

    /// <summary>
    /// Index service.
    /// </summary>
    public partial class IndexService : IIndexService
    {
        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <returns>The index.</returns>
        public async Task<IndexPageSerialization> GetIndex()
        {
            var retryPolicy = Policy.Handle<ApiException>()
                .WaitAndRetryAsync(this.cacheSettings.RetryCount, _ => this.cacheSettings.RetryDuration);

            return await retryPolicy.ExecuteAsync(async () =>
            {
                var index = await this.IndexPageRequest();
                // This is reached only after a successful request.
                Barrel.Current.Add(key: IndexPageKey, data: index, expireIn: this.cacheSettings.CacheDuration);
                return index;
            });
        }
    }
}
