using Microsoft.Extensions.Caching.Memory;

using Evrerel.Permissions;

namespace MelsaZo.Menu;

/// <summary>
/// Keeps the menus in the memory cache and filters left menus by the user's rights.
/// </summary>
public abstract class AbstractMenuService : IMenuService
{
    private readonly IUserPermissionService _userPermission;
    private readonly IMemoryCache _cache;

    protected AbstractMenuService(IUserPermissionService userPermissionService, IMemoryCache memoryCache)
    {
        _userPermission = userPermissionService;
        _cache = memoryCache;
    }

    protected abstract IList<LeftMenu> GetAllLeftMenus(string systemCatalogId);

    protected abstract IList<TopMenu> GetAllTopMenus();

    public IList<TopMenu> GetTopMenus()
    {
        return _cache.GetOrCreate("Menu.Top", entry =>
        {
            entry.SetSlidingExpiration(TimeSpan.FromDays(1));
            return GetAllTopMenus();
        })!;
    }

    /// <summary>
    /// The catalog's menus on which the user has any right.
    /// </summary>
    public IList<LeftMenu> GetLeftMenus(string systemCatalogId, string userId)
    {
        var menus = _cache.GetOrCreate($"Menu.Left.{systemCatalogId}", entry =>
        {
            entry.SetSlidingExpiration(TimeSpan.FromDays(1));
            return GetAllLeftMenus(systemCatalogId);
        })!;
        return menus.Where(f => _userPermission.GetPagePermission(systemCatalogId, userId, f.Code) != (int)OperationType.None).ToList();
    }
}
