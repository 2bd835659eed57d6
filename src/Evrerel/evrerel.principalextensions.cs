using System.Security.Claims;
using System.Security.Principal;

namespace Evrerel;

/// <summary>
/// Reads the signed-in user's id from the principal.
/// </summary>
public static class PrincipalExtensions
{
    /// <summary>
    /// The value of the NameIdentifier claim; null when there is no principal or no such claim.
    /// </summary>
    public static string? GetUserId(this IPrincipal? principal)
    {
        return (principal as ClaimsPrincipal)?.FindFirst(ClaimTypes.NameIdentifier)?.Value;
    }
}
