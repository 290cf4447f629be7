/*
 * Generic async content store contract, where every call takes a language string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvilor.Quaterix.Services
{
    public interface IDataStore<T>
    {
        Task<T> GetAsync(int id, string language);
        /// <summary>
        /// Search listing takes skip and size and has an optional forceRefresh flag, false by
        /// default.
        /// </summary>
        Task<IEnumerable<T>> GetSearchListAsync(int skip, int size, string language, string searchText, bool forceRefresh = false);
        Task<int> GetSearchCountAsync(string language, string searchText);
    }
}
