/*
 * Checks the preference service. A user's stored value wins over the Preference parameter default,
 * cached values change only after a cache clear, and the selected catalog falls back to the
 * configured default.
 */
using Evrerel;
using MelsaZo.Models;

namespace MelsaZo.EF.Core.Tests;

public class PreferenceTests
{
    [Fact]
    public void UserValueWinsOverTheParameterDefault()
    {
        using var host = new TestHost();
        // The codes lang, theme, receive_email and receive_wechat supply the defaults of Language,
        // Theme, ReceiveEmail and ReceiveWeChat. The text "False" is read as false.
        host.Seed(
            new Parameter { ParameterTypeID = "Preference", ParameterCode = "lang", DefaultValue = "zh-CN" },
            new Parameter { ParameterTypeID = "Preference", ParameterCode = "theme", DefaultValue = "light" },
            new Parameter { ParameterTypeID = "Preference", ParameterCode = "receive_email", DefaultValue = "False" },
            new Parameter { ParameterTypeID = "Preference", ParameterCode = "receive_wechat", DefaultValue = "False" });
        var preference = host.Get<IPreferenceService>();

        Assert.Equal("zh-CN", preference.Language);
        Assert.False(preference.ReceiveEmail);
        preference.Language = "en-US";
        preference.Theme = "dark";
        preference.ReceiveEmail = true;
        preference.ReceiveWeChat = true;

        Assert.Equal("en-US", preference.Language);
        Assert.Equal("dark", preference.Theme);
        Assert.True(preference.ReceiveEmail);
        Assert.True(preference.ReceiveWeChat);
        Assert.Equal("en-US", preference.GetPreferenceValue("lang", "alice"));
        // bob has no stored value, so he gets the lang default.
        Assert.Equal("zh-CN", preference.GetPreferenceValue("lang", "bob"));
    }

    [Fact]
    public void CachedValuesChangeOnlyAfterClearCachesOrResetCache()
    {
        using var host = new TestHost();
        host.Seed(new Parameter { ParameterTypeID = "Preference", ParameterCode = "theme", DefaultValue = "light" });
        var preference = host.Get<IPreferenceService>();
        var clearable = (ICacheClearable)preference;
        // Setting Theme stores alice's value as the single UserHabit row that the next line reads.
        preference.Theme = "dark";
        var habit = host.Db.UserHabits.Single();

        habit.Value = "blue";
        host.Db.SaveChanges();
        // The row was changed directly in the database, so the cached "dark" is still returned.
        Assert.Equal("dark", preference.Theme);
        // The cache key is the user id and the code joined by a dot.
        clearable.ClearCaches("alice.theme");
        Assert.Equal("blue", preference.Theme);

        habit.Value = "green";
        host.Db.SaveChanges();
        // ResetCache drops every cached value, so the next read sees "green".
        clearable.ResetCache();
        Assert.Equal("green", preference.Theme);
    }

    [Fact]
    public void SystemCatalogIdStartsAtTheDefaultAndNullGoesBackToIt()
    {
        using var host = new TestHost();
        var preference = host.Get<IPreferenceService>();

        Assert.Equal("sys", preference.SystemCatalogId);
        preference.SystemCatalogId = "other";
        Assert.Equal("other", preference.SystemCatalogId);
        // Setting null makes the value fall back to the default "sys".
        preference.SystemCatalogId = null!;
        Assert.Equal("sys", preference.SystemCatalogId);
    }
}
