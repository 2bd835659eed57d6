/*
 * Contract for checking the current user's rights on a page.
 */
namespace Evrerel.Permissions;

public interface IPagePermission
{
    bool HasPermission(string pageCode, OperationType operation);
}
