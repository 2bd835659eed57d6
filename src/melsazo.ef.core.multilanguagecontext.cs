/*
 * Serves translated text from the MultiLanguages table, limited to the languages in the current
 * license, where "**" means every language. A null or unlicensed language falls back to zh-CN when
 * the full dictionary is read. Supported languages are the LanguageType system parameters whose
 * Status is "1", and the valid languages are the supported ones that are also licensed. SetValue
 * updates or inserts a single row and saves at once.
 */
using Evrerel;

using MelsaZo.Models;

namespace MelsaZo.EF.Core;

/// <summary>
/// 全球化核心实现
/// </summary>
public class MultiLanguageContext : IMultiLanguageContext
{
    private readonly ISystemDbContext _db;
    private readonly IPreferenceService _preference;
    private readonly ILicenseService _licenseService;

    public MultiLanguageContext(ISystemDbContext db, IPreferenceService preferenceService, ILicenseService licenseService)
    {
        _preference = preferenceService;
        _db = db;
        _licenseService = licenseService;
    }
    /// <summary>
    /// With no license this is empty, so LicensedAllLanguage is false and GetMultiLanguages always
    /// falls back to zh-CN.
    /// </summary>
    protected string[] LicensedLanguages => _licenseService?.CurrentLicense?.LicensedLanguages ?? new string[0];
    protected bool LicensedAllLanguage => LicensedLanguages.Contains("**");

    public IDictionary<string, string> GetMultiLanguages(string lang)
    {
        if (lang == null)
            lang = "zh-CN";
        // For example, with a license of ["en-US"], a request for "fr-FR" returns the zh-CN texts.
        // zh-CN itself is never checked against the license.
        if (!LicensedAllLanguage && !LicensedLanguages.Contains(lang))
        {
            lang = "zh-CN";
        }
        // ToDictionary throws ArgumentException if two rows in one language share a Code.
        return _db.MultiLanguages.Where(f => f.Language == lang).ToDictionary(k => k.Code, v => v.Value);

    }

    public IDictionary<string, string> GetSupportLanguages()
    {
        // The keys are parameter codes, so duplicate codes among active LanguageType rows make
        // ToDictionary throw.
        return _db.SystemParameters.Where(f => f.ParameterTypeID == "LanguageType" && f.Status == "1").ToDictionary(k => k.ParameterCode, v => v.ParatmeterValue);

    }
    public IEnumerable<string> GetValidLanguages()
    {
        return LicensedAllLanguage ? GetSupportLanguages().Select(f => f.Key) : GetSupportLanguages().Where(f => LicensedLanguages.Contains(f.Key)).Select(f => f.Key);
    }


    public string? GetValue(string lang, string code)
    {
        // Unlike GetMultiLanguages, this applies no license check and no fallback; a missing row
        // gives null.
        return _db.MultiLanguages.FirstOrDefault(f => f.Language == lang && f.Code == code)?.Value;
    }

    /// <summary>
    /// Changes the row of this lang and code when there is one, else adds it.
    /// </summary>
    public void SetValue(string lang, string code, string value)
    {
        if (_db.MultiLanguages.FirstOrDefault(f => f.Language == lang && f.Code == code) is MultiLanguage entity)
        {
            entity.Value = value;
            _db.SaveChanges();
            return;
        }
        _db.Add(new MultiLanguage()
        {
            Language = lang,
            Code = code,
            Value = value,
            CreateUser = _preference.UserId,
            CreateTime = DateTime.Now,
        });
        _db.SaveChanges();
    }


}
