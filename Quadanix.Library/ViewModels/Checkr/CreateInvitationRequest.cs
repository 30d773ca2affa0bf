/*
 * Request body for creating a Checkr invitation. Property names are snake_case to match the JSON
 * field names directly, so renaming any of them changes the serialized payload. Each work location
 * is a state and country pair.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Quadanix.Library.ViewModels.Checkr
{
    public class CreateInvitationRequest
    {
        public string candidate_id { get; set; }
        public string package { get; set; }

        public List<WorkLocation> work_locations { get; set; }
    }

    public class WorkLocation
    {
        public string state { get; set; }
        public string country { get; set; }
    }

}
