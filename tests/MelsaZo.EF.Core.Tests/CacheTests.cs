/*
 * Checks the cache service and the cache version service through a TestHost. The version tests
 * also check which user is recorded when there is a signed-in user and when there is none.
 */
using Evrerel;

namespace MelsaZo.EF.Core.Tests;

public class CacheTests
{
    [Fact]
    public async Task CacheKeepsValuesPerTypeAndKeyUntilReset()
    {
        using var host = new TestHost();
        var cache = host.Get<ICacheService>();
        var calls = 0;

        cache.Set("a", 1);
        // Key "a" now holds both an int and a string. Both reads below succeed, so entries are
        // told apart by their value type as well as by their key.
        cache.Set("a", TimeSpan.FromMinutes(5), "one");
        Assert.Equal(1, cache.Get<int>("a"));
        Assert.Equal("one", cache.Get<string>("a"));
        // This is a miss, so the factory runs and sets calls to 1, returning 1 * 2 = 2. The next
        // call hits, so its factory does not run, even through the overload that takes an expiry.
        Assert.Equal(2, cache.GetOrCreate("b", () => ++calls * 2));
        Assert.Equal(2, cache.GetOrCreate("b", TimeSpan.FromMinutes(5), () => ++calls * 2));
        Assert.Equal(1.5, await cache.GetOrCreateAsync("c", () => Task.FromResult(1.5)));
        // The second factory would give 9.0, but the cached 1.5 is returned instead.
        Assert.Equal(1.5, await cache.GetOrCreateAsync("c", TimeSpan.FromMinutes(5), () => Task.FromResult(9.0)));
        Assert.Equal(1, calls);

        cache.Reset();
        // After Reset, both reads give their type's default: 0 for int and null for string.
        Assert.Equal(0, cache.Get<int>("a"));
        Assert.Null(cache.Get<string>("a"));
        // The factory runs again and sets calls to 2, so the result is 4.
        Assert.Equal(4, cache.GetOrCreate("b", () => ++calls * 2));
    }

    [Fact]
    public void CacheVersionStartsAtZeroThenCountsUpAndRecordsTheUser()
    {
        using var host = new TestHost();
        var versions = host.Get<ICacheVersionService>();

        // A code that has no row reads as version 0.
        Assert.Equal(0, versions.GetCacheVersion("menu"));
        versions.AddCacheVersion("menu");
        Assert.Equal(1, versions.GetCacheVersion("menu"));
        versions.UpgradeCacheVersion("menu");
        // Upgrading a code that has no row creates one at version 1, as the assertion on rows[1]
        // expects.
        versions.UpgradeCacheVersion("text");

        Assert.Equal(2, versions.GetCacheVersion("menu"));
        var rows = versions.GetCacheVersions().OrderBy(v => v.Code).ToList();
        Assert.Equal(new[] { "menu", "text" }, rows.Select(v => v.Code));
        // The user name comes from the NameIdentifier claim of the TestHost's signed-in user.
        Assert.Equal("alice", rows[0].CreateUser);
        Assert.Equal("alice", rows[0].UpdateUser);
        Assert.Equal(1, rows[1].Version);
    }

    [Fact]
    public void CacheVersionIsWrittenWithNoUserOutsideARequest()
    {
        // With no user id, the TestHost leaves HttpContext null, so no user is recorded on the
        // row.
        using var host = new TestHost(userId: null);
        var versions = host.Get<ICacheVersionService>();

        versions.AddCacheVersion("menu");
        versions.UpgradeCacheVersion("menu");

        var row = Assert.Single(versions.GetCacheVersions());
        Assert.Equal(2, row.Version);
        Assert.Null(row.CreateUser);
        Assert.Null(row.UpdateUser);
    }
}
