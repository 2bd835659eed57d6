namespace Evrerel;

/// <summary>
/// A service that keeps cached entries which can be dropped all at once or by key.
/// </summary>
public interface ICacheClearable
{
    void ResetCache();

    void ClearCaches(params string[] keys);
}
