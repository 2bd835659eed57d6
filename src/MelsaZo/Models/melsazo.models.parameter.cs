namespace MelsaZo.Models;

/// <summary>
/// A system parameter, found by its type and code; its value is kept as text.
/// </summary>
public class Parameter
{
    public string ID { get; set; } = Guid.NewGuid().ToString();

    public string ParameterTypeID { get; set; } = "";

    public string ParameterCode { get; set; } = "";

    public string? ParatmeterValue { get; set; }

    public string? DefaultValue { get; set; }

    public string? Status { get; set; }

    public int OrderNumber { get; set; }

    public DateTime CreateTime { get; set; }

    public string? CreateUser { get; set; }

    public DateTime? UpdateTime { get; set; }

    public string? UpdateUser { get; set; }
}
