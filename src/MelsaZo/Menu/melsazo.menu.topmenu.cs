/*
 * A top menu entry; the tests expect only entries with IsDisplay set to be listed.
 */
namespace MelsaZo.Menu;

public class TopMenu
{
    public string ID { get; set; } = "";

    public bool IsDisplay { get; set; }
}
