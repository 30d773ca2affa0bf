/*
 * Carries out a caregiver's actions on meetings and on their own account, and returns every
 * outcome as a ResponseViewModel holding an HTTP-style Code, a Status flag and a resource message.
 * Accepting or declining a meeting goes through the EF Core context. Each first checks that the
 * meeting exists and belongs to the caregiver, then asks the common repository whether it has
 * expired, then saves the new status. Only after that save does it store an in-app notification
 * and send a push message to the meeting's client. The account operations call stored procedures
 * through DbHelper with ConnectionString and map the returned tables or result codes to responses.
 * Most of them turn any exception into a generic 500.
 */
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Notification;
using Quadanix.Repository.CommonRepository;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Quadanix.Library.Resources;
using Microsoft.Data.SqlClient;
using Quadanix.Repository.ClientRepository;
using Quadanix.DataLayer.QuadanixContext;
using System.Security.Cryptography;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// Runs a chain of guards that each return early: 404 for a missing or foreign meeting, 410
        /// for an expired one, then 409 for a caregiver overlap and 409 for a client overlap. Only
        /// when all of them pass is the meeting marked Accepted and the client notified.
        /// </summary>
        public async Task<ResponseViewModel> AcceptMeetingAsync(Guid meetingId, Guid caregiverId)
        {
            var response = new ResponseViewModel();

            var meeting = await _context.Meetings.FindAsync(meetingId);
            // A meeting that exists but belongs to another caregiver gets the same 404 as a
            // missing one, so the response does not show whether the meeting id exists.
            if (meeting == null || meeting.CaregiverId != caregiverId)
            {
                response.Code = 404;
                response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
				response.Status = false;
                return response;
            }

            // Runs after the ownership check, so the expiry check only ever sees meetings owned by
            // this caregiver. When it returns true the status change below is never made.
            var isExpired = await _commonRepository.CheckAndExpireMeetingAsync(meetingId, caregiverId);

            if (isExpired)
            {
                response.Code = 410;
                response.Message = CommonResources.MeetingExpired;
                response.Status = false;
                return response;
            }

            // Treats the time ranges as half-open intervals. For example, an accepted meeting from
            // 10:00 to 11:00 does not block one from 11:00 to 12:00, because its end is not after
            // 11:00, while one from 10:30 to 11:30 does block it. Only meetings already Accepted
            // count, so pending requests never block, and the meeting being accepted is excluded
            // so it cannot clash with itself.
            var conflict = await _context.Meetings.AnyAsync(m =>
            m.Id != meetingId &&
            m.CaregiverId == caregiverId &&
            m.MeetingStatus == (byte)MeetingStatus.Accepted &&
            m.StartDateTime < meeting.EndDateTime &&
            m.EndDateTime > meeting.StartDateTime
            );

            if (conflict)
            {
                response.Code = 409;
                response.Message = CommonResources.MeetingTimeConflict;
                response.Status = false;
                return response;
            }

            // Runs the same overlap test on the client's accepted meetings, with any caregiver. It
            // prevents one client from holding two accepted meetings at the same time, and it
            // reports that case with its own message.
            var clientConflict = await _context.Meetings.AnyAsync(m =>
            m.Id != meetingId &&
            m.ClientId == meeting.ClientId &&
            m.MeetingStatus == (byte)MeetingStatus.Accepted &&
            m.StartDateTime < meeting.EndDateTime &&
            m.EndDateTime > meeting.StartDateTime
            );

            if (clientConflict)
            {
                response.Code = 409;
                response.Message = CommonResources.ClientHaveMeeting;
                response.Status = false;
                return response;
            }

            // The status is saved before any notification is built, so the acceptance stays even
            // if a later notification call throws. This method has no try/catch, so such an
            // exception goes to the caller.
            meeting.MeetingStatus = (byte)MeetingStatus.Accepted;
            meeting.UpdatedOn = DateTime.UtcNow;
            meeting.UpdatedBy = caregiverId;
            await _context.SaveChangesAsync();

            // Loads the caregiver only to put their full name into the notification text.
            var caregiver = await _commonRepository.GetCaregiverAsync(meeting.CaregiverId);

			// Stores the in-app notification for the client (UserId is the ClientId). ModuleId
			// holds the meeting id and ScreenNavigation names the client's meeting details view,
			// so the stored notification can point back to this meeting.
			await _notificationRepository.AddNotification(new NotificationRequest
			{
				NotificationType = (byte)NotificationType.Normal,
				Title = NotificationMessageResources.MeetingAccepted,
				Message = String.Format(NotificationMessageResources.MeetingAccept, caregiver.CaregiverFullName),
				CreatedBy = caregiverId,
				UserId = meeting.ClientId,
				ScreenNavigation = "client_meeting_details_view",
				IsCreatedByMe = "false",
				ModuleId = meeting.Id,
			});

			// Builds the push payload separately from the stored notification, with the same title
			// and body. Its data part carries the target screen and the meeting id as a string for
			// the receiving app.
			FcmNotification fcmNotification = new FcmNotification();
			NotificationParameters notify = new NotificationParameters();
			notify.ScreenNavigation = "client_meeting_details_view";
			notify.MeetingId = meetingId.ToString();
			notify.IsCreatedByMe = "false";
			fcmNotification.Data = notify;
			NotificationMsgModel notyParam = new NotificationMsgModel();

			notyParam.Title = NotificationMessageResources.MeetingAccepted;

			notyParam.Body = String.Format(NotificationMessageResources.MeetingAccept, caregiver.CaregiverFullName);

			fcmNotification.Notification = notyParam;

			// Sends the push to the meeting's client, passing UserType.Client for both user-type
			// arguments.
			await _notificationRepository.SendNotification(meeting.ClientId, fcmNotification, (byte)UserType.Client, (byte)UserType.Client);

			response.Code = 200;
            response.Message = CommonResources.Meetingaccepted;
            response.Status = true;
            return response;
        }

        /// <summary>
        /// Uses the same ownership and expiry guards as acceptance but has no overlap checks, since
        /// declining frees time rather than taking it. It also records the caregiver's reason as a
        /// meeting note.
        /// </summary>
        public async Task<ResponseViewModel> DeclineMeetingAsync(Guid meetingId, Guid caregiverId , string declineNote)
        {
            var response = new ResponseViewModel();

            var meeting = await _context.Meetings.FindAsync(meetingId);
            if (meeting == null || meeting.CaregiverId != caregiverId)
            {
                response.Code = 404;
                response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                response.Status = false;
                return response;
            }

            var isExpired = await _commonRepository.CheckAndExpireMeetingAsync(meetingId, caregiverId);

            if (isExpired)
            {
                response.Code = 410;
                response.Message = CommonResources.MeetingExpired;
                response.Status = false;
                return response;
            }

            // Only the tracked entity changes here; nothing is written until the single save
            // below.
            meeting.MeetingStatus = (byte)MeetingStatus.Declined;
            meeting.UpdatedOn = DateTime.UtcNow;
            meeting.UpdatedBy = caregiverId;

			// Marks the note as the caregiver's and not the client's. declineNote is stored
			// exactly as passed, with no check for null or empty text.
			var meetingNote = new MeetingsNote
			{
				Id = Guid.NewGuid(),
				MeetingId = meetingId,
				Notes = declineNote,
				IsCaregiverNotes = true,
				IsClientNotes = false,
				CreatedOn = DateTime.UtcNow,
				CreatedBy = caregiverId
			};
			_context.MeetingsNotes.Add(meetingNote);
			// This one SaveChangesAsync writes both the Declined status and the new note, so both
			// are committed together or neither is.
			await _context.SaveChangesAsync();

			var caregiver = await _commonRepository.GetCaregiverAsync(meeting.CaregiverId);

			await _notificationRepository.AddNotification(new NotificationRequest
			{
				NotificationType = (byte)NotificationType.Normal,
				Title = NotificationMessageResources.MeetingDeclined,
				Message = String.Format(NotificationMessageResources.MeetingDecline, caregiver.CaregiverFullName),
				CreatedBy = caregiverId,
				UserId = meeting.ClientId,
				ScreenNavigation = "client_meeting_details_view",
				IsCreatedByMe = "false",
				ModuleId = meeting.Id,
			});

			// Builds a push payload like the one in acceptance, with the decline title and body in
			// place of the accept texts.
			FcmNotification fcmNotification = new FcmNotification();
			NotificationParameters notify = new NotificationParameters();
			notify.ScreenNavigation = "client_meeting_details_view";
			notify.MeetingId = meetingId.ToString();
			notify.IsCreatedByMe = "false";
			fcmNotification.Data = notify;
			NotificationMsgModel notyParam = new NotificationMsgModel();

			notyParam.Title = NotificationMessageResources.MeetingDeclined;

			notyParam.Body = String.Format(NotificationMessageResources.MeetingDecline, caregiver.CaregiverFullName);

			fcmNotification.Notification = notyParam;

			await _notificationRepository.SendNotification(meeting.ClientId, fcmNotification, (byte)UserType.Client, (byte)UserType.Client);



			response.Code = 200;
            response.Message = CommonResources.Meetingdeclined;
            response.Status = true;
            return response;
        }
         

        /// <summary>
        /// Deletes the caregiver's profile through a stored procedure that is expected to return
        /// two result sets. The first is a list of Guids; the second is a single row whose
        /// ResultCode decides the response.
        /// </summary>
        public async Task<ResponseViewModel> DeleteProfileById(Guid caregiverId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@caregiverId", caregiverId),
                };

                DataSet dssql = await DbHelper.GetDataSet("sp_DeleteCaregiverProfile", CommandType.StoredProcedure, parameters, ConnectionString);
                // Only checks that at least one table exists. If just one comes back, reading
                // Tables[1] throws, and the catch turns that into a 500.
                if (dssql != null && dssql.Tables.Count > 0)
                {
                    var clientList = GlobalCode.ConvertToList<Guid>(dssql.Tables[0]).ToList();
                    // ResultCode 0 maps to 200 success and -1 maps to 404 not found. Any other
                    // value, for example 2, maps to a 500.
                    int result = Convert.ToInt32(dssql.Tables[1].Rows[0]["ResultCode"]);

                    if (result == 0)
                    {
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.profiledeletedsuccessfully, CommonResources.CaregiverText);
                    }
                    else if (result == -1)
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    }
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Reads only the first row of the procedure's first table, so any further agencies
        /// returned are ignored. A response with no rows gives a 404.
        /// </summary>
        public async Task<ResponseViewModel> GetAssociatedAgenciesById(Guid caregiverId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@CaregiverId", caregiverId),
                };

                DataSet dssql = await DbHelper.GetDataSet("sp_GetAssociatedAgenciesByCaregiverId", CommandType.StoredProcedure, parameters, ConnectionString);

                if (dssql != null && dssql.Tables.Count > 0 && dssql.Tables[0].Rows.Count > 0)
                {
                    // Each field is read only if its column exists. A missing AgencyName column
                    // gives an empty string and a missing ApprovalStatus column gives null. A
                    // present but NULL ApprovalStatus makes Convert.ToInt32 throw, which ends in
                    // the 500 branch.
                    var dictionary = new
                    {
                    AgencyName = dssql.Tables[0].Columns.Contains("AgencyName") ? Convert.ToString(dssql.Tables[0].Rows[0]["AgencyName"]) : string.Empty,
                    ApprovalStatus = dssql.Tables[0].Columns.Contains("ApprovalStatus") ? (int?)Convert.ToInt32(dssql.Tables[0].Rows[0]["ApprovalStatus"]) : null
                    };

                    // Wraps the values in an anonymous object, so callers see them under
                    // Data.AgencyDetails and not directly in Data.
                    response.Data = new { AgencyDetails = dictionary };
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.Associatedagencies);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.Associatedagencies);
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Sets the caregiver's open-to-work flag to the given value. The procedure's Result column
        /// must be 1 for success.
        /// </summary>
        public async Task<ResponseViewModel> CaregiverOpenToWork(bool status, Guid caregiverId)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@CaregiverId", caregiverId),
                    new SqlParameter("@IsProfileOpenToWork", status),
                 };

                // Calls the synchronous GetDataTable and has no await, so the database work blocks
                // the calling thread and the returned task is already complete.
                DataTable dt = DbHelper.GetDataTable("sp_UpdateCaregiverOpenToWork", CommandType.StoredProcedure, parameters, ConnectionString);

                if (dt != null && dt.Rows.Count > 0)
                {
                    int result = Convert.ToInt32(dt.Rows[0]["Result"]);

                    // Any value other than 1, including 0, is reported as caregiver not found. The
                    // success message is the same whether the flag was set to true or to false.
                    if (result == 1)
                    {
                        response.Status = true;
                        response.Code = 200;
                        response.Message = CommonResources.CaregiverOpentoWork;
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                    }
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Logs out one device by deleting the stored FCM token that matches both this caregiver
        /// and the token in the request.
        /// </summary>
        public async Task<ResponseViewModel> Logout(LogoutRequestModel logout, Guid caregiverId)
        {
            var response = new ResponseViewModel();
            try
            {

                // FirstOrDefaultAsync removes only one matching row, so duplicate rows for the
                // same user and token would stay after logout.
                var data = await _context.UserDeviceTokens.Where(r => r.Userid == caregiverId && r.FcmToken == logout.FcmToken).FirstOrDefaultAsync();
                if (data != null)
                {
                    _context.UserDeviceTokens.Remove(data);
                    await _context.SaveChangesAsync();
                    response.Status = true;
                    response.Code = 200;
                    response.Message = CommonResources.Loggedoutsuccessfully;
                }
                else
                {
                    // An unknown token gets the caregiver not-found message, even though it is the
                    // device token that was missing.
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);

                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Returns one page of the caregiver's favourite clients together with the overall count.
        /// Neither the success branch nor the empty-dataset branch sets Code, so both keep whatever
        /// default ResponseViewModel gives it.
        /// </summary>
        public async Task<ResponseViewModel> GetFavoriteClients(CommonSearchRequestModel request, Guid caregiverId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@PageNumber", request.Page),
                    new SqlParameter("@PageSize", request.PageSize),
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@CaregiverId", caregiverId),

                };
                CaregiverFavoriteClientDataModel clientDataModel = new CaregiverFavoriteClientDataModel();
                DataSet dssql = await DbHelper.GetDataSet("sp_GetFavoriteClients", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dssql != null && dssql.Tables.Count > 0)
                {
                    clientDataModel.ClientList = GlobalCode.ConvertToList<CaregiverFavoriteClientViewModel>(dssql.Tables[0]).ToList();
                    // Total comes from the second result set, not from ClientList.Count. With 45
                    // favourites and a page size of 10, for example, ClientList holds 10 rows
                    // while Total can be 45.
                    clientDataModel.Total = Convert.ToInt32(dssql.Tables[1].Rows[0]["TotalCount"]);
                    response.Data = clientDataModel;
                    response.Status = true;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.FavoriteClient);
                }
                else
                {
                    response.Status = false;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.FavoriteClient);
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Returns the caregiver's Checkr application status history. An empty first table still
        /// counts as success with an empty list; only a dataset with no tables gives the 404.
        /// </summary>
        public async Task<ResponseViewModel> GetCheckrApplicationStatus(Guid caregiverId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@CaregiverId", caregiverId),
                };

                CheckrApplicationStatusResponseModel result = new CheckrApplicationStatusResponseModel();

                DataSet dssql = await DbHelper.GetDataSet("sp_GetCaregiverCheckrApplicationStatusList", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dssql != null && dssql.Tables.Count > 0)
                {
                    result.StatusList = GlobalCode.ConvertToList<CheckrApplicationStatusHistoryModel>(dssql.Tables[0]).ToList();
                    response.Data = result;
                    response.Status = true;
                    // Uses a literal label in both messages here, where the other methods take
                    // their label from CommonResources.
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, "Checkr application status");
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "Checkr application status");
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Returns a single activation record for an independent caregiver. Only a dataset with no
        /// tables gives a 404.
        /// </summary>
        public async Task<ResponseViewModel> GetIndepedentCaregiverActivationDetails(Guid caregiverId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                IndependentCaregiverActivationViewModel model = new IndependentCaregiverActivationViewModel();
                SqlParameter[] parameters = new SqlParameter[]
               {
                    new SqlParameter("@CaregiverId", caregiverId),
               };
                DataSet dssql = await DbHelper.GetDataSet("sp_GetIndependentCaregiverActivationDetails", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dssql != null && dssql.Tables.Count > 0)
                {
                    // When the first table has no rows, an empty model is returned with Status
                    // true. So an unknown caregiver with an empty result set looks like a success
                    // with default values, not a 404.
                    model.ActivationData = GlobalCode.ConvertToList<IndependentCaregiverActivationModel>(dssql.Tables[0]).FirstOrDefault()
                    ?? new IndependentCaregiverActivationModel();
                    response.Data = model;
                    response.Status = true;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.CaregiverText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Follows the same pattern as the activation details but for the settings record: it takes
        /// the first row only, or an empty model when there are no rows.
        /// </summary>
        public async Task<ResponseViewModel> GetIndependentCaregiverSettingData(Guid caregiverid)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                IndependentCaregiverFlagViewModel model = new IndependentCaregiverFlagViewModel();
                SqlParameter[] parameters = new SqlParameter[]
              {
                    new SqlParameter("@CaregiverId", caregiverid),
              };
                DataSet dssql = await DbHelper.GetDataSet("sp_GetIndependentCaregiverSettingDetails", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dssql != null && dssql.Tables.Count > 0)
                {
                    // The ?? fallback ensures Details is never null when the procedure returns a
                    // table, even an empty one.
                    model.Details = GlobalCode.ConvertToList<IndependentCaregiverSettingModel>(dssql.Tables[0]).FirstOrDefault()
                    ?? new IndependentCaregiverSettingModel();
                    response.Data = model;
                    response.Status = true;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.CaregiverText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
    }
}
