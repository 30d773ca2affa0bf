/*
 * Receives the candidate record returned after creation: identity, contact and driver license
 * fields as nullable strings, two flags, and lists of linked report and geo ids.
 */
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Checkr
{
    public class CreateCandidateResponse
    {
        public string? id { get; set; }
        public string? @object { get; set; }
        public string? uri { get; set; }
        /// <summary>
        /// created_at and dob stay strings here, so any date parsing is left to the caller.
        /// </summary>
        public string? created_at { get; set; }
        public string? first_name { get; set; }
        public string? last_name { get; set; }
        public string? middle_name { get; set; }
        public string? mother_maiden_name { get; set; }
        public string? dob { get; set; }
        public string? ssn { get; set; }
        public string? email { get; set; }
        public string? zipcode { get; set; }
        public string? phone { get; set; }
        public string? driver_license_state { get; set; }
        public string? driver_license_number { get; set; }
        public bool copy_requested { get; set; }
        public string? previous_driver_license_state { get; set; }
        public string? previous_driver_license_number { get; set; }
        public string? adjudication { get; set; }
        public string? custom_id { get; set; }
        public bool no_middle_name { get; set; } = false;
        /// <summary>
        /// Both id lists are nullable and have no initializer, so they are null unless set.
        /// </summary>
        public List<string>? report_ids { get; set; }
        public List<string>? geo_ids { get; set; }
    }
}
