/*
 * Models an event payload: EventData carries one Invitation in a property named object. Invitation
 * holds that invitation's ids, status, links and nullable timestamps, with the snake_case names
 * kept as written.
 */
using System;

namespace Quadanix.Library.ViewModels.Checkr
{
    public class EventData
    {
        /// <summary>
        /// The @ prefix lets the C# keyword object serve as the property name. The value is
        /// nullable, so check it before reading the invitation.
        /// </summary>
        public Invitation? @object { get; set; }
    }

    public class Invitation
    {
        public string id { get; set; }
        public string status { get; set; }
        public string result { get; set; }
        public string uri { get; set; }
        public string invitation_url { get; set; }
        public DateTime? completed_at { get; set; }
        public DateTime? deleted_at { get; set; }
        public DateTime? due_time { get; set; }
        public string package { get; set; }
        public DateTime? created_at { get; set; }
        public DateTime? expires_at { get; set; }
        public DateTime? estimated_completion_time { get; set; }
        public string @object { get; set; } // "invitation"
        public object metadata { get; set; }
        public string candidate_id { get; set; }
        public string report_id { get; set; }
    }
}
