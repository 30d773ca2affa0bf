/*
 * Holds the name and email sent to create a candidate, and a separate set of optional state,
 * country and city fields for a work location.
 */
namespace Quadanix.Library.ViewModels.Checkr
{
    public class CreateCandidateRequest
    {
        public string? first_name { get; set; }
        public string? middle_name { get; set; }
        public bool no_middle_name { get; set; } = false;
        public string? last_name { get; set; }
        public string? email { get; set; }
    }

    public class WorkLocations
    {
        public string? state { get; set; }
        public string? country { get; set;} 
        public string? city { get; set; }
    }
}
