using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    /// <summary>
    /// Refit generates the implementation; the language argument fills the query value of the
    /// same name. Unpaged: every judgment category for the language comes back in one list.
    /// </summary>
    [Headers("User-Agent: My-Awesome-User-Agent")]
    public interface IJudgmentCategoryBackendService
    {
        [Get("/judgmentcategories?language={language}")]
        Task<List<JudgmentCategory>> GetJudgmentCategories(string language);
    }
}
