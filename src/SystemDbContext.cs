/*
 * Adapts any Entity Framework context to ISystemDbContext by handing out its table sets and
 * forwarding Add and SaveChanges, so all sets share the wrapped context's change tracking.
 */
using Microsoft.EntityFrameworkCore;
using Evrerel;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using MelsaZo.Models;

namespace MelsaZo.EF.Core
{
    public class SystemDbContext<TContext> : ISystemDbContext where TContext : DbContext
    {
        public SystemDbContext(TContext context)
        {
            Context = context;
        }
        TContext Context { get; set; }
        /// <summary>
        /// Each access calls Set on the wrapped context, so that context's model must include the
        /// entity type.
        /// </summary>
        public DbSet<CacheVersion> CacheVersions => Context.Set<CacheVersion>();

        public DbSet<Company> Companies => Context.Set<Company>();

        public DbSet<MultiLanguage> MultiLanguages => Context.Set<MultiLanguage>();

        public DbSet<SystemCatalog> SystemCatalogs => Context.Set<SystemCatalog>();

        public DbSet<Parameter> SystemParameters => Context.Set<Parameter>();

        public DbSet<ParameterType> ParameterTypes => Context.Set<ParameterType>();

        public DbSet<UserHabit> UserHabits => Context.Set<UserHabit>();


        public EntityEntry<TEntity> Add<TEntity>(TEntity entity) where TEntity : class
        {
            return Context.Add(entity);
        }

        public int SaveChanges()
        {
            return Context.SaveChanges();
        }

    }
}
