using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    [Headers("User-Agent: My-Awesome-User-Agent")]
    public interface IJudgmentCategoryBackendService
    {
        /// <summary>
        /// Unpaged: every judgment category for the language comes back in one list.
        /// </summary>
        [Get("/judgmentcategories?language={language}")]
        Task<List<JudgmentCategory>> GetJudgmentCategories(string language);
    }
}
