namespace Evrerel;

/// <summary>
/// What a license grants: "**" in either list means all.
/// </summary>
public class License
{
    public IEnumerable<ICompanyEntity>? LicensedCompanies { get; set; }

    public string[]? LicensedLanguages { get; set; }
}
