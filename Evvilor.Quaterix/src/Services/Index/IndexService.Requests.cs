namespace Evvilor.Quaterix.Services.Index
{
    using System.Threading.Tasks;
    using Refit;
    using Evvilor.Quaterix.Common;
    using Evvilor.Quaterix.Serialization;

    /// <summary>
    /// Cache key, timing and the request that IndexService retries and caches.
    /// </summary>
    public partial class IndexService
    {
        const string IndexPageKey = "IndexPage";

        readonly CacheSettings cacheSettings = new CacheSettings();

        Task<IndexPageSerialization> IndexPageRequest() => RestService.For<IIndexService>(ApplicationConstants.GetHostURL(1)).GetIndex();
    }
}
