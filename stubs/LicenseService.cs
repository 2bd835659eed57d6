// Stand-in for the licence service that a host application supplies. It never grants a licence:
// CurrentLicense stays null and Load changes nothing.
using Evrerel;

namespace Stubs;

public class LicenseService : ILicenseService
{
    public License? CurrentLicense => null;

    public void Load(string systemCatalogId)
    {
    }
}
