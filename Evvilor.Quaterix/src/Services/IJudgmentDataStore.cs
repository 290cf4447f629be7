/*
 * Extends IDataStore with judgment listing and counting filtered by category and volume ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvilor.Quaterix.Services
{
    public interface IJudgmentDataStore<T> : IDataStore<T>
    {
        /// <summary>
        /// Takes the same filter arguments as GetCountAsync, plus skip, size and forceRefresh.
        /// </summary>
        Task<IEnumerable<T>> GetListAsync(int skip, int size, int categoryId, int volumeId, string language, bool forceRefresh = false);
        Task<int> GetCountAsync(int categoryId, int volumeId, string language);
    }
}
