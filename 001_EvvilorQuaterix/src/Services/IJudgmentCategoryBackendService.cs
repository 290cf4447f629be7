using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    /// <summary>
    /// Refit generates the implementation; the language argument fills the route segment of the
    /// same name.
    /// </summary>
    public interface IJudgmentCategoryBackendService
    {
        [Get("/api/judgmentcategory/mobile/{language}/judgmentcategories")]
        Task<List<JudgmentCategory>> GetJudgmentCategories(string language);
    }
}
