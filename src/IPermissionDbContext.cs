/*
 * Exposes, through one interface, the menu, group, group-membership and permission tables of an
 * Entity Framework context, together with Add and SaveChanges, so permission code can query and
 * write them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using MelsaZo.Menu;
using MelsaZo.Models;


namespace MelsaZo.EF.Core
{
    public interface IPermissionDbContext
    {
        DbSet<LeftMenu> Menus { get; }
        DbSet<TopMenu> TopMenus { get; }
        DbSet<SystemGroup> SystemGroups { get; }
        DbSet<SystemGroupUser> SystemGroupUsers { get; }
       
        DbSet<SystemGroupPermission> SystemGroupPermissions { get; }
        DbSet<UserOpPermission> UserOpPermissions { get; }
        int SaveChanges();
        EntityEntry<TEntity> Add<TEntity>(TEntity entity) where TEntity : class;
    }

}
