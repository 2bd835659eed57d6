/*
 * A parameter type row, found by its ID.
 */
namespace MelsaZo.Models;

public class ParameterType
{
    public string ID { get; set; } = "";
}
