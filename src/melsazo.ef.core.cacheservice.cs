/*
 * Wraps IMemoryCache so that every key is prefixed with the stored type's name, and every entry is
 * tied to one shared cancellation token. Set stores an entry with a one-hour sliding expiry or
 * with a caller-given absolute expiry. GetOrCreate runs the factory only when the key is missing,
 * and stores the result with a one-day sliding expiry or with a caller-given absolute expiry.
 * Reset cancels the shared token, which expires every entry written through any instance; later
 * writes attach to the new token.
 */
using System.Threading;

using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Primitives;

using Evrerel;

namespace MelsaZo.EF.Core
{
    /// <summary>
    /// 默认缓存实现
    /// </summary>
    public class CacheService : ICacheService
    {
        /// <summary>
        /// This is static, so all instances in the process share one source, and a Reset from any
        /// instance clears entries written by all of them.
        /// </summary>
        private static CancellationTokenSource _resetCacheToken = new CancellationTokenSource();
        private IMemoryCache _cache;

        public CacheService(IMemoryCache memoryCache)
        {
            _cache = memoryCache;

        }

        public void Reset()
        {
            // When the source is already cancelled, the cancel step is skipped, but a fresh source
            // is still created below, so the next writes are never tied to a spent token.
            if (_resetCacheToken != null && !_resetCacheToken.IsCancellationRequested && _resetCacheToken.Token.CanBeCanceled)
            {
                _resetCacheToken.Cancel();
                _resetCacheToken.Dispose();
            }
            _resetCacheToken = new CancellationTokenSource();
        }

        public T Set<T>(string key, T value)
        {
            // The sliding expiry restarts on each read, so an entry that is read at least once an
            // hour can live until Reset or eviction.
            var cacheEntryOptions = new MemoryCacheEntryOptions()
          .SetSlidingExpiration(TimeSpan.FromHours(1))
          .SetPriority(CacheItemPriority.Normal)
          .AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));

            _cache.Set(CreateKey<T>(key), value, cacheEntryOptions);
            return value;
        }
        public T Set<T>(string key, TimeSpan timeSpan, T value)
        {
            var cacheEntryOptions = new MemoryCacheEntryOptions()
        .SetAbsoluteExpiration(timeSpan)
        .SetPriority(CacheItemPriority.Normal)
        .AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));

            _cache.Set(CreateKey<T>(key), value, cacheEntryOptions);
            return value;
        }
        public T? Get<T>(string key)
        {
            // The key must be read with the same T it was written with: Set<int>("a") followed by
            // Get<string>("a") looks up "String:a" and misses.
            return _cache.Get<T>(CreateKey<T>(key));
        }


        public async Task<T> GetOrCreateAsync<T>(string key, Func<Task<T>> func)
        {
            return await _cache.GetOrCreateAsync(CreateKey<T>(key), async entry =>
            {
                var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetSlidingExpiration(TimeSpan.FromDays(1))
                .SetPriority(CacheItemPriority.Normal)
          .AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                // SetOptions replaces the entry's options, so the factory can't override expiry by
                // editing entry itself.
                entry.SetOptions(cacheEntryOptions);
                return await func();
            });
        }
        public T GetOrCreate<T>(string key, Func<T> func)
        {
            return _cache.GetOrCreate(CreateKey<T>(key), entry =>
            {
                var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetSlidingExpiration(TimeSpan.FromDays(1))
                .SetPriority(CacheItemPriority.Normal)
          .AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                entry.SetOptions(cacheEntryOptions);
                return func();
            });
        }

        public async Task<T> GetOrCreateAsync<T>(string key, TimeSpan timeSpan, Func<Task<T>> func)
        {
            return await _cache.GetOrCreateAsync(CreateKey<T>(key), async entry =>
            {
                var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetAbsoluteExpiration(timeSpan)
                .SetPriority(CacheItemPriority.Normal)
                .AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                entry.SetOptions(cacheEntryOptions);
                return await func();
            });
        }

        public T GetOrCreate<T>(string key, TimeSpan timeSpan, Func<T> func)
        {
            return _cache.GetOrCreate(CreateKey<T>(key), entry =>
            {
                var cacheEntryOptions = new MemoryCacheEntryOptions()
                .SetAbsoluteExpiration(timeSpan)
                .SetPriority(CacheItemPriority.Normal)
                .AddExpirationToken(new CancellationChangeToken(_resetCacheToken.Token));
                entry.SetOptions(cacheEntryOptions);
                return func();
            });
        }

        /// <summary>
        /// Only the simple type name is used, so generic and same-named types collide:
        /// List&lt;int&gt; and List&lt;string&gt; both give "List`1:key", and User in two
        /// namespaces gives "User:42" for both.
        /// </summary>
        private string CreateKey<T>(string key) => $"{typeof(T).Name}:{key}";

    }
}
