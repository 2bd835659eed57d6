using System.Security.Claims;

using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using Evrerel;
using Example;

// The services share static reset tokens and the HttpContext accessor, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MelsaZo.EF.Core.Tests;

/// <summary>
/// A host application's part, as the example does it: its DbContext on SQLite in memory, a
/// signed-in user, the licence stand-in, and AddEvrerelBaseService.
/// </summary>
public sealed class TestHost : IDisposable
{
    private readonly SqliteConnection _connection = new("Data Source=:memory:");
    private readonly ServiceProvider _provider;

    public TestHost(Action<IServiceCollection>? register = null, string? userId = "alice")
    {
        _connection.Open();
        var services = new ServiceCollection();
        services.AddDbContext<ExampleDbContext>(o => o.UseSqlite(_connection));
        services.AddHttpContextAccessor();
        services.AddScoped<ILicenseService, Stubs.LicenseService>();
        (register ?? (s => s.AddEvrerelBaseService<ExampleDbContext>(o => { o.SystemCatalogId = "sys"; o.TenantId = "tenant"; })))(services);
        _provider = services.BuildServiceProvider();
        _provider.GetRequiredService<IHttpContextAccessor>().HttpContext = userId == null ? null : new DefaultHttpContext
        {
            User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, userId) }, "test"))
        };
        Scope = _provider.CreateScope();
        Db.Database.EnsureCreated();
    }

    public IServiceScope Scope { get; }

    public ExampleDbContext Db => Get<ExampleDbContext>();

    public T Get<T>() where T : notnull => Scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// Adds rows through the host's DbContext.
    /// </summary>
    public void Seed(params object[] rows)
    {
        Db.AddRange(rows);
        Db.SaveChanges();
    }

    public void Dispose()
    {
        Scope.Dispose();
        _provider.Dispose();
        _connection.Dispose();
    }
}
