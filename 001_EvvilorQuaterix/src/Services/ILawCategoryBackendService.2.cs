using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    [Headers("User-Agent: My-Awesome-User-Agent")]
    public interface ILawCategoryBackendService
    {
        /// <summary>
        /// One endpoint serves both category lists, chosen by isCodifiedLaw and language; results
        /// are unpaged.
        /// </summary>
        [Get("/lawcategories?isCodifiedLaw={isCodifiedLaw}&language={language}")]
        Task<List<LawCategory>> GetLawCategories(bool isCodifiedLaw, string language);
    }
}
