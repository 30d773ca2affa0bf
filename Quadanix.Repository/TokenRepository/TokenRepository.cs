/*
 * Builds signed JWT strings for four kinds of user from a UserClaimModel. Each public method puts
 * together its own claim set with a fixed role name. It then wraps the claims in a
 * SecurityTokenDescriptor, using the issuer, audience, lifetime and secret key from the
 * JwtConfigModel captured at construction. Finally JwtSecurityTokenHandler signs the descriptor
 * and serializes it. The methods share only that read-only configuration, so they need no call
 * order and do not affect one another.
 */
using Quadanix.Interface.Repository.TokenRepository;
using Quadanix.Library.Models;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Security.Claims;
using System.Text;

namespace Quadanix.Repository.TokenRepository
{
    public class TokenRepository : ITokenRepository
    {
        /// <summary>
        /// Filled once in the constructor; every token from this instance uses the same issuer,
        /// audience, expiry and key.
        /// </summary>
        private readonly JwtConfigModel jwtConfigModel;

        /// <summary>
        /// Constructor Injection
        /// </summary>
        /// <param name="options"></param>
        public TokenRepository(IOptions<JwtConfigModel> options)
        {
            // Value is read here once, so all four methods sign with the settings present when
            // this object was built.
            jwtConfigModel = options.Value;
        }

        /// <summary>
        /// This repository defines the method to generate jwt token for admin users
        /// </summary>
        /// <param name="userClaims"></param>
        /// <returns></returns>
        public string GenerateTokenForAdminUsers(UserClaimModel userClaims)
        {
            try {
                // Admin claims carry RoleId but no AgencyId or UniqueId. ProfileImagePath is the
                // only value turned from null into an empty string; a null FirstName, LastName or
                // Email makes the Claim constructor throw.
                var claims = new[]
                {
                    new Claim("UserId", userClaims.UserId.ToString()),
                    new Claim("FirstName", userClaims.FirstName),
                    new Claim("LastName", userClaims.LastName),
                    new Claim("Email", userClaims.Email),
                    new Claim("ProfileImagePath", userClaims.ProfileImagePath == null ? string.Empty : userClaims.ProfileImagePath),
                    new Claim(ClaimTypes.Role, "AdminUser"),
                    new Claim("RoleId", userClaims.RoleId.ToString())
                };

                // Lifetime is counted from the current UTC time: with ExpiryMinutes set to 30, a
                // token issued at 09:00 UTC expires at 09:30 UTC. The signing key is the ASCII
                // bytes of SecretKey, and any non-ASCII character becomes '?'.
                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Issuer = jwtConfigModel.Issuer,
                    Audience = jwtConfigModel.Audience,
                    Subject = new ClaimsIdentity(claims),
                    IssuedAt = DateTime.UtcNow,
                    Expires = DateTime.UtcNow.AddMinutes(jwtConfigModel.ExpiryMinutes),
                    SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(jwtConfigModel.SecretKey)), SecurityAlgorithms.HmacSha256)
                };

                // CreateToken builds a JwtSecurityToken signed with HMAC-SHA256, and WriteToken
                // turns it into the compact header.payload.signature string that is returned.
                var tokenHandler = new JwtSecurityTokenHandler();
                var token = tokenHandler.CreateToken(tokenDescriptor);
                return tokenHandler.WriteToken(token);

            }
            catch
            {
                // Rethrows the caught exception unchanged, so a failure from a claim, the key or
                // signing reaches the caller with its original stack trace.
                throw;
            }
        }

        /// <summary>
        /// This repository defines the method to generate jwt token for agency users
        /// </summary>
        /// <param name="userClaims"></param>
        /// <returns></returns>
        public string GenerateTokenForAgencyUsers(UserClaimModel userClaims)
        {
            try
            {
                // Agency claims match the admin set, with the role AgencyUser and an extra
                // AgencyId claim, so the token ties the user to one agency.
                var claims = new[]
                {
                    new Claim("UserId", userClaims.UserId.ToString()),
                    new Claim("FirstName", userClaims.FirstName),
                    new Claim("LastName", userClaims.LastName),
                    new Claim("Email", userClaims.Email),
                    new Claim("ProfileImagePath", userClaims.ProfileImagePath == null ? string.Empty : userClaims.ProfileImagePath),
                    new Claim(ClaimTypes.Role, "AgencyUser"),
                    new Claim("RoleId", userClaims.RoleId.ToString()),
                    new Claim("AgencyId", userClaims.AgencyId.ToString())
                };

                // Built the same way as the admin descriptor, so agency tokens share issuer,
                // audience, lifetime and key with every other kind of token.
                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Issuer = jwtConfigModel.Issuer,
                    Audience = jwtConfigModel.Audience,
                    Subject = new ClaimsIdentity(claims),
                    IssuedAt = DateTime.UtcNow,
                    Expires = DateTime.UtcNow.AddMinutes(jwtConfigModel.ExpiryMinutes),
                    SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(jwtConfigModel.SecretKey)), SecurityAlgorithms.HmacSha256)
                };

                var tokenHandler = new JwtSecurityTokenHandler();
                var token = tokenHandler.CreateToken(tokenDescriptor);
                return tokenHandler.WriteToken(token);

            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// This repository defines the method to generate jwt token for caregiver users
        /// </summary>
        /// <param name="userClaims"></param>
        /// <returns></returns>
        public string GenerateTokenForCaregiverUsers(UserClaimModel userClaims)
        {
            try
            {
                // Caregiver claims leave out ProfileImagePath and RoleId and add UniqueId and
                // AgencyId. The role value here is spelled CareGiverUser, and a check of the role
                // claim must match this exact text.
                var claims = new[]
                {
                    new Claim("UserId", userClaims.UserId.ToString()),
                    new Claim("FirstName", userClaims.FirstName),
                    new Claim("LastName", userClaims.LastName),
                    new Claim("Email", userClaims.Email),
                    new Claim(ClaimTypes.Role, "CareGiverUser"),
                    new Claim("UniqueId", userClaims.UniqueId.ToString()),
                    new Claim("AgencyId", userClaims.AgencyId.ToString())
                };

                // Same descriptor settings as the other methods; only the claim set is different.
                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Issuer = jwtConfigModel.Issuer,
                    Audience = jwtConfigModel.Audience,
                    Subject = new ClaimsIdentity(claims),
                    IssuedAt = DateTime.UtcNow,
                    Expires = DateTime.UtcNow.AddMinutes(jwtConfigModel.ExpiryMinutes),
                    SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(jwtConfigModel.SecretKey)), SecurityAlgorithms.HmacSha256)
                };

                // Serialization matches the other methods, and the result is a compact signed JWT
                // string.
                var tokenHandler = new JwtSecurityTokenHandler();
                var token = tokenHandler.CreateToken(tokenDescriptor);
                return tokenHandler.WriteToken(token);

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// This repository defines the method to generate jwt token for client users
        /// </summary>
        /// <param name="userClaims"></param>
        /// <returns></returns>
        public string GenerateTokenForClientUsers(UserClaimModel userClaims)
        {
            try
            {
                // Client claims carry UniqueId and RoleId but no AgencyId or ProfileImagePath,
                // with the role ClientUser.
                var claims = new[]
                {
                    new Claim("UserId", userClaims.UserId.ToString()),
                    new Claim("FirstName", userClaims.FirstName),
                    new Claim("LastName", userClaims.LastName),
                    new Claim("Email", userClaims.Email),
                    new Claim("UniqueId", userClaims.UniqueId.ToString()),
                    new Claim(ClaimTypes.Role, "ClientUser"),
                    new Claim("RoleId", userClaims.RoleId.ToString())
                };
                // Expiry, issuer, audience and HMAC-SHA256 key come from the same configuration
                // used for the other roles.
                var tokenDescriptor = new SecurityTokenDescriptor
                {
                    Issuer = jwtConfigModel.Issuer,
                    Audience = jwtConfigModel.Audience,
                    Subject = new ClaimsIdentity(claims),
                    IssuedAt = DateTime.UtcNow,
                    Expires = DateTime.UtcNow.AddMinutes(jwtConfigModel.ExpiryMinutes),
                    SigningCredentials = new SigningCredentials(new SymmetricSecurityKey(Encoding.ASCII.GetBytes(jwtConfigModel.SecretKey)), SecurityAlgorithms.HmacSha256)
                };

                // A new handler is made on each call, so nothing is shared between concurrent
                // token requests.
                var tokenHandler = new JwtSecurityTokenHandler();
                var token = tokenHandler.CreateToken(tokenDescriptor);
                return tokenHandler.WriteToken(token);

            }
            catch
            {
                // As in the other methods, any exception goes back to the caller unchanged.
                throw;
            }
        }

    }
}
