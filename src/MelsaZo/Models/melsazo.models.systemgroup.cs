/*
 * A user group row that membership and permission rows refer to.
 */
namespace MelsaZo.Models;

public class SystemGroup
{
    public string ID { get; set; } = "";
}
