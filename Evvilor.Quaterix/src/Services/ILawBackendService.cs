using System;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    [Headers("User-Agent: My-Awesome-User-Agent")]
    public interface ILawBackendService
    {
        /// <summary>
        /// hierarchyTypes and years are arrays sent as query values; Multi format repeats the key
        /// per element: hierarchyTypes {0, 1} becomes hierarchyTypes=0&amp;hierarchyTypes=1.
        /// </summary>
        [Get("/laws?skip={skip}&size={size}&categoryId={categoryId}&language={language}")]
        Task<List<Law>> GetLaws(int skip, int size, int categoryId, string language, [Query(CollectionFormat.Multi)] int[] hierarchyTypes, [Query(CollectionFormat.Multi)] int[] years);

        /// <summary>
        /// Argument order differs from GetLaws: hierarchyTypes comes before language.
        /// </summary>
        [Get("/laws/count?categoryId={categoryId}&language={language}")]
        Task<int> GetLawsCount(int categoryId, [Query(CollectionFormat.Multi)] int[] hierarchyTypes, string language, [Query(CollectionFormat.Multi)] int[] years);

        [Get("/laws/search?skip={skip}&size={size}&searchText={searchText}&language={language}")]
        Task<List<Law>> GetSearchLaws(int skip, int size, string searchText, string language);

        /// <summary>
        /// Takes language before searchText, unlike GetSearchLaws; Refit binds the placeholders
        /// by parameter name, so the order does not have to follow the template.
        /// </summary>
        [Get("/laws/searchcount?searchText={searchText}&language={language}")]
        Task<int> GetSearchLawsCount(string language, string searchText);

        /// <summary>
        /// appId has no placeholder in the route, so Refit appends it as an extra query parameter.
        /// </summary>
        [Get("/laws/{lawId}?language={language}")]
        Task<Law> GetLaw(int lawId, string language, Guid appId);
    }
}
