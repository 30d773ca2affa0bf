/*
 * Defines search input and output for clients and caregivers. A filter carries distance, schedule
 * type, weekly hours, day and time availability windows, time zone options, paging and sort order,
 * and the caregiver filter adds experience. Each result set pairs a total count with a list of
 * rows. Caregiver rows also carry their own total record count.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Client
{
    public class SearchCriteriaViewModel
    {
        public Guid Id { get; set; }
        public byte? ScheduleType { get; set; }
        public int? HoursAvailablePerweek { get; set; }
        public List<AvailabilityListModel> AvailabilityList { get; set; } = new List<AvailabilityListModel>();
    }
    public class ClientSearchFilterModel
    {
        public decimal? Distance { get; set; }
        public byte ScheduleType { get; set; }
        public int? WeeklyHours { get; set; }
        public List<AvailabilityListModel> AvailabilityList { get; set; } = new(); // { day, start, end }
        /// <summary>
        /// When the caller sends nothing, daylight saving defaults to false and TimeZoneType to 0.
        /// </summary>
        public bool IsDayLightSaving { get; set; } = false;
        public int TimeZoneType { get; set; } = 0;
        /// <summary>
        /// When the caller sends neither value, PageSize is 10 and PageNumber is 1.
        /// </summary>
        public int PageSize { get; set; } = 10;
        public int PageNumber { get; set; } = 1;
        public byte? SortBy { get; set; }
        public string? ZipCode { get; set; } // default zipcode
    }
    public class AvailabilityListModel
    {
        public byte? Day { get; set; }
        public TimeOnly? StartTime { get; set; }
        public TimeOnly? EndTime { get; set; }
        /// <summary>
        /// DayDetail and TimeDetail reuse CurrentLocationFilterModel, so each holds a start day, an
        /// end day and a date-time range.
        /// </summary>
        public CurrentLocationFilterModel? DayDetail { get; set; }
        public CurrentLocationFilterModel? TimeDetail { get; set; }
    }
    public class CurrentLocationFilterModel
    {
        public byte StartDay { get; set; } = 0;
        public byte EndDay { get; set; } = 0;
        public DateTime StartDayDateTime { get; set; } // inclusive
        public DateTime EndDayDateTime { get; set; } // inclusive
    }
    public class ClientSearchDataModel
    {
        public int Total { get; set; }
        public List<ClientSearchViewModel> ClientList { get; set; } = new List<ClientSearchViewModel>();
    }
    public class CaregiverSearchFilterModel : ClientSearchFilterModel
    {
        public int? Experience { get; set; } // experience year
        public byte? SortBy { get; set; }
    }
    public class CaregiverSearchViewModel
    {
        public Guid CaregiverId { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        /// <summary>
        /// These flags default to false, so a row with nothing set reads as not verified, not
        /// independent, not associated and not in the same agency.
        /// </summary>
        public bool IsCheckerVerified { get; set; } = false;
        public bool IsIndependentCaregiver { get; set; } = false;
        public bool IsAssociatedCaregiver { get; set; } = false;
        /// <summary>
        /// AvailableDaysName and Distance are non-nullable strings without initializers, so they
        /// stay null until assigned.
        /// </summary>
        public string AvailableDaysName { get; set; }
        public bool IsSameAgency { get; set; } = false;
        public string Distance { get; set; }
        public int? ExperienceYears { get; set; }
        public decimal? HourlyRate { get; set; }
        public bool IsFavorite { get; set; }
        public string? ProfilePhotoPath { get; set; }
        public int? AvailableHours { get; set; }
        public byte? ScheduleType { get; set; }
        /// <summary>
        /// TotalRecordCount sits on each row and defaults to 0. It is separate from the Total on
        /// CaregiverSearchDataModel.
        /// </summary>
        public int TotalRecordCount { get; set; } = 0;
        public string? Gender { get; set; }
        public bool IsMeetingScheduled { get; set; } = false;
    }
    public class CaregiverSearchDataModel
    {
        public int Total { get; set; }
        public List<CaregiverSearchViewModel> CaregiverList { get; set; } = new List<CaregiverSearchViewModel>();
    }
}
