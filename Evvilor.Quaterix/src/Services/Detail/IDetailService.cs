namespace Evvilor.Quaterix.Services.Detail
{
    using System.Threading.Tasks;
    using Refit;
    using Evvilor.Quaterix.Serialization;

    /// <summary>
    /// Detail service.
    /// </summary>
    public interface IDetailService
    {
        /// <summary>
        /// Gets the law detail.
        /// </summary>
        /// <returns>The law detail content.</returns>
        /// <param name="lawId">Law identifier.</param>
        [Post("/v1/laws/{lawId}")]
        Task<LawDetailContentSerialization> GetLawDetail(string lawId);

        /// <summary>
        /// Gets the article detail.
        /// </summary>
        /// <returns>The article detail content.</returns>
        /// <param name="lawId">Law identifier.</param>
        /// <param name="articleId">Article identifier.</param>
        [Post("/v1/articles/{lawId}/{articleId}")]
        Task<ArticleDetailContentSerialization> GetArticleDetail(string lawId, string articleId);

        /// <summary>
        /// Gets the judgment detail.
        /// </summary>
        /// <returns>The judgment detail content.</returns>
        /// <param name="compositeKey">Composite key.</param>
        [Post("/v1/articles/{compositeKey}")]
        Task<JudgmentDetailContentSerialization> GetJudgmentDetail(string compositeKey);
    }
}
