/*
 * Response from creating a Checkr invitation. Timestamps such as created_at, completed_at,
 * deleted_at and expires_at are kept as raw strings, so no date parsing happens here and missing
 * values stay null. The @object property uses C#'s verbatim prefix, so its name is object.
 * Metadata reuses WorkLocation under the single key work_location_0. The archived flag is a
 * non-nullable bool, so it reads false when absent.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Quadanix.Library.ViewModels.Checkr
{
    public class CreateInvitationResponse
    {
        public string id { get; set; }
        public string status { get; set; }
        public string uri { get; set; }
        public string invitation_url { get; set; }
        public string completed_at { get; set; }
        public string deleted_at { get; set; }
        public string package { get; set; }
        public string created_at { get; set; }
        public string expires_at { get; set; }
        public List<string> tags { get; set; }
        public string locale { get; set; }
        public bool archived { get; set; }
        public string assigned_user_id { get; set; }
        public string assigned_user_name { get; set; }
        public string @object { get; set; }
        public Metadata metadata { get; set; }
        public string candidate_id { get; set; }
        public string report_id { get; set; }
    }

    public class Metadata
    {
        public WorkLocation work_location_0 { get; set; }
    }
}
