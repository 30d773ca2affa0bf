/*
 * Saves, lists, marks read, deletes and pushes user notifications. Listing, bulk mark-read and
 * bulk delete call stored procedures through DbHelper with the DefaultConnection string.
 * Delete-all and the device-token lookup go through the EF Core context instead. The list, read,
 * delete and add methods report their outcome through a ResponseViewModel's Status, Code and
 * Message instead of throwing. Pushes go through Firebase Cloud Messaging: SendNotification finds
 * the user's distinct device tokens and sends one message per token through SendPushToDevice,
 * logging failures instead of rethrowing them.
 */
using FirebaseAdmin.Messaging;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using static Quadanix.Library.Resources.CommonResources;
using static Quadanix.Library.Helpers.GlobalCode;
using CommonResources = Quadanix.Library.Resources.CommonResources;

namespace Quadanix.Repository.NotificationRepository
{
    public class NotificationRepository : INotificationRepository
    {
        #region Initialization

        private readonly ILogger<NotificationRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly EmailHelper _mailHelper;
        private readonly string ConnectionString;

        public NotificationRepository(ILogger<NotificationRepository> logger, QuadanixContext context, IConfiguration configuration, IWebHostEnvironment hostEnvironment, EmailHelper mailHelper)
        {
            _logger = logger;
            _context = context;
            // The connection string is read once here, and construction throws if
            // DefaultConnection is missing, so no instance exists without it.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException(nameof(ConnectionString));
            _hostingEnvironment = hostEnvironment;
            _mailHelper = mailHelper;
        }

        #endregion

        #region GetNotificationList

        /// <summary>
        /// Up to three result sets are read: the counts, the page of items, and the
        /// new-support-ticket flag. Each set is read only if it is present and has rows, so a
        /// missing set leaves that field at its default.
        /// </summary>
        public async Task<ResponseViewModel> GetNotificationList(CommonSettingsModel.NotificationListRequest request)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] lstparam =
                {
                    new("@PageNumber", request.PageNumber),
                    new("@PageSize", request.PageSize),
                    new("@UserId", request.UserId),
                    new("@UserType", request.UserType)
                };

                var notificationData = new NotificationListResponse();
                var ds = await DbHelper.GetDataSet("usp_GetNotificationList", CommandType.StoredProcedure, lstparam, ConnectionString);

                // Getting any table back counts as success. A first table with no rows still
                // returns 200 with zero counts and no list.
                if (ds != null && ds.Tables.Count > 0)
                {
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        // Both counts come from the first row of the first result set, so the
                        // procedure repeats them there instead of putting them on every item.
                        notificationData.TotalCount = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalCount"]);
                        notificationData.TotalUnreadCount = Convert.ToInt32(ds.Tables[0].Rows[0]["TotalUnreadCount"]);
                    }
                    if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                    {
                        // The rows of the second result set become the page of notification items.
                        notificationData.NotificationsList = GlobalCode.ConvertToList<NotificationItemResponse>(ds.Tables[1]).ToList();
                    }
                    if (ds.Tables.Count > 2 && ds.Tables[2].Rows.Count > 0)
                    {
                        notificationData.IsAnyNewSupportTicket = Convert.ToBoolean(ds.Tables[2].Rows[0]["IsAnyNewSupportTicket"]);
                    }
                    response.Data = notificationData;
                    response.Status = true;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.NotificationText);
                    response.Code = 200;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.NotificationText);
                }
            }
            catch (Exception ex)
            {
                // This exception is not logged, and the caller sees only the generic 500 message.
                response.Status = false;
                response.Code = 500;
                response.Message = Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        #endregion
        #region MarkAsRead  

        /// <summary>
        /// The ids go to the procedure as one table-valued parameter, so a single call updates the
        /// whole batch.
        /// </summary>
        public async Task<ResponseViewModel> MarkAsRead(BulkRequestIdsModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                // The single Guid column has to line up with dbo.NotificationIdTableType on the
                // server. An empty id list sends an empty table, and a null list throws and ends
                // as a 500 answer.
                var table = new DataTable();
                table.Columns.Add("NotificationId", typeof(Guid));
                foreach (var id in request.NotificationIds)
                {
                    table.Rows.Add(id);
                }

                SqlParameter[] lstparam =
                {
                    new("@UserId", request.UserId),
                    new("@NotificationIds", table)
                    {
                        SqlDbType = SqlDbType.Structured,
                        TypeName = "dbo.NotificationIdTableType"
                    }
                };

                var ds = await DbHelper.GetDataSet("usp_BulkMarkNotificationsRead", CommandType.StoredProcedure, lstparam, ConnectionString);

                // Success depends only on the procedure returning a row. The UpdatedCount it
                // reports, zero included, does not change the answer.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    int updatedCount = Convert.ToInt32(ds.Tables[0].Rows[0]["UpdatedCount"]);
                    response.Status = true;
                    response.Message = string.Format(CommonResources.MarkasRead, CommonResources.NotificationText);
                  
                    response.Code = 200;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.NotificationText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion
        #region DeleteNotification

        /// <summary>
        /// This uses the same table-valued id parameter as MarkAsRead but calls the bulk delete
        /// procedure.
        /// </summary>
        public async Task<ResponseViewModel> DeleteNotification(BulkRequestIdsModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                var table = new DataTable();
                table.Columns.Add("NotificationId", typeof(Guid));

                foreach (var id in request.NotificationIds)
                {
                    table.Rows.Add(id);
                }

                SqlParameter[] lstparam =
                {
                    new("@UserId", request.UserId),
                    new("@NotificationIds", table)
                    {
                        SqlDbType = SqlDbType.Structured,
                        TypeName = "dbo.NotificationIdTableType"
                    }
                };

                var ds = await DbHelper.GetDataSet("usp_BulkHardDeleteNotifications", CommandType.StoredProcedure, lstparam, ConnectionString);

                // As in MarkAsRead, any returned row means success, whatever DeletedCount holds.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    int deletedCount = Convert.ToInt32(ds.Tables[0].Rows[0]["DeletedCount"]);
                    response.Status = true;
                    response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.NotificationText);
                   
                    response.Code = 200;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.NotificationText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion

        #region DeleteAllNotification

        public async Task<ResponseViewModel> DeleteAllNotification(Guid userId)
        {
            var response = new ResponseViewModel();
            try
            {
                // Every notification of the user is loaded into memory and removed in one
                // SaveChangesAsync call, so a large history is materialised before deletion.
                var result = _context.Notifications.Where(r => r.Userid == userId).ToList();
                if (result != null)
                {
                    _context.Notifications.RemoveRange(result);
                    await _context.SaveChangesAsync();
                    response.Status = true;
                    response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.NotificationText);
                    response.Code = 200;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.NotificationText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion

        #region AddNotification
        /// <summary>
        /// Nullable fields go to the procedure as DBNull so the insert stores SQL NULL. The
        /// procedure's return value decides the answer.
        /// </summary>
        public async Task<ResponseViewModel> AddNotification(NotificationRequest model)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // This parameter captures the procedure's RETURN value, which ADO.NET fills only
                // after the command has run, so it is read after the call.
                SqlParameter returnValue = new SqlParameter
                {
                    SqlDbType = SqlDbType.Int,
                    Direction = ParameterDirection.ReturnValue
                };

                SqlParameter[] param =
                {
                    new("@UserId", model.UserId),
                    new("@Title", model.Title),
                    new("@Message", model.Message),
                    new("@ModuleId", model.ModuleId ?? (object)DBNull.Value),
                    new("@CreatedBy", model.CreatedBy),
                    new("@NotificationType", model.NotificationType),
                    new("@ScreenNavigation", model.ScreenNavigation ?? (object)DBNull.Value),
                    new("@IsCreatedByMe", model.IsCreatedByMe ?? (object)DBNull.Value),
                    returnValue
                };

                // The call runs synchronously inside the async method, so the insert finishes
                // before the return value is read below.
                DbHelper.ExecuteNonQuery("sp_InsertNotification", CommandType.StoredProcedure, param, ConnectionString);

                // The cast throws if the procedure returns no value, and that exception is
                // logged and answered as a failure.
                var result = (int)returnValue.Value;

                // A return value of 1 means the row was inserted. Any other value, such as 0,
                // becomes the generic 500 answer.
                if (result == 1)
                {
                    response.Message = string.Format(CommonResources.AddedSuccessfully, CommonResources.NotificationText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in AddNotification");
                response.Status = false;
                response.Code = 500;
                response.Message = Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion

        #region SendNotification
        /// <summary>
        /// Only tokens stored for this user id and user type with a non-empty FCM token are used.
        /// Distinct keeps a token registered twice from getting two pushes. Tokens are sent one
        /// after another.
        /// </summary>
        public async Task SendNotification(Guid ToUserId, FcmNotification request, int notificationType, int userType)
        {
            try
            {
                var tokens = await _context.UserDeviceTokens
                    .Where(x => x.Userid == ToUserId && x.Usertype == userType && !string.IsNullOrEmpty(x.FcmToken))
                    .Select(x => x.FcmToken)
                    .Distinct()
                    .ToListAsync();

                // An empty token list sends nothing and raises no error, so a user with no
                // registered device gets only the saved record.
                if (tokens.Any())
                {
                    foreach (var token in tokens)
                    {
                        await SendPushToDevice(ToUserId, request, notificationType, token);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in Send PUSH Notification");
            }
        }

        /// <summary>
        /// Builds and sends one FCM message for a single device token. Its own catch keeps one bad
        /// token from stopping the caller's loop.
        /// </summary>
        private async Task SendPushToDevice(Guid ToUserId, FcmNotification request, int notificationType, string token)
        {
            try
            {
                var param = request.Data;
                // The data payload always has these three keys, taken from the caller's
                // NotificationParameters.
                var data = new Dictionary<string, string>
                {
                    { "screenNavigation", param.ScreenNavigation },
                    { "meetingId", param.MeetingId },
                    { "isCreatedByMe", param.IsCreatedByMe }
                };

                if (!string.IsNullOrEmpty(token))
                {
                    // The notification block holds the visible title and body, and the data block
                    // carries the navigation fields. The platform blocks raise priority:
                    // apns-priority 10 with the default sound and content-available for iOS, and
                    // high priority for Android.
                    var message = new FirebaseAdmin.Messaging.Message
                    {
                        Token = token,
                        Notification = new FirebaseAdmin.Messaging.Notification
                        {
                            Title = request.Notification.Title,
                            Body = request.Notification.Body
                        },
                        Data = data,
                        Apns = new ApnsConfig
                        {
                            Headers = new Dictionary<string, string>
                            {
                                { "apns-priority", "10" }
                            },
                            Aps = new Aps
                            {
                                Sound = "default",
                                ContentAvailable = true
                            }
                        },
                        Android = new AndroidConfig
                        {
                            Priority = Priority.High
                        }
                    };
                    // The message goes through the default Firebase app. Any exception, such as
                    // one for an invalid or expired token, is logged below and not rethrown.
                    await FirebaseMessaging.DefaultInstance.SendAsync(message);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in PUSH SendPushToDevice");
            }
        }
        #endregion
    }
}
