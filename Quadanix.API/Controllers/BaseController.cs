/*
 * Base for API controllers that turns the current request's claims into a UserClaimModel for
 * derived actions. The constructor stores the injected IBaseClass and reads claims through its
 * HttpContextAccessor. The role claim decides which fields are filled, and AgencyId is set only
 * for agency users. Without a user carrying claims, UserClaims stays an empty model.
 */
using Quadanix.Library.Helpers;
using Quadanix.Library.Models;
using Microsoft.AspNetCore.Mvc;

namespace Quadanix.API.Controllers
{
    [Route("api/[controller]")]
    [ApiController]
    public class BaseController : ControllerBase
    {
        public IBaseClass BaseClass { get; set; }

        /// <summary>
        /// Initialised here so it is never null, and it keeps its defaults when no claims exist or
        /// the role matches none of the four branches.
        /// </summary>
        public UserClaimModel UserClaims { get; set; } = new();

        public BaseController(IBaseClass baseClass)
        {
            BaseClass = baseClass;
            // Runs once per controller instance, so the claims are those of the request that
            // created it.
            LoadClaims(BaseClass.HttpContextAccessor);
        }

        /// <summary>
        /// Loads the user claims from the provided IHttpContextAccessor and sets the UserClaimModel properties accordingly.
        /// </summary>
        /// <param name="httpContext"></param>
        private void LoadClaims(IHttpContextAccessor httpContext)
        {
            // The null-conditional chain treats a missing context or user as zero claims and skips
            // loading.
            if (httpContext.HttpContext?.User?.Claims?.Count() > 0)
            {
                // Keyed by claim type, so a repeated claim type makes ToDictionary throw, and any
                // claim missing in the lookups below throws KeyNotFoundException.
                Dictionary<string, string> claims = httpContext.HttpContext.User.Claims.ToDictionary(
                    x => x.Type, x => x.Value);

                // This is the full type URI that ClaimTypes.Role holds.
                string? role = claims["http://schemas.microsoft.com/ws/2008/06/identity/claims/role"];

                // The admin profile carries a profile image path but no RoleId.
                if (role == "AdminUser")
                {
                    UserClaims = new()
                    {
                        FirstName = claims["FirstName"],
                        LastName = claims["LastName"],
                        Email = claims["Email"],
                        UserId = Guid.Parse(claims["UserId"]),
                        ProfileImagePath = claims["ProfileImagePath"] ?? string.Empty,
                    };
                }
                else if (role == "CareGiverUser")
                {
                    UserClaims = new()
                    {
                        FirstName = claims["FirstName"],
                        LastName = claims["LastName"],
                        Email = claims["Email"],
                        UserId = Guid.Parse(claims["UserId"])
                    };
                }
                else if (role == "ClientUser")
                {
                    // Convert.ToInt32 throws FormatException for a non-numeric RoleId claim.
                    UserClaims = new()
                    {
                        FirstName = claims["FirstName"],
                        LastName = claims["LastName"],
                        Email = claims["Email"],
                        RoleId = Convert.ToInt32(claims["RoleId"]),
                        UserId = Guid.Parse(claims["UserId"])
                    };
                }
                else if (role == "AgencyUser")
                {
                    // Only this branch parses AgencyId, and Guid.Parse throws FormatException for
                    // a malformed value.
                    UserClaims = new()
                    {
                        FirstName = claims["FirstName"],
                        LastName = claims["LastName"],
                        Email = claims["Email"],
                        RoleId = Convert.ToInt32(claims["RoleId"]),
                        UserId = Guid.Parse(claims["UserId"]),
                        AgencyId = Guid.Parse(claims["AgencyId"]),
                    };
                }
            }
        }
    }
}
