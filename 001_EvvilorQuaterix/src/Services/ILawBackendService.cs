using System;
using Refit;
using System.Collections.Generic;
using System.Threading.Tasks;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    public interface ILawBackendService
    {
        /// <summary>
        /// hierarchyTypes and years are arrays placed in route segments, so Refit formats them into
        /// the path.
        /// </summary>
        [Get("/api/law/mobile/laws/{skip}/{size}/{searchText}/{categoryId}/{language}/{hierarchyTypes}/{years}")]
        Task<List<Law>> GetLaws(int skip, int size, int categoryId, string language, int[] hierarchyTypes, int[] years);

        [Get("/api/law/mobile/laws/count/{categoryId}/{searchText}/{hierarchyTypes}/{language}/{years}")]
        Task<int> GetLawsCount(int categoryId, int[] hierarchyTypes, string language, int[] years);

        [Get("/api/law/mobile/searchlaws/{skip}/{size}/{searchText}/{language}")]
        Task<List<Law>> GetSearchLaws(int skip, int size, string searchText, string language);

        /// <summary>
        /// Refit binds route values by parameter name, so listing language before searchText does
        /// not have to follow the template order.
        /// </summary>
        [Get("/api/law/mobile/searchlaws/count/{searchText}/{language}")]
        Task<int> GetSearchLawsCount(string language, string searchText);

        /// <summary>
        /// appId is sent in the path along with the law id and language.
        /// </summary>
        [Get("/api/laws/mobile/{lawId}/law/{language}/{appId}")]
        Task<Law> GetLaw(int lawId, string language, Guid appId);
    }
}
