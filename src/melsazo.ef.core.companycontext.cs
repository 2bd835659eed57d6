/*
 * Returns the companies the current license allows by filtering the Companies table on the
 * licensed company codes. The code "**" in the license lets every company through.
 */
using Evrerel;

using MelsaZo.Models;

namespace MelsaZo.EF.Core;

public class CompanyContext : ICompanyContext
{
    private readonly ILicenseService _licenseService;
    private readonly ISystemDbContext _db;

    public CompanyContext(ILicenseService licenseService, ISystemDbContext db)
    {
        _licenseService = licenseService;
        _db = db;
    }

    public IEnumerable<ICompanyEntity> GetValidCompanies()
    {
        var licensed = _licenseService.CurrentLicense != null && _licenseService.CurrentLicense.LicensedCompanies != null ? _licenseService.CurrentLicense.LicensedCompanies.Select(s => s.Code) : new[] { ""};
        var query = _db.Companies.AsQueryable();
        if (!licensed.Any(f => f == "**"))
        {
            query = query.Where(f => licensed.Contains(f.Code));
        }
        // The result stays an unexecuted query, so it runs against the database only when it is
        // enumerated.
        return query;
    }
}
