/*
 * Contract for reading a user's combined rights on a catalog page as an int.
 */
namespace Evrerel.Permissions;

public interface IUserPermissionService
{
    int GetPagePermission(string systemCatalogId, string userId, string pageCode);
}
