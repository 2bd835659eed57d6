/*
 * Exposes the cache-version, company, language, catalog, parameter, parameter-type and user-habit
 * tables of an Entity Framework context, plus Add and SaveChanges, so system services can read and
 * persist them.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Evrerel;
using MelsaZo.Models;

namespace MelsaZo.EF.Core
{
    public interface ISystemDbContext
    {
        DbSet<CacheVersion> CacheVersions { get; }
        DbSet<Company> Companies { get; }
        DbSet<MultiLanguage> MultiLanguages { get; }
        DbSet<SystemCatalog> SystemCatalogs { get; }
        DbSet<Parameter> SystemParameters { get; }
        DbSet<ParameterType> ParameterTypes { get; }
        DbSet<UserHabit> UserHabits { get; }

        int SaveChanges();
        EntityEntry<TEntity> Add<TEntity>(TEntity entity) where TEntity : class;
    }
}
