/*
 * Generic async bookmark store contract whose adds take whole objects, while deletes and lookups
 * take int ids.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvilor.Quaterix.Services
{
    public interface IBookmarkStore<T>
    {
        Task<bool> AddAsync(T obj);
        Task<bool> DeleteAsync(int id);
        /// <summary>
        /// Takes skip and size arguments, pairing with GetCountAsync for paging.
        /// </summary>
        Task<IEnumerable<T>> GetListAsync(int skip, int size);
        Task<int> GetCountAsync();
        Task<bool> IsBookmarked(int id);
    }
}
