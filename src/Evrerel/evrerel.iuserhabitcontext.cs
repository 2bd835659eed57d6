/*
 * Contract for storing each user's own value of a Preference parameter.
 */
namespace Evrerel;

public interface IUserHabitContext
{
    T GetValue<T>(string systemCatalogId, string userId, string code) where T : class;

    void SetValue<T>(string systemCatalogId, string userId, string code, T value);
}
