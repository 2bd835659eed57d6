/*
 * Contract for the current user's preferences. Each value is read with a user-specific value first
 * and the parameter default as fallback, and the selected catalog starts at the configured
 * default.
 */
namespace Evrerel;

public interface IPreferenceService
{
    string UserId { get; }

    string GetPreferenceValue(string code, string userId);

    string GetPreferenceValue(string code);

    void SetPreferenceValue(string code, string value, string userId);

    void SetPreferenceValue(string code, string value);

    string Language { get; set; }

    string Theme { get; set; }

    bool ReceiveEmail { get; set; }

    bool ReceiveWeChat { get; set; }

    string SystemCatalogId { get; set; }
}
