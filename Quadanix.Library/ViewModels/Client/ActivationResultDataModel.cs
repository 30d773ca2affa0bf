namespace Quadanix.Library.ViewModels.Client
{
    /// <summary>
    /// Row model of sp_SendClientActivationCode.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class ActivationResultDataModel
    {
        public Guid ClientId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string VerificationCode { get; set; }
    }
}
