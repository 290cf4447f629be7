using System.Collections.Generic;
using System.Threading.Tasks;
using Refit;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    /// <summary>
    /// isCodifiedLaw picks which set of law categories is returned for the given language.
    /// </summary>
    public interface ILawCategoryBackendService
    {
        [Get("/api/lawcategory/mobile/{isCodifiedLaw}/{language}/lawcategories")]
        Task<List<LawCategory>> GetLawCategories(bool isCodifiedLaw, string language);
    }
}
