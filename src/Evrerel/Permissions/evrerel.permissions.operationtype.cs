namespace Evrerel.Permissions;

/// <summary>
/// Rights on a page, combined as bit flags.
/// </summary>
[Flags]
public enum OperationType
{
    None = 0,
    View = 1,
    Add = 2,
    Edit = 4,
    Delete = 8
}
