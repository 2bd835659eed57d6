namespace MelsaZo.Models;

/// <summary>
/// A user's membership of a group.
/// </summary>
public class SystemGroupUser
{
    public string ID { get; set; } = "";

    public string SystemGroupId { get; set; } = "";

    public string UserId { get; set; } = "";
}
