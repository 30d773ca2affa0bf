/*
 * Request to set a client's availability for one profile type. It carries the schedule type, an
 * optional weekly hour total, a daylight-saving flag and an optional list of day-by-day slots.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientAvailabilityUpdateRequest
    {
        public byte ProfileType { get; set; } 
        public byte ScheduleType { get; set; } 
        public int? TotalHoursPerWeek { get; set; }
        public bool IsDayLightSaving { get; set; }
        public List<SpecificScheduleList>? SpecificLists { get; set; }

    }

    public class SpecificScheduleList
    {
        public int Day { get; set; }
        /// <summary>
        /// Uses TimeOnly, unlike the TimeSpan times in ClientAvailabilityListModel, so each bound
        /// is a time within a single day.
        /// </summary>
        public TimeOnly StartTime { get; set; }  
        public TimeOnly EndTime { get; set; }
        public CurrentLocationFilterModel? DayDetail { get; set; }
        public CurrentLocationFilterModel? TimeDetail { get; set; }
    }
}
