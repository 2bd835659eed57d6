/*
 * Checks the translated texts and the language lists against seeded LanguageType parameters with
 * no licence loaded. SetValue is expected to insert a text and then update the same row.
 */
using Evrerel;
using MelsaZo.Models;

namespace MelsaZo.EF.Core.Tests;

public class MultiLanguageTests
{
    [Fact]
    public void TextsAndLanguagesWithoutALicence()
    {
        using var host = new TestHost();
        // fr-FR has Status "0" and de-DE has the Preference type, so the assertion on supported
        // languages expects only en-US and zh-CN.
        host.Seed(
            new Parameter { ParameterTypeID = "LanguageType", ParameterCode = "zh-CN", ParatmeterValue = "中文", Status = "1" },
            new Parameter { ParameterTypeID = "LanguageType", ParameterCode = "en-US", ParatmeterValue = "English", Status = "1" },
            new Parameter { ParameterTypeID = "LanguageType", ParameterCode = "fr-FR", ParatmeterValue = "Français", Status = "0" },
            new Parameter { ParameterTypeID = "Preference", ParameterCode = "de-DE", ParatmeterValue = "Deutsch", Status = "1" });
        var texts = host.Get<IMultiLanguageContext>();

        texts.SetValue("zh-CN", "hello", "你好");
        texts.SetValue("en-US", "hello", "Hello");

        Assert.Equal("Hello", texts.GetValue("en-US", "hello"));
        // A code with no text for the language gives null.
        Assert.Null(texts.GetValue("en-US", "bye"));
        Assert.Equal(new Dictionary<string, string> { ["hello"] = "你好" }, texts.GetMultiLanguages("en-US"));
        Assert.Equal(new[] { "en-US", "zh-CN" }, texts.GetSupportLanguages().Keys.Order());
        Assert.Empty(texts.GetValidLanguages());
    }

    [Fact]
    public void SetValueChangesTheTextOfALanguageAndCodeThatHasOne()
    {
        using var host = new TestHost();
        var texts = host.Get<IMultiLanguageContext>();

        texts.SetValue("zh-CN", "hello", "Hi");
        // The second call changes the existing text instead of adding a second row, as the single
        // entry below shows.
        texts.SetValue("zh-CN", "hello", "Hello");

        Assert.Equal("Hello", texts.GetValue("zh-CN", "hello"));
        Assert.Equal("Hello", Assert.Single(texts.GetMultiLanguages("zh-CN")).Value);
    }
}
