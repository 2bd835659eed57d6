/*
 * Gives the example host one EF Core context holding every table the library's system and
 * permission services use, with one DbSet per entity. It implements both ISystemDbContext and
 * IPermissionDbContext, so this single context can be passed to
 * AddEvrerelBaseService<ExampleDbContext>.
 */
using Microsoft.EntityFrameworkCore;

using Evrerel;
using MelsaZo.EF.Core;
using MelsaZo.Menu;
using MelsaZo.Models;

namespace Example;

/// <summary>
/// The host application's DbContext, holding the tables of both system and permission data.
/// </summary>
public class ExampleDbContext : DbContext, ISystemDbContext, IPermissionDbContext
{
    /// <summary>
    /// The options come from AddDbContext, which points the context at the host's open SQLite
    /// connection.
    /// </summary>
    public ExampleDbContext(DbContextOptions<ExampleDbContext> options) : base(options)
    {
    }

    public DbSet<CacheVersion> CacheVersions { get; set; } = null!;
    public DbSet<Company> Companies { get; set; } = null!;
    public DbSet<MultiLanguage> MultiLanguages { get; set; } = null!;
    public DbSet<SystemCatalog> SystemCatalogs { get; set; } = null!;
    public DbSet<Parameter> SystemParameters { get; set; } = null!;
    public DbSet<ParameterType> ParameterTypes { get; set; } = null!;
    public DbSet<UserHabit> UserHabits { get; set; } = null!;
    /// <summary>
    /// LeftMenu rows live in a set named Menus. Their Code is the page code that grants and
    /// HasPermission refer to.
    /// </summary>
    public DbSet<LeftMenu> Menus { get; set; } = null!;
    public DbSet<TopMenu> TopMenus { get; set; } = null!;
    public DbSet<SystemGroup> SystemGroups { get; set; } = null!;
    public DbSet<SystemGroupUser> SystemGroupUsers { get; set; } = null!;
    public DbSet<SystemGroupPermission> SystemGroupPermissions { get; set; } = null!;
    public DbSet<UserOpPermission> UserOpPermissions { get; set; } = null!;
}
