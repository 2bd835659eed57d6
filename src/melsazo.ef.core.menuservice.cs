/*
 * Supplies the base menu service with menus from the permission database. It returns the left
 * menus of one system catalog and all top menus, in both cases only rows marked for display.
 */
using Microsoft.Extensions.Caching.Memory;

using Evrerel.Permissions;

using MelsaZo.Menu;
using MelsaZo.Models;

namespace MelsaZo.EF.Core;

/// <summary>
/// 菜单管理
/// </summary>    
public class MenuService : AbstractMenuService
{
    private readonly IPermissionDbContext _db;

    public MenuService(IUserPermissionService userPermissionService, IPermissionDbContext dbContext, IMemoryCache memoryCache) : base(userPermissionService, memoryCache)
    {
        _db = dbContext;
    }

    protected override IList<LeftMenu> GetAllLeftMenus(string systemCatalogId)
    {
        // ToList runs the query now, so the base class receives a materialized list rather than a
        // live query.
        return _db.Menus.Where(f => f.SystemCatalogId == systemCatalogId && f.IsDisplay).ToList();


    }

    protected override IList<TopMenu> GetAllTopMenus()
    {
        return _db.TopMenus.Where(f => f.IsDisplay).ToList();

    }
}
