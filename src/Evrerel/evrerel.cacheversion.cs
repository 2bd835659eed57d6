namespace Evrerel;

/// <summary>
/// One row per cache code; Version goes up by one on every upgrade.
/// </summary>
public class CacheVersion
{
    public string ID { get; set; } = Guid.NewGuid().ToString();

    public string Code { get; set; } = "";

    public int Version { get; set; }

    public string? CreateUser { get; set; }

    public DateTimeOffset? UpdateTime { get; set; }

    public string? UpdateUser { get; set; }
}
