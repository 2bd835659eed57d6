using Evrerel.Permissions;

namespace MelsaZo.Models;

/// <summary>
/// A group's rights on a left menu.
/// </summary>
public class SystemGroupPermission
{
    public string ID { get; set; } = "";

    public string SystemGroupId { get; set; } = "";

    public string LeftMenuId { get; set; } = "";

    public OperationType Permission { get; set; }
}
