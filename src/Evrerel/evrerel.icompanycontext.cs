/*
 * Contract for listing the companies the current licence allows.
 */
namespace Evrerel;

public interface ICompanyContext
{
    IEnumerable<ICompanyEntity> GetValidCompanies();
}
