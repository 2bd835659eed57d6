/*
 * Registers the base services of the library in the service collection: a memory cache, a
 * singleton cache service, and scoped services for companies, system settings, parameters, user
 * habits, preferences, languages, permissions and menus. The system and permission database
 * wrappers are open generic types, closed over the caller's TContext at registration time. The
 * overloads that take an option delegate or a catalog id set SystemOption first and then run the
 * plain registration.
 */
using Microsoft.EntityFrameworkCore;

using Evrerel;
using Evrerel.Permissions;
using MelsaZo.EF.Core;
using MelsaZo.Menu;

namespace Microsoft.Extensions.DependencyInjection;

/// <summary>
/// 服务注册
/// </summary>
public static class EvrerelBaseBuilderExtensions
{
    public static IServiceCollection AddEvrerelBaseService<TContext>(this IServiceCollection services) where TContext : DbContext, ISystemDbContext
    {
        //服务注册
        services.AddMemoryCache();
        services.AddSingleton<ICacheService, CacheService>();
        // MakeGenericType builds SystemDbContext<TContext> when this line runs, so a TContext that
        // breaks the wrapper's constraints throws here, not at resolve time.
        services.AddScoped(typeof(ISystemDbContext), typeof(SystemDbContext<>).MakeGenericType(typeof(TContext)));

        services.AddScoped<ICacheVersionService, CacheVersionService>();
        services.AddScoped<ICompanyContext, CompanyContext>();
        services.AddScoped<ISystemContext, SystemContext>();
        services.AddScoped<IParameterContext, ParameterContext>();


        services.AddScoped<IUserHabitContext, UserHabitService>();
        services.AddScoped<IPreferenceService, PreferenceService>();
        services.AddScoped<IMultiLanguageContext, MultiLanguageContext>();


        services.AddScoped(typeof(IPermissionDbContext), typeof(PermissionDbContext<>).MakeGenericType(typeof(TContext)));
        services.AddScoped<IUserPermissionService, UserPermissionService>();
        services.AddScoped<IPagePermission, PagePermission>();
        services.AddScoped<IMenuService, MenuService>();

        return services;
    }

    public static IServiceCollection AddEvrerelBaseService<TContext>(this IServiceCollection services , Action<SystemOption> configureOption) where TContext : DbContext, ISystemDbContext
    {

        // Configure only stores the delegate; it runs when IOptions<SystemOption> is first
        // resolved.
        services.Configure(configureOption);
        services.AddEvrerelBaseService<TContext>();
        return services;
    }


    public static IServiceCollection AddEvrerelBaseService<TContext>(this IServiceCollection services, string defaultSystemCatalogId) where TContext : DbContext, ISystemDbContext
    {

        // For example, "main" sets SystemOption.SystemCatalogId to "main" and then registers
        // everything else.
        return services.AddEvrerelBaseService<TContext>(o => o.SystemCatalogId = defaultSystemCatalogId);
    }
}
