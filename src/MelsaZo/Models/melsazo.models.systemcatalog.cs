/*
 * A catalog row; GetSystemName returns its Name, looked up by ID.
 */
namespace MelsaZo.Models;

public class SystemCatalog
{
    public string ID { get; set; } = "";

    public string? Name { get; set; }
}
