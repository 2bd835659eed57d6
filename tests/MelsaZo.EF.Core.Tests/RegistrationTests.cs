/*
 * Checks each AddEvrerelBaseService overload. Every non-generic service that an overload registers
 * must resolve in a scope, and the default catalog must come from the options that overload was
 * given.
 */
using Microsoft.Extensions.DependencyInjection;

using Evrerel;
using Example;

namespace MelsaZo.EF.Core.Tests;

public class RegistrationTests
{
    [Fact]
    public void EveryRegisteredServiceResolvesInAScopeWithTheGivenOptions()
    {
        // With no options there is no default catalog. The lambda overload and the string overload
        // each set the catalog.
        var registrations = new (Action<IServiceCollection> Register, string? Catalog)[]
        {
            (s => s.AddEvrerelBaseService<ExampleDbContext>(), null),
            (s => s.AddEvrerelBaseService<ExampleDbContext>(o => o.SystemCatalogId = "sys"), "sys"),
            (s => s.AddEvrerelBaseService<ExampleDbContext>("main"), "main"),
        };
        foreach (var (register, catalog) in registrations)
        {
            var added = new ServiceCollection();
            // Registering into a separate collection lists exactly what the overload adds, so
            // those services can be resolved from the TestHost.
            register(added);
            using var host = new TestHost(register);
            // Open generic registrations are skipped because GetRequiredService cannot resolve an
            // open generic type.
            foreach (var descriptor in added.Where(d => !d.ServiceType.IsGenericTypeDefinition))
            {
                Assert.NotNull(host.Scope.ServiceProvider.GetRequiredService(descriptor.ServiceType));
            }
            Assert.Equal(catalog, host.Get<ISystemContext>().GetDefaultSystemCatalogId());
        }
    }
}
