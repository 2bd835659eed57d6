/*
 * Contract for translated texts by language and code, and for the supported and licensed language
 * lists.
 */
namespace Evrerel;

public interface IMultiLanguageContext
{
    IDictionary<string, string> GetMultiLanguages(string lang);

    IDictionary<string, string> GetSupportLanguages();

    IEnumerable<string> GetValidLanguages();

    string? GetValue(string lang, string code);

    void SetValue(string lang, string code, string value);
}
