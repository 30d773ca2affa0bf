/*
 * Adds a start and end date window to the shared search request, and a subclass adds an integer
 * meeting request type.
 */
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using System;

namespace Quadanix.Library.ViewModels.Meetings
{
    public class UserMeetingRequestModel : CommonSearchRequestModel
    {
        public DateTime StartDateTime { get; set; }        
        public DateTime EndDateTime { get; set; }
    }
    public class UserMeetingRequestedRequestModel : UserMeetingRequestModel
    {
        public int MeetingRequestType  { get; set; }
    }
}
