using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Commons;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using System;
using System.Linq;
using System.Threading.Tasks;
using static Quadanix.Library.Commons.Enums;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository :ICaregiverRepository
    {
        /// <summary>
        /// Records a check-in or check-out time for one caregiver on one meeting, then sends a
        /// notification. Returns Success false with no message when the meeting or caregiver
        /// profile is not found.
        /// </summary>
        public async Task<ResponseViewModel> AddUpdateStartEndCheckin(Guid meetingId, Guid caregiverId, bool isCheckIn)
        {
            var result = new ResponseViewModel();
            try
            {
                using var db = new GarnoroEntities();

                // The route takes the public MeetingId, but check-in rows are keyed by the
                // meeting's internal Id.
                var meeting = await db.Meetings.FirstOrDefaultAsync(a => a.MeetingId == meetingId);
                if (meeting == null) return result;

                var care = await db.CaregiverProfiles.FirstOrDefaultAsync(a => a.UserId == caregiverId);
                if (care == null) return result;

                // Only the time of day in Eastern time is kept, so a session running past midnight
                // loses its date.
                var timeNow = TimeOnly.FromDateTime(DateTime.UtcNow.ToEST());

                var careInfo = new CaregiverBasicViewModel
                {
                    CaregiverId = care.CaregiverProfileId,
                    CaregiverName = care.FirstName + ' ' + care.LastName,
                    CaregiverLogo = care.ProfileImage != null ? ApiUrlHelper.ImageUrl(care.ProfileImage) : "",
                    CaregiverContact = care.ContactNumber
                };

                var clientInfo = new ClientBasicViewModel();
                var checkInFor = "";

                if (isCheckIn)
                {
                    // Upsert keyed on meeting and caregiver: repeating a check-in overwrites the
                    // earlier time instead of adding a row.
                    var existingData = await db.CheckInOuts
                        .FirstOrDefaultAsync(a => a.MeetingId == meeting.Id && a.CaregiverId == caregiverId);

                    if (existingData == null)
                    {
                        var checkOut = new CheckInOut
                        {
                            MeetingId = meeting.Id,
                            CheckInTime = timeNow,
                            CaregiverId = caregiverId,
                            CreatedDate = DateTime.UtcNow,
                        };
                        db.CheckInOuts.Add(checkOut);
                        await db.SaveChangesAsync();
                    }
                    else
                    {
                        existingData.CheckInTime = timeNow;
                        await db.SaveChangesAsync();
                    }
                }
                else
                {
                    var existingData = await db.CheckInOuts
                        .FirstOrDefaultAsync(a => a.MeetingId == meeting.Id && a.CaregiverId == caregiverId);

                    // A check-out with no prior check-in changes nothing, but the notification is
                    // still sent and Success is still true.
                    if (existingData != null)
                    {
                        existingData.CheckOutTime = timeNow;
                        await db.SaveChangesAsync();
                    }
                }

                // These four branches cover every case, so checkInFor is never left empty.
                if (isCheckIn && meeting.IsRemoteVirtual)
                {
                    checkInFor = "onlinecheckin";
                }

                else if (!isCheckIn && meeting.IsRemoteVirtual)
                {
                    checkInFor = "onlinecheckout";

                }
                else if (isCheckIn && !meeting.IsRemoteVirtual)
                {
                    checkInFor = "in";
                }
                else if (!isCheckIn && !meeting.IsRemoteVirtual)
                {
                    checkInFor = "out";
                }

                var mdata = new
                {
                    CheckInFor = checkInFor,
                    CaregiverId =  caregiverId,
                    CaregiverName = care.FirstName + ' ' + care.LastName,
                    CaregiverProfileId = care.CaregiverProfileId,
                    CheckInTime =  timeNow,
                    MeetingId =  meetingId,
                    ClientId =  clientInfo.ClientId,
                };
                await NotificationClass.SendNotificationCheckInOut(mdata);

                result.Success = true;
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
            }
            return result;
        }
    }
}
