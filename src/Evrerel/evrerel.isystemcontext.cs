/*
 * Contract for reading the configured default catalog and tenant, and catalog names.
 */
namespace Evrerel;

public interface ISystemContext
{
    string GetDefaultSystemCatalogId();

    string GetDefaultTenantId();

    string GetSystemName(string catalogId);
}
