/*
 * Extends IDataStore with law listing and counting filtered by category, hierarchy types and
 * years.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvilor.Quaterix.Services
{
    public interface ILawDataStore<T> : IDataStore<T>
    {
        /// <summary>
        /// The hierarchyTypes and years filters arrive as int arrays, and the paging arguments
        /// match GetCountAsync's filters.
        /// </summary>
        Task<IEnumerable<T>> GetListAsync(int skip, int size, int categoryId, string language, int[] hierarchyTypes, int[] years, bool forceRefresh = false);
        Task<int> GetCountAsync(int categoryId, string language, int[] hierarchyTypes, int[] years);
    }
}
