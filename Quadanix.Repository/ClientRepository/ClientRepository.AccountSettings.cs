using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Notification;
using Kendo.Mvc.Extensions;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Mime;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Meetings;
using Quadanix.Library.Resources;

namespace Quadanix.Repository.ClientRepository
{
    public partial class ClientRepository : IClientRepository
    {
        /// <summary>
        /// Reads the client's linked agency and an optional status message from two result sets
        /// returned by the procedure.
        /// </summary>
        public async Task<ResponseViewModel> GetAssociatedAgenciesById(Guid clientId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                ClientAgencyDataModel clientAgencyDataModel = new ClientAgencyDataModel();
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@ClientId", clientId)
                };
                DataSet dt = await DbHelper.GetDataSet("sp_GetAssociatedAgenciesByClientId", CommandType.StoredProcedure, sqlParameters, ConnectionString);
                // The second result set is indexed without checking Tables.Count > 1, so a
                // procedure returning one table throws here and yields a 500.
                if (dt != null && dt.Tables.Count > 0)
                {
                    if (dt.Tables[0].Rows.Count > 0)
                    {
                        string agencyName = dt.Tables[0].Columns.Contains("AgencyName") ? Convert.ToString(dt.Tables[0].Rows[0]["AgencyName"]) : string.Empty;
                        // A DBNull in ApprovalStatus makes Convert.ToByte throw, so the column
                        // must always carry a value when present.
                        byte? approvalstatus = dt.Tables[0].Columns.Contains("ApprovalStatus") ? Convert.ToByte(dt.Tables[0].Rows[0]["ApprovalStatus"]) : null;
                        clientAgencyDataModel.AgencyName = agencyName;
                        clientAgencyDataModel.ApprovalStatus = approvalstatus;

                    }
                    if (dt.Tables[1].Rows.Count > 0)
                    {
                        int msgCode = dt.Tables[1].Columns.Contains("MsgCode") ? Convert.ToInt16(dt.Tables[1].Rows[0]["MsgCode"]) : 0;
                        // Only MsgCode 1 sets the message; any other code, or a missing column
                        // (read as 0), leaves it unset.
                        if (msgCode == 1)
                        {
                            clientAgencyDataModel.AgencyAssociationStatusMsg = CommonResources.AgencyAssociationStatusMessage;
                        }
                    }
                }
                // The model is wrapped in an anonymous object, so the serialised payload nests it
                // under a clientAgencyDataModel property.
                response.Data = new { clientAgencyDataModel };
                response.Status = true;
                response.Code = 200;
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.Associatedagencies);

            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        public async Task<ResponseViewModel> LookingForCaregiverUpdateStatus(bool status, Guid clientId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                var clientDetail = await _context.ClientDetails.Where(r => r.ClientId == clientId).FirstOrDefaultAsync();
                if (clientDetail != null)
                {
                    // Only the looking-for-caregiver flag changes; an unknown client gives 404
                    // without writing anything.
                    clientDetail.IsLookingForCaregvier = status;
                    await _context.SaveChangesAsync();
                    response.Status = true;
                    response.Code = 200;
                    response.Message = CommonResources.Clientlookingstatusupdate;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }


        /// <summary>
        /// Removes just the device token matching both the user and the supplied FCM token, so
        /// other devices of the same user stay signed in.
        /// </summary>
        public async Task<ResponseViewModel> Logout(LogoutRequestModel logout, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                var device = await _context.UserDeviceTokens
                       .FirstOrDefaultAsync(x => x.Userid == userId && x.FcmToken == logout.FcmToken);

                if (device != null)
                {
                    _context.UserDeviceTokens.Remove(device);
                    await _context.SaveChangesAsync();
                    response.Status = true;
                    response.Code = 200;
                    response.Message = CommonResources.Loggedoutsuccessfully;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                }
            }
            catch (Exception ex)
            {
                // Unlike the other methods, Status is not set to false here and the exception text
                // itself is returned as the message.
                response.Code = 500;
                response.Message = ex.Message;
            }
            return response;
        }

        public async Task<ResponseViewModel> GetFavoriteCaregivers(CommonSearchRequestModel request, Guid clientId)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@PageNumber", request.Page),
                    new SqlParameter("@PageSize", request.PageSize),
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@ClientId", clientId)
                };
          
                var model = new ClientFavoriteCaregiverDataModel();
                var dt = await DbHelper.GetDataSet("sp_GetFavoriteCaregivers", CommandType.StoredProcedure, sqlParameters, ConnectionString);
                if (dt != null && dt.Tables.Count > 0)
                {
                    model.CaregiverList = GlobalCode.ConvertToList<ClientFavoriteCaregiverViewModel>(dt.Tables[0]).ToList();
                    // Assumes the procedure always returns a second table with at least one row
                    // holding TotalCount; otherwise the lookup throws and the result is a 500.
                    model.Total = Convert.ToInt32(dt.Tables[1].Rows[0]["TotalCount"]);
                    response.Data = model;
                    response.Status = true;
                    // Code is not set on success or on the empty branch below, unlike the other
                    // read methods.
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.FavoriteCaregiver);
                }
                else
                {
                    response.Status = false;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.FavoriteCaregiver);
                }

            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        public async Task<ResponseViewModel> GetIndependentClientSettingData(Guid clietid)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                var model = new IndependentClientFlagViewModel();
                SqlParameter[] parameters =
                {
                    new SqlParameter("@ClientId", clietid),
                };

                var dt = await DbHelper.GetDataSet("sp_GetIndependentClientSettingDetails", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dt != null && dt.Tables.Count > 0)
                {
                    var details = GlobalCode.ConvertToList<IndependentClientSettingModel>(dt.Tables[0]).FirstOrDefault();
                    // With no row for the client, an empty settings model is returned with success
                    // rather than a 404.
                    model.Details = details ?? new IndependentClientSettingModel();

                    response.Data = model;
                    response.Status = true;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        public async Task<ResponseViewModel> UpdateIndependentClientStatus(IndependentClientFlagModel model, Guid clientID)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                SqlParameter returnCodeParam = new SqlParameter("@returnCode", SqlDbType.Int) { Direction = ParameterDirection.Output };
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@ClientId", clientID),
                    new SqlParameter("@IsActive", model.IsActive),
                    returnCodeParam
                };

                var dt = DbHelper.GetDataTable("sp_UpdateIndependentClientStatus", CommandType.StoredProcedure, sqlParameters, ConnectionString);
                // The output value is read only after the call returns; it is unboxed straight to
                // int, so a null or DBNull output value throws here and lands in the catch as a
                // 500.
                int returnValue = (int)returnCodeParam.Value;

                // Meetings are cancelled and both sides notified only when the procedure reports
                // success (1) and the flag is being switched off; switching on, or any other code,
                // skips straight to the response mapping.
                if (returnValue == 1 && !model.IsActive)
                {
                    // Stays null when the procedure returns no rows, and is then formatted into
                    // the caregiver's notification text as an empty name.
                    string clientName = null;

                    if (dt != null && dt.Rows.Count > 0)
                    {
                        var row = dt.Rows[0];
                        clientName = row["ClientName"]?.ToString();

                        // AgencyId and AgencyAdminId are parsed into locals that go out of scope
                        // at once; a present but non-Guid value still throws FormatException and
                        // ends in the catch.
                        if (row["AgencyId"] != DBNull.Value)
                        {
                            var AgencyId = Guid.Parse(row["AgencyId"].ToString());
                        }

                        if (row["AgencyAdminId"] != DBNull.Value)
                        {
                            var AgencyAdminId = Guid.Parse(row["AgencyAdminId"].ToString());
                        }
                    }

                    // Only independent meetings still open and ahead are picked up: anything
                    // held, finished, cancelled or declined is left as it is, so running this
                    // twice does not touch the same meetings again.
                    var meetingList = await _context.Meetings.Where(m => m.ClientId == clientID &&
                                                     (m.MeetingStatus == (byte)MeetingStatus.Scheduled || m.MeetingStatus == (byte)MeetingStatus.Accepted ||
                                                     m.MeetingStatus == (byte)MeetingStatus.Rescheduled) && m.StartDateTime > DateTime.UtcNow && m.IsIndependent == true).ToListAsync();

                    if (meetingList.Any())
                    {
                        // One timestamp is shared by every meeting update and every note written
                        // in this pass.
                        var now = DateTime.UtcNow;
                        var meetingNotes = new List<MeetingsNote>();
                        var notifications = new List<NotificationRequest>();

                        foreach (var item in meetingList)
                        {
                            // Declined, marked as ended by the client's independent profile, which
                            // also keeps these meetings out of the query above on a later run.
                            item.MeetingStatus = (byte)MeetingStatus.Declined;
                            item.UpdatedBy = clientID;
                            item.UpdatedOn = now;
                            item.ScheduleJobStatus = (byte)ScheduleJobStatus.ClientIndependentProfileOff;

                            // The note is attributed to the meeting's creator rather than to the
                            // client who switched the mode off, and is flagged as neither
                            // caregiver nor client note.
                            meetingNotes.Add(new MeetingsNote
                            {
                                Id = Guid.NewGuid(),
                                MeetingId = item.Id,
                                Notes = CommonResources.ClientIndependentProfileOffMsg,
                                IsCaregiverNotes = false,
                                IsClientNotes = false,
                                CreatedOn = now,
                                CreatedBy = item.CreatedBy
                            });

                            // This is awaited once per meeting inside the loop, so the lookups run
                            // one after another; the caregiver's full name is read off the result
                            // without a null check.
                            var caregiverdetail = await _commonRepository.GetCaregiverAsync(item.CaregiverId, null);
                            notifications.Add(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Meetings,
                                Title = NotificationMessageResources.MeetingCancel,
                                Message = string.Format(NotificationMessageResources.MeetingCancelled, caregiverdetail.CaregiverFullName),
                                CreatedBy = clientID,
                                UserId = item.ClientId,
                                ScreenNavigation = "client_meeting_details_view",
                                IsCreatedByMe = "false",
                                ModuleId = item.Id,
                            });

                            var notificationReqClient = new FcmNotification();
                            notificationReqClient.Data = new NotificationParameters()
                            {
                                ScreenNavigation = "client_meeting_details_view",
                                MeetingId = item.Id.ToString(),
                                IsCreatedByMe = "false",
                            };
                            notificationReqClient.Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.MeetingCancel,
                                Body = string.Format(NotificationMessageResources.MeetingCancelled, caregiverdetail.CaregiverFullName),
                            };
                            // Push notifications go out inside the loop, before the status changes
                            // and notes are saved; if saving later fails, the pushes have already
                            // been sent.
                            await _notificationRepository.SendNotification(item.ClientId, notificationReqClient, (byte)NotificationType.Meetings, (byte)UserType.Client);


                            notifications.Add(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Meetings,
                                Title = NotificationMessageResources.MeetingCancel,
                                Message = string.Format(NotificationMessageResources.MeetingCancelled, clientName),
                                CreatedBy = item.ClientId,
                                UserId = item.CaregiverId,
                                ScreenNavigation = "caregiver_meeting_details_view",
                                IsCreatedByMe = "false",
                                ModuleId = item.Id,
                            });


                            var notificationReqCaregiver = new FcmNotification();
                            notificationReqCaregiver.Data = new NotificationParameters()
                            {
                                ScreenNavigation = "caregiver_meeting_details_view",
                                MeetingId = item.Id.ToString(),
                                IsCreatedByMe = "false",
                            };
                            notificationReqCaregiver.Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.MeetingCancel,
                                Body = string.Format(NotificationMessageResources.MeetingCancelled, clientName),
                            };
                            await _notificationRepository.SendNotification(item.CaregiverId, notificationReqCaregiver, (byte)NotificationType.Meetings, (byte)UserType.Caregiver);

                        }

                        // Notes and the status changes on the tracked meetings are written by one
                        // SaveChangesAsync call.
                        await _context.MeetingsNotes.AddRangeAsync(meetingNotes);
                        await _context.SaveChangesAsync();

                        // Stored notifications, two per meeting (client and caregiver), are added
                        // only after the save succeeds and run concurrently; any that fail throw
                        // from WhenAll and turn the response into a 500 even though the meetings
                        // were already updated.
                        await Task.WhenAll(notifications.Select(n => _notificationRepository.AddNotification(n)));
                    }

                }

                // Status and Code are set only on the failure branches; on success they keep
                // whatever the default ResponseViewModel holds.
                switch (returnValue)
                {
                    case 1:
                        response.Message = string.Format(CommonResources.StatusUpdatedSuccessfully, CommonResources.ClientText);
                        break;
                    case -1:
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                        break;
                    default:
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.SomethingWentWrongErrorMsg;
                        break;
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

    }
}
