namespace MelsaZo.Models;

/// <summary>
/// One text of one language, found by its code.
/// </summary>
public class MultiLanguage
{
    public string ID { get; set; } = Guid.NewGuid().ToString();

    public string Language { get; set; } = "";

    public string Code { get; set; } = "";

    public string Value { get; set; } = "";

    public string? CreateUser { get; set; }

    public DateTime CreateTime { get; set; }
}
