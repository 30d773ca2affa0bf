/*
 * Shapes meeting data returned for a user. Each meeting row carries the other party's details,
 * schedule, flags and notes. A wrapper pairs that list with a total and profile flags. Two small
 * classes hold note text with its author: one keyed by meeting id, the other with sender type and
 * creation date.
 */
using Microsoft.AspNetCore.Http;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Meetings
{
    public class MeetingNoteLists
    {
        public Guid MeetingId { get; set; }
        public string Notes { get; set; }
        public string AddedBy { get; set; }
    }
    public class MeetingNotesList
    {
        public string MeetingNotes { get; set; }
        public string AddedBy { get; set; }

        public string Notes { get; set; }

        public string SenderType { get; set; }

        public DateTime CreatedDate { get; set; }
    }
    /// <summary>
    /// Most detail and flag fields are nullable, so a missing value stays null instead of taking a
    /// default. MeetingStatus, Gender and ScheduleType are small numeric codes.
    /// </summary>
    public class UsersMeetingViewModel
    {
        public Guid MeetingId { get; set; }
        public string OtherPartyName { get; set; }
        public string AgencyName { get; set; }
        public byte MeetingStatus { get; set; }
        public DateTime? StartTime { get; set; }
        public DateTime? EndTime { get; set; }
        public decimal TotalMeetingHours { get; set; }        
        public int? Age { get; set; }        
        public byte? Gender { get; set; }        
        public string? City { get; set; }        
        public string? State { get; set; }        
        public string? PostalCode { get; set; }        
        public string? ProfilePhotoPath { get; set; }
        public bool? IsCaregiverCheckedIn { get; set; }
        public List<MeetingNotesList>? MeetingNotes { get; set; }
        public bool IsSameAgency { get; set; }
        /// <summary>
        /// Starts as false rather than null, though null can still be assigned.
        /// </summary>
        public bool? IsCreatedByMe { get; set; } = false;
        public bool? IsIndependentCaregiver { get; set; }
        public bool? IsAssociatedCaregiver { get; set; }
        public bool? IsIndependentClient { get; set; }
        public bool? IsAssociatedClient { get; set; }
        public string CancellationReason { get; set; }
        public string? IntroNotes { get; set; }

        public string? DaysName { get; set; }
        public Guid? ClientId { get; set; }
        public Guid? CaregiverId { get; set; }
        public int? AvailableHours { get; set; }
        public byte? ScheduleType { get; set; }
    }
    /// <summary>
    /// Meetings starts as an empty list, so it is not null unless set so. Total is a separate field
    /// and can differ from Meetings.Count.
    /// </summary>
    public class UsersMeetingsDataModel
    {
        public List<DateTime>? ScheduleDates { get; set; }
        public int Total { get; set; }
        public bool? IsProfileOpenToWork { get; set; }
        public bool? IsLookingForCaregiver { get; set; }
        public List<UsersMeetingViewModel> Meetings { get; set; } = new List<UsersMeetingViewModel>();
    }
}
