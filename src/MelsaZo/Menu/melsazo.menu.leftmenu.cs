namespace MelsaZo.Menu;

/// <summary>
/// A page of a catalog; its Code is the page code that rights are granted on.
/// </summary>
public class LeftMenu
{
    public string ID { get; set; } = "";

    public string SystemCatalogId { get; set; } = "";

    public string Code { get; set; } = "";

    public bool IsDisplay { get; set; }
}
