/*
 * Holds the full detail of one agency client: the base client fields plus identity, care notes,
 * equipment, schedule settings, availability slots and responsible parties. The independent and
 * associated profiles each get their own flag, schedule type, weekly hours and availability list.
 * ClientAvailabilityListModel is the shared slot shape, and its ProfileType tags which profile a
 * slot belongs to.
 */
using Microsoft.AspNetCore.Http;

namespace Quadanix.Library.ViewModels.Client
{
    public class AgencyClientDetailsByIdModel: AgencyClientViewModel
    {
        public Guid Id { get; set; }
        public string? UniqueId { get; set; }
        public string? ProfilePhotoUrl { get; set; }
        public string? PetsDetails { get; set; }
        public string? CommunicationStyle { get; set; }
        public string? EquipmentList { get; set; }
        public string? SensitiveTriggers { get; set; }
        public string? AdditionalDetails { get; set; }
        public string? Allergies { get; set; }




        public bool? IsIndependentClient { get; set; }
        public bool? IsAssociatedClient { get; set; }
        public byte? IndependentScheduleType { get; set; }
        public byte? AssociatedScheduleType { get; set; }
        /// <summary>
        /// Both weekly hour counts are non-nullable ints, so an absent value reads as 0 rather than
        /// null, unlike the nullable schedule types above.
        /// </summary>
        public int AssociatedHoursAvailablePerWeek { get; set; }
        public int IndependentHoursAvailablePerWeek { get; set; }
        public string? OtherCommunicationNote { get; set; }
        public List<byte>? EquipmentId { get; set; }
        public string? OtherEquipmentNote { get; set; }

        /// <summary>
        /// All three lists start empty, so a client with no slots or parties yields empty lists
        /// rather than null.
        /// </summary>
        public List<ClientAvailabilityListModel> IndependentAvailabilityList { get; set; } = new List<ClientAvailabilityListModel>();
        public List<ClientAvailabilityListModel> AssociatedAvailabilityList { get; set; } = new List<ClientAvailabilityListModel>();
        public List<ClientResponsiblePartyListModel> ResponsiblePartyList { get; set; } = new List<ClientResponsiblePartyListModel>();

    }

    /// <summary>
    /// Describes one availability slot by day number. Its StartTime and EndTime are nullable, so a
    /// slot may lack either bound.
    /// </summary>
    public class ClientAvailabilityListModel
    {
        public Guid Id { get; set; }
        public int Day { get; set; }
        public TimeSpan? StartTime { get; set; }
        public TimeSpan? EndTime { get; set; }
        public byte? ProfileType { get; set; }
    }
}
