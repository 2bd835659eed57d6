/*
 * Returns the companies the current license allows, as a query over the company table that the
 * caller enumerates later. The license's company codes become a filter, unless one of them is the
 * wildcard "**", which lets every company through.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Evrerel;
using MelsaZo;
using MelsaZo.Models;

namespace MelsaZo.EF.Core
{
    public class CompanyService : Evrerel.ICompanyService 
    {
        private readonly ILicenseService _licenseService;
        private readonly ISystemDbContext _db;

        public CompanyService(ILicenseService licenseService, ISystemDbContext db)
        {
            _licenseService = licenseService; 
            _db = db;
        }

        public IEnumerable<ICompany> GetValidCompanies()
        {
            // Without a current license or a company list on it, a one-element fallback list takes
            // the place of the licensed codes.
            IEnumerable<string> licensedCodes = null != _licenseService.CurrentLicense && null != _licenseService.CurrentLicense.LicensedCompanies ? _licenseService.CurrentLicense.LicensedCompanies.Select(s => s.Code) : new[] { "" };
            var query = _db.Companies.AsQueryable();
            if (!licensedCodes.Any(f => f == "**"))
            {
                query = query.Where(f => licensedCodes.Contains(f.Code));
            }
          
            return query;
        }
    }
}
