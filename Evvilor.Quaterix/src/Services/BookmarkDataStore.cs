/*
 * Keeps the user's bookmarked laws in one static collection that mirrors a single cached list
 * under the key "BookmarkedLaws". Every public method first calls LoadBookmarks, so the collection
 * exists before it is read or changed. AddAsync and DeleteAsync change it in memory and then save
 * the whole list back. Because the field is static, every instance of the store shares one list.
 */
using MonkeyCache;
using MonkeyCache.SQLite;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Evvilor.Quaterix.Common;
using Evvilor.Quaterix.Models;

namespace Evvilor.Quaterix.Services
{
    public class BookmarkDataStore : IBookmarkStore<Law>
    {
        private static ObservableCollection<Law> laws;

        public BookmarkDataStore()
        {
        }

        /// <summary>
        /// Reads the cache only while the field is null, so later calls work from memory. An
        /// expired entry starts an empty list.
        /// </summary>
        private static async Task LoadBookmarks()
        {
            if (laws == null)
            {
                if (!await Barrel.Current.IsExpiredAsync("BookmarkedLaws"))
                {
                    laws = new ObservableCollection<Law>(await Barrel.Current.GetAsync<IEnumerable<Law>>("BookmarkedLaws"));
                }
                else
                {
                    laws = new ObservableCollection<Law>();
                }
            }
        }

        public async Task<bool> AddAsync(Law law)
        {
            await LoadBookmarks();

            laws.Add(law);
            // The whole collection is saved, not just the new law, so the cached list always
            // matches memory. Adding the same law twice stores two entries.
            await Barrel.Current.AddAsync("BookmarkedLaws", laws, TimeSpan.MaxValue);

            return true;
        }

        public async Task<bool> DeleteAsync(int id)
        {
            await LoadBookmarks();

            // With no matching id nothing is removed, yet the list is still saved and true is
            // returned.
            var lawToRemove = laws.Where((Law arg) => arg.LawId == id).FirstOrDefault();
            laws.Remove(lawToRemove);
            await Barrel.Current.AddAsync("BookmarkedLaws", laws, TimeSpan.MaxValue);

            return true;
        }

        public async Task<IEnumerable<Law>> GetListAsync()
        {
            await LoadBookmarks();

            // Only this read replaces the shared collection from the cache on each call while the
            // entry is unexpired.
            if (!await Barrel.Current.IsExpiredAsync("BookmarkedLaws"))
            {
                laws = new ObservableCollection<Law>(await Barrel.Current.GetAsync<IEnumerable<Law>>("BookmarkedLaws"));
            }

            return await Task.FromResult(laws);
        }

        public async Task<bool> IsBookmarked(int lawId)
        {
            await LoadBookmarks();

            return laws.Any(law => law.LawId == lawId);
        }

        public async Task<IEnumerable<Law>> GetListAsync(int skip, int size)
        {
            await LoadBookmarks();

            return laws.Skip(skip).Take(size);
        }

        public async Task<int> GetCountAsync()
        {
            await LoadBookmarks();

            return laws.Count;
        }
    }
}
