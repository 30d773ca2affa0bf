/*
 * Serves an agency's view of its caregivers: a paged grid and Excel export, detail and
 * availability lookups, search by email or unique id, direct association, approval, status change,
 * unlinking and email invitation. Each public method builds SqlParameters and runs a stored
 * procedure through DbHelper against the DefaultConnection string. It then maps the returned
 * tables, or a ResultCode or StatusCode column, into a ResponseViewModel with Status, an
 * HTTP-style Code and a resource message. Successful writes can fan out through
 * INotificationRepository, where AddNotification stores an in-app entry and SendNotification
 * pushes an FcmNotification with the same title and body. Each public method wraps its work in
 * try/catch, so an exception, including one thrown while notifying, becomes a 500 response rather
 * than propagating.
 */
using Kendo.Mvc.Extensions;
using Quadanix.Interface.Repository.AgencyViewCaregiverRepository;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AgencyViewCaregiver;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using System.Data;
using System.Globalization;
using Microsoft.Extensions.Options;
using Google.Apis.Auth.OAuth2;
using System.Net.Http.Headers;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Notification;
using Quadanix.Library.Enumeration;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Repository.AgencyViewCaregiverRepository
{
    /// <summary>
    /// Keeps no per-call state beyond the injected services; each method creates its own parameter
    /// array and response, so the methods do not depend on being called in any order.
    /// </summary>
    public class AgencyViewCaregiverRepository : IAgencyViewCaregiverRepository
    {
        /// <summary>
        /// Entity Framework context, used only by the approval path to check whether the caregiver
        /// holds an approved agency association; every other read or write goes through stored
        /// procedures.
        /// </summary>
        private readonly QuadanixContext _context;
        /// <summary>
        /// Connection string passed to every DbHelper call, resolved once in the constructor.
        /// </summary>
        private readonly string ConnectionString;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Used only to send the caregiver app invitation email.
        /// </summary>
        private readonly ICommonRepository _commonRepository;
        private readonly EmailHelper _mailHelper;
        private readonly IWebHostEnvironment _hostingEnvironment;
        /// <summary>
        /// Receives every AddNotification and SendNotification call made after a successful status,
        /// approval, association or unlink.
        /// </summary>
        private readonly INotificationRepository _notificationRepository;
        public AgencyViewCaregiverRepository(QuadanixContext context, IConfiguration configuration, ICommonRepository commonRepository, EmailHelper mailHelper, IWebHostEnvironment webHostEnvironment, INotificationRepository notificationRepository)
        {
            _context = context;
            // A missing DefaultConnection entry makes construction throw NullReferenceException,
            // so an instance never exists without a connection string.
            ConnectionString = configuration.GetConnectionString("DefaultConnection")
                           ?? throw new NullReferenceException("ConnectionString");
            _configuration = configuration;
            _commonRepository = commonRepository;
            _mailHelper = mailHelper;
            _hostingEnvironment = webHostEnvironment;
            _notificationRepository = notificationRepository;
        }

        /// <summary>
        /// Returns one page of the agency's caregivers together with the total row count the grid
        /// pager needs.
        /// </summary>
        public async Task<ResponseViewModel> GetAllCaregiversAsync(GridRequestFilterModel request, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                // GridBinder turns the Kendo request into a filter string and sort info for the
                // AgencyViewCaregiver module, and the procedure receives both as text.
                var gridBinder = new GridBinder(request.KendoDataSourceRequest, ModuleType.AgencyViewCaregiver);
                var filterDescriptor = gridBinder.GetFilterDescriptor();
                var sortOrder = string.Empty;
                // Sort is sent only when the grid names a column; otherwise @SortOrder gets an
                // empty string and ordering is left to the procedure.
                if (gridBinder.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}";
                }
                // Paging happens in the database: Page and PageSize go to the procedure, which
                // returns the page rows in table 0 and the overall count in table 1.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@PageNumber",request.KendoDataSourceRequest.Page),
                    new SqlParameter("@PageSize",request.KendoDataSourceRequest.PageSize),
                    new SqlParameter("@CustomSearch",request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters",filterDescriptor ?? (object)DBNull.Value),
                    new SqlParameter("@SortOrder",sortOrder ?? (object)DBNull.Value),
                    new SqlParameter("@AgencyId",AgencyId),
                };
                // The name aside, this carries the caregiver page and its total.
                var perksData = new AgencyCaregiverDataModel();
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAgencyAllCareGiverList", CommandType.StoredProcedure, parameters, ConnectionString);
                // Only the presence of a table is checked, so an empty page still returns 200 with
                // an empty list and the count table 1 reports.
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    // List of Caregiver.
                    perksData.AgencyCaregiverList = GlobalCode.ConvertToList<CaregiverListModel>(dataSet.Tables[0]).ToList();
                    // The first cell of the second table is the total across all pages; for
                    // example a total of 57 with PageSize 10 lets the grid show 6 pages. If the
                    // procedure returns only one table, this index throws and the catch reports
                    // 500.
                    perksData.Total = Convert.ToInt32(dataSet.Tables[1].Rows[0][0]);

                    response.Data = perksData;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.UserText);
                }
                else
                {
                    // Reached when DbHelper returns null or a DataSet with no tables.
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                }
            }
            catch (Exception ex)
            {
                // The exception itself is dropped; callers only see the generic message and code
                // 500.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Records an agency's approval decision on a caregiver and, on success, tells the
        /// caregiver through a stored notification and a push.
        /// </summary>
        public async Task<ResponseViewModel> UpdateCaregiverApprovalStatusAsync(UpdateCaregiverApprovalStatusModel model, Guid UpdatedBy, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                // A null ApprovalReason is sent as SQL NULL; model.Id is what the procedure uses
                // to locate the record.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@Id",model.Id),
                    new SqlParameter("@ApprovalStatus",model.ApprovalStatus),
                    new SqlParameter("@ApprovalReason",model.ApprovalReason ?? (object)DBNull.Value),
                    new SqlParameter("@UpdatedBy",UpdatedBy),
                    new SqlParameter("@AgencyId",AgencyId)
                };

                DataSet dataSet = await DbHelper.GetDataSet("sp_UpdateCaregiverApprovalStatus", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    // ResultCode 0 means updated and -1 means not found; any other value maps to
                    // 500 below.
                    int resultCode = Convert.ToInt32(dataSet.Tables[0].Rows[0]["ResultCode"]);
                    if (resultCode == 0)
                    {
                        // Any status other than the Approve enum value counts as a rejection for
                        // the wording of both messages.
                        bool isApproved = model.ApprovalStatus == (int)Enums.ApprovalStatus.Approve;
                        // AgencyName is read only if the procedure returns that column; otherwise
                        // it stays empty, which suppresses the notifications below.
                        string agencyname = dataSet.Tables[0].Columns.Contains("AgencyName") ? Convert.ToString(dataSet.Tables[0].Rows[0]["AgencyName"]) : string.Empty;
                        // The CaregiverId column must exist, since indexing a missing column
                        // throws and gives 500; a NULL value becomes Guid.Empty and also
                        // suppresses notifications.
                        Guid CaregiverId = dataSet.Tables[0].Rows[0]["CaregiverId"] != System.DBNull.Value ? (Guid)dataSet.Tables[0].Rows[0]["CaregiverId"] : Guid.Empty;
                        // Both values are needed because the caregiver is the recipient and the
                        // agency name fills the message templates. When either is missing the
                        // update still reports 200, only without notifying.
                        if (CaregiverId != Guid.Empty && !string.IsNullOrEmpty(agencyname))
                        {
                            // Stored entry for the caregiver's in-app list; its title and message
                            // match the push built below.
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = 1,
                                Title = isApproved ? string.Format(NotificationMessageResources.Associated, agencyname) : NotificationMessageResources.Agencyassociationrejected,
                                Message = string.Format(isApproved ? NotificationMessageResources.NowAssociated : NotificationMessageResources.DeclineAssociation, agencyname),
                                CreatedBy = UpdatedBy,
                                UserId = CaregiverId,
                                ScreenNavigation = "caregiver_agency_listing_view",
                                IsCreatedByMe = "false"
                            });

                            // Runs after the procedure, so it sees whatever that procedure
                            // committed. It is true when the caregiver has at least one approved
                            // association, which can still hold after a rejection if another
                            // agency approved them.
                            bool hasAccess = _context.CaregiversAssociatedAgencies.Any(x => x.CaregiversId == CaregiverId && x.ApprovalStatus == (int)Enums.ApprovalStatus.Approve);
                            // Data carries navigation and the access flag for the app, while
                            // Notification carries the visible title and body.
                            var notificationData = new FcmNotification()
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = "caregiver_agency_listing_view",
                                    IsCreatedByMe = "false",
                                    Hasappacess = hasAccess ? "true" : "false"
                                },
                                Notification = new NotificationMsgModel
                                {
                                    Title = isApproved ? string.Format(NotificationMessageResources.Associated, agencyname) : NotificationMessageResources.Agencyassociationrejected,
                                    Body = string.Format(isApproved ? NotificationMessageResources.NowAssociated : NotificationMessageResources.DeclineAssociation, agencyname)
                                }
                            };
                            // Notifying happens before the response is filled, so if
                            // AddNotification or SendNotification throws, the catch returns 500
                            // even though the procedure has already applied the change.
                            await _notificationRepository.SendNotification(CaregiverId, notificationData, 1, 1);
                        }
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.StatusUpdatedSuccessfully, "Approval");
                    }
                    else if (resultCode == -1)
                    {
                        // -1 from the procedure: no matching record for this id and agency.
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
                    // A result without a row to read ResultCode from is also reported as not
                    // found.
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                }
            }
            catch
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Changes a caregiver's status with the agency and, when the new status is 0 and the
        /// procedure lists affected clients, tells each listed client and the caregiver that
        /// meetings were cancelled.
        /// </summary>
        public async Task<ResponseViewModel> UpdateCaregiverAgencyStatusAsync(UpdateCaregiverAgencyStatusModel model, Guid UpdatedBy, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters =
                {
                    new SqlParameter("@Id",model.Id),
                    new SqlParameter("@Status",model.Status),
                    new SqlParameter("@StatusReason",model.StatusReason ?? (object)DBNull.Value),
                    new SqlParameter("@UpdatedBy",UpdatedBy),
                    new SqlParameter("@AgencyId",AgencyId)
                };

                // Table 0 carries ResultCode and CaregiverId; table 1, when present, holds
                // ClientId and ClientName rows for the clients to notify.
                DataSet dataSet = await DbHelper.GetDataSet("sp_UpdateCaregiverStatusAgainstAgency", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    int resultCode = Convert.ToInt32(dataSet.Tables[0].Rows[0]["ResultCode"]);
                    // Notifications need all four conditions: success, Status 0, a second table
                    // and at least one client row. For example, Status 0 with three client rows
                    // gives three client notifications plus one for the caregiver, so four stored
                    // and four pushed. Any other Status sends none and still returns 200.
                    if (resultCode == 0 && model.Status == 0 && dataSet.Tables.Count > 1 && dataSet.Tables[1].Rows.Count > 0)
                    {
                        // Field<Guid> throws on NULL, which would turn an already applied update
                        // into a 500 response.
                        Guid CaregiverId = dataSet.Tables[0].Rows[0].Field<Guid>("CaregiverId");
                        foreach (var x in dataSet.Tables[1].AsEnumerable())
                        {
                            Guid ClientId = x.Field<Guid>("ClientId");
                            string clientName = x.Field<string>("ClientName");

                            // Each client gets the same fixed title and message; nothing in them
                            // names the caregiver or a particular meeting.
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = 1,
                                Title = NotificationMessageResources.MeetingCancel,
                                Message = NotificationMessageResources.MultipleMeetingCancel,
                                CreatedBy = UpdatedBy,
                                UserId = ClientId,
                                ScreenNavigation = null,
                                IsCreatedByMe = "false"
                            });

                            // The push has no navigation target and no meeting id, so it carries
                            // only the visible text.
                            var clientNotificationData = new FcmNotification()
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = null,
                                    MeetingId = null,
                                    IsCreatedByMe = "false"
                                },
                                Notification = new NotificationMsgModel
                                {
                                    Title = NotificationMessageResources.MeetingCancel,
                                    Body = NotificationMessageResources.MultipleMeetingCancel
                                }
                            };
                            // Client pushes pass 2 as the last argument, where the caregiver
                            // pushes in this class pass 1.
                            await _notificationRepository.SendNotification(ClientId, clientNotificationData, 1, 2);
                        }

                        // The caregiver is told once, after the loop, no matter how many clients
                        // were listed.
                        await _notificationRepository.AddNotification(new NotificationRequest
                        {
                            NotificationType = 1,
                            Title = NotificationMessageResources.MeetingCancel,
                            Message = NotificationMessageResources.MultipleMeetingCancel,
                            CreatedBy = UpdatedBy,
                            UserId = CaregiverId, // Associated caregiver's user ID
                            ScreenNavigation = null,
                            IsCreatedByMe = "false"
                        });
                        var notificationData = new FcmNotification()
                        {
                            Data = new NotificationParameters
                            {
                                ScreenNavigation = null,
                                MeetingId = null,
                                IsCreatedByMe = "false"
                            },
                            Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.MeetingCancel,
                                Body = NotificationMessageResources.MultipleMeetingCancel
                            }
                        };
                        await _notificationRepository.SendNotification(CaregiverId, notificationData, 1, 1);
                    }
                    // Response mapping runs only after the notifications finish, so an exception
                    // while notifying skips it and the catch returns 500.
                    switch (resultCode)
                    {
                        case 0:
                            response.Status = true;
                            response.Code = 200;
                            response.Message = string.Format(CommonResources.StatusUpdatedSuccessfully, "Caregiver Agency");
                            break;

                        case -1:
                            response.Status = false;
                            response.Code = 404;
                            response.Message = CommonResources.caregiverOrAgencynotAssociated;
                            break;

                        // -2: the procedure refused the change because of an upcoming meeting,
                        // reported as a 409 conflict.
                        case -2:
                            response.Status = false;
                            response.Code = 409;
                            response.Message = CommonResources.HasUpcomingMeeting;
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
                    // A missing result row gives 404 with a literal name in the message instead of
                    // a resource text.
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "Caregiver Agency");
                }
            }
            catch
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Removes the caregiver's association with the agency and, when the procedure lists
        /// affected clients, tells them and the caregiver that meetings were cancelled.
        /// </summary>
        public async Task<ResponseViewModel> DeleteCaregiverAgencyAsync(Guid id, Guid DeletedBy, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters =
                {
                    new SqlParameter("@Id",id),
                    new SqlParameter("@DeletedBy",DeletedBy),
                    new SqlParameter("@AgencyId",AgencyId)
                };

                // Same result shape as the status change: ResultCode and CaregiverId in table 0,
                // and client rows in table 1.
                DataSet dataSet = await DbHelper.GetDataSet("sp_DeleteCaregiverAssociatedAgency", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    int result = Convert.ToInt32(dataSet.Tables[0].Rows[0]["ResultCode"]);
                    // Unlike the status change there is no status condition; success plus at least
                    // one client row is enough. With zero client rows nobody is notified, not even
                    // the caregiver.
                    if (result == 0 && dataSet.Tables.Count > 1 && dataSet.Tables[1].Rows.Count > 0)
                    {
                        Guid CaregiverId = dataSet.Tables[0].Rows[0].Field<Guid>("CaregiverId");
                        foreach (var x in dataSet.Tables[1].AsEnumerable())
                        {
                            Guid ClientId = x.Field<Guid>("ClientId");

                            // One stored notification per client row, with the same fixed
                            // meeting-cancel texts.
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = 1,
                                Title = NotificationMessageResources.MeetingCancel,
                                Message = NotificationMessageResources.MultipleMeetingCancel,
                                CreatedBy = DeletedBy,
                                UserId = ClientId,
                                ScreenNavigation = null,
                                IsCreatedByMe = "false"
                            });

                            var clientNotificationData = new FcmNotification()
                            {
                                Data = new NotificationParameters
                                {
                                    ScreenNavigation = null,
                                    MeetingId = null,
                                    IsCreatedByMe = "false"
                                },
                                Notification = new NotificationMsgModel
                                {
                                    Title = NotificationMessageResources.MeetingCancel,
                                    Body = NotificationMessageResources.MultipleMeetingCancel
                                }
                            };
                            await _notificationRepository.SendNotification(ClientId, clientNotificationData, 1, 2);
                        }
                        // The caregiver's single notice follows the client loop, as in the status
                        // change.
                        await _notificationRepository.AddNotification(new NotificationRequest
                        {
                            NotificationType = 1,
                            Title = NotificationMessageResources.MeetingCancel,
                            Message = NotificationMessageResources.MultipleMeetingCancel,
                            CreatedBy = DeletedBy,
                            UserId = CaregiverId, // Associated caregiver's user ID
                            ScreenNavigation = null,
                            IsCreatedByMe = "false"
                        });
                        var notificationData = new FcmNotification()
                        {
                            Data = new NotificationParameters
                            {
                                ScreenNavigation = null,
                                MeetingId = null,
                                IsCreatedByMe = "false"
                            },
                            Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.MeetingCancel,
                                Body = NotificationMessageResources.MultipleMeetingCancel
                            }
                        };
                        await _notificationRepository.SendNotification(CaregiverId, notificationData, 1, 1);
                    }
                    // These codes differ from the status change: here -3, not -2, signals an
                    // upcoming meeting.
                    switch (result)
                    {
                        case 0:
                            response.Status = true;
                            response.Code = 200;
                            response.Message = string.Format(CommonResources.UnlinkedSuccessfully, CommonResources.CaregiverText);
                            break;

                        case -1:
                            response.Status = false;
                            response.Code = 404;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                            break;

                        case -3:
                            response.Status = false;
                            response.Code = 409;
                            response.Message = CommonResources.HasUpcomingMeeting;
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
                    // A missing result row returns 404 but with the generic error message instead
                    // of a not-found text.
                    response.Status = false;
                    response.Code = 404;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                }
            }
            catch
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Builds the agency's detail view of one caregiver from four result tables: details,
        /// agencies, documents and availability.
        /// </summary>
        public async Task<ResponseViewModel> GetCaregiverByIdAsync(Guid caregiverId, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = {
                new SqlParameter("@CaregiverId",caregiverId),
                new SqlParameter("@AgencyId",AgencyId)
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAgencyCaregiverById", CommandType.StoredProcedure, parameters, ConnectionString);
                // All four tables must exist and table 0 must hold a row; with three tables, or
                // with no caregiver row, the method returns 404.
                if (dataSet != null && dataSet.Tables.Count >= 4 && dataSet.Tables[0].Rows.Count > 0)
                {
                    var caregiverModel = new AgencyCaregiverViewModel
                    {
                        // Table 1: Caregiver Details.
                        CaregiverDetails = GlobalCode.ConvertToList<CaregiverDetailModel>(dataSet.Tables[0]).FirstOrDefault(),
                        // Table 2: Associated Agencies.
                        AgencyList = GlobalCode.ConvertToList<CaregiverAgencyModel>(dataSet.Tables[1]),

                        
                    };

                    /// Table 3: List of Caregiver Documents.
                    if(dataSet.Tables[2].Rows.Count > 0)
                    {
                        // Documents are assigned only when rows exist; otherwise DocumentList
                        // keeps whatever default the view model gives it.
                        List<Quadanix.Library.ViewModels.Caregiver.CaregiverDocumentModel> caregiverDocuments = GlobalCode.ConvertToList<Quadanix.Library.ViewModels.Caregiver.CaregiverDocumentModel>(dataSet.Tables[2]);
                        caregiverModel.DocumentList = caregiverDocuments;
                    }

                    /// Table 4: List of Caregiver Availability.
                    if(dataSet.Tables[3].Rows.Count > 0)
                    {
                        List<Quadanix.Library.ViewModels.Caregiver.UserAvailabilityListModel> Availability = GlobalCode.ConvertToList<Quadanix.Library.ViewModels.Caregiver.UserAvailabilityListModel>(dataSet.Tables[3]);
                        // Only availability rows whose ProfileType equals the Associated enum
                        // value are kept; rows for other profile types are dropped.
                        caregiverModel.AssociatedAvailabilityList = Availability.Where(r => r.ProfileType == (byte)Enums.ProfileType.Associated).ToList();
                    }

                    response.Data = caregiverModel;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.CaregiverText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                }
            }
            catch(Exception ex)
            {
                // Conversion or indexing errors in any of the four tables land here as 500.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Returns the caregiver's availability as display strings, ordered by day.
        /// </summary>
        public async Task<ResponseViewModel> GetCaregiverAvailabilityAsync(Guid caregiverId, Guid agencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = {
                new SqlParameter("@CaregiverId",caregiverId),
                new SqlParameter("@AgencyId",agencyId)
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetCaregiverAvailabilityByCaregiverId", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    var availabilityList = new List<CaregiverAvailabilityViewModel>();
                    // Only table 0 is read; an empty table gives 200 with an empty list.
                    var dataTable = dataSet.Tables[0];
                    foreach (DataRow row in dataTable.Rows)
                    {
                        string dayName = "";
                        // Day is stored as an integer; a value not defined in
                        // CaregiverAvailabilityDays becomes an empty name instead of throwing.
                        if (row["Day"] != DBNull.Value)
                        {
                            int dayInt = Convert.ToInt32(row["Day"]);
                            dayName = Enum.IsDefined(typeof(Enums.CaregiverAvailabilityDays), dayInt)
                            ? ((Enums.CaregiverAvailabilityDays)dayInt).ToString()
                            : "";
                        }
                        string startTime = "";
                        if (row["StartTime"] != DBNull.Value)
                        {
                            // The cast needs the column to arrive as TimeSpan, or it throws and
                            // gives 500. TimeOnly then formats it in 12-hour style with the
                            // invariant culture, so 14:30:00 becomes 2:30 PM and 09:05:00 becomes
                            // 9:05 AM.
                            var startTimeOnly = TimeOnly.FromTimeSpan((TimeSpan)row["StartTime"]);
                            startTime = startTimeOnly.ToString("h:mm tt", CultureInfo.InvariantCulture);
                        }
                        string endTime = "";
                        if (row["EndTime"] != DBNull.Value)
                        {
                            var endTimeOnly = TimeOnly.FromTimeSpan((TimeSpan)row["EndTime"]);
                            endTime = endTimeOnly.ToString("h:mm tt", CultureInfo.InvariantCulture);
                        }

                        // Display joins the parts and shows --- for a missing time; a start of
                        // 9:00 AM with a NULL end gives the day name, " : 9:00 AM to ---". An
                        // undefined day leaves the text starting with " : ".
                        availabilityList.Add(new CaregiverAvailabilityViewModel
                        {
                            Day = dayName,
                            StartTime = startTime,
                            EndTime = endTime,
                            Display = $"{dayName} : {(startTime == "" ? "---" : startTime)} to {(endTime == "" ? "---" : endTime)}"
                        });
                    }
                    // Sorting parses the name back into the enum to get its numeric value. An
                    // empty name fails to parse and gets int.MaxValue, so undefined days sort
                    // last. OrderBy is stable, so several slots on one day keep the procedure's
                    // row order.
                    var availablityData = availabilityList.OrderBy(x =>
                    {
                        return Enum.TryParse(typeof(Enums.CaregiverAvailabilityDays), x.Day, out var dayEnum)
                               ? (int)dayEnum
                               : int.MaxValue;
                    })
                 .ToList();
                    response.Data = availablityData;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, "Caregiver Availability");
                }
                else
                {
                    // Reached only when no table comes back at all.
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "Caregiver Availability");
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
        /// Returns basic caregiver information for a unique id string.
        /// </summary>
        public async Task<ResponseViewModel> GetCaregiverByUniqueIdAsync(string uniqueId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = {
                new SqlParameter("@UniqueId",uniqueId)
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetCaregiverByUniqueId", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    // Only the first row is used if the procedure returns several.
                    var caregiverModel = GlobalCode.ConvertToList<CaregiverBasicInfoViewModel>(dataSet.Tables[0]).FirstOrDefault();

                    response.Data = caregiverModel;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.CaregiverText);
                }
                else
                {
                    // No matching row is reported with the incorrect-unique-id message rather than
                    // a generic not found.
                    response.Status = false;
                    response.Code = 404;
                    response.Message = CommonResources.incorrectuniqueid;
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
        /// Associates a caregiver with the agency directly and, on success, notifies the caregiver.
        /// </summary>
        public async Task<ResponseViewModel> AssociateCaregiverWithAgencyAsync(Guid caregiverId, Guid CreatedBy, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters =
                 {
                    new SqlParameter("@CaregiverId",caregiverId),
                    new SqlParameter("@AgencyId",AgencyId),
                    new SqlParameter("@CreatedBy",CreatedBy),
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_AssociateCaregiverWithAgencyByAdmin", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    // ResultCode 0 is success, -1 already associated (409), -2 caregiver not found
                    // and -3 caregiver not verified or active (both 404).
                    int resultCode = Convert.ToInt32(dataSet.Tables[0].Rows[0]["ResultCode"]);
                    if (resultCode == 0)
                    {
                        // AgencyName is optional here too, but unlike the approval path an empty
                        // name does not stop the notifications; the templates are then filled with
                        // an empty string.
                        string agencyname = dataSet.Tables[0].Columns.Contains("AgencyName") ? Convert.ToString(dataSet.Tables[0].Rows[0]["AgencyName"]) : string.Empty;
                        await _notificationRepository.AddNotification(new NotificationRequest
                        {
                            NotificationType = 1,
                            Title = string.Format(NotificationMessageResources.Associated, agencyname),
                            Message = string.Format(NotificationMessageResources.NowAssociated, agencyname),
                            CreatedBy = CreatedBy,
                            UserId = caregiverId,
                            ScreenNavigation = "caregiver_agency_listing_view",
                            IsCreatedByMe = "false"
                        });
                        // Hasappacess is set to "true" directly instead of being queried from
                        // _context as in the approval path.
                        var notificationData = new FcmNotification()
                        {
                            Data = new NotificationParameters
                            {
                                ScreenNavigation = "caregiver_agency_listing_view",
                                IsCreatedByMe = "false",
                                Hasappacess = "true"
                            },
                            Notification = new NotificationMsgModel
                            {
                                Title = string.Format(NotificationMessageResources.Associated, agencyname),
                                Body = string.Format(NotificationMessageResources.NowAssociated, agencyname)
                            }
                        };
                        // As elsewhere, a throw here skips the switch and the catch returns 500.
                        await _notificationRepository.SendNotification(caregiverId, notificationData, 1, 1);
                    }
                    switch (resultCode)
                    {
                        case 0:
                            response.Status = true;
                            response.Code = 200;
                            response.Message = string.Format(CommonResources.AssociatedSuccessfully, CommonResources.CaregiverText);
                            break;
                        case -1:
                            response.Status = false;
                            response.Code = 409;
                            response.Message = string.Format(CommonResources.AlreadyAssociatedWithSameAgency, CommonResources.CaregiverText);
                            break;

                        case -2:
                            response.Status = false;
                            response.Code = 404;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                            break;

                        case -3:
                            response.Status = false;
                            response.Code = 404;
                            response.Message = string.Format(CommonResources.UserNotVerifiedOrActive, CommonResources.CaregiverText);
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
                    // A missing result row maps to 500 here, not 404.
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                }
            }
            catch
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Checks whether an email may be invited for the agency and, if so, sends the caregiver
        /// app invitation email through ICommonRepository.
        /// </summary>
        public async Task<ResponseViewModel> SendCaregiverInvitationAsync(string caregiverEmail, Guid CreatedBy, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                // A null, empty or whitespace email is rejected with 400 before any database call.
                if (string.IsNullOrWhiteSpace(caregiverEmail))
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvalidRequest;
                    return response;
                }

                SqlParameter[] parameters = {
                    new SqlParameter("@CaregiverEmail", caregiverEmail),
                    new SqlParameter("@AgencyId", AgencyId)
                };

                // Runs synchronously through GetDataTable, unlike the other methods' awaited
                // GetDataSet; the only await in this method is the email send.
                DataTable dataSet = DbHelper.GetDataTable("sp_CheckCaregiverAssociation", CommandType.StoredProcedure, parameters, ConnectionString);
                if (dataSet != null && dataSet.Rows.Count > 0)
                {
                    // StatusCode above 0 allows the invitation, -1 means already associated with
                    // this agency and 0 means the user already exists. Field<int> throws on NULL,
                    // which gives 500.
                    int statusCode = dataSet.Rows[0].Field<int>("StatusCode");
                    // Values below -1 match no case, so the response is returned without this
                    // method setting Status, Code or Message.
                    switch (statusCode)
                    {
                        case > 0:
                            string agencyName = dataSet.Rows[0].Field<string>("AgencyName");

                            // FullName is the text before the first '@'. An email without '@'
                            // makes IndexOf return -1, the range then throws, and the catch
                            // returns 500.
                            var emailModel = new UserEmailActionModel
                            {
                                FullName = caregiverEmail[..caregiverEmail.IndexOf('@')],
                                Email = caregiverEmail,
                                AgencyName = agencyName,
                                UserType = (int)Enums.UserType.Caregiver,
                                ForNewAgency = false
                            };

                            // The outcome rests only on the boolean from the mail send; false maps
                            // to 500.
                            bool sendInvitationResult = await _commonRepository.SendCaregiverAppInvitationEmail(emailModel);
                            if (sendInvitationResult)
                            {
                                response.Status = true;
                                response.Code = 200;
                                response.Message = CommonResources.UserInvitationEmailSuccess;
                            }
                            else
                            {
                                response.Status = false;
                                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                                response.Code = 500;
                            }
                            break;

                        case -1:
                            response.Status = false;
                            response.Code = 409;
                            response.Message = string.Format(CommonResources.AlreadyAssociatedWithSameAgency, CommonResources.CaregiverText);
                            break;

                        // 0 is reported as 400 with the user-exists message, and no email is sent.
                        case 0:
                            response.Status = false;
                            response.Code = 400;
                            response.Message = CommonResources.UserExistsWhenSendInvitation;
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
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }


        /// <summary>
        /// Searches caregivers by email text; how matching works is decided inside the procedure.
        /// </summary>
        public async Task<ResponseViewModel> SearchCaregiversByEmailAsync(string email)
        {
            var response = new ResponseViewModel();
            try
            {
                if (string.IsNullOrWhiteSpace(email))
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvalidRequest;
                    return response;
                }

                // Leading and trailing whitespace is trimmed, so "  x  " is searched as "x".
                SqlParameter[] parameters = {
                    new SqlParameter("@Email", email.Trim())
                };

                DataSet dataSet = await DbHelper.GetDataSet("sp_SearchCaregiversByEmail", CommandType.StoredProcedure, parameters, ConnectionString);

                // An empty result is 404 here, unlike the paged grid, which returns 200 with an
                // empty list.
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    var searchResults = GlobalCode.ConvertToList<SearchCaregiverByEmailViewModel>(dataSet.Tables[0]).ToList();

                    response.Data = searchResults;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, "Caregivers");
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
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
        /// Exports the same filtered and sorted caregiver set as the grid, without paging, as an
        /// .xlsx file.
        /// </summary>
        public async Task<ResponseViewModel> ExportCaregiverDataAsync(GridRequestFilterWithIdModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                // Filter and sort are built exactly as in GetAllCaregiversAsync, so the export
                // matches what the grid shows; keep the two in step when changing either.
                var gridBinder = new GridBinder(request.KendoDataSourceRequest, ModuleType.AgencyViewCaregiver);
                var filterDescriptor = gridBinder.GetFilterDescriptor();
                var sortOrder = string.Empty;
                if (gridBinder.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}";
                }
                // The agency id comes from request.Id, and there are no paging parameters, so the
                // procedure returns every matching row.
                SqlParameter[] parameters = {
                    new SqlParameter("@CustomSearch",request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters",filterDescriptor ?? (object)DBNull.Value),
                    new SqlParameter("@SortOrder",sortOrder ?? (object)DBNull.Value),
                    new SqlParameter("@AgencyId",request.Id),
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_ExportAgencyCaregiverData", CommandType.StoredProcedure, parameters, ConnectionString);
                // Only the presence of a table is checked, so a table with zero rows still
                // produces a file.
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    // List of Caregiver.
                    var dataTable = dataSet.Tables[0];
                    var FileName = "Agency Caregiver Data";
                    // The display name is handed to ExcelHelper, while the download name set below
                    // is fixed and carries the .xlsx extension.
                    var file = ExcelHelper.GenerateExcelFile(dataTable, FileName);
                    var fileName = "AgencyCaregiverData.xlsx";
                    // fileByte holds the generated workbook bytes and fileName the name the caller
                    // offers for download.
                    var fileData = new ExportExcelData { fileByte = file, fileName = fileName };
                    response.Data = fileData;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.ExportSuccessfully, CommonResources.CaregiverText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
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
        /// Lists the clients paired with the caregiver within the agency.
        /// </summary>
        public async Task<ResponseViewModel> GetPairedClientList(Guid caregiverId, Guid CreatedBy, Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = {
                    new SqlParameter("@CaregiverId",caregiverId),
                    new SqlParameter("@AgencyId",AgencyId),
                };
                DataSet dataSet = await DbHelper.GetDataSet("GetClientListByPairedWithCaregvier", CommandType.StoredProcedure, parameters, ConnectionString);
                // Any returned table counts as success, so a caregiver with no pairings gets 200
                // with an empty list.
                if (dataSet != null && dataSet.Tables.Count > 0)
                {
                    var perksData = GlobalCode.ConvertToList<CaregiverPairedClientViewModel>(dataSet.Tables[0]).ToList();
                    response.Data = perksData;
                    response.Status = true;
                    response.Code = 200;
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
    }
}
