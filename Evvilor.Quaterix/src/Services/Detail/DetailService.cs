/*
 * Fetches law, article and judgment details through request methods defined elsewhere in this
 * partial class. Each fetch is retried on ApiException, and each successful result is stored in
 * the MonkeyCache barrel under a key built from the identifiers. All three methods use the same
 * pattern and share cacheSettings for the retry count, the retry delay and the cache expiry. These
 * methods only write to the cache and never read it before requesting.
 */
namespace Evvilor.Quaterix.Services.Detail
{
    using System.Threading.Tasks;
    using MonkeyCache;
    using MonkeyCache.SQLite;
    using Polly;
    using Refit;
    using Evvilor.Quaterix.Serialization;

    /// <summary>
    /// Detail service.
    /// </summary>
    public partial class DetailService : IDetailService
    {
        /// <summary>
        /// Gets the law detail.
        /// </summary>
        /// <returns>The law detail.</returns>
        /// <param name="lawId">Law identifier.</param>
        public async Task<LawDetailContentSerialization> GetLawDetail(string lawId)
        {
            // The key is the prefix, an underscore and the id, so id 42 gives prefix_42. Unlike
            // the other two keys, it is not trimmed.
            var lawDetailKey = string.Concat(LawDetailContentKey, "_", lawId);

            // Only ApiException is retried, up to RetryCount times after the first attempt, with
            // the same RetryDuration wait each time. Other exceptions propagate at once, and the
            // last ApiException propagates when the retries run out.
            var retryPolicy = Policy.Handle<ApiException>()
                .WaitAndRetryAsync(this.cacheSettings.RetryCount, _ => this.cacheSettings.RetryDuration);

            return await retryPolicy.ExecuteAsync(async () =>
            {
                var lawDetail = await this.LawDetailRequest(lawId);
                // This runs only after the request succeeds, so a failed attempt caches nothing.
                Barrel.Current.Add(key: lawDetailKey, data: lawDetail, expireIn: this.cacheSettings.CacheDuration);
                return lawDetail;
            });
        }

        /// <summary>
        /// Gets the article detail.
        /// </summary>
        /// <returns>The article detail.</returns>
        /// <param name="lawId">Law identifier.</param>
        /// <param name="articleId">Article identifier.</param>
        public async Task<ArticleDetailContentSerialization> GetArticleDetail(string lawId, string articleId)
        {
            // Trim removes only whitespace at the outer ends of the whole key, so trailing spaces
            // on articleId drop out of the key but are still passed to the request.
            var articleDetailKey = $"{ArticleDetailContentKey}_{lawId}_{articleId}".Trim();

            var retryPolicy = Policy.Handle<ApiException>()
                .WaitAndRetryAsync(this.cacheSettings.RetryCount, _ => this.cacheSettings.RetryDuration);

            return await retryPolicy.ExecuteAsync(async () =>
            {
                var articleDetail = await this.ArticleDetailRequest(lawId, articleId);
                // As with the law detail, the entry expires after CacheDuration.
                Barrel.Current.Add(key: articleDetailKey, data: articleDetail, expireIn: this.cacheSettings.CacheDuration);
                return articleDetail;
            });
        }

        /// <summary>
        /// Gets the judgment detail.
        /// </summary>
        /// <returns>The judgment detail.</returns>
        /// <param name="compositeKey">Composite key.</param>
        public async Task<JudgmentDetailContentSerialization> GetJudgmentDetail(string compositeKey)
        {
            var judgmentDetailKey = $"{JudgmentDetailContentKey}_{compositeKey}".Trim();

            var retryPolicy = Policy.Handle<ApiException>()
                .WaitAndRetryAsync(this.cacheSettings.RetryCount, _ => this.cacheSettings.RetryDuration);

            return await retryPolicy.ExecuteAsync(async () =>
            {
                var judgmentDetail = await this.JudgmentDetailRequest(compositeKey);
                Barrel.Current.Add(key: judgmentDetailKey, data: judgmentDetail, expireIn: this.cacheSettings.CacheDuration);
                return judgmentDetail;
            });
        }
    }
}
