/*
 * Holds bookmarked judgments in a static collection that is loaded lazily from the cached list
 * "BookmarkedJudgments" and shared by all instances. Reads answer from that collection once it is
 * loaded. AddAsync and DeleteAsync change it in memory and then write the full list back under the
 * same key. Loading must come first, which is why every public method awaits LoadBookmarks before
 * touching the field.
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
    public class JudgmentBookmarkDataStore : IBookmarkStore<Judgment>
    {
        private static ObservableCollection<Judgment> judgments;

        public JudgmentBookmarkDataStore()
        {
        }

        /// <summary>
        /// Loads at most once while the field stays non-null. If the cached entry is expired, the
        /// store starts from an empty collection instead.
        /// </summary>
        private static async Task LoadBookmarks()
        {
            if (judgments == null)
            {
                if (!await Barrel.Current.IsExpiredAsync("BookmarkedJudgments"))
                {
                    judgments = new ObservableCollection<Judgment>(await Barrel.Current.GetAsync<IEnumerable<Judgment>>("BookmarkedJudgments"));
                }
                else
                {
                    judgments = new ObservableCollection<Judgment>();
                }
            }
        }

        public async Task<bool> AddAsync(Judgment judgment)
        {
            await LoadBookmarks();

            judgments.Add(judgment);
            // Saving the entire collection keeps the cache a full copy of memory. Nothing here
            // stops a duplicate judgment from being added.
            await Barrel.Current.AddAsync("BookmarkedJudgments", judgments, TimeSpan.MaxValue);

            return true;
        }

        public async Task<bool> DeleteAsync(int id)
        {
            await LoadBookmarks();

            // If no judgment has this id, the collection stays as it was, but it is still
            // rewritten and the call reports true.
            var judgmentToRemove = judgments.Where((Judgment arg) => arg.JudgmentId == id).FirstOrDefault();
            judgments.Remove(judgmentToRemove);
            await Barrel.Current.AddAsync("BookmarkedJudgments", judgments, TimeSpan.MaxValue);

            return true;
        }

        public async Task<IEnumerable<Judgment>> GetListAsync()
        {
            await LoadBookmarks();

            // Reloads from the cache on every call while the entry is unexpired, swapping in a new
            // collection that all instances then see.
            if (!await Barrel.Current.IsExpiredAsync("BookmarkedJudgments"))
            {
                judgments = new ObservableCollection<Judgment>(await Barrel.Current.GetAsync<IEnumerable<Judgment>>("BookmarkedJudgments"));
            }

            return await Task.FromResult(judgments);
        }

        public async Task<bool> IsBookmarked(int judgmentId)
        {
            await LoadBookmarks();

            return judgments.Any(judgment => judgment.JudgmentId == judgmentId);
        }

        public async Task<IEnumerable<Judgment>> GetListAsync(int skip, int size)
        {
            await LoadBookmarks();

            // Pages over memory. For example, skip 10 and size 5 yields the 11th to 15th bookmarks
            // when that many exist.
            return judgments.Skip(skip).Take(size);
        }

        public async Task<int> GetCountAsync()
        {
            await LoadBookmarks();

            return judgments.Count;
        }
    }
}
