using System.Security.Claims;

using Microsoft.AspNetCore.Http;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;

using Evrerel;
using Evrerel.Permissions;
using Example;
using MelsaZo.Menu;
using MelsaZo.Models;

// The host's part: its DbContext on SQLite, a signed-in user, the licence service.
using var connection = new SqliteConnection("Data Source=:memory:");
// An in-memory SQLite database exists only while its connection is open. Opening the connection
// here and passing that same connection to UseSqlite keeps one database alive across both scopes
// until the using disposes it.
connection.Open();

var services = new ServiceCollection();
services.AddDbContext<ExampleDbContext>(o => o.UseSqlite(connection));
services.AddHttpContextAccessor();
services.AddScoped<ILicenseService, Stubs.LicenseService>();
// The catalog id set here becomes the default catalog. preference.SystemCatalogId starts at this
// value, and the seeded catalog and menu rows use it too.
services.AddEvrerelBaseService<ExampleDbContext>(o => o.SystemCatalogId = "sys");

using var provider = services.BuildServiceProvider();
// The NameIdentifier claim is the value GetUserId reads. The tests, which use this same setup,
// expect the services to see "alice" as the current user.
provider.GetRequiredService<IHttpContextAccessor>().HttpContext = new DefaultHttpContext
{
    User = new ClaimsPrincipal(new ClaimsIdentity(new[] { new Claim(ClaimTypes.NameIdentifier, "alice") }, "example"))
};

// The first scope only creates the schema and seeds the data.
using (var scope = provider.CreateScope())
{
    var db = scope.ServiceProvider.GetRequiredService<ExampleDbContext>();
    // EnsureCreated builds the tables from the context's DbSets on the open connection before any
    // row is added.
    db.Database.EnsureCreated();
    // Alice gets View|Edit (1|4 = 5) on the orders page through group g1. Company c1, with its
    // empty Code, is the only company the tests count as valid without a licence. The lang
    // DefaultValue zh-CN is what Language returns until alice sets her own value.
    db.AddRange(
        new SystemCatalog { ID = "sys", Name = "Back office" },
        new Parameter { ParameterTypeID = "Preference", ParameterCode = "lang", DefaultValue = "zh-CN", Status = "1" },
        new Parameter { ParameterTypeID = "LanguageType", ParameterCode = "zh-CN", ParatmeterValue = "简体中文", Status = "1" },
        new Parameter { ParameterTypeID = "LanguageType", ParameterCode = "en-US", ParatmeterValue = "English", Status = "1" },
        new MultiLanguage { Language = "zh-CN", Code = "hello", Value = "你好" },
        new Company { ID = "c1", Code = "" },
        new Company { ID = "c2", Code = "ACME" },
        new LeftMenu { ID = "m1", SystemCatalogId = "sys", Code = "orders", IsDisplay = true },
        new SystemGroupUser { ID = "gu1", SystemGroupId = "g1", UserId = "alice" },
        new SystemGroupPermission { ID = "gp1", SystemGroupId = "g1", LeftMenuId = "m1", Permission = OperationType.View | OperationType.Edit });
    db.SaveChanges();
}

// A new scope gives a fresh context and fresh scoped services, so the reads below work from the
// saved rows.
using (var scope = provider.CreateScope())
{
    var sp = scope.ServiceProvider;
    var preference = sp.GetRequiredService<IPreferenceService>();
    var languages = sp.GetRequiredService<IMultiLanguageContext>();
    var pages = sp.GetRequiredService<IPagePermission>();

    Console.WriteLine($"catalog: {preference.SystemCatalogId} ({sp.GetRequiredService<ISystemContext>().GetSystemName(preference.SystemCatalogId)})");
    Console.WriteLine($"language of {preference.UserId}: {preference.Language}");
    // Setting Language stores alice's own value, and the tests expect that value to win over the
    // zh-CN default.
    preference.Language = "en-US";
    Console.WriteLine($"language after set: {preference.Language}");
    // The tests expect the supported languages to be the LanguageType parameters with Status "1",
    // so this prints zh-CN and en-US.
    Console.WriteLine($"supported languages: {string.Join(", ", languages.GetSupportLanguages().Keys)}");
    Console.WriteLine($"licensed languages: {languages.GetValidLanguages().Count()}");
    Console.WriteLine($"texts for en-US: {string.Join(", ", languages.GetMultiLanguages("en-US"))}");
    Console.WriteLine($"valid companies: {sp.GetRequiredService<ICompanyContext>().GetValidCompanies().Count()} (no licence)");
    Console.WriteLine($"left menus: {string.Join(", ", sp.GetRequiredService<IMenuService>().GetLeftMenus("sys", preference.UserId).Select(m => m.Code))}");
    // HasPermission requires every bit asked for. 5 & View(1) = 1 gives true, while 5 & Delete(8)
    // = 0 gives false.
    Console.WriteLine($"orders: view {pages.HasPermission("orders", OperationType.View)}, delete {pages.HasPermission("orders", OperationType.Delete)}");
}
