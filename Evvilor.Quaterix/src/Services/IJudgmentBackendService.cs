using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using Evvilor.Quaterix.Models;
using System;

namespace Evvilor.Quaterix.Services
{
    /// <summary>
    /// Refit interface for judgment lists, their totals, keyword search and single judgments.
    /// Refit adds this User-Agent header to every request declared in this interface.
    /// </summary>
    [Headers("User-Agent: My-Awesome-User-Agent")]
    public interface IJudgmentBackendService
    {
        /// <summary>
        /// skip and size page the list; GetJudgmentsCount gives the total for the same category,
        /// subcategory and language. The query key is judgmentSubCategoryId, but the placeholder
        /// must keep the parameter's name, subCategoryId.
        /// </summary>
        [Get("/judgments?skip={skip}&size={size}&judgmentCategoryId={judgmentCategoryId}&judgmentSubCategoryId={subCategoryId}&language={language}")]
        Task<List<Judgment>> GetJudgments(int skip, int size, int judgmentCategoryId, int subCategoryId, string language);

        [Get("/judgments/count?judgmentCategoryId={judgmentCategoryId}&judgmentSubCategoryId={subCategoryId}&language={language}")]
        Task<int> GetJudgmentsCount(int judgmentCategoryId, int subCategoryId, string language);

        /// <summary>
        /// Keyword search pages by skip and size; GetSearchJudgmentsCount returns its total for the
        /// same text and language.
        /// </summary>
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
