/*
 * Async contract listing judgment categories for a given language string.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvilor.Quaterix.Services
{
    public interface IJudgmentCategoryStore<T>
    {
        Task<IEnumerable<T>> GetListAsync(string language);
    }
}
