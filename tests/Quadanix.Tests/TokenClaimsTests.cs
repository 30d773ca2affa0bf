/*
 * Round-trips each role's token. TokenRepository issues a token from one UserClaimModel, the JWT
 * bearer handler validates it with the same issuer, audience and key, and BaseController reads the
 * identity back into UserClaims. For example, a caregiver token yields Guid.Empty for AgencyId
 * even though the input carried one.
 */
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Options;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.IdentityModel.Tokens;
using Quadanix.API.Controllers;
using Quadanix.Library.Helpers;
using Quadanix.Library.Models;
using Quadanix.Repository.TokenRepository;

namespace Quadanix.Tests;

public class TokenClaimsTests
{
    /// <summary>
    /// The same issuer, audience and signing key as TestApp's configuration, used both to issue and
    /// to validate tokens.
    /// </summary>
    private static readonly JwtConfigModel Config = new()
    {
        Issuer = "Quadanix", Audience = "Quadanix", ExpiryMinutes = 60, SecretKey = "a-test-signing-key-of-forty-characters!!"
    };

    /// <summary>
    /// Validates the token with the JWT bearer handler's own token handler and the API's
    /// parameters, then builds a controller on the resulting user.
    /// </summary>
    private static async Task<UserClaimModel> ClaimsSeenByController(string token)
    {
        // Takes the first handler that a default JwtBearerOptions holds. The key is the ASCII
        // bytes of the secret, and lifetime stays checked because the parameters leave it at its
        // default.
        var result = await new JwtBearerOptions().TokenHandlers.First().ValidateTokenAsync(token, new TokenValidationParameters
        {
            ValidIssuer = Config.Issuer,
            ValidAudience = Config.Audience,
            IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(Config.SecretKey!))
        });
        // Passes the validation exception's message to the assertion so a failed signature or
        // claim check shows why.
        Assert.True(result.IsValid, result.Exception?.Message);
        var accessor = new HttpContextAccessor { HttpContext = new DefaultHttpContext { User = new(result.ClaimsIdentity) } };
        return new BaseController(new BaseClass(accessor)).UserClaims;
    }

    [Fact]
    public async Task Each_roles_token_gives_the_controller_the_claims_it_reads()
    {
        var tokens = new TokenRepository(Options.Create(Config));
        var user = new UserClaimModel
        {
            UserId = Guid.NewGuid(), AgencyId = Guid.NewGuid(), FirstName = "Ann", LastName = "Lee",
            Email = "ann@example.com", RoleId = 3, UniqueId = "QX1234", ProfileImagePath = "p.png"
        };

        var admin = await ClaimsSeenByController(tokens.GenerateTokenForAdminUsers(user));
        Assert.Equal((user.UserId, "Ann", "Lee", "ann@example.com", "p.png"), (admin.UserId, admin.FirstName, admin.LastName, admin.Email, admin.ProfileImagePath));

        var agency = await ClaimsSeenByController(tokens.GenerateTokenForAgencyUsers(user));
        Assert.Equal((user.UserId, user.AgencyId, 3), (agency.UserId, agency.AgencyId, agency.RoleId));

        var caregiver = await ClaimsSeenByController(tokens.GenerateTokenForCaregiverUsers(user));
        // A caregiver token is expected to carry no agency, so AgencyId reads back as Guid.Empty.
        Assert.Equal((user.UserId, "ann@example.com", Guid.Empty), (caregiver.UserId, caregiver.Email, caregiver.AgencyId));

        var client = await ClaimsSeenByController(tokens.GenerateTokenForClientUsers(user));
        Assert.Equal((user.UserId, 3, "Lee"), (client.UserId, client.RoleId, client.LastName));
    }
}
