namespace Evvilor.Quaterix.Services.Index
{
    using System.Threading.Tasks;
    using Refit;
    using Evvilor.Quaterix.Serialization;

    /// <summary>
    /// Index service.
    /// </summary>
    public interface IIndexService
    {
        /// <summary>
        /// Gets the index.
        /// </summary>
        /// <returns>The index.</returns>
        [Post("/v1/index/")]
        Task<IndexPageSerialization> GetIndex();
    }
}
