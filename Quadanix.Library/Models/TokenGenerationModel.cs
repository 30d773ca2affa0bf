/*
 * Groups string constants for token kinds and claim names, so code that writes and reads tokens
 * uses one spelling. Each value equals its constant's name.
 */
namespace Quadanix.Library.Models
{
    /// <summary>
    /// Being const, these strings are copied at compile time into every assembly that references
    /// them.
    /// </summary>
    public class TokenType
    {
        public const string AdminUser = "AdminUser";
        public const string AgencyUser = "AgencyUser";
        public const string CareGiverUser = "CareGiverUser";
        public const string ClientUser = "ClientUser";
    }

    /// <summary>
    /// Changing a value here means tokens issued with the old key no longer match lookups by the
    /// new one.
    /// </summary>
    public class CustomClaimTypes
    {
        public const string Email = "Email";
        public const string RoleId = "RoleId";
        public const string UserId = "UserId";
        public const string FirstName = "FirstName";
        public const string LastName = "LastName";
        public const string RoleName = "RoleName";
        public const string ProfileImagePath = "ProfileImagePath";
        public const string ContactNumber = "ContactNumber";
        public const string Address = "Address";
        public const string MenuPermissions = "MenuPermissions";
        public const string AgencyId = "AgencyId";
        public const string UniqueId = "UniqueId";
        
    }
}
