/*
 * Implements the admin-user repository: login with role-based token issue, password reset by
 * emailed code, invitation links for new admins, paged and single-user reads, profile edits, soft
 * delete, status changes and password changes. Most reads and writes go through stored procedures
 * via DbHelper, using the connection string resolved in the constructor. Password,
 * verification-code and invitation steps go through the Entity Framework context instead. Every
 * public method catches its own exceptions and returns a ResponseViewModel whose Code mirrors an
 * HTTP status, so callers never see a thrown error. The reset flow is two calls in order:
 * AdminSendPasswordResetCode stores an expiring code, and ResetPassword later consumes it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.AdminUserRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.TokenRepository;
using Quadanix.Library.Enumeration;
using Quadanix.Library.Helpers;
using Quadanix.Library.Models;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;
using Kendo.Mvc.Extensions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;

namespace Quadanix.Repository.AdminUserRepository
{
    /// <summary>
    /// Each public method builds a fresh ResponseViewModel and sets Status, Code and Message on
    /// every branch it handles. Stored-procedure results are mapped onto view models with
    /// GlobalCode.ConvertToList, and EF entities are changed in place and committed with
    /// SaveChangesAsync.
    /// </summary>
    public class AdminUserRepository : IAdminUserRepository
    {
        #region Constructor
        private readonly ILogger<AdminUserRepository> _logger;
        /// <summary>
        /// The context is declared nullable, so every use dereferences it with the null-forgiving
        /// operator; the constructor always assigns the injected instance.
        /// </summary>
        private readonly QuadanixContext? _context;
        private readonly ITokenRepository _tokenRepository;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// The connection string is passed to every DbHelper call; the constructor guarantees it is
        /// non-null, which is why later uses add the null-forgiving operator.
        /// </summary>
        private readonly string? ConnectionString;
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly EmailHelper _mailHelper;
        private readonly ICommonRepository _commonRepository;
        public AdminUserRepository(ILogger<AdminUserRepository> logger, IWebHostEnvironment hostEnvironment, EmailHelper mailHelper, QuadanixContext context, ITokenRepository tokenRepository, IConfiguration configuration, ICommonRepository commonRepository)
        {
            _logger = logger;
            _context = context;
            _tokenRepository = tokenRepository;
            _configuration = configuration;
            // A missing DefaultConnection entry fails construction at once, so the repository
            // never exists with a null connection string.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
            _hostingEnvironment = hostEnvironment;
            _mailHelper = mailHelper;
            _commonRepository = commonRepository;
        }
        #endregion
        /// <summary>
        /// Login loads the user and their menu permissions by email in one stored-procedure call,
        /// then checks the password and the account status in order. A missing password means the
        /// account was never set up (403). A deleted status gives 404 and an inactive one gives
        /// 426. Only a user who passes every check gets a token.
        /// </summary>
        public async Task<ResponseViewModel> Login(LoginRequest request)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = { new SqlParameter("@Email", request.Email) };
                DataSet dataset = await DbHelper.GetDataSet("sp_GetAdminUserDataForLogin", CommandType.StoredProcedure, parameters, this.ConnectionString!);
                if (dataset is not null && dataset.Tables.Count > 0)
                {
                    // Table 0 holds the single user row and table 1 the form permissions; an email
                    // with no match leaves table 0 empty, so userData is null.
                    var userData = GlobalCode.ConvertToList<LoginSPViewModel>(dataset.Tables[0]).FirstOrDefault();
                    var menuPermissions = GlobalCode.ConvertToList<AdminUserFormPermissionModel>(dataset.Tables[1]).ToList();
                    #region Validating User
                    if (userData is not null)
                    {
                        if (userData.Password is not null)
                        {
                            // The stored value is decrypted and compared with the plaintext
                            // request password by exact string equality, so a difference in case
                            // alone fails with 403.
                            if (request.Password != AesEncryption.Decrypt(userData.Password, "", ""))
                            {
                                response.Status = false;
                                response.Code = StatusCodes.Status403Forbidden;
                                response.Message = CommonResources.InvalidPasswordErrorMsg;
                                return response;
                            }
                        }
                        else
                        {
                            response.Status = false;
                            response.Code = StatusCodes.Status403Forbidden;
                            response.Message = string.Format(CommonResources.UserAccountSetupNotCompleted, "admin");
                            return response;
                        }
                        // A soft-deleted account is reported as not found (404), not as forbidden,
                        // so its existence is not revealed.
                        if (userData.Status == (byte)Enums.Status.Delete)
                        {
                            response.Status = false;
                            response.Message = string.Format(CommonResources.NotFound, "Account");
                            response.Code = 404;
                            return response;
                        }
                        if (userData.Status == (byte)Enums.Status.Delete)
                        {
                            response.Status = false;
                            response.Message = CommonResources.AccessDenied;
                            response.Code = 403;
                            return response;
                        }

                        /* --------------------- ACCOUNT INACTIVITY CHECK ------------------------
                                    Inactive : Deny login
                        ----------------------------------------------------------------------- */

                        if (userData.Status == (byte)Enums.Status.Inactive)
                        {
                            var userViewModel = new AdminUserViewModel
                            {
                                Id = userData.Id,
                                FirstName = userData.FirstName,
                                LastName = userData.LastName,
                                Email = userData.Email
                            };
                            response.Status = false;
                            response.Message = CommonResources.UserNotActive;
                            response.Code = StatusCodes.Status426UpgradeRequired;
                            return response;
                        }
                    #endregion

                        response.Code = StatusCodes.Status200OK;
                        // SetLoginResponseModel returns null when RoleId is not positive, in which
                        // case this path still answers 200 with a null Data.
                        response.Data = await SetLoginResponseModel(userData, menuPermissions!);
                        response.Message = CommonResources.LoginSuccessMsg;
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status404NotFound;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                    }
                }
                else
                {
                    // An empty or null dataset is reported with the same "setup not completed" 403
                    // used for a missing password.
                    response.Status = false;
                    response.Code = StatusCodes.Status403Forbidden;
                    response.Message = string.Format(CommonResources.UserAccountSetupNotCompleted, "admin");
                }
            }
            catch (Exception ex)
            {
                // Only Login logs its exception; the other methods just map the failure to a 500
                // response.
                _logger.LogError("AdminUserRepository : Login : " + ex.Message);
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.CommonException;
            }
            return response;
        }

        /// <summary>
        /// Copies the stored-procedure user row into the claim model that the token repository
        /// signs. A token and response are produced only when RoleId is greater than zero, and the
        /// menu permissions and the new-support-ticket flag are passed through unchanged. A user
        /// with RoleId 0 gets null.
        /// </summary>
        private async Task<AdminUserLoginResponseModel?> SetLoginResponseModel(LoginSPViewModel user, List<AdminUserFormPermissionModel> menuPermissions)
        {
            UserClaimModel userClaimModel = new()
            {
                UserId = user.Id,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                RoleId = Convert.ToInt32(user.RoleId),
                RoleName = user.RoleName,
                ProfileImagePath = user.ProfileImagePath
            };
            if (user.RoleId > 0)
            {
                userClaimModel.RoleId = user.RoleId;
                userClaimModel.RoleName = user.RoleName;
                string token = _tokenRepository.GenerateTokenForAdminUsers(userClaimModel);
                return new AdminUserLoginResponseModel
                {
                    UserId = userClaimModel.UserId,
                    Token = token,
                    FirstName = userClaimModel.FirstName,
                    LastName = userClaimModel.LastName,
                    Email = userClaimModel.Email,
                    ProfileImagePath = userClaimModel.ProfileImagePath,
                    MenuPermissions = menuPermissions,
                    IsAnyNewSupportTicket = user.IsAnyNewSupportTicket,
                };
            }
            return null;
        }

        public async Task<ResponseViewModel> AdminSendPasswordResetCode(ResendVerificationCode resendVerificationCodeModel)
        {
            var response = new ResponseViewModel();
            try
            {
                // The output parameter holds a value only after the procedure has run, so it is
                // read after GetDataSet returns.
                SqlParameter returnCodeParam = new SqlParameter("@ReturnCode", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                SqlParameter[] parameters =
                {
                    new SqlParameter("@Email", resendVerificationCodeModel.Email),
                    new SqlParameter("@CurrentDate", DateTime.UtcNow),
                    new SqlParameter("@Verificationcodetype",(byte)Enums.VerificationCodeType.ResetPassword),
                    returnCodeParam
                };

                DataSet dataset = await DbHelper.GetDataSet("sp_GetAdminUserVerificationCodeByEmail", CommandType.StoredProcedure, parameters, ConnectionString!);
                int returnCode = (int)returnCodeParam.Value;

                // A return code of -1 means no admin user matches the email, and the method
                // answers 404 without sending anything.
                if ((int)returnCodeParam.Value == -1)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "User");
                    return response;
                }
                else if (dataset is not null && dataset.Tables.Count > 0)
                {
                    // Table 0 carries the user's name and id, and table 1 carries the current
                    // reset code, if any, for reuse.
                    var userDetails = GlobalCode.ConvertToList<ResetVerificationCodeSPModel>(dataset.Tables[0]).FirstOrDefault();
                    var userVerificationCode = GlobalCode.ConvertToList<ResetVerificationCodeSPModel>(dataset.Tables[1]).FirstOrDefault()?.Verificationcode;

                    if (userDetails is not null)
                    {
                        // When the caller asks for a fresh code, a new one replaces the value from
                        // table 1. When the same code is to be resent, a null Verificationcode on
                        // the user row is reported as expired (404).
                        if (!resendVerificationCodeModel.IsSameCodeSend)
                        {
                            // GenerateCode is called with length 6 and an alphabet of uppercase
                            // letters and digits.
                            userVerificationCode = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");
                        }
                        else if (userDetails.Verificationcode is null)
                        {
                            response.Status = false;
                            response.Code = 404;
                            response.Message = CommonResources.VerificationCodeExpired;
                            return response;
                        }
                        // The email template is read from
                        // Content/EmailTemplates/SendPasswordResetEmail under the web root, and
                        // its #UserName# and #VerificationCode# placeholders are filled in below.
                        string? emailBody = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "SendPasswordResetEmail"));
                        emailBody = emailBody.Replace("#UserName#", $"{userDetails!.FirstName} {userDetails.LastName}");
                        emailBody = emailBody.Replace("#VerificationCode#", userVerificationCode);
                        var emailModel = new MailRequest()
                        {
                            Subject = CommonResources.PasswordResetMailSubject,
                            SendTo = new string[] { resendVerificationCodeModel.Email },
                            Body = emailBody
                        };
                        // The database is changed only when the mail helper reports success; on
                        // failure the caller gets a 500 and no code is stored.
                        bool isSuccess = await _mailHelper.SendEmailAsync(emailModel);
                        if (isSuccess)
                        {
                            // Every existing reset code for this user is removed before the new
                            // one is added, so ResetPassword finds a single candidate.
                            var userVerification = _context!.AdminUserVerificationCodes
                                .Where(x => x.Userid == userDetails.UserId && x.Verificationcodetype == (byte)Enums.VerificationCodeType.ResetPassword)
                                .ToList();
                            if (userVerification.Any())
                            {
                                _context!.AdminUserVerificationCodes.RemoveRange(userVerification);
                            }

                            // The expiry is the current UTC time plus CodeExpiryMinutes from the
                            // first Settings row. For example, a setting of 10 at 12:00 UTC gives
                            // 12:10 UTC, and a null setting counts as 0 minutes.
                            var setting = _context?.Settings.FirstOrDefault();
                            DateTime expiredDate = default;
                            if (setting is not null)
                            {
                                var currentDate = DateTime.UtcNow;
                                expiredDate = currentDate.AddMinutes(Convert.ToDouble(setting.CodeExpiryMinutes ?? 0));
                            }
                            AdminUserVerificationCode verificationCodeData = new AdminUserVerificationCode
                            {
                                Userid = userDetails.UserId,
                                Verificationcode = userVerificationCode,
                                Verificationcodetype = (byte)Enums.VerificationCodeType.ResetPassword,
                                Expirationdate = expiredDate
                            };
                            _context!.AdminUserVerificationCodes.Add(verificationCodeData);
                            // One SaveChangesAsync commits both the removal of old codes and the
                            // insert of the new one.
                            await _context!.SaveChangesAsync();
                            response.Message = CommonResources.EmailSentSuccessfully;
                        }
                        else
                        {
                            response.Status = false;
                            response.Message = CommonResources.SomethingWentWrongErrorMsg;
                            response.Code = 500;
                        }
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, "User");
                    }
                }
                else
                {
                    // A null or table-less dataset when the return code is not -1 is treated as a
                    // server-side failure.
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
            }
            return response;
        }

        /// <summary>
        /// Completes the reset started by AdminSendPasswordResetCode. It checks that the email
        /// exists and loads the tracked EF entity. It then requires an unexpired reset code that
        /// matches exactly and a new password that differs from the current one. The code is
        /// deleted once used.
        /// </summary>
        public async Task<ResponseViewModel> ResetPassword(AdminUserResetPasswordModel resetPasswordModel)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter returnCodeParam = new SqlParameter("@ReturnCode", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                SqlParameter[] parameters =
                {
                    new SqlParameter("@Email", resetPasswordModel.Email),
                    returnCodeParam

                };

                DataSet dataset = await DbHelper.GetDataSet("sp_CheckAdminUserExistsByEmail", CommandType.StoredProcedure, parameters, ConnectionString!);
                int returnCode = (int)returnCodeParam.Value;
                // The procedure signals an unknown email with -1 in @ReturnCode, giving 404 before
                // any EF query runs.
                if (returnCode == -1)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "User");
                    return response;
                }
                if (dataset != null && dataset.Tables.Count > 0)
                {
                    var userid = GlobalCode.ConvertToList<ResetPasswordSPModel>(dataset.Tables[0]).FirstOrDefault()?.UserId;
                    // The user id comes from the procedure, but the entity is loaded through EF so
                    // that the password change below is tracked and saved.
                    var user = _context!.AdminUsers.FirstOrDefault(u => u.Id == userid);
                    if (user is not null)
                    {

                        // Only codes whose Expirationdate is later than now qualify, and the
                        // newest of them is taken. For example, a code that expired at 12:10
                        // checked at 12:11 is ignored, and the reply is VerificationCodeExpired
                        // (400).
                        var userVerificationCode = await _context!.AdminUserVerificationCodes
                       .Where(x => x.Userid == user.Id && x.Verificationcodetype == (byte)Enums.VerificationCodeType.ResetPassword && x.Expirationdate > DateTime.UtcNow)
                       .OrderByDescending(x => x.Expirationdate).FirstOrDefaultAsync();

                        if (userVerificationCode is null)
                        {
                            return new ResponseViewModel()
                            {
                                Status = false,
                                Code = 400,
                                Message = CommonResources.VerificationCodeExpired
                            };
                        }
                        else if (!string.Equals(resetPasswordModel.VerificationCode, userVerificationCode.Verificationcode, StringComparison.Ordinal))
                        {
                            return new ResponseViewModel()
                            {
                                Status = false,
                                Code = 404,
                                Message = CommonResources.incorrectverificationcode
                            };
                        }
                        // The stored password is decrypted and compared with the new one so that
                        // the same password cannot be reused.
                        if (user.Password != null && AesEncryption.Decrypt(user.Password, "", "") == resetPasswordModel.Password)
                        {
                            response.Status = false;
                            response.Code = 400;
                            response.Message = CommonResources.PasswordCannotBeTheSame;
                            return response;
                        }
                        user.Password = AesEncryption.Encrypt(resetPasswordModel.Password, "", "");
                        user.UpdatedBy = user.Id;
                        user.UpdatedOn = DateTime.UtcNow;
                        // Removing the code in the same save as the password update makes each
                        // code single-use.
                        _context!.AdminUserVerificationCodes.Remove(userVerificationCode);
                        await _context!.SaveChangesAsync();
                        response.Message = string.Format(CommonResources.PasswordChangedSuccessfully, CommonResources.UserText);
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, "User");
                    }
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
            }
            return response;
        }

        /// <summary>
        /// Returns one page of admin users for a Kendo grid. GridBinder turns the grid request into
        /// a filter string and sort info for the AdminUser module, and these go to the stored
        /// procedure together with the page number, page size and free-text search. The procedure
        /// returns the rows in table 0 and the total count in table 1.
        /// </summary>
        public async Task<ResponseViewModel> GetAllAdminUserAsync(GridRequestFilterModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                GridBinder _gridBinder;
                _gridBinder = new GridBinder(request.KendoDataSourceRequest, ModuleType.AdminUser);
                string filters = _gridBinder.GetFilterDescriptor();

                var sortOrder = String.Empty;
                // The sort is sent as "Member Direction" only when the grid names a sort column;
                // otherwise an empty string is passed.
                if (_gridBinder.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{_gridBinder.SortInfo.Member} {_gridBinder.SortInfo.Direction}";
                }
                SqlParameter[] parameters = new SqlParameter[]
                {
                new SqlParameter("@PageNumber", request.KendoDataSourceRequest.Page),
                new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
                new SqlParameter("@CustomSearch", (object?)request.CustomSearch ?? DBNull.Value),
                new SqlParameter("@Filters", (object?)filters ?? DBNull.Value),
                new SqlParameter("@SortOrder", (object?)sortOrder ?? DBNull.Value)
                };

                AdminUserDataModel perksData = new AdminUserDataModel();
                var dataset = await DbHelper.GetDataSet("sp_GetAllAdminUserList", CommandType.StoredProcedure, parameters, ConnectionString!);
                if (dataset is not null && dataset.Tables.Count > 0)
                {
                    perksData.AdminUserList = GlobalCode.ConvertToList<AdminUserListModel>(dataset.Tables[0]).ToList();
                    // The first cell of table 1 is the unpaged total the grid uses to work out its
                    // page count.
                    perksData.Total = Convert.ToInt32(dataset.Tables[1].Rows[0][0]);
                    response.Data = perksData;
                    response.Status = true;
                    response.Code = StatusCodes.Status200OK;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.UserText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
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
        /// Fetches one admin user by id. An empty first table gives 404, and only the first row is
        /// mapped.
        /// </summary>
        public async Task<ResponseViewModel> GetAdminUserByIdAsync(Guid id)
        {
            var response = new ResponseViewModel();

            try
            {
                SqlParameter[] parameters = new SqlParameter[]
                {
            new SqlParameter("@Id", id)
                };

                var dataset = await DbHelper.GetDataSet("sp_GetAdminUserById", CommandType.StoredProcedure, parameters, ConnectionString!);
                if (dataset is not null && dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0)
                {
                    var adminUserViewModel = GlobalCode.ConvertToList<AdminUserViewModel>(dataset.Tables[0]).FirstOrDefault();
                    response.Status = true;
                    response.Code = StatusCodes.Status200OK;
                    response.Data = adminUserViewModel;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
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
        /// Inserts an admin user through a stored procedure and, on success, emails a set-password
        /// invitation. The procedure reports its outcome in a Result column: a positive value with
        /// a NewUserId means created, -2 means the role was not found and -1 means the email is
        /// already taken.
        /// </summary>
        public async Task<ResponseViewModel> AddAdminUserAsync(AddAdminUserModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new[]
                {
                   new SqlParameter("@FirstName", model.FirstName),
                   new SqlParameter("@LastName", model.LastName),
                   new SqlParameter("@Email", model.Email),
                   new SqlParameter("@RoleId", model.RoleId),
                   new SqlParameter("@Phone", model.Phone),
                   new SqlParameter("@CreatedBy", model.CreatedBy)
               };

                DataTable resultDataTable = DbHelper.GetDataTable("sp_InsertAdminUser", CommandType.StoredProcedure, parameters, this.ConnectionString!);
                // No row back from the procedure is treated as a server error, since the Result
                // column is required for every other branch.
                if (resultDataTable == null || resultDataTable.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = StatusCodes.Status500InternalServerError;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    return response;
                }

                int result = resultDataTable.Rows[0].Field<int>("Result");
                // A null NewUserId becomes Guid.Empty, which the check below treats as a failed
                // insert.
                Guid newUserId = resultDataTable.Rows[0].Field<Guid?>("NewUserId") ?? Guid.Empty;

                // Both a positive Result and a real id are required before the invitation email
                // goes out; a Result that is not positive and not -1 or -2 leaves the response as
                // constructed.
                if (result > 0 && newUserId != Guid.Empty)
                {
                    // The invitation uses a fixed agency name, and ForNewAgency is false because
                    // an admin is being invited, not an agency.
                    string agencyName = "Quadanix";
                    string link = resultDataTable.Rows[0].Field<string>("InvitationLink");
                    var userData = new UserEmailActionModel
                    {
                        UserId = newUserId!,
                        FullName = $"{(model as AddAdminUserViewModel)!.FirstName} {(model as AddAdminUserViewModel)!.LastName}",
                        Email = (model as AddAdminUserViewModel)!.Email,
                        AgencyName = agencyName,
                        InvitationLink = link,
                        ForNewAgency = false
                    };
                    // If the email fails the user row already exists, so the caller gets
                    // EmailSentFailedMsg (500) even though the insert succeeded;
                    // ResendInvitationLink can send it again.
                    var _isSendEmail = await _commonRepository.SendUserSetPasswordLinkEmail(userData);
                    if (_isSendEmail)
                    {
                        response.Status = true;
                        response.Code = StatusCodes.Status200OK;
                        response.Message = CommonResources.UserInvitationEmailSuccess;
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status500InternalServerError;
                        response.Message = CommonResources.EmailSentFailedMsg;
                    }
                }
                else if (result == -2)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.RoleText);
                }
                else if (result == -1)
                {
                    response.Status = false;
                    response.Code = StatusCodes.Status409Conflict;
                    response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.EmailText);
                }
            }
            catch (Exception)
            {
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                response.Status = false;
            }
            return response;
        }

        /// <summary>
        /// Re-sends the set-password invitation for an existing admin. The stored procedure returns
        /// the name, email and invitation link with a Result code: a positive value sends the
        /// email, -1 means no such user (404) and -2 means the invitation was already accepted
        /// (400).
        /// </summary>
        public async Task<ResponseViewModel> ResendInvitationLink(Guid userid)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new[]
                {
                   new SqlParameter("@UserId", userid)
               };

                DataTable resultDataTable = DbHelper.GetDataTable("[sp_GetAdminUserDataForResendInvitation]", CommandType.StoredProcedure, parameters, this.ConnectionString!);
                if (resultDataTable == null || resultDataTable.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = StatusCodes.Status500InternalServerError;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    return response;
                }

                int result = resultDataTable.Rows[0].Field<int>("Result");

                if (result > 0)
                {
                    // A null name or email becomes an empty string, while a null link is passed on
                    // as-is to the email model.
                    string username = resultDataTable.Rows[0].Field<string>("UserName") ?? string.Empty;
                    string email = resultDataTable.Rows[0].Field<string>("Email") ?? string.Empty;
                    string agencyName = "Quadanix";
                    string link = resultDataTable.Rows[0].Field<string>("InvitationLink");
                    var userData = new UserEmailActionModel
                    {
                        UserId = userid,
                        FullName = username,
                        Email = email,
                        AgencyName = agencyName,
                        InvitationLink = link,
                        ForNewAgency = false
                    };
                    var _isSendEmail = await _commonRepository.SendUserSetPasswordLinkEmail(userData);
                    if (_isSendEmail)
                    {
                        response.Status = true;
                        response.Code = StatusCodes.Status200OK;
                        response.Message = CommonResources.InvitationResendSuccess;
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status500InternalServerError;
                        response.Message = CommonResources.EmailSentFailedMsg;
                    }
                }
                else if (result == -1)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                }
                else if (result == -2)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvitationAlreadyAccepted;
                }
            }
            catch (Exception)
            {
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                response.Status = false;
            }
            return response;
        }

        public async Task<ResponseViewModel> UpdateAdminUserAsync(UpdateAdminUserModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter returnCodeParam = new SqlParameter("@ReturnCode", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };
                var parameters = new[]
                {
                   new SqlParameter("@Id", model.Id),
                   new SqlParameter("@FirstName", model.FirstName),
                   new SqlParameter("@LastName", model.LastName),
                   new SqlParameter("@Email", model.Email),
                   new SqlParameter("@RoleId", model.RoleId),
                   new SqlParameter("@Phone", model.Phone),
                   new SqlParameter("@UpdatedBy", model.UpdatedBy),
                   returnCodeParam
               };
                // The scalar result is ignored; only the output parameter, read after the call,
                // decides the response.
                DbHelper.ExecuteScalar("sp_UpdateAdminUser", CommandType.StoredProcedure, parameters, ConnectionString!);
                int returnCode = (int)returnCodeParam.Value;
                if (returnCode == -1)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                }
                else if (returnCode == 1)
                {
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.UpdatedSuccessfully, CommonResources.UserText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.UnexpectedErrorMessage;
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Soft-deletes an admin by setting its status to Delete through the same procedure used
        /// for status changes, so the row stays in the table and Login then reports it as not
        /// found. Here the outcome comes from the procedure's RETURN value, not from an output
        /// parameter: -1 means not found, 1 means success.
        /// </summary>
        public async Task<ResponseViewModel> DeleteAdminUserAsync(Guid Id, Guid UpdatedBy)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new[]
                {
                   new SqlParameter("@Status", Enums.Status.Delete),
                   new SqlParameter("@Id", Id),
                   new SqlParameter("@UpdatedBy", UpdatedBy),
               };
                // A ReturnValue parameter needs no name and receives the integer the procedure
                // returns; it is appended last to the other parameters.
                var returnCodeParam = new SqlParameter
                {
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                };
                var finalParameters = parameters.Concat(new[] { returnCodeParam }).ToArray();

                DbHelper.ExecuteNonQuery("sp_UpdateAdminUserStatus", CommandType.StoredProcedure, finalParameters, ConnectionString!);
                int returnCode = (int)returnCodeParam.Value;
                if (returnCode == -1)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                }
                else if (returnCode == 1)
                {
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.UserText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.UnexpectedErrorMessage;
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
        /// Sets any status value supplied by the caller through sp_UpdateAdminUserStatus, with the
        /// same RETURN-value codes as DeleteAdminUserAsync: -1 means not found (400), 1 means
        /// updated (200), and anything else gives 500.
        /// </summary>
        public async Task<ResponseViewModel> UpdateAdminUserStatusAsync(UpdateStatusModel model, Guid UpdatedBy)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new[]
                {
                   new SqlParameter("@Status", model.Status),
                   new SqlParameter("@Id", model.Id),
                   new SqlParameter("@UpdatedBy", UpdatedBy),
               };
                var returnCodeParam = new SqlParameter
                {
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                };
                var finalParameters = parameters.Concat(new[] { returnCodeParam }).ToArray();

                DbHelper.ExecuteNonQuery("sp_UpdateAdminUserStatus", CommandType.StoredProcedure, finalParameters, ConnectionString!);
                int returnCode = (int)returnCodeParam.Value;
                if (returnCode == -1)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                }
                else if (returnCode == 1)
                {
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.StatusUpdatedSuccessfully, CommonResources.UserText);
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.UnexpectedErrorMessage;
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
        /// Accepts an invitation by setting the user's first password. The token is decrypted to
        /// the user's id, so a token that does not decrypt to a GUID throws and is reported as 500.
        /// An accepted invitation is refused. A past expiry marks the invitation Expired. Otherwise
        /// the account is activated with the encrypted password.
        /// </summary>
        public async Task<ResponseViewModel> SetInviteAdminUserPasswordAsync(SetInviteUserPasswordRequestModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                string decodedToken = System.Web.HttpUtility.UrlDecode(request.Token);
                string userIdString = AesEncryption.Decrypt(request.Token, "", "");
                // Guid.Parse throws FormatException on text that is not a GUID, which the catch
                // turns into a 500 response.
                Guid userId = Guid.Parse(userIdString);
                string encryptedPassword = AesEncryption.Encrypt(request.Password, "", "");

                var adminUser = await _context!.AdminUsers.Where(x => x.Id == userId).FirstOrDefaultAsync();

                if (adminUser is not null)
                {
                    // A stored InvitationStatus of 1 is refused as already accepted, and nothing
                    // but the audit fields is changed.
                    if (adminUser.InvitationStatus == 1)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status400BadRequest;
                        response.Message = CommonResources.InvitationAlreadyAccepted;
                    }
                    else if (adminUser.InvitationExpiryDate < DateTime.UtcNow)
                    {
                        adminUser.InvitationStatus = (byte)Enums.InvitationStatus.Expired;
                        response.Status = false;
                        response.Code = StatusCodes.Status400BadRequest;
                        response.Message = CommonResources.InvitationLinkExpired;
                    }
                    else
                    {
                        // Activating the account and storing the password together is what lets
                        // Login accept this user afterwards.
                        adminUser.Status = (byte)Enums.Status.Active;
                        adminUser.Password = encryptedPassword;
                        adminUser.InvitationStatus = (byte)Enums.InvitationStatus.Accepted;
                        response.Code = StatusCodes.Status200OK;
                        response.Message = string.Format(CommonResources.PasswordSetSuccessfully, CommonResources.UserText);
                    }
                    // The audit fields are set and saved in every branch where the user exists,
                    // with the user recorded as their own updater.
                    adminUser.UpdatedOn = DateTime.UtcNow;
                    adminUser.UpdatedBy = userId;
                    await _context!.SaveChangesAsync();
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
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
        /// Returns a reduced profile (id, names, email, phone) built from the same procedure as
        /// GetAdminUserByIdAsync, wrapped in a ServiceViewModel.
        /// </summary>
        public async Task<ResponseViewModel> GetProfileByIdAsync(Guid userId)
        {
            var response = new ResponseViewModel();

            try
            {
                SqlParameter[] parameters = new SqlParameter[]
                {
                    new SqlParameter("@Id", userId)
                };

                var dataset = await DbHelper.GetDataSet("sp_GetAdminUserById", CommandType.StoredProcedure, parameters, ConnectionString!);
                if (dataset is not null && dataset.Tables.Count > 0 && dataset.Tables[0].Rows.Count > 0)
                {
                    var adminUserViewModel = GlobalCode.ConvertToList<AdminUserViewModel>(dataset.Tables[0]).FirstOrDefault();
                    var profile = new AdminUserProfileViewModel
                    {
                        Id = adminUserViewModel.Id,
                        FirstName = adminUserViewModel.FirstName,
                        LastName = adminUserViewModel.LastName,
                        Email = adminUserViewModel.Email,
                        Phone = adminUserViewModel.Phone
                    };
                    response.Data = new ServiceViewModel<AdminUserProfileViewModel>(profile);
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.UserText);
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

        /// <summary>
        /// Changes the password of an active admin. The current password must match the decrypted
        /// stored one and the new one must differ, and the new value is stored encrypted with audit
        /// fields set. Users who are not active are reported as not found.
        /// </summary>
        public async Task<ResponseViewModel> ChangeUserPassword(Guid userId, UserChangePassRequestModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                var user = await _context!.AdminUsers.FirstOrDefaultAsync(u => u.Id == userId && u.Status == (byte)Enums.Status.Active);
                if (user is null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "User");
                    return response;
                }

                // A null stored password becomes an empty string, which the next check rejects as
                // an invalid current password.
                string existingPassword = user.Password != null ? AesEncryption.Decrypt(user.Password, "", "") : string.Empty;

                if (string.IsNullOrEmpty(existingPassword) || model.CurrentPassword != existingPassword)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvalidCurrentPassword;
                    return response;
                }
                // This comparison runs only after the current password has matched, so it also
                // means the new password equals the submitted current one.
                if (model.NewPassword == existingPassword)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.CurrentPassword_NewPasswordSameMsg;
                    return response;
                }

                user.Password = AesEncryption.Encrypt(model.NewPassword, "", "");
                user.UpdatedBy = userId;
                user.UpdatedOn = DateTime.UtcNow;

                await _context.SaveChangesAsync();

                response.Status = true;
                response.Code = 200;
                response.Message = string.Format(CommonResources.PasswordChangedSuccessfully, "User");
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                // This method returns the exception's own message, whereas the other methods
                // return a fixed resource string.
                response.Message = ex.Message;
            }
            return response;
        }
    }
}
