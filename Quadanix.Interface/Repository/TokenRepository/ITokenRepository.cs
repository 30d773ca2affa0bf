/*
 * Declares four synchronous token builders, one each for admin, agency, caregiver and client
 * users, each turning a UserClaimModel into a string.
 */
using Quadanix.Library.Models;

namespace Quadanix.Interface.Repository.TokenRepository
{
    public interface ITokenRepository
    {
        string GenerateTokenForAdminUsers(UserClaimModel userClaims);
        string GenerateTokenForAgencyUsers(UserClaimModel userClaims);
        string GenerateTokenForCaregiverUsers(UserClaimModel userClaims);
        string GenerateTokenForClientUsers(UserClaimModel userClaims);
    }
}
