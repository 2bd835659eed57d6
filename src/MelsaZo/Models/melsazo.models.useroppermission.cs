using Evrerel.Permissions;

namespace MelsaZo.Models;

/// <summary>
/// A user's personal rights on a left menu.
/// </summary>
public class UserOpPermission
{
    public string ID { get; set; } = "";

    public string UserId { get; set; } = "";

    public string LeftMenuId { get; set; } = "";

    public OperationType Permission { get; set; }
}
