namespace Evrerel.Permissions;

/// <summary>
/// Checks the signed-in user's rights on a page of the catalog the user has selected.
/// </summary>
public class PagePermission : IPagePermission
{
    private readonly IUserPermissionService _userPermission;
    private readonly IPreferenceService _preference;

    public PagePermission(IUserPermissionService userPermissionService, IPreferenceService preferenceService)
    {
        _userPermission = userPermissionService;
        _preference = preferenceService;
    }

    /// <summary>
    /// True when the user's rights hold every bit of the operation.
    /// </summary>
    public bool HasPermission(string pageCode, OperationType operation)
    {
        var permission = _userPermission.GetPagePermission(_preference.SystemCatalogId, _preference.UserId, pageCode);
        return (permission & (int)operation) == (int)operation;
    }
}
