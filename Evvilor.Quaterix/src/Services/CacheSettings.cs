using System;

namespace Evvilor.Quaterix.Services
{
    /// <summary>
    /// Retry and cache timing of the detail and index services.
    /// </summary>
    public class CacheSettings
    {
        public int RetryCount { get; set; } = 2;

        public TimeSpan RetryDuration { get; set; } = TimeSpan.FromSeconds(2);

        public TimeSpan CacheDuration { get; set; } = TimeSpan.FromDays(1);
    }
}
