/*
 * Contract for per-code version counters that can be read, added and upgraded.
 */
namespace Evrerel;

public interface ICacheVersionService
{
    int GetCacheVersion(string code);

    IEnumerable<CacheVersion> GetCacheVersions();

    void AddCacheVersion(string code);

    void UpgradeCacheVersion(string code);
}
