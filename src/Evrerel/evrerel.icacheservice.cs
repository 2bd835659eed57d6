/*
 * Contract for a key-value cache. CacheTests expect entries to be kept per key and value type, the
 * factory to run only on a miss, and Reset to drop every entry.
 */
namespace Evrerel;

public interface ICacheService
{
    void Reset();

    T Set<T>(string key, T value);

    T Set<T>(string key, TimeSpan timeSpan, T value);

    T? Get<T>(string key);

    Task<T> GetOrCreateAsync<T>(string key, Func<Task<T>> func);

    T GetOrCreate<T>(string key, Func<T> func);

    Task<T> GetOrCreateAsync<T>(string key, TimeSpan timeSpan, Func<Task<T>> func);

    T GetOrCreate<T>(string key, TimeSpan timeSpan, Func<T> func);
}
