using Microsoft.EntityFrameworkCore;
using MelsaZo.Menu;
using MelsaZo.Models;

namespace MelsaZo.EF.Core;

/// <summary>
/// Provides a general implementation of `IPermissionDbContext` that wraps an instance of `DbContext`
/// </summary>
/// <remarks>
/// This can be used to extend an existing EF DbContext to support storing system permission data.
/// </remarks>
/// <typeparam name="TContext">The EF `DbContext` instance to wrap</typeparam>
public class PermissionDbContext<TContext> : IPermissionDbContext
    where TContext : DbContext
{
    /// <summary>
    /// The wrapped context is shared with other scoped services of the same request.
    /// </summary>
    private TContext Context { get; set; }

    /// <summary>
    /// Constructs an instance of `PermissionDbContext‹TContext›` to wrap the
    /// instance of `TContext` provided.
    /// </summary>
    /// <param name="context">The `DbContext` instance to wrap.</param>
    public PermissionDbContext(TContext context)
    {
        this.Context = context;
    }

    /// <summary>
    /// Each property asks the context for its set; an entity type missing from the TContext model
    /// throws on use.
    /// </summary>
    public DbSet<LeftMenu> Menus => this.Context.Set<LeftMenu>();
    public DbSet<TopMenu> TopMenus => this.Context.Set<TopMenu>();

    public DbSet<SystemGroup> SystemGroups => this.Context.Set<SystemGroup>();
    public DbSet<SystemGroupUser> SystemGroupUsers => this.Context.Set<SystemGroupUser>();
    public DbSet<SystemGroupPermission> SystemGroupPermissions => this.Context.Set<SystemGroupPermission>();
    public DbSet<UserOpPermission> UserOpPermissions => this.Context.Set<UserOpPermission>();

    public Microsoft.EntityFrameworkCore.ChangeTracking.EntityEntry<TEntity> Add<TEntity>(TEntity entity) where TEntity : class
    {
        return this.Context.Add<TEntity>(entity);
    }

    /// <summary>
    /// Saves every tracked change in the shared context, not only permission entities.
    /// </summary>
    public int SaveChanges()
    {
        return this.Context.SaveChanges();
    }
}
