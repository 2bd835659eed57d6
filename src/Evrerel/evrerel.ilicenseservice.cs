namespace Evrerel;

/// <summary>
/// Supplied by the host application; the library only reads the license it has loaded.
/// </summary>
public interface ILicenseService
{
    License? CurrentLicense { get; }

    void Load(string systemCatalogId);
}
