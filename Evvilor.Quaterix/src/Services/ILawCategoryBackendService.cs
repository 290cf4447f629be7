/*
 * Declares a Refit client whose single call fetches law categories for one language, filtered by
 * whether they are codified.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    [Headers("User-Agent: My-Awesome-User-Agent")]
    public interface ILawCategoryBackendService
    {
        /// <summary>
        /// Unpaged: one request returns the whole filtered list.
        /// </summary>
        [Get("/lawcategories?isCodifiedLaw={isCodifiedLaw}&language={language}")]
        Task<List<LawCategory>> GetLawCategories(bool isCodifiedLaw, string language);
    }
}
