namespace Quadanix.Library.ViewModels.AdminUser
{
    /// <summary>
    /// Row model of sp_GetAdminUserVerificationCodeByEmail.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class ResetVerificationCodeSPModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public Guid UserId { get; set; }
        public string Verificationcode { get; set; }
    }
}
