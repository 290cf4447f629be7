// Stands in for MonkeyCache's IBarrel: the members of the cache that the app calls.
using System;
using System.Threading.Tasks;

namespace MonkeyCache
{
    public interface IBarrel
    {
        void Add<T>(string key, T data, TimeSpan expireIn);

        Task AddAsync<T>(string key, T data, TimeSpan expireIn);

        Task<T> GetAsync<T>(string key);

        Task<bool> IsExpiredAsync(string key);

        void EmptyAll();
    }
}
