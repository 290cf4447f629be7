/*
 * Holds the parts of DetailService that reach the server: the cache key names, the cache settings,
 * and three request methods that each call the matching endpoint of the Refit client.
 */
namespace Evvilor.Quaterix.Services.Detail
{
    using System.Threading.Tasks;
    using Refit;
    using Evvilor.Quaterix.Common;
    using Evvilor.Quaterix.Serialization;

    /// <summary>
    /// Cache keys, timing and the requests that DetailService retries and caches.
    /// </summary>
    public partial class DetailService
    {
        const string LawDetailContentKey = "LawDetailContent";
        const string ArticleDetailContentKey = "ArticleDetailContent";
        const string JudgmentDetailContentKey = "JudgmentDetailContent";

        readonly CacheSettings cacheSettings = new CacheSettings();

        /// <summary>
        /// A new Refit client is built on every read of this property, so each request creates its
        /// own client for host 1.
        /// </summary>
        IDetailService Backend => RestService.For<IDetailService>(ApplicationConstants.GetHostURL(1));

        Task<LawDetailContentSerialization> LawDetailRequest(string lawId) => Backend.GetLawDetail(lawId);

        Task<ArticleDetailContentSerialization> ArticleDetailRequest(string lawId, string articleId) => Backend.GetArticleDetail(lawId, articleId);

        Task<JudgmentDetailContentSerialization> JudgmentDetailRequest(string compositeKey) => Backend.GetJudgmentDetail(compositeKey);
    }
}
