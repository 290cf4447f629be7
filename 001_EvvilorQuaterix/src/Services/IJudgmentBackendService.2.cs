using Refit;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    /// <summary>
    /// Refit adds this User-Agent header to every request declared in this interface.
    /// </summary>
    [Headers("User-Agent: My-Awesome-User-Agent")]
    public interface IJudgmentBackendService
    {
        /// <summary>
        /// The query key is judgmentSubCategoryId, but the placeholder must keep the parameter's
        /// name, subCategoryId.
        /// </summary>
        [Get("/judgments?skip={skip}&size={size}&judgmentCategoryId={judgmentCategoryId}&judgmentSubCategoryId={subCategoryId}&language={language}")]
        Task<List<Judgment>> GetJudgments(int skip, int size, int judgmentCategoryId, int subCategoryId, string language);

        [Get("/judgments/count?judgmentCategoryId={judgmentCategoryId}&judgmentSubCategoryId={subCategoryId}&language={language}")]
        Task<int> GetJudgmentsCount(int judgmentCategoryId, int subCategoryId, string language);

        [Get("/judgments/search?skip={skip}&size={size}&searchText={searchText}&language={language}")]
        Task<List<Judgment>> GetSearchJudgments(int skip, int size, string searchText, string language);

        [Get("/judgments/searchcount?searchText={searchText}&language={language}")]
        Task<int> GetSearchJudgmentsCount(string searchText, string language);

        /// <summary>
        /// appId has no placeholder in the route, so Refit appends it as an extra query parameter.
        /// </summary>
        [Get("/judgments/{judgmentId}?language={language}")]
        Task<Judgment> GetJudgment(int judgmentId, string language, Guid appId);
    }
}
