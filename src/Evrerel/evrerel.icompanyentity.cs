namespace Evrerel;

/// <summary>
/// A company as the license names it.
/// </summary>
public interface ICompanyEntity
{
    string Code { get; }
}
