// Stands in for MonkeyCache.SQLite.Barrel: entries with an expiry date in a SQLite file, values as JSON.
using System;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SQLite;

namespace MonkeyCache.SQLite
{
    public class Barrel : IBarrel
    {
        static readonly object instanceGate = new object();
        static Barrel instance;

        readonly SQLiteConnection db;

        /// <summary>
        /// The cache folder comes from QUATERIX_CACHE_DIR or the temp folder here, unlike
        /// MonkeyCache, which builds its path under the platform's local application data folder.
        /// </summary>
        Barrel()
        {
            if (string.IsNullOrEmpty(ApplicationId))
                throw new InvalidOperationException("Barrel.ApplicationId must be set before Barrel.Current is used.");

            // QUATERIX_CACHE_DIR (or the temp folder) holds one folder per application id.
            var folder = Path.Combine(Environment.GetEnvironmentVariable("QUATERIX_CACHE_DIR") ?? Path.GetTempPath(), ApplicationId);
            Directory.CreateDirectory(folder);
            db = new SQLiteConnection(Path.Combine(folder, "Barrel.sqlite"));
            db.CreateTable<Banana>();
        }

        public static string ApplicationId { get; set; }

        public static IBarrel Current
        {
            get
            {
                lock (instanceGate)
                {
                    return instance ??= new Barrel();
                }
            }
        }

        public void Add<T>(string key, T data, TimeSpan expireIn)
        {
            var now = DateTime.UtcNow;
            var banana = new Banana
            {
                Id = key,
                Contents = JsonConvert.SerializeObject(data),
                ExpirationDate = expireIn >= DateTime.MaxValue - now ? DateTime.MaxValue : now + expireIn
            };
            lock (db)
            {
                db.InsertOrReplace(banana);
            }
        }

        public Task AddAsync<T>(string key, T data, TimeSpan expireIn) => Task.Run(() => Add(key, data, expireIn));

        // An expired entry is still returned: offline reads rely on it.
        public Task<T> GetAsync<T>(string key) => Task.Run(() =>
        {
            var banana = Find(key);
            return banana == null ? default(T) : JsonConvert.DeserializeObject<T>(banana.Contents);
        });

        public Task<bool> IsExpiredAsync(string key) => Task.Run(() =>
        {
            var banana = Find(key);
            return banana == null || DateTime.UtcNow > banana.ExpirationDate;
        });

        public void EmptyAll()
        {
            lock (db)
            {
                db.DeleteAll<Banana>();
            }
        }

        Banana Find(string key)
        {
            lock (db)
            {
                return db.Find<Banana>(key);
            }
        }

        class Banana
        {
            [PrimaryKey]
            public string Id { get; set; }

            public string Contents { get; set; }

            public DateTime ExpirationDate { get; set; }
        }
    }
}
