namespace Quadanix.Library.ViewModels.Caregiver
{
    /// <summary>
    /// Row model of sp_GetFavoriteCaregivers.Tables[0]: property names are the procedure's column names.
    /// </summary>
    public class ClientFavoriteCaregiverViewModel
    {
        public Guid CaregiverId { get; set; }
        public string? UniqueId { get; set; }
        public string? CaregiverName { get; set; }
        public string? City { get; set; }
        public string? ProfilePhotoPath { get; set; }
        public bool IsFavorite { get; set; }
    }
}
