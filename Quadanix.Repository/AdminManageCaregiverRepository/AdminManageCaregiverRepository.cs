/*
 * Serves the super-admin caregiver screens: a paged and filtered grid list, a status change that
 * fans out notifications, a single caregiver's detail, and an Excel export. The list and export
 * methods build the same filter and sort text from the Kendo grid request through GridBinder and
 * pass it to stored procedures, but only the list call sends paging values. Database reads go
 * through DbHelper.GetDataSet with the DefaultConnection string, except for the prior-status check
 * in the status update, which uses the EF context. Each method returns a ResponseViewModel with a
 * status flag, a numeric code and a resource message instead of throwing.
 */
using System.Data;
using Quadanix.Interface.Repository.AdminManageCaregiverRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Resources;
using Kendo.Mvc.Extensions;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using GridRequestFilterModel = Quadanix.Library.ViewModels.Common.CommonSettingsModel.GridRequestFilterModel;
using UpdateStatusModel = Quadanix.Library.ViewModels.Common.MasterStatusModel.UpdateStatusModel;

namespace Quadanix.Repository.AdminManageCaregiverRepository
{
    public class AdminManageCaregiverRepository : IAdminManageCaregiverRepository
    {
        #region Variable declaration
        private readonly ILogger<AdminManageCaregiverRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly string ConnectionString;
        private readonly INotificationRepository _notificationRepository;
        #endregion
        #region Constructor
        public AdminManageCaregiverRepository(ILogger<AdminManageCaregiverRepository> logger, QuadanixContext context, IConfiguration configuration, INotificationRepository notificationRepository)
        {
            _logger = logger;
            _context = context;
            // The connection string is resolved once at construction; if it is missing, the
            // repository cannot be created at all.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
            _notificationRepository = notificationRepository;
        }
        #endregion
    

        #region GetAllCaregiverListAsync
        public async Task<ResponseViewModel> GetAllCaregiverListAsync(GridRequestFilterModel request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // GridBinder reads the Kendo request for the AdminCaregiver module; its filter
                // descriptor is what the procedure receives as @Filters.
                var gridBinder = new GridBinder(request.KendoDataSourceRequest, ModuleType.AdminCaregiver);
                var filtersForSql = gridBinder.GetFilterDescriptor();

                string sortOrder = string.Empty;
                // Sort is sent only when the grid has a sort member. The member and the
                // direction's text are joined by one space, so member Name with direction
                // Descending gives "Name Descending". Otherwise an empty string is sent.
                if (gridBinder.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}";
                }


                // Page number and size come straight from the Kendo request, and a null search or
                // filter value is sent as DBNull so that the procedure receives SQL NULL.
                SqlParameter[] parameters =
                {
                        new SqlParameter("@PageNumber",request.KendoDataSourceRequest.Page),
                        new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
                        new SqlParameter("@CustomSearch", (object?)request.CustomSearch ?? DBNull.Value),
                        new SqlParameter("@Filters", (object?)filtersForSql ?? DBNull.Value),
                        new SqlParameter("@SortOrder", (object?)sortOrder ?? DBNull.Value),
                    };
                var caregiverData = new AdminCaregiverDataModel();
                var ds = await DbHelper.GetDataSet("[sp_GetAllCaregiverListForSuperAdmin]", CommandType.StoredProcedure, parameters, ConnectionString);

                // The procedure's result is read as up to three tables: the caregiver rows, their
                // agency links keyed by CaregiversId, and a total count in the first cell of the
                // third table.
                if (ds != null && ds.Tables.Count > 0)
                {
                    caregiverData.CaregiverList = GlobalCode.ConvertToList<AdminCaregiverViewModel>(ds.Tables[0]).ToList();
                    if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                    {
                        // Agency rows are grouped by caregiver id into a dictionary for a
                        // per-caregiver lookup. A NULL id, name, status or reason falls back to
                        // Guid.Empty, an empty string or 0. For example, rows for caregivers A, A
                        // and B give key A with two agencies and key B with one.
                        var agencyLists = ds.Tables[1].AsEnumerable()
                            .GroupBy(dr =>
                                dr["CaregiversId"] != DBNull.Value ? Guid.Parse(dr["CaregiversId"].ToString()!) : Guid.Empty)
                            .ToDictionary(g => g.Key, g => g.Select(dr => new AssociatedAgencyList
                            {
                                CaregiversId = g.Key,
                                AgencyId = dr["AgencyId"] != DBNull.Value ? Guid.Parse(dr["AgencyId"].ToString()!) : Guid.Empty,
                                AgencyName = dr["AgencyName"] != DBNull.Value ? dr["AgencyName"].ToString() ?? string.Empty : string.Empty,
                                Status = dr["Status"] != DBNull.Value ? Convert.ToByte(dr["Status"]) : (byte)0,
                                StatusReason = dr["StatusReason"] != DBNull.Value ? dr["StatusReason"].ToString() ?? string.Empty : string.Empty,
                            }).ToList());

                        // Caregivers with no agency rows get an empty list instead of null. This
                        // pass runs only when the agency table has rows; otherwise
                        // AssociatedAgencyLists keeps whatever the conversion produced.
                        foreach (var caregiver in caregiverData.CaregiverList)
                        {
                            if (agencyLists.TryGetValue(caregiver.Id, out var agencyList))
                            {
                                caregiver.AssociatedAgencyLists = agencyList;
                            }
                            else
                            {
                                caregiver.AssociatedAgencyLists = new List<AssociatedAgencyList>();
                            }
                        }
                    }

                    // Total comes from the first cell of the third table and is returned
                    // separately from the paged caregiver rows.
                    caregiverData.Total = Convert.ToInt32(ds.Tables[2].Rows[0][0]);

                    response.Data = caregiverData;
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
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in GetAllCaregiverListAsync");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }

            return response;
        }
        #endregion
    
        #region UpdateAdminCaregiverStatusAsync
        public async Task<ResponseViewModel> UpdateAdminCaregiverStatusAsync(UpdateStatusModel model,Guid UpdatedBy)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The caregiver's status is read before the procedure changes it. This tells a
                // reactivation from Inactive apart from setting Active on a caregiver that was
                // already active.
                var oldcaregiver = await _context.Caregivers.AnyAsync(c => c.Id == model.Id && c.Status == (byte)Status.Inactive);

                SqlParameter[] parameters =
                {
                    new SqlParameter("@Status", model.Status),
                    new SqlParameter("@CaregiverId", model.Id),
                    new SqlParameter("@UpdatedBy", UpdatedBy),
                };
               

                var ds = await DbHelper.GetDataSet("[sp_UpdateCaregiverStatus]", CommandType.StoredProcedure, parameters, ConnectionString);
                // Getting no table back is treated as a server error, separate from the
                // procedure's own negative return codes handled below.
                if (ds is null || ds.Tables.Count == 0)
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                }
                else
                {
                    // ReturnCode in the first row drives the rest of the method: 1 means success
                    // and is the only case that sends notifications, -1 means not found, -2 means
                    // upcoming meetings block the change, and any other value is unexpected.
                    int result = ds.Tables[0].Rows[0].Field<int>("ReturnCode");
                    // The reactivation notice goes to the agency admin only when the caregiver was
                    // inactive before and is now set to Active. A move from Inactive to Active
                    // with an AgencyAdminId sends one notice; a move from Active to Active sends
                    // none.
                    if (result == 1 && oldcaregiver && model.Status == (int)Status.Active)
                    {
                        Guid AgencyAdminId = ds.Tables[0].Rows[0].Field<Guid?>("AgencyAdminId") ?? Guid.Empty;
                        string CareGiverName = ds.Tables[0].Rows[0].Field<string>("CaregvierName") ?? string.Empty;
                        // Guid.Empty, which comes from a NULL AgencyAdminId, means there is no
                        // agency admin to notify, so the call is skipped.
                        if (AgencyAdminId != Guid.Empty)
                        {
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Caregiver,
                                Title = NotificationMessageResources.CaregiverReActivated,
                                Message = string.Format(NotificationMessageResources.CaregiverReactivatedMsg, CareGiverName),
                                CreatedBy = UpdatedBy,
                                UserId = AgencyAdminId,
                                ScreenNavigation = "/caregiver",
                                IsCreatedByMe = "false"
                            });
                        }
                    }
                    // Deactivation does not depend on the previous status. It notifies the agency
                    // admin, and if the second table lists clients, it also notifies each client
                    // and the caregiver that meetings were cancelled.
                    if (result == 1 && model.Status == (int)Status.Inactive)
                    {
                        Guid AgencyAdminId = ds.Tables[0].Rows[0].Field<Guid?>("AgencyAdminId") ?? Guid.Empty;
                        string CareGiverName = ds.Tables[0].Rows[0].Field<string>("CaregvierName") ?? string.Empty;
                        if (AgencyAdminId != Guid.Empty)
                        {
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Caregiver,
                                Title = NotificationMessageResources.AssociatedCaregiverInactivated,
                                Message = string.Format(NotificationMessageResources.CaregiverIsInActivatedMsg, CareGiverName),
                                CreatedBy = UpdatedBy,
                                UserId = AgencyAdminId,
                                ScreenNavigation = "/caregiver",
                                IsCreatedByMe = "false"
                            });
                        }


                        // send notification to clients 
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            // Each client row gets a stored notification through AddNotification
                            // and a push message through SendNotification, both with the same
                            // title and body, so three client rows make six notification calls.
                            foreach (var x in ds.Tables[1].AsEnumerable())
                            {
                                Guid ClientId = x.Field<Guid>("ClientId");
                                await _notificationRepository.AddNotification(new NotificationRequest
                                {
                                    NotificationType = (byte)NotificationType.Meetings,
                                    Title = NotificationMessageResources.MeetingCancel,
                                    Message = NotificationMessageResources.MultipleMeetingCancel,
                                    CreatedBy = UpdatedBy,
                                    UserId = ClientId,
                                    ScreenNavigation = null,
                                    IsCreatedByMe = "false",
                                    ModuleId = null
                                });

                                FcmNotification clientNotification = new FcmNotification();
                                NotificationParameters clientData = new NotificationParameters()
                                {
                                    ScreenNavigation = null,
                                    MeetingId = null,
                                    IsCreatedByMe = "false"
                                };
                                clientNotification.Data = clientData;
                                clientNotification.Notification = new NotificationMsgModel
                                {
                                    Title = NotificationMessageResources.MeetingCancel,
                                    Body = NotificationMessageResources.MultipleMeetingCancel,
                                };

                                await _notificationRepository.SendNotification(ClientId, clientNotification, (int)NotificationType.Meetings, (int)UserType.Client);

                            }// send notification to client 



                            //send notification to caregivers
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Meetings,
                                Title = NotificationMessageResources.MeetingCancel,
                                Message = NotificationMessageResources.MeetingCancelled,
                                CreatedBy = UpdatedBy,
                                UserId = model.Id,
                                ScreenNavigation = null,
                                IsCreatedByMe = "false",
                                ModuleId = null
                            });

                            // After the client loop, the caregiver is notified once: the stored
                            // notice is added just above and the push is sent here. Both happen
                            // only when the client table had at least one row.
                            FcmNotification notification = new FcmNotification();
                            NotificationParameters data = new NotificationParameters()
                            {
                                ScreenNavigation = null,
                                MeetingId = null,
                                IsCreatedByMe = "false"
                            };
                            notification.Data = data;
                            notification.Notification = new NotificationMsgModel
                            {
                                Title = NotificationMessageResources.MeetingCancel,
                                Body = NotificationMessageResources.MeetingCancelled,
                            };

                            await _notificationRepository.SendNotification(model.Id, notification, (int)NotificationType.Meetings, (int)UserType.Caregiver);

                        }

                    }
                    // Both failure codes, -1 and -2, map to 400 with different messages, and any
                    // code other than 1, -1 or -2 maps to 500.
                    switch (result)
                    {
                        case 1:
                            response.Status = true;
                            response.Code = 200;
                            response.Message = string.Format(CommonResources.StatusUpdatedSuccessfully, CommonResources.CaregiverText);
                            break;
                        case -1:
                            response.Status = false;
                            response.Code = 400;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                            break;
                        case -2:
                            response.Status = false;
                            response.Code = 400;
                            response.Message = string.Format(CommonResources.Err_UpdateStatusUpcomingMeetings, CommonResources.CaregiverText);
                            break;
                        default:
                            response.Status = false;
                            response.Code = 500;
                            response.Message = CommonResources.UnexpectedErrorMessage;
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from a notification call, is converted into a 500
                // response.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }

            return response;
        }
        #endregion
    
        #region GetAdminCaregiverByIdAsync
        public async Task<ResponseViewModel> GetAdminCaregiverByIdAsync(Guid id)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                var returnCodeParam = new SqlParameter("@ReturnCode",SqlDbType.Int){Direction = ParameterDirection.Output};
                SqlParameter[] parameters =
                {
                    new SqlParameter("@Id", id),
                    returnCodeParam
                };

                var caregiver = new AdminCaregiverDetailViewModel();
                var ds = await DbHelper.GetDataSet("[sp_GetCaregiverDetailById]", CommandType.StoredProcedure, parameters, ConnectionString);

                // Success needs at least one caregiver row. The later tables hold agencies,
                // documents and availability, and each one is applied only when it has rows, so an
                // empty table leaves that list at the view model's default.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    caregiver = GlobalCode.ConvertToList<AdminCaregiverDetailViewModel>(ds.Tables[0]).FirstOrDefault();

                    if (caregiver != null)
                    {
                        if (ds.Tables[1].Rows.Count > 0)
                        {
                            var agencyLists = GlobalCode.ConvertToList<AssociatedAgencyList>(ds.Tables[1]);
                            caregiver.AssociatedAgencyLists = agencyLists;
                        }
                        if (ds.Tables[2].Rows.Count > 0)
                        {
                            var documents = GlobalCode.ConvertToList<CaregiverDocumentModel>(ds.Tables[2]);
                            caregiver.DocumentList = documents;
                        }
                        if (ds.Tables[3].Rows.Count > 0)
                        {
                            var availabilities = GlobalCode.ConvertToList<UserAvailabilityListModel>(ds.Tables[3]);
                            // Availability rows with a ProfileType other than Agency or Caregiver
                            // end up in neither list.
                            caregiver.AssociatedAvailabilityList = availabilities.Where(r => r.ProfileType == (int)UserType.Agency).ToList();
                            caregiver.IndependentAvailabilityList = availabilities.Where(r => r.ProfileType == (int)UserType.Caregiver).ToList();
                        }
                    }
                    // No Message is set on success, unlike the other methods, and Data carries the
                    // assembled detail model.
                    response.Status = true;
                    response.Code = 200;
                    response.Data = caregiver;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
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
        #endregion
    
        #region ExportCaregiverDataAsync
        public async Task<ResponseViewModel> ExportCaregiverDataAsync(GridRequestFilterModel request)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                var gridBinder = new GridBinder(request.KendoDataSourceRequest, ModuleType.AdminCaregiver);
                var filtersForSql = gridBinder.GetFilterDescriptor();

                string sortOrder = string.Empty;
                if (gridBinder.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}";
                }

                // Only search, filter and sort are sent, with no page number or size, unlike the
                // grid list call that shares the same filter building.
                SqlParameter[] parameters =
                {
                        new SqlParameter("@CustomSearch", (object?)request.CustomSearch ?? DBNull.Value),
                        new SqlParameter("@Filters", (object?)filtersForSql ?? DBNull.Value),
                        new SqlParameter("@SortOrder", (object?)sortOrder ?? DBNull.Value)
                    };

                DataSet ds = await DbHelper.GetDataSet("sp_ExportAdminCaregiverData", CommandType.StoredProcedure, parameters, ConnectionString);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // Only the first result table is exported, as a sheet named "Caregiver Data",
                    // and it is returned as bytes under a fixed file name.
                    DataTable dt = ds.Tables[0];
                    string sheetName = "Caregiver Data";


                    response.Data = new ExportExcelData
                    {
                        fileByte = ExcelHelper.GenerateExcelFile(dt, sheetName),
                        fileName = "AdminCaregiverData.xlsx",
                    };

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
                // Any exception, including one raised while building the Excel file, becomes a 500
                // response.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }

            return response;
        }
        #endregion
    }
}
