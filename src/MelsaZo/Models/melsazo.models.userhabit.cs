/*
 * A per-user value that overrides one Preference parameter's default.
 */
namespace MelsaZo.Models;

/// <summary>
/// A user's own value of a Preference parameter.
/// </summary>
public class UserHabit
{
    public string ID { get; set; } = Guid.NewGuid().ToString();

    public string UserId { get; set; } = "";

    /// <summary>
    /// Holds the ID of the Parameter row whose value this overrides.
    /// </summary>
    public string SystemParameterId { get; set; } = "";

    public string? Value { get; set; }

    /// <summary>
    /// The tests expect this to be copied from the parameter's OrderNumber.
    /// </summary>
    public int OrderNumber { get; set; }

    public string? CreateUser { get; set; }

    public DateTime CreateTime { get; set; }

    public string? UpdateUser { get; set; }

    public DateTime? UpdateTime { get; set; }
}
