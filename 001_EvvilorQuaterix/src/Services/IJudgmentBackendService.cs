using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using Evvilor.Quaterix.Models;
using System;

namespace Evvilor.Quaterix.Services
{
    /// <summary>
    /// Refit interface for judgment lists, their totals, keyword search and single judgments.
    /// </summary>
    public interface IJudgmentBackendService
    {
        /// <summary>
        /// skip and size page the list; GetJudgmentsCount gives the total for the same category,
        /// subcategory and language.
        /// </summary>
        [Get("/api/judgment/mobile/judgments/{skip}/{size}/{judgmentCategoryId}/{subCategoryId}/{searchText}/{language}")]
        Task<List<Judgment>> GetJudgments(int skip, int size, int judgmentCategoryId, int subCategoryId, string language);

        [Get("/api/judgment/mobile/judgments/count/{judgmentCategoryId}/{subCategoryId}/{searchText}/{language}")]
        Task<int> GetJudgmentsCount(int judgmentCategoryId, int subCategoryId, string language);

        /// <summary>
        /// Keyword search pages by skip and size; GetSearchJudgmentsCount returns its total for the
        /// same text and language.
        /// </summary>
        [Get("/api/judgment/mobile/searchjudgments/{skip}/{size}/{searchText}/{language}")]
        Task<List<Judgment>> GetSearchJudgments(int skip, int size, string searchText, string language);

        [Get("/api/judgment/mobile/searchjudgments/count/{searchText}/{language}")]
        Task<int> GetSearchJudgmentsCount(string searchText, string language);

        [Get("/api/judgments/mobile/{judgmentId}/judgment/{language}/{appId}")]
        Task<Judgment> GetJudgment(int judgmentId, string language, Guid appId);
    }
}
