/*
 * Supplies the default catalog and tenant ids from bound configuration options, and looks up a
 * catalog's display name in the database.
 */
using Microsoft.Extensions.Options;
using System.Linq;
using Evrerel;

namespace MelsaZo.EF.Core
{
    public class SystemOption
    {
        public string SystemCatalogId { get; set; }

        public string TenantId { get; set; }
    }
    public class SystemContext : ISystemContext
    {
        public SystemContext(IOptions<SystemOption> options, ISystemDbContext db)
        {
            _options = options.Value;
            _db = db;
        }
        SystemOption _options;
        ISystemDbContext _db;
        public string GetDefaultSystemCatalogId()
        {
            // This value is read from configuration, not from the database.
            return _options.SystemCatalogId;
        }

        public string GetDefaultTenantId()
        {
            return _options.TenantId;
        }

        public string GetSystemName(string catalogId)
        {
            // Returns null when no catalog has the given id.
            return _db.SystemCatalogs.FirstOrDefault(f => f.ID == catalogId)?.Name;
        }
    }
}
