/*
 * Part of the caregiver repository. It builds an hour-shifted availability table, sends a
 * caregiver's association request to an agency, books an introduction meeting with a client,
 * toggles a favourite client, and pages through agencies and paired clients. Most methods call a
 * stored procedure through DbHelper.GetDataSet with the shared ConnectionString, read a ResultCode
 * or result tables from the returned DataSet, and map them to a ResponseViewModel's Status, Code
 * and Message. Favourites go through the EF context instead. Notifications go out through
 * _notificationRepository only after the procedure reports success. Every method except
 * SetFavoriteClient turns any exception into a 500 response.
 */
using ClosedXML.Excel;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.IdentityModel.Tokens.Jwt;
using Kendo.Mvc.Extensions;
using Microsoft.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// Builds one DataTable row per item. Day, StartTime and EndTime are copied as they are.
        /// Each detail then fills two groups of four columns. The Day* and Time* groups move an
        /// hour later when IsDayLightSaving is set and stay unshifted otherwise. The Dstday* and
        /// Dsttime* groups stay unshifted when it is set and move an hour earlier otherwise. So
        /// each Dst group is always one hour behind its partner. For a start of 10:00 with the flag
        /// set, DayStartTime is 11:00 and DstdayStartTime is 10:00; with it cleared they are 10:00
        /// and 09:00.
        /// </summary>
        private DataTable GetAvailabilityTVP(List<SpecificList> list, bool IsDayLightSaving)
        {
            var tvpCaregiverAvailabilityList = new DataTable();
            // Rows.Add below fills columns by position, so the order and types declared here must
            // stay in step with the argument order in the loop.
            tvpCaregiverAvailabilityList.Columns.Add("Day", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("StartTime", typeof(TimeSpan));
            tvpCaregiverAvailabilityList.Columns.Add("EndTime", typeof(TimeSpan));
            tvpCaregiverAvailabilityList.Columns.Add("DayStartDay", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("DayEndDay", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("DayStartTime", typeof(TimeSpan));
            tvpCaregiverAvailabilityList.Columns.Add("DayEndTime", typeof(TimeSpan));
            tvpCaregiverAvailabilityList.Columns.Add("TimeStartDay", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("TimeEndDay", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("TimeStartTime", typeof(TimeSpan));
            tvpCaregiverAvailabilityList.Columns.Add("TimeEndTime", typeof(TimeSpan));
            // The Dst columns repeat the Day and Time groups one hour earlier; see how the shifts
            // are chosen in the loop.
            tvpCaregiverAvailabilityList.Columns.Add("DstdayStartDay", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("DstdayEndDay", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("DstdayStartTime", typeof(TimeSpan));
            tvpCaregiverAvailabilityList.Columns.Add("DstdayEndTime", typeof(TimeSpan));
            tvpCaregiverAvailabilityList.Columns.Add("DsttimeStartDay", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("DsttimeEndDay", typeof(byte));
            tvpCaregiverAvailabilityList.Columns.Add("DsttimeStartTime", typeof(TimeSpan));
            tvpCaregiverAvailabilityList.Columns.Add("DsttimeEndTime", typeof(TimeSpan));

            // An empty list yields a table with all nineteen columns and no rows.
            foreach (var item in list)
            {
                // When DayDetail or TimeDetail is null, all four of its columns in both frames are
                // DBNull. TimeOnly.AddHours wraps around midnight, so 23:30 plus one hour becomes
                // 00:30, and the StartDay and EndDay bytes move to the next or previous day with it.
                tvpCaregiverAvailabilityList.Rows.Add(
                    item.Day,
                    item.StartTime.ToTimeSpan(),
                    item.EndTime.ToTimeSpan(),
                    item.DayDetail == null ? DBNull.Value : ShiftedDay(item.DayDetail.StartDay, item.DayDetail.StartDayDateTime, IsDayLightSaving ? 1 : 0),
                    item.DayDetail == null ? DBNull.Value : ShiftedDay(item.DayDetail.EndDay, item.DayDetail.EndDayDateTime, IsDayLightSaving ? 1 : 0),
                    item.DayDetail == null ? DBNull.Value : (!IsDayLightSaving ? item.DayDetail.StartDayDateTime.ToTimeOnly().ToTimeSpan() : item.DayDetail.StartDayDateTime.ToTimeOnly().AddHours(1).ToTimeSpan()),
                    item.DayDetail == null ? DBNull.Value : (!IsDayLightSaving ? item.DayDetail.EndDayDateTime.ToTimeOnly().ToTimeSpan() : item.DayDetail.EndDayDateTime.ToTimeOnly().AddHours(1).ToTimeSpan()),

                    item.TimeDetail == null ? DBNull.Value : ShiftedDay(item.TimeDetail.StartDay, item.TimeDetail.StartDayDateTime, IsDayLightSaving ? 1 : 0),
                    item.TimeDetail == null ? DBNull.Value : ShiftedDay(item.TimeDetail.EndDay, item.TimeDetail.EndDayDateTime, IsDayLightSaving ? 1 : 0),
                    item.TimeDetail == null ? DBNull.Value : (!IsDayLightSaving ? item.TimeDetail.StartDayDateTime.ToTimeOnly().ToTimeSpan() : item.TimeDetail.StartDayDateTime.ToTimeOnly().AddHours(1).ToTimeSpan()),
                    item.TimeDetail == null ? DBNull.Value : (!IsDayLightSaving ? item.TimeDetail.EndDayDateTime.ToTimeOnly().ToTimeSpan() : item.TimeDetail.EndDayDateTime.ToTimeOnly().AddHours(1).ToTimeSpan()),

                    item.DayDetail == null ? DBNull.Value : ShiftedDay(item.DayDetail.StartDay, item.DayDetail.StartDayDateTime, IsDayLightSaving ? 0 : -1),
                    item.DayDetail == null ? DBNull.Value : ShiftedDay(item.DayDetail.EndDay, item.DayDetail.EndDayDateTime, IsDayLightSaving ? 0 : -1),
                    item.DayDetail == null ? DBNull.Value : (!IsDayLightSaving ? item.DayDetail.StartDayDateTime.ToTimeOnly().AddHours(-1).ToTimeSpan() : item.DayDetail.StartDayDateTime.ToTimeOnly().ToTimeSpan()),
                    item.DayDetail == null ? DBNull.Value : (!IsDayLightSaving ? item.DayDetail.EndDayDateTime.ToTimeOnly().AddHours(-1).ToTimeSpan() : item.DayDetail.EndDayDateTime.ToTimeOnly().ToTimeSpan()),

                    item.TimeDetail == null ? DBNull.Value : ShiftedDay(item.TimeDetail.StartDay, item.TimeDetail.StartDayDateTime, IsDayLightSaving ? 0 : -1),
                    item.TimeDetail == null ? DBNull.Value : ShiftedDay(item.TimeDetail.EndDay, item.TimeDetail.EndDayDateTime, IsDayLightSaving ? 0 : -1),
                    item.TimeDetail == null ? DBNull.Value : (!IsDayLightSaving ? item.TimeDetail.StartDayDateTime.ToTimeOnly().AddHours(-1).ToTimeSpan() : item.TimeDetail.StartDayDateTime.ToTimeOnly().ToTimeSpan()),
                    item.TimeDetail == null ? DBNull.Value : (!IsDayLightSaving ? item.TimeDetail.EndDayDateTime.ToTimeOnly().AddHours(-1).ToTimeSpan() : item.TimeDetail.EndDayDateTime.ToTimeOnly().ToTimeSpan())
                );
            }

            return tvpCaregiverAvailabilityList;

            // Days run from 1 (Monday) to 7 (Sunday); an hour's shift past midnight moves the day.
            static object ShiftedDay(byte day, DateTime time, int hours)
            {
                // The return value is discarded; only wrappedDays is used, which counts how many
                // times the shifted time crossed midnight (+1 forward, -1 backward). A shift of 0
                // hours always gives 0, so the day comes back unchanged.
                TimeOnly.FromDateTime(time).AddHours(hours, out int wrappedDays);
                // The +7 keeps the dividend non-negative before the modulo. Example: day 7 at
                // 23:30 plus one hour gives wrappedDays 1, so (7-1+1+7)%7+1 = 1. Day 1 at 00:30
                // minus one hour gives -1, so (1-1-1+7)%7+1 = 7. The value is returned as object
                // so it sits beside DBNull.Value in the row's arguments.
                return wrappedDays == 0 ? day : (byte)((day - 1 + wrappedDays + 7) % 7 + 1);
            }
        }

        /// <summary>
        /// Sends the caller's request to associate with an agency. The caller's id is passed both
        /// as the caregiver and as the creator. The procedure's first ResultCode decides the
        /// response, and a successful request notifies the agency.
        /// </summary>
        public async Task<ResponseViewModel> SubmitAgencyConnection(Guid agencyId, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters ={
                    new SqlParameter("@CaregiverId", userId),
                    new SqlParameter("@AgencyId", agencyId),
                    new SqlParameter("@CreatedBy", userId),
                };

                var ds = await DbHelper.GetDataSet("sp_CaregiverAssociateWithAgency", CommandType.StoredProcedure, parameters, ConnectionString);
                // A null DataSet, no tables, or an empty first table all fall to the 500 branch
                // below.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // A DBNull ResultCode makes Convert.ToInt32 throw, which the catch turns into
                    // a 500.
                    int result = Convert.ToInt32(ds.Tables[0].Rows[0]["ResultCode"]);

                    // Only a zero result notifies, with the agency id as the receiving user. This
                    // runs before the switch, so any exception from the caregiver lookup or the
                    // notification reaches the catch and gives a 500 even though the procedure has
                    // already run.
                    if (result == 0)
                    {
                        var caregiver = await _commonRepository.GetCaregiverAsync(userId, null);
                        await _notificationRepository.AddNotification(new NotificationRequest()
                        {
                            NotificationType = (byte)NotificationType.ProfileApprovedorrejected,
                            Title = string.Format(NotificationMessageResources.NewAssociationRequest, CommonResources.CaregiverText),
                            Message = string.Format(NotificationMessageResources.AssociatedAgencyRequest, caregiver.CaregiverFullName),
                            CreatedBy = userId,
                            UserId = agencyId,
                            ScreenNavigation = "/caregiver"
                        });
                    }

                    // 0 maps to 200. -1 and -3 map to 409 with different messages, -2 to a 404
                    // naming the caregiver, and any other code to 500.
                    switch (result)
                    {
                        case 0:
                            response.Status = true;
                            response.Code = 200;
                            response.Message = CommonResources.TheCaregiverAssociationRequest;
                            break;
                        case -1:
                            response.Status = false;
                            response.Code = 409;
                            response.Message = CommonResources.Caregiveralreadyassociated;
                            break;
                        case -2:
                            response.Status = false;
                            response.Code = 404;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                            break;
                        case -3:
                            response.Status = false;
                            response.Code = 409;
                            response.Message = CommonResources.AssociationRequestAlreadySent;
                            break;                        
                        default:
                            response.Status = false;
                            response.Code = 500;
                            response.Message = CommonResources.SomethingWentWrongErrorMsg;
                            break;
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
        /// Books an introduction meeting for the calling caregiver. It first checks the client's
        /// day-based availability, then calls the procedure. Its result code is mapped to a
        /// response, and on success the client, and in some associated cases the agency admin, are
        /// notified.
        /// </summary>
        public async Task<ResponseViewModel> CreateMeetingDirectly(CreateClientMeetingRequest request, Guid userId)
        {
            var response = new ResponseViewModel();

            try
            {
                // This query runs synchronously. When no client row matches, the availability
                // checks are skipped and the procedure alone decides the outcome.
                var client = _context.ClientDetails
                   .FirstOrDefault(x => x.ClientId == request.ClientId);

                if (client != null)
                {
                    // DayOfWeek numbers Sunday as 0, so Sunday becomes 7 and the other days keep 1
                    // to 6. For example, a Sunday start gives 7 and a Wednesday start gives 3.
                    var day = Convert.ToInt32(Convert.ToDateTime(request.StartTime).DayOfWeek) != 0 ? Convert.ToInt32(Convert.ToDateTime(request.StartTime).DayOfWeek) : 7;
                    // The independent flag picks which of the client's two schedule types governs
                    // the check.
                    var scheduleType = request.IsIndependent ? client.IndependentScheduleType : client.AssociatedScheduleType;
                    if (request.IsIndependent)
                    {
                        // Independent bookings match the client's independent availability rows.
                        if (scheduleType == (byte)ScheduleType.Days && !_context.ClientAvailabilities.Any(x => x.ClientId == request.ClientId && x.Day == day && x.ProfileType == (byte)ProfileType.Independent))
                        {
                            response.Code = 410;
                            response.Message = string.Format(CommonResources.UserNotAvailableOnSelectedDay, CommonResources.ClientText, Convert.ToDateTime(request.StartTime).DayOfWeek.ToString());
                            response.Status = false;
                            return response;
                        }
                    }
                    else
                    {
                        // Associated bookings use the same day lookup but match rows by a
                        // different ProfileType value, so the two kinds of booking see separate
                        // availability rows.
                        if (scheduleType == (byte)ScheduleType.Days)
                        {
                            if (!_context.ClientAvailabilities.Any(x => x.ClientId == request.ClientId && x.Day == day && x.ProfileType == (byte)ApprovalStatus.Pending))
                            {
                                response.Code = 410;
                                response.Message = string.Format(CommonResources.UserNotAvailableOnSelectedDay, CommonResources.ClientText, Convert.ToDateTime(request.StartTime).DayOfWeek.ToString());
                                response.Status = false;
                                return response;
                            }
                        }
                    }
                }

                // A null Notes value is sent as DBNull. IsIndependent tells the procedure which
                // side is creating the meeting.
                SqlParameter[] parameters ={
                    new SqlParameter("@ClientId", request.ClientId),
                    new SqlParameter("@CaregiverId", userId),
                    new SqlParameter("@StartTime", request.StartTime),
                    new SqlParameter("@EndTime", request.EndTime),
                    new SqlParameter("@Notes", request.Notes ?? (object)DBNull.Value),
                    new SqlParameter("@IsCreatedByIndependent", request.IsIndependent)
                };

                var ds = await DbHelper.GetDataSet("sp_CreateMeetingByCaregiver", CommandType.StoredProcedure, parameters, ConnectionString);
                // A null DataSet throws here, and the catch reports the exception's message.
                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    DataRow row = ds.Tables[0].Rows[0];
                    var resultCode = Convert.ToInt32(row["ResultCode"]);

                    // Unlike SubmitAgencyConnection, 0 here is a failure. Codes 0 and 1 give 400,
                    // 2 and 3 give 409, and only 4 is success.
                    switch (resultCode)
                    {
                        case 0:
                            response.Status = false;
                            response.Code = 400;
                            response.Message = CommonResources.EndTimeGreaterThanStart;
                            return response;
                        case 1:
                            response.Status = false;
                            response.Code = 400;
                            response.Message = CommonResources.Meetingdatepast;
                            return response;
                        case 2:
                            response.Status = false;
                            response.Code = 409;
                            response.Message = CommonResources.Meetingalreadyrequested;
                            return response;
                        case 3:
                            response.Status = false;
                            response.Code = 409;
                            response.Message = CommonResources.ClientHaveMeeting;
                            return response;
                        case 4:
                            // These columns are read only for a success row. A missing or
                            // unparsable MeetingId makes Guid.Parse throw, which ends in the 500
                            // catch with that exception's text.
                            Guid meetingId = Guid.Parse(row["MeetingId"].ToString());
                            string clientname = row["ClientName"].ToString();
                            string caregivername = row["CaregiverName"].ToString();
                            // The client gets an in-app notice tied to the new meeting id, so the
                            // client screen can open that meeting.
                            await _notificationRepository.AddNotification(new NotificationRequest()
                            {
                                NotificationType = (byte)NotificationType.NewIntroductionMeetingRequest,
                                Title = NotificationMessageResources.NewIntroductionMeetingRequest,
                                Message = string.Format(NotificationMessageResources.NewIntdMeetingRequest, caregivername),
                                CreatedBy = userId,
                                UserId = request.ClientId,
                                ModuleId = meetingId,
                                IsCreatedByMe = "false",
                                ScreenNavigation = "client_meeting_details_view"
                            });
                            // The push payload carries the meeting id and flag as strings and
                            // repeats the in-app title and body.
                            FcmNotification fcmNotification = new FcmNotification();
                            fcmNotification.Data = new NotificationParameters()
                            {
                                ScreenNavigation = "client_meeting_details_view",
                                MeetingId = meetingId.ToString(),
                                IsCreatedByMe = "false"
                            };
                            fcmNotification.Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.NewIntroductionMeetingRequest,
                                Body = string.Format(NotificationMessageResources.NewIntdMeetingRequest, caregivername),
                            };

                            // The push is sent for the Android device type only.
                            await _notificationRepository.SendNotification(request.ClientId, fcmNotification, (byte)UserType.Client, (byte)DeviceType.Android);


                            if (!request.IsIndependent)
                            {
                                // AgencyId must be present, or Guid.Parse throws. A null
                                // AgencyAdminId becomes Guid.Empty, and the notice below is still
                                // addressed to it.
                                Guid agencyId = Guid.Parse(row["AgencyId"].ToString());
                                Guid agencyAdminId = row["AgencyAdminId"] != DBNull.Value ? Guid.Parse(row["AgencyAdminId"].ToString()) : Guid.Empty;
                                // Takes the caregiver's first approved, active agency link without
                                // any ordering. The agency admin is notified only when it matches
                                // the procedure's agency. With no such link FirstOrDefault gives
                                // Guid.Empty, and the notice is skipped.
                                if (_context.CaregiversAssociatedAgencies
                                        .Where(x => x.CaregiversId == userId && x.ApprovalStatus == (byte)ApprovalStatus.Approve && x.Status == (byte)Status.Active)
                                        .Select(x => x.AgencyId)
                                        .FirstOrDefault() == agencyId)
                                {
                                    await _notificationRepository.AddNotification(new NotificationRequest()
                                    {
                                        NotificationType = (byte)NotificationType.IntroductionMeetingScheduled,
                                        Title = NotificationMessageResources.NewIntrMeetingScheduled,
                                        Message = string.Format(NotificationMessageResources.AgencyMeetScheduled, clientname, caregivername),
                                        CreatedBy = userId,
                                        UserId = agencyAdminId,
                                        ModuleId = meetingId,
                                        ScreenNavigation = "/intro-meetings/view/"
                                    });
                                }
                            }
                            response.Status = true;
                            response.Code = 200;
                            response.Data = new { MeetingId = meetingId };
                            response.Message = string.Format(CommonResources.AddedSuccessfully, CommonResources.MeetingRequest);
                            return response;
                    }
                }
                // Reached when the first table is empty or the ResultCode is not one of 0 to 4.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
                return response;
            }
            catch (Exception ex)
            {
                // Unlike the other methods here, the raw exception message is returned to the
                // caller.
                response.Status = false;
                response.Code = 500;
                response.Message = ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Marks or unmarks a client as a favourite for the caller. A pair keeps a single row whose
        /// flag is toggled. There is no try/catch, so database errors propagate to the caller.
        /// </summary>
        public async Task<ResponseViewModel> SetFavoriteClient(ClientFavoriteRequest request, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            // Matches on both the client and the caller, so each caregiver keeps a separate
            // favourite row per client.
            var favorite = _context.CaregiverFavouriteClients.FirstOrDefault(x => x.ClientId == request.ClientId && x.CaregiverId == userId);
            if (favorite != null)
            {
                // An existing row is updated whatever the requested value, so unfavouriting keeps
                // the row with IsFavorite false, and favouriting again reuses it.
                favorite.IsFavorite = request.IsFavorite;
                await _context.SaveChangesAsync();
                response.Status = true;
                response.Code = 200;
                response.Message = request.IsFavorite ? CommonResources.Clientfavoritedsuccessfully : CommonResources.Clientunfavorited;
                response.Data = new { Id = favorite.Id };
            }
            else
            {
                // A new row is created only when favouriting. Unfavouriting a client that has no
                // row gives 404.
                if (request.IsFavorite)
                {
                    var newFav = new CaregiverFavouriteClient
                    {
                        ClientId = request.ClientId,
                        CaregiverId = userId,
                        IsFavorite = true
                    };
                    _context.CaregiverFavouriteClients.Add(newFav);
                    await _context.SaveChangesAsync();
                    response.Status = true;
                    response.Code = 200;
                    response.Message = CommonResources.Clientfavoritedsuccessfully;
                    // Id is read after SaveChangesAsync, once EF has filled any store-generated
                    // key.
                    response.Data = new { Id = newFav.Id };
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = CommonResources.Cannotunfavoritebecause;
                }
            }
            return response;
        }

        /// <summary>
        /// Pages agencies for the caller. The first result table holds the page of agencies and the
        /// second holds the total count.
        /// </summary>
        public async Task<ResponseViewModel> GetAllAgencyListing(CommonSearchRequestModel request, Guid caregiverId)
        {
            ResponseViewModel response = new ResponseViewModel();

            try
            {
                SqlParameter[] parameters =
                {
                    new SqlParameter("@PageNumber", request.Page),
                    new SqlParameter("@PageSize", request.PageSize),
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@CaregiverId", caregiverId)
                };

                CaregiverAgencyDataModel agencyData = new CaregiverAgencyDataModel();

                var ds = await DbHelper.GetDataSet("sp_GetAllAgencyListingforCaregiver", CommandType.StoredProcedure, parameters, ConnectionString);
                // Only a null DataSet or one with no tables gives 404. An empty first table still
                // returns 200 with an empty list.
                if (ds != null && ds.Tables.Count > 0)
                {
                    agencyData.AgencyList = GlobalCode.ConvertToList<CaregiverAgencyDetailModel>(ds.Tables[0]).ToList();
                    // Assumes a second table with at least one row. Otherwise indexing throws and
                    // the catch returns 500.
                    agencyData.Total = Convert.ToInt32(ds.Tables[1].Rows[0][0]);
                    // This listing always reports IsRequestIndependent as false.
                    agencyData.IsRequestIndependent = false;
                    response.Data = agencyData;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.AgencyText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.AgencyText);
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
        /// Pages clients paired with the caregiver. Unlike the agency listing, an empty result is a
        /// success with an empty list rather than a 404.
        /// </summary>
        public async Task<ResponseViewModel> GetPairCaregiverWithClient(CommonSearchRequestModel request, Guid caregiverId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The page number parameter is named @Page here, not @PageNumber as in the agency
                // listing.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@CaregiverId", caregiverId),
                    new SqlParameter("@Page", request.Page),
                    new SqlParameter("@PageSize", request.PageSize),
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value)
                };

                var result = await DbHelper.GetDataSet("sp_GetPairClientsWithCaregiver", CommandType.StoredProcedure, parameters, ConnectionString);

                if (result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
                {
                    var list = GlobalCode.ConvertToList<PairedClientWithCaregiver>(result.Tables[0]);
                    // The total is read from the TotalCount column of the first data row, so every
                    // row is expected to carry it. For example, a page of 10 rows out of 37
                    // reports 37.
                    int totalCount = list.Count > 0 ? Convert.ToInt32(result.Tables[0].Rows[0]["TotalCount"]) : 0;

                    response.Data = new
                    {
                        Clients = list,
                        TotalCount = totalCount
                    };
                    response.Status = true;
                    response.Code = 200;
                    response.Message = CommonResources.Clientlistretrieved;
                }
                else
                {
                    // No tables or no rows give 200 with an empty Clients list and a TotalCount of
                    // 0. A null DataSet throws and reaches the catch.
                    response.Data = new
                    {
                        Clients = new List<object>(),
                        TotalCount = 0
                    };
                    response.Status = true;
                    response.Code = 200;
                    response.Message = CommonResources.Clientlistretrieved;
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
