/*
 * Holds the JWT issuer, audience, optional signing secret and token lifetime in minutes.
 */
namespace Quadanix.Library.Models
{
    public class JwtConfigModel
    {
        public string Audience { get; set; }
        public double ExpiryMinutes { get; set; }
        public string Issuer { get; set; }
        public string? SecretKey { get; set; }
    }
}
