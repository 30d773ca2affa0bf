/*
 * Handles a client's actions on meetings and caregiver pairings, and deletion of the client's
 * profile, returning a ResponseViewModel whose Code mirrors an HTTP status. Most methods pass
 * their arguments to a stored procedure through DbHelper.GetDataSet and map the ResultCode in the
 * first returned row to a response, so the procedures decide whether a meeting or pairing is
 * valid. On success, notes, pairing, accepting and declining store a notification with
 * AddNotification and then push it with SendNotification, so a failed store stops the push.
 * GetPairClientWithCaregiver instead builds a paged caregiver list from _context and
 * _commonRepository. Exceptions inside each try block become 500 responses.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Meetings;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;

namespace Quadanix.Repository.ClientRepository
{
    public partial class ClientRepository : IClientRepository
    {
        /// <summary>
        /// Records a client's note on a meeting and tells the meeting's caregiver about it. Only
        /// ResultCode 0 is treated as a failure (404); any other code counts as success and
        /// requires the row to also carry ClientName and CaregiverId, which the procedure looks up
        /// from the meeting.
        /// </summary>
        public async Task<ResponseViewModel> AddClientMeetingNoteAsync(MeetingNoteRequestModel requestModel, Guid clientId)
        {
            var response = new ResponseViewModel();

            try
            {
                // The note text from the request is bound to the @CancellationNote parameter for
                // every note type; MeetingNoteType is not sent to the procedure and only chooses
                // the notification wording below.
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@MeetingId", requestModel.MeetingId),
                    new SqlParameter("@ClientId", clientId),
                    new SqlParameter("@CancellationNote", requestModel.Notes)
                };
                DataSet dsResult = await DbHelper.GetDataSet("sp_AddClientMeetingNote", CommandType.StoredProcedure, sqlParameters, ConnectionString);

                // Only the table count is checked here, not the row count, so an empty first table
                // makes Rows[0] throw; that lands in the catch block, which logs it and returns
                // 500.
                if (dsResult.Tables.Count > 0)
                {
                    var row = dsResult.Tables[0].Rows[0];
                    // Convert.ToInt32 throws on a database NULL, which also ends in the catch
                    // block rather than in one of the coded branches.
                    var resultCode = Convert.ToInt32(row["ResultCode"]);

                    // Invalid meeting details
                    if (resultCode == 0)
                    {
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                        response.Status = false;
                        return response;
                    }

                    var clientName = row["ClientName"].ToString();
                    // Guid.Parse throws if CaregiverId is NULL or not a valid Guid, so a malformed
                    // row is reported as a 500 and no notification is stored or sent.
                    var caregiverId = Guid.Parse(row["CaregiverId"].ToString());

                    // If MeetingNoteType matches neither enum value, both strings stay empty, yet
                    // the notification is still stored, pushed and the call still returns 200.
                    var notiTitle = string.Empty;
                    var notiMessage = string.Empty;

                    // The request carries the note type as an int, so the enum is cast to int for
                    // the comparison.
                    if (requestModel.MeetingNoteType == (int)MeetingNoteType.Notes)
                    {
                        // A plain note uses the client's name in both the title and the body; a
                        // reschedule note below uses a fixed title and puts the name only in the
                        // body.
                        notiTitle = string.Format(NotificationMessageResources.MeetingNoteAdded, clientName);
                        notiMessage = string.Format(NotificationMessageResources.NoteAdd, clientName);
                    }
                    else if (requestModel.MeetingNoteType == (int)MeetingNoteType.RescheduleNote)
                    {
                        notiTitle = NotificationMessageResources.MeetingRescheduledNoteCaregiver;
                        notiMessage = string.Format(NotificationMessageResources.MeetingRescheduledNoteReview, clientName);
                    }

                    // NotificationType 1 with ModuleId set to the meeting id ties the stored
                    // record to this meeting; the same ScreenNavigation value goes into the push
                    // data so both lead to the caregiver's meeting details screen.
                    var notificationRequest = new NotificationRequest
                    {
                        NotificationType = 1,
                        Title = notiTitle,
                        Message = notiMessage,
                        CreatedBy = clientId,
                        UserId = caregiverId,
                        ScreenNavigation = "caregiver_meeting_details_view",
                        IsCreatedByMe = "false",
                        ModuleId = requestModel.MeetingId,
                    };
                    // The stored record is written before the push; if this call throws, the push
                    // is skipped and the caller gets a 500 even though the note was already saved
                    // by the procedure.
                    await _notificationRepository.AddNotification(notificationRequest);

                    // The push payload carries the meeting id as a string and reuses the exact
                    // title and body of the stored record.
                    var fcmNotification = new FcmNotification
                    {
                        Data = new NotificationParameters
                        {
                            ScreenNavigation = "caregiver_meeting_details_view",
                            MeetingId = requestModel.MeetingId.ToString(),
                            IsCreatedByMe = "false"
                        },
                        Notification = new NotificationMsgModel
                        {
                            Title = notiTitle,
                            Body = notiMessage
                        }
                    };

                    // Send notification to the user
                    await _notificationRepository.SendNotification(caregiverId, fcmNotification, 1, 1);

                    response.Code = 200;
                    response.Status = true;
                    response.Message = CommonResources.Noteaddedsuccessfully;
                }
                else
                {
                    // Reached when the procedure returns no result tables at all.
                    response.Code = 500;
                    response.Status = false;
                    response.Message = CommonResources.CommonException;
                }
            }
            catch (Exception ex)
            {
                response.Code = 500;
                response.Message = CommonResources.CommonException;
                response.Status = false;
                // The log entry carries the meeting and client ids, while the caller only sees the
                // generic message.
                _logger.LogError(ex, "AddClientMeetingNoteAsync : Error occurred while adding meeting note for meeting with id {MeetingId} and client id {ClientId}", requestModel.MeetingId, clientId);
            }
            return response;
        }

        /// <summary>
        /// Lists the caregivers a client can pair with: those who completed a meeting with the
        /// client plus those already holding a pairing record, filtered by name and paged. Page and
        /// PageSize at or below zero fall back to 1 and 10.
        /// </summary>
        public async Task<ResponseViewModel> GetPairClientWithCaregiver(CommonSearchRequestModel request, Guid clientId)
        {
            var response = new ResponseViewModel();
            try
            {
                var page = request.Page <= 0 ? 1 : request.Page;
                var pageSize = request.PageSize <= 0 ? 10 : request.PageSize;

                // Only meetings in Completed status count; Distinct keeps each caregiver once
                // however many meetings they finished with this client.
                var completedMeetingCaregiver = await _context.Meetings.Where(m => m.ClientId == clientId && m.MeetingStatus == (byte)MeetingStatus.Completed).Select(m => m.CaregiverId).Distinct().ToListAsync();

                // Pairing rows are loaded in full once so the loop below can look up each
                // caregiver's status in memory instead of querying per caregiver.
                var pairingDetails = await _context.ClientPairingDetails.Where(p => p.ClientId == clientId).ToListAsync();

                var caregiverIds = pairingDetails.Select(p => p.CaregiverId).Distinct().ToList();

                // Union already drops duplicates and keeps first-seen order, so caregivers with
                // completed meetings come first, followed by those known only from pairing rows.
                var allCaregiverIds = completedMeetingCaregiver.Union(caregiverIds).Distinct().ToList();

                var caregiverList = new List<dynamic>();
                // Caregivers are fetched one at a time, awaiting each call in turn; any id for
                // which GetCaregiverAsync returns null is left out and does not count toward
                // TotalCount.
                foreach (var caregiverId in allCaregiverIds)
                {
                    var caregiver = await _commonRepository.GetCaregiverAsync(caregiverId);
                    if (caregiver != null)
                    {
                        // If a caregiver has several pairing rows, only the first one found
                        // supplies the status.
                        var pairing = pairingDetails.FirstOrDefault(p => p.CaregiverId == caregiverId);
                        // A caregiver known only from completed meetings has no pairing row and
                        // gets the value 2; otherwise the stored PairingStauts byte is passed
                        // through unchanged.
                        byte isPaired = pairing != null ? pairing.PairingStauts : (byte)2;

                        // Anonymous objects are held as dynamic so the name filter below can read
                        // CaregiverName without a named type.
                        caregiverList.Add(new
                        {
                            CaregiverId = caregiver.Id,
                            CaregiverName = caregiver.FirstName + " " + caregiver.LastName,
                            IsPaired = isPaired
                        });
                    }
                }

                // The search runs after every caregiver has been loaded, and string.Contains is
                // ordinal and case-sensitive, so a search of "ann" does not match "Ann Lee".
                if (!string.IsNullOrWhiteSpace(request.CustomSearch))
                {
                    caregiverList = caregiverList.Where(x => x.CaregiverName.Contains(request.CustomSearch)).ToList();
                }

                // TotalCount is taken after filtering but before paging. For example, 23 matches
                // with page 3 and pageSize 10 skip (3 - 1) * 10 = 20 items and return 3, with
                // TotalCount 23.
                var totalCount = caregiverList.Count();
                var pagedData = caregiverList.Skip((page - 1) * pageSize).Take(pageSize).ToList();

                response.Data = new
                {
                    CaregiverList = pagedData,
                    TotalCount = totalCount
                };
                response.Status = true;
                response.Code = 200;
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.CaregiverText);
            }
            catch (Exception)
            {
                // The exception is discarded without logging and the caller gets only a generic
                // message.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Pairs or unpairs a client and caregiver through the procedure, which answers with
        /// ResultCode 1 (paired), 2 (unpaired), 3 (pairing not found, 404) or 4 (invalid status,
        /// 400); anything else is a 500. On 1 or 2 the caregiver receives a stored and pushed
        /// notification, and the agency admin a stored one.
        /// </summary>
        public async Task<ResponseViewModel> PairClientWithCaregiverAsync(ClientCaregiverPairingRequestModel request, Guid clientId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@ClientId", clientId),
                    new SqlParameter("@CaregiverId",request.CaregiverId),
                    new SqlParameter("@IsPaired",request.IsPaired)
                };

                DataSet ds = await DbHelper.GetDataSet("sp_PairClientWithCaregiver", CommandType.StoredProcedure, sqlParameters, ConnectionString);

                // Unlike AddClientMeetingNoteAsync, this checks for at least one row before
                // reading Rows[0].
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    var row = ds.Tables[0].Rows[0];
                    int resultCode = Convert.ToInt32(row["ResultCode"]);

                    switch (resultCode)
                    {
                        // Pairing not found 
                        case 3:
                            response.Code = 404;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.Pairing);
                            response.Status = false;
                            return response;

                        // Invalid Pairing status
                        case 4:
                            response.Code = 400;
                            response.Message = CommonResources.Invalidpairingstatus;
                            response.Status = false;
                            return response;

                        case 1: // Paired
                        case 2: // Unpaired
                            // A database NULL comes back as DBNull, whose ToString is empty, so a
                            // missing name becomes an empty string in the messages.
                            var clientName = row["ClientName"]?.ToString() ?? "";
                            var caregiverName = row["CaregiverName"]?.ToString() ?? "";
                            // TryParse leaves Guid.Empty when a value is missing or malformed; an
                            // empty caregiver id is still used as the notification target, while
                            // an empty agency admin id or pairing id is checked further down.
                            Guid.TryParse(row["CaregiverId"]?.ToString(), out Guid caregiverId);
                            Guid.TryParse(row["AgencyAdminId"]?.ToString(), out Guid agencyAdminId);
                            Guid.TryParse(row["PairingId"]?.ToString(), out Guid pairingId);

                            // Paired or unpaired is decided from the procedure's ResultCode, not
                            // from request.IsPaired.
                            bool isPaired = resultCode == 1;

                            // Caregiver notification
                            string title = string.Format(isPaired ? NotificationMessageResources.PairedText : NotificationMessageResources.UnPairedText, caregiverName, clientName);
                            // The title takes both names, caregiver first, while the caregiver's
                            // message names only the client; the same title is reused for the
                            // agency notification.
                            string message = isPaired
                                ? string.Format(NotificationMessageResources.Paired, clientName)
                                : string.Format(NotificationMessageResources.UnPaired, clientName);

                            // No ModuleId is set here, so the record links to the caregiver's
                            // pairing screen rather than to a single item.
                            var notificationRequest = new NotificationRequest
                            {
                                NotificationType = 1,
                                Title = title,
                                Message = message,
                                CreatedBy = clientId,
                                UserId = caregiverId,
                                ScreenNavigation = "caregiver_client_paring_view",
                                IsCreatedByMe = "false"
                            };
                            await _notificationRepository.AddNotification(notificationRequest);

                            var fcmModal = new FcmNotification
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = "caregiver_client_paring_view",
                                    IsCreatedByMe = "false"
                                },
                                Notification = new NotificationMsgModel { Title = title, Body = message }
                            };
                            // Stored before pushed, as elsewhere in this class, so a failure in
                            // AddNotification prevents the push.
                            await _notificationRepository.SendNotification(caregiverId, fcmModal, 1, 1);

                            // Agency notification
                            if (agencyAdminId != Guid.Empty)
                            {
                                // The agency notification, type 2, is only stored, never pushed,
                                // and names the client before the caregiver.
                                var agencyMessage = isPaired
                                    ? string.Format(NotificationMessageResources.AgencyPaired, clientName, caregiverName)
                                    : string.Format(NotificationMessageResources.AgencyUnpaired, clientName, caregiverName);

                                var agencyReq = new NotificationRequest
                                {
                                    NotificationType = 2,
                                    Title = title,
                                    Message = agencyMessage,
                                    CreatedBy = clientId,
                                    UserId = agencyAdminId,
                                    ScreenNavigation = "/dashboard"
                                };
                                await _notificationRepository.AddNotification(agencyReq);
                            }

                            response.Code = 200;
                            response.Status = true;
                            response.Message = isPaired ? CommonResources.Caregiverpaired : CommonResources.Clientunpaired;
                            // The new pairing id is returned only when the procedure supplied a
                            // valid one; otherwise Data is null.
                            response.Data = pairingId != Guid.Empty ? new { PairingId = pairingId } : null;
                            return response;

                        default:
                            response.Code = 500;
                            response.Message = CommonResources.CommonException;
                            response.Status = false;
                            return response;
                    }
                }
                else
                {
                    response.Code = 500;
                    response.Message = CommonResources.CommonException;
                    response.Status = false;
                }
            }
            catch (Exception ex)
            {
                response.Code = 500;
                response.Status = false;
                // The exception text is appended to the message returned to the caller, and
                // nothing is logged.
                response.Message = "Error pairing caregiver: " + ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Lets the client accept a meeting. The procedure returns 0 (unknown meeting, 404), 1
        /// (expired, 410), 2 (clashes with availability, 409), 3 (caregiver already has a meeting
        /// then, 409) or 4 (accepted); only 4 notifies the caregiver, and any other code is a 500.
        /// </summary>
        public async Task<ResponseViewModel> AcceptMeetingAsync(Guid meetingId, Guid clientId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@MeetingId", meetingId),
                    new SqlParameter("@ClientId", clientId)
                };

                DataSet meetingDetails = await DbHelper.GetDataSet("sp_AcceptMeetingByClient", CommandType.StoredProcedure, sqlParameters, ConnectionString);

                if (meetingDetails.Tables.Count > 0 && meetingDetails.Tables[0].Rows.Count > 0)
                {
                    var row = meetingDetails.Tables[0].Rows[0];
                    int resultCode = Convert.ToInt32(row["ResultCode"]);

                    switch (resultCode)
                    {
                        // Invalid meeting ID
                        case 0:
                            response.Code = 404;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                            response.Status = false;
                            return response;

                        // Meeting has expired
                        case 1:
                            response.Code = 410;
                            response.Message = CommonResources.MeetingExpired;
                            response.Status = false;
                            return response;

                        // Meeting time conflict with availability
                        case 2:
                            response.Code = 409;
                            response.Message = CommonResources.MeetingTimeConflict;
                            response.Status = false;
                            return response;

                        // Caregiver has meeting at this time
                        case 3:
                            response.Code = 409;
                            response.Message = CommonResources.CaregiverHaveMeeting;
                            response.Status = false;
                            return response;

                        // Send notification to caregiver
                        case 4:
                            var clientname = row["ClientName"]?.ToString() ?? string.Empty;
                            // A NULL CaregiverId becomes Guid.Empty and the notification is still
                            // addressed to it, while a non-NULL but malformed value makes
                            // Guid.Parse throw into the catch block.
                            var caregiverId = row["CaregiverId"] != DBNull.Value ? Guid.Parse(row["CaregiverId"].ToString()) : Guid.Empty;

                            // Title and body are built the same way here and in the push payload,
                            // so the stored record and the push show identical text.
                            var notificationRequest = new NotificationRequest
                            {
                                NotificationType = 1,
                                Title = NotificationMessageResources.MeetingAccepted,
                                Message = string.Format(NotificationMessageResources.MeetingAccept, clientname),
                                CreatedBy = clientId,
                                UserId = caregiverId,
                                ScreenNavigation = "caregiver_meeting_details_view",
                                IsCreatedByMe = "false",
                                ModuleId = meetingId
                            };

                            await _notificationRepository.AddNotification(notificationRequest);

                            var fcmModal = new FcmNotification
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = "caregiver_meeting_details_view",
                                    MeetingId = meetingId.ToString(),
                                    IsCreatedByMe = "false"
                                },
                                Notification = new NotificationMsgModel()
                                {
                                    Title = NotificationMessageResources.MeetingAccepted,
                                    Body = string.Format(NotificationMessageResources.MeetingAccept, clientname),
                                }
                            };
                            // Sent after the record is stored; a failure in either call ends in
                            // the catch block with a 500.
                            await _notificationRepository.SendNotification(caregiverId, fcmModal, 1, 1);

                            response.Code = 200;
                            response.Message = CommonResources.Meetingaccepted;
                            response.Status = true;
                            return response;
                        default:
                            response.Code = 500;
                            response.Message = CommonResources.CommonException;
                            response.Status = false;
                            return response;
                    }
                }
                else
                {
                    response.Code = 500;
                    response.Message = CommonResources.CommonException;
                    response.Status = false;
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = "Error accepting meeting: " + ex.Message;
            }
            return response;
        }

        public async Task<ResponseViewModel> DeclineMeetingAsync(Guid meetingId, Guid clientId, string declineNote)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@MeetingId", meetingId),
                    new SqlParameter("@ClientId", clientId),
                    new SqlParameter("@DeclineNote", declineNote)
                };

                DataSet meetingDetails = await DbHelper.GetDataSet("sp_DeclineMeetingByClient", CommandType.StoredProcedure, sqlParameters, ConnectionString);

                if (meetingDetails.Tables.Count > 0 && meetingDetails.Tables[0].Rows.Count > 0)
                {
                    var row = meetingDetails.Tables[0].Rows[0];
                    int resultCode = Convert.ToInt32(row["ResultCode"]);

                    switch (resultCode)
                    {
                        // Invalid meeting ID
                        case 0:
                            response.Code = 404;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.MeetingText);
                            response.Status = false;
                            return response;

                        // Meeting has expired
                        case 1:
                            response.Code = 410;
                            response.Message = CommonResources.MeetingExpired;
                            response.Status = false;
                            return response;

                        // Send notification to caregiver
                        case 2:
                            // Convert.ToString turns a database NULL into an empty string, so a
                            // missing name does not throw.
                            var clientname = Convert.ToString(row["ClientName"]);
                            // There is no NULL check here, unlike AcceptMeetingAsync: a NULL or
                            // malformed CaregiverId makes Guid.Parse throw, giving a 500 after the
                            // procedure has already recorded the decline.
                            var caregiverId = Guid.Parse(row["CaregiverId"].ToString());

                            var notificationRequest = new NotificationRequest
                            {
                                NotificationType = 1,
                                Title = NotificationMessageResources.MeetingDeclined,
                                Message = string.Format(NotificationMessageResources.MeetingDecline, clientname),
                                CreatedBy = clientId,
                                UserId = caregiverId,
                                ScreenNavigation = "caregiver_meeting_details_view",
                                IsCreatedByMe = "false",
                                ModuleId = meetingId
                            };
                            await _notificationRepository.AddNotification(notificationRequest);

                            var fcmModal = new FcmNotification
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = "caregiver_meeting_details_view",
                                    MeetingId = meetingId.ToString(),
                                    IsCreatedByMe = "false"
                                },
                                Notification = new NotificationMsgModel()
                                {
                                    Title = NotificationMessageResources.MeetingDeclined,
                                    Body = string.Format(NotificationMessageResources.MeetingDecline, clientname),
                                }
                            };
                            // Pushed only after AddNotification succeeds, with the same title and
                            // body as the stored record.
                            await _notificationRepository.SendNotification(caregiverId, fcmModal, 1, 1);

                            response.Status = true;
                            response.Code = 200;
                            response.Message = CommonResources.Meetingdeclined;
                            return response;
                        default:
                            response.Code = 500;
                            response.Message = CommonResources.CommonException;
                            response.Status = false;
                            return response;
                    }
                }
                else
                {
                    response.Code = 500;
                    response.Message = CommonResources.CommonException;
                    response.Status = false;
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = "Error declining meeting: " + ex.Message;
            }
            return response;
        }

        /// <summary>
        /// Deletes the client's profile through a procedure whose ResultCode is read from the
        /// second result table: -1 means the client was not found (404), 0 means deleted (200), and
        /// any other value is a 500.
        /// </summary>
        public async Task<ResponseViewModel> DeleteProfileById(Guid clientId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] sqlParameters =
                {
                    new SqlParameter("@clientId", clientId)
                };
                var ds = await DbHelper.GetDataSet("sp_DeleteClientProfile", CommandType.StoredProcedure, sqlParameters, ConnectionString);

                // Only the presence of one table is checked; a result with a single table makes
                // Tables[1] throw, and the catch block returns a 500.
                if (ds != null && ds.Tables.Count > 0)
                {
                    GlobalCode.ConvertToList<Guid>(ds.Tables[0]).ToList();

                    // The code is read from the first row of the second table; an empty second
                    // table also throws into the catch block.
                    var resultCode = Convert.ToInt32(ds.Tables[1].Rows[0]["ResultCode"]);

                    if (resultCode == -1)
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);                        
                        return response;
                    }
                    else if (resultCode == 0)
                    {
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.clientprofile);
                        return response;
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.SomethingWentWrongErrorMsg;
                        return response;
                    }
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;                    
                    return response;
                }
            }
            catch (Exception)
            {
                // As in GetPairClientWithCaregiver, the exception is not logged and the caller
                // sees only the generic message.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;                
                return response;
            }
        }
    }
}
