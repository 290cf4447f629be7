/*
 * Async contract listing law categories, filtered by codified flag and language.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Evvilor.Quaterix.Services
{
    public interface ILawCategoryStore<T>
    {
        Task<IEnumerable<T>> GetListAsync(bool isCodifiedLaw, string language);
    }
}
