/*
 * Request for replacing a caregiver's availability: profile type, schedule type, optional weekly
 * hours, a daylight-saving flag, and day-by-day time slots. ClientAvailabilityViewModel declares
 * no members.
 */
using Quadanix.Library.ViewModels.Client;
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class ClientAvailabilityViewModel
    {        
    }

    public class CaregiverAvailabilityUpdateRequest
    {
        public byte ProfileType { get; set; } = 0;
        public byte ScheduleType { get; set; } = 0;
        public int? TotalHoursPerWeek { get; set; } = null;
        public bool IsDayLightSaving { get; set; } = false;

        /// <summary>
        /// Null by default, so a request without slots arrives with no list at all rather than an
        /// empty one.
        /// </summary>
        public List<SpecificList> SpecificLists { get; set; } = null;
    }

    public class SpecificList
    {
        public int Day { get; set; } = 0;
        /// <summary>
        /// TimeOnly holds a time of day with no date, so the range is per Day; nothing here checks
        /// that StartTime precedes EndTime.
        /// </summary>
        public TimeOnly StartTime { get; set; }
        public TimeOnly EndTime { get; set; }
        public CurrentLocationFilterModel DayDetail { get; set; }
        public CurrentLocationFilterModel TimeDetail { get; set; }
    }
}
