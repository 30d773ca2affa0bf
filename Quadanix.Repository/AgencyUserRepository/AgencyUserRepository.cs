/*
 * Manages agency user accounts: login, paged listing, lookup, creation with an invitation email,
 * update, soft delete, status change, password-reset codes, invitation acceptance, profile lookup,
 * password change and resending invitations. Most reads and writes go through stored procedures
 * run by DbHelper with the connection string read once in the constructor, while the reset-code,
 * password and invitation flows load and save entities through the EF context. Each public method
 * builds its own ResponseViewModel, turns stored-procedure result codes or entity checks into a
 * status, an HTTP-style code and a resource message, and catches any exception as a 500 response.
 * Password reset needs two calls in order: AgencySendPasswordResetCode emails and stores a code,
 * then ResetPassword checks and consumes it. Invitation emails are sent through the common
 * repository, and reset-code emails through the email helper.
 */
using Quadanix.Interface.Repository.AgencyUserRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.TokenRepository;
using Quadanix.Library.Enumeration;
using Quadanix.Library.Models;
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.DataLayer.QuadanixContext;
using Kendo.Mvc.Extensions;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.Data;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;


namespace Quadanix.Repository.AgencyUserRepository
{
    public class AgencyUserRepository : IAgencyUserRepository
    {
        private readonly ILogger<AgencyUserRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly ITokenRepository _tokenRepository;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Connection string used by every DbHelper call in this class; it is fixed for the
        /// repository's lifetime.
        /// </summary>
        private readonly string ConnectionString;
        /// <summary>
        /// Reads email templates and sends the reset-code email; invitation emails go through
        /// _commonRepository instead.
        /// </summary>
        private readonly EmailHelper _mailHelper;
        /// <summary>
        /// Only WebRootPath is used, to locate the email template folder.
        /// </summary>
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly ICommonRepository _commonRepository;
        public AgencyUserRepository(ILogger<AgencyUserRepository> logger, QuadanixContext context,
        ITokenRepository tokenRepository, IConfiguration configuration,
        EmailHelper mailHelper, IWebHostEnvironment webHostEnvironment, ICommonRepository commonRepository)
        {
            _logger = logger;
            _context = context;
            _tokenRepository = tokenRepository;
            _configuration = configuration;
            // GetConnectionString returns null when "DefaultConnection" is absent, so a missing
            // setting makes construction throw instead of every later query failing.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
            _mailHelper = mailHelper;
            _hostingEnvironment = webHostEnvironment;
            _commonRepository = commonRepository;
        }

        /// <summary>
        /// Fetches the user by email through a stored procedure, then applies checks in a fixed
        /// order and returns on the first failure: stored password present, password matches,
        /// agency active, account not deleted, account not inactive. Because the password is
        /// checked first, a wrong password on a deleted account reports the password error rather
        /// than 404. On success the response data comes from SetLoginResponseModel.
        /// </summary>
        public async Task<ResponseViewModel> Login(AgencyLoginModel request)
        {
            var response = new ResponseViewModel();

            try
            {
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@Email", request.Email)
                };

                // The procedure is expected to return the user row in the first table and the
                // user's form permissions in the second.
                var data = await DbHelper.GetDataSet("sp_GetAgencyUserDataForLogin", CommandType.StoredProcedure, parameters, ConnectionString);

                // A null or table-less data set is reported as an inactive user with 403, not as
                // not-found.
                if (data != null && data.Tables.Count > 0)
                {
                    // Only the first row is kept; when the first table is empty, user is null and
                    // the 404 branch below runs.
                    var user = GlobalCode.ConvertToList<AgencyLoginSPViewModel>(data.Tables[0]).FirstOrDefault();
                    var menuPermissions = GlobalCode.ConvertToList<UserFormPermissionModel>(data.Tables[1]).ToList();

                    if (user != null)
                    {
                        if (user.Password != null)
                        {
                            // The stored password is reversibly encrypted, so it is decrypted and
                            // compared with the submitted text using !=, which is an exact,
                            // case-sensitive ordinal comparison.
                            var password = AesEncryption.Decrypt(user.Password, "", "");
                            if (request.Password != password)
                            {
                                response.Status = false;
                                response.Code = 403;
                                response.Message = CommonResources.InvalidPasswordErrorMsg;
                                return response;
                            }
                        }
                        else
                        {
                            // A null stored password means no password has been set yet;
                            // SetInviteUserPasswordAsync is where an invited user's password is
                            // first written.
                            response.Status = false;
                            response.Code = 403;
                            response.Message = string.Format(CommonResources.UserAccountSetupNotCompleted, CommonResources.AgencyText.ToLower());
                            return response;
                        }

                        // Only the value 0 counts as an inactive agency; any other value passes.
                        if (user.IsAgencyActive == 0)
                        {
                            response.Status = false;
                            response.Code = 403;
                            response.Message = CommonResources.AgencyNotActivated;
                            return response;
                        }

                        // Deleted accounts get 404 so they appear not to exist, while inactive
                        // ones below get 403 Access Denied.
                        if (user.Status == (byte)Status.Delete)
                        {
                            response.Status = false;
                            response.Message = string.Format(CommonResources.NotFound, "Account");
                            response.Code = 404;
                            return response;
                        }

                        if (user.Status == (byte)Status.Inactive)
                        {
                            response.Status = false;
                            response.Message = CommonResources.AccessDenied;
                            response.Code = 403;
                            return response;
                        }

                        // When the user's RoleId is not positive, SetLoginResponseModel returns
                        // null, so Data is null while the success message is still set.
                        response.Data = await SetLoginResponseModel(user, menuPermissions);
                        response.Message = CommonResources.LoginSuccessMsg;
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                        return response;
                    }
                }
                else
                {
                    response.Status = false;
                    response.Code = 403;
                    response.Message = CommonResources.InActiveUser;
                    return response;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in Login");
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
            }

            return response;
        }

        /// <summary>
        /// Copies the login row into a claims model, asks the token repository for an agency-user
        /// token built from those claims, and packs the token with the name, email, image path,
        /// menu permissions and agency name. With RoleId zero or negative no token is generated and
        /// null is returned.
        /// </summary>
        private async Task<UserLoginResponseModel> SetLoginResponseModel(AgencyLoginSPViewModel user, List<UserFormPermissionModel> menuPermissions)
        {
            var claims = new UserClaimModel
            {
                UserId = user.Id,
                FirstName = user.FirstName,
                LastName = user.LastName,
                Email = user.Email,
                RoleId = user.RoleId,
                RoleName = user.RoleName,
                ProfileImagePath = user.ProfileImagePath,
                AgencyId = user.AgencyId
            };
            if (user.RoleId > 0)
            {
                claims.RoleId = user.RoleId;
                claims.RoleName = user.RoleName;
                // The token is built only from the claims object, so any claim the token must
                // carry has to be set on claims before this call.
                var token = _tokenRepository.GenerateTokenForAgencyUsers(claims);

                var loginResponse = new UserLoginResponseModel
                {
                    UserId = claims.UserId,
                    Token = token,
                    FirstName = claims.FirstName,
                    LastName = claims.LastName,
                    Email = claims.Email,
                    ProfileImagePath = claims.ProfileImagePath,
                    MenuPermissions = menuPermissions,
                    AgencyName = user.AgencyName
                };

                return loginResponse;
            }
            return null;
        }

        /// <summary>
        /// Returns one page of users for the agency given by request.Id. GridBinder turns the grid
        /// request into a filter string and a sort member and direction; the stored procedure
        /// returns the page rows in its first table and the total row count in the second, and both
        /// go into the response for grid paging.
        /// </summary>
        public async Task<ResponseViewModel> GetAllAgencyUserAsync(GridRequestFilterWithIdModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                var gridBinder = new GridBinder(request.KendoDataSourceRequest, ModuleType.AgencyUser);

                var filterQuery = gridBinder.GetFilterDescriptor();
                var sortOrder = string.Empty;
                // With a sort member, sortOrder becomes the member and direction joined by a
                // space, for example a member of FirstName gives "FirstName " followed by the
                // direction's text. Without one it stays an empty string, so @SortOrder below
                // receives "" rather than DBNull.
                if (gridBinder.SortInfo.Member.HasValue())
                {
                    sortOrder = $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}";
                }
                // DBNull.Value is used for missing values because a SqlParameter whose Value is
                // null is sent as not supplied instead of as SQL NULL.
                var parameters = new SqlParameter[]
                {
                     new SqlParameter("@PageNumber", request.KendoDataSourceRequest.Page),
                     new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
                     new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                     new SqlParameter("@Filters", filterQuery ?? (object)DBNull.Value),
                     new SqlParameter("@SortOrder", sortOrder ?? (object)DBNull.Value),
                      new SqlParameter("@AgencyId", request.Id)
                };

                var perksData = new AgencyUserDataModel();


                var data = await DbHelper.GetDataSet("sp_GetAllAgencyUserList", CommandType.StoredProcedure, parameters, ConnectionString);
                // A null or empty data set gives 404; an agency with no users but a valid result
                // set still returns 200 with an empty list.
                if (data != null && data.Tables.Count > 0)
                {
                    perksData.AgencyUserList = GlobalCode.ConvertToList<AgencyUserListModel>(data.Tables[0]).ToList();


                    // The total is the scalar in the first row and column of the second table; it
                    // counts all matching users, not just the current page.
                    perksData.Total = Convert.ToInt32(data.Tables[1].Rows[0][0]);
                    response.Data = perksData;
                    response.Status = true;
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
            catch (Exception)
            {

                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// Loads a single user by id for editing. It shares its stored procedure with
        /// GetProfileByIdAsync but maps the row to a different view model and sets no message on
        /// success.
        /// </summary>
        public async Task<ResponseViewModel> GetAgencyUserByIdAsync(Guid id)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@Id", id)
                };

                var data = await DbHelper.GetDataSet("sp_GetAgencyUserById", CommandType.StoredProcedure, parameters, ConnectionString);
                // Requires at least one row, so an unknown id gives 404 rather than a 200 with
                // null data.
                if (data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                {
                    var perkData = GlobalCode.ConvertToList<AgencyUserViewModel>(data.Tables[0]).FirstOrDefault();


                    response.Status = true;
                    response.Code = 200;

                    response.Data = perkData;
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
        /// Inserts a user through a stored procedure that returns one row with Result, NewUserId,
        /// AgencyName and InvitationLink, then emails an invitation to set a password. The insert
        /// is already committed when the email is sent, so an email failure returns 500 with the
        /// new user still in place.
        /// </summary>
        public async Task<ResponseViewModel> AddAgencyUserAsync(AddAgencyUserModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@FirstName", model.FirstName),
                    new SqlParameter("@LastName", model.LastName),
                    new SqlParameter("@Email", model.Email),
                    new SqlParameter("@RoleId", model.RoleId),
                    new SqlParameter("@Phone", model.Phone),
                    new SqlParameter("@CreatedBy", model.CreatedBy),
                    new SqlParameter("@AgencyId", model.AgencyId)
                };

                // Runs synchronously; the data table holds the single status row described above.
                var data = DbHelper.GetDataTable("sp_InsertAgencyUser", CommandType.StoredProcedure, parameters, ConnectionString);
                if (data == null || data.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                }
                else
                {
                    // Field<int> throws if Result is DBNull, which ends in the catch and a 500
                    // response.
                    int result = data.Rows[0].Field<int>("Result");
                    // A null NewUserId becomes Guid.Empty, which sends control to the result-code
                    // switch even if Result is positive; in that case no case matches and the
                    // response keeps its initial values.
                    Guid newUserId = data.Rows[0].Field<Guid?>("NewUserId") ?? Guid.Empty;
                    if (result > 0 && newUserId != Guid.Empty)
                    {
                        // AgencyName and InvitationLink come from the same row and are passed to
                        // the email unchanged, so they may be null if the procedure returns nulls.
                        string agencyName = data.Rows[0].Field<string>("AgencyName");
                        string invitationLink = data.Rows[0].Field<string>("InvitationLink");

                        var emailModel = new UserEmailActionModel
                        {
                            UserId = newUserId,
                            FullName = model.FirstName + " " + model.LastName,
                            Email = model.Email,
                            AgencyName = agencyName,
                            InvitationLink = invitationLink,
                            ForNewAgency = false
                        };

                        // ForNewAgency is false because the user joins an existing agency; the
                        // bool result decides between the invitation success message and the email
                        // failure message.
                        if (await _commonRepository.SendUserSetPasswordLinkEmail(emailModel))
                        {
                            response.Status = true;
                            response.Code = 200;
                            response.Message = CommonResources.UserInvitationEmailSuccess;
                        }
                        else
                        {
                            response.Status = false;
                            response.Code = 500;
                            response.Message = CommonResources.EmailSentFailedMsg;
                        }
                    }
                    else
                    {
                        // Stored-procedure result codes: -1 means the email is already taken
                        // (409), -2 the agency was not found and -3 the role was not found (both
                        // 404). Other non-positive values match no case and leave the response at
                        // its initial values.
                        switch (result)
                        {
                            case -1:
                                response.Status = false;
                                response.Code = 409;
                                response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.EmailText);
                                break;
                            case -2:
                                response.Status = false;
                                response.Code = 404;
                                response.Message = string.Format(CommonResources.NotFound, CommonResources.AgencyText);
                                break;
                            case -3:
                                response.Status = false;
                                response.Code = 404;
                                response.Message = string.Format(CommonResources.NotFound, CommonResources.RoleText);
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                response.Status = false;
            }
            return response;
        }

        public async Task<ResponseViewModel> UpdateAgencyUserAsync(UpdateAgencyUserModel model)
        {
            var response = new ResponseViewModel();
            // The output parameter object is kept in a variable so its Value can be read after the
            // call; ADO.NET fills it only once the command has finished.
            SqlParameter returnCodeParam = new SqlParameter("@ReturnCode", SqlDbType.Int)
            {
                Direction = ParameterDirection.Output
            };
            try
            {
                var parameters = new SqlParameter[]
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

                // The scalar result is discarded; only the output parameter carries the outcome.
                DbHelper.ExecuteScalar("sp_UpdateAgencyUser", CommandType.StoredProcedure, parameters, ConnectionString);

                // The cast throws if the procedure leaves @ReturnCode unset (DBNull), which ends
                // in the catch with the generic error message instead of the default case.
                int result = (int)returnCodeParam.Value;

                switch (result)
                {


                    case 1:
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.UpdatedSuccessfully, CommonResources.UserText);
                        break;
                    case -1:
                        response.Status = false;
                        response.Code = 400;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                        break;
                    case -2:
                        response.Status = false;
                        response.Code = 409;
                        response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.EmailText);
                        break;
                    default:
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.UnexpectedErrorMessage;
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
        /// <summary>
        /// Soft-deletes a user by calling the shared status procedure with the Delete status, then
        /// maps the procedure's RETURN value: 1 deleted, -1 user not found (400), anything else
        /// 500. Deleted users are then reported as not found by Login.
        /// </summary>
        public async Task<ResponseViewModel> DeleteAgencyUserAsync(Guid Id, Guid UpdatedBy)
        {
            var response = new ResponseViewModel();
            try
            {
                var paramsDelete = new[]
                {
                    new SqlParameter("@Status", Enums.Status.Delete),
                    new SqlParameter("@Id", Id),
                    new SqlParameter("@UpdatedBy", UpdatedBy)
                };

                // Add the return value parameter
                var returnCodeParam = new SqlParameter
                {
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                };
                // The return-value parameter is unnamed; ADO.NET fills it from the procedure's
                // RETURN statement, so its position in the array does not matter.
                var parameters = paramsDelete.Concat(new[] { returnCodeParam }).ToArray();



                DbHelper.ExecuteNonQuery("sp_UpdateAgencyUserStatus", CommandType.StoredProcedure, parameters, ConnectionString);

                // Read only after ExecuteNonQuery completes, when the return value has been
                // populated.
                int result = (int)returnCodeParam.Value;

                switch (result)
                {
                    case 1:
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.UserText);
                        break;
                    case -1:
                        response.Status = false;
                        response.Code = 400;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                        break;
                    default:
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.UnexpectedErrorMessage;
                        break;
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
        /// Same stored procedure and RETURN-value handling as DeleteAgencyUserAsync, except that
        /// the status comes from the model and success reports a status update. Login later rejects
        /// users whose status is inactive or deleted.
        /// </summary>
        public async Task<ResponseViewModel> UpdateAgencyUserStatusAsync(UpdateAgencyUserStausModel model, Guid UpdatedBy)
        {
            var response = new ResponseViewModel();
            try
            {
                var paramsDelete = new[]
                {
                    new SqlParameter("@Status", model.Status),
                    new SqlParameter("@Id", model.Id),
                    new SqlParameter("@UpdatedBy", UpdatedBy)
                };

                // Add the return value parameter
                var returnCodeParam = new SqlParameter
                {
                    Direction = ParameterDirection.ReturnValue,
                    SqlDbType = SqlDbType.Int
                };
                var parameters = paramsDelete.Concat(new[] { returnCodeParam }).ToArray();



                DbHelper.ExecuteNonQuery("sp_UpdateAgencyUserStatus", CommandType.StoredProcedure, parameters, ConnectionString);

                int result = (int)returnCodeParam.Value;

                switch (result)
                {
                    case 1:
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.StatusUpdatedSuccessfully, CommonResources.UserText);
                        break;
                    case -1:
                        response.Status = false;
                        response.Code = 400;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                        break;
                    default:
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.UnexpectedErrorMessage;
                        break;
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
        /// Emails a password-reset code and records it. The stored procedure reports NotFound
        /// through an output parameter and otherwise returns user details in the first table and
        /// any existing code in the second. A new six-character code is generated unless the caller
        /// asks to resend the existing one. Stored codes change only after the email is sent
        /// successfully.
        /// </summary>
        public async Task<ResponseViewModel> AgencySendPasswordResetCode(AgencyResendVerificationCode resendVerificationCodeModel)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter returnCodeParam = new SqlParameter("@ReturnCode", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@Email", resendVerificationCodeModel.Email),
                    new SqlParameter("@CurrentDate", DateTime.UtcNow),
                    new SqlParameter("@Verificationcodetype", (byte)2),
                    returnCodeParam
                };

                var data = await DbHelper.GetDataSet("sp_GetAgencyUserVerificationCodeByEmail", CommandType.StoredProcedure, parameters, ConnectionString);

                // The output parameter is read after GetDataSet has finished, so it reflects the
                // procedure's final return code.
                int returnCode = (int)returnCodeParam.Value;
                if (returnCode == (int)Enums.SpReturnCode.NotFound)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "User");
                    return response;
                }
                
                if (data != null && data.Tables.Count > 0)
                {
                    var userDetails = GlobalCode.ConvertToList<ResetVerificationCodeSPModel>(data.Tables[0]).FirstOrDefault();
                    // The existing code from the second table is what gets emailed when
                    // IsSameCodeSend is true; it may be null if that table has no rows.
                    var verificationCode = GlobalCode.ConvertToList<ResetVerificationCodeSPModel>(data.Tables[1])?.FirstOrDefault()?.Verificationcode;

                    if (userDetails == null)
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, "User");
                        return response;
                    }

                    if (!resendVerificationCodeModel.IsSameCodeSend)
                    {
                        // Six characters drawn from uppercase letters and digits, replacing
                        // whatever code the procedure returned.
                        verificationCode = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");
                    }
                    else
                    {
                        // Resending requires the first table's code column to be non-null; the
                        // code placed in the email is still the one read from the second table.
                        if (userDetails.Verificationcode == null)
                        {
                            response.Status = false;
                            response.Code = 404;
                            response.Message = CommonResources.VerificationCodeExpired;
                            return response;
                        }
                    }

                    // The template is read from Content/EmailTemplates under the web root, and the
                    // #UserName# and #VerificationCode# placeholders are replaced with plain
                    // string substitution.
                    var body = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "SendPasswordResetEmail"));
                    body = body.Replace("#UserName#", userDetails.FirstName + " " + userDetails.LastName);
                    body = body.Replace("#VerificationCode#", verificationCode);

                    var mailRequest = new MailRequest
                    {
                        Subject = CommonResources.PasswordResetMailSubject,
                        SendTo = [resendVerificationCodeModel.Email],
                        Body = body
                    };

                    // Database changes happen only after the send succeeds, so a failed email
                    // leaves the previous reset codes untouched.
                    if (await _mailHelper.SendEmailAsync(mailRequest))
                    {
                        // Every earlier reset code for this user is removed, so only the new one
                        // stays valid.
                        var oldVerificationCode = _context.AgencyUserVerificationCodes.Where(x => x.Userid == userDetails.UserId && x.Verificationcodetype == (byte)VerificationCodeType.ResetPassword).ToList();
                        if (oldVerificationCode.Any())
                        {
                            _context.AgencyUserVerificationCodes.RemoveRange(oldVerificationCode);
                        }
                        // Expiry is now plus CodeExpiryMinutes, for example 15 gives a code valid
                        // for 15 minutes. With no settings row, expirationDate stays
                        // DateTime.MinValue, and a null setting gives 0 minutes; either way
                        // ResetPassword's Expirationdate > now filter finds the code already
                        // expired.
                        var setting = _context.Settings.FirstOrDefault();

                        DateTime expirationDate = default;

                        if (setting != null)
                        {
                            var currentDate = DateTime.UtcNow;
                            expirationDate = currentDate.AddMinutes(Convert.ToDouble(setting.CodeExpiryMinutes ?? 0));
                        }
                        var verificationCodeEntity = new AgencyUserVerificationCode
                        {
                            Userid = userDetails.UserId,
                            Verificationcode = verificationCode,
                            Verificationcodetype = (byte)VerificationCodeType.ResetPassword,
                            Expirationdate = expirationDate
                        };

                        _context.AgencyUserVerificationCodes.Add(verificationCodeEntity);
                        // One SaveChangesAsync commits the removal of old codes and the insert of
                        // the new one together.
                        await _context.SaveChangesAsync();

                        response.Message = CommonResources.EmailSentSuccessfully;
                    }
                    else
                    {
                        response.Status = false;
                        response.Message = CommonResources.SomethingWentWrongErrorMsg;
                        response.Code = 500;
                    }
                    return response;
                }

                // Reached only when the data set is null or has no tables.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                return response;
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
                return response;
            }

        }

        /// <summary>
        /// Second step of the reset flow. It confirms the email exists through a stored procedure,
        /// loads the user entity, takes the newest unexpired reset code, and requires an exact
        /// match with the submitted code. It also rejects a new password equal to the current one,
        /// then encrypts and saves the password and removes the used code so it cannot be used
        /// again.
        /// </summary>
        public async Task<ResponseViewModel> ResetPassword(AgencyUserResetPasswordModel resetPasswordModel)
        {
            var response = new ResponseViewModel();
            try
            {
                SqlParameter returnCodeParam = new SqlParameter("@ReturnCode", SqlDbType.Int)
                {
                    Direction = ParameterDirection.Output
                };

                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@Email", resetPasswordModel.Email),
                    returnCodeParam
                };
                var data = await DbHelper.GetDataSet("sp_CheckAgencyUserExistsByEmail", CommandType.StoredProcedure, parameters, ConnectionString);

                // NotFound from the output parameter stops early; other return codes carry on to
                // the data set checks.
                int returnCode = (int)returnCodeParam.Value;
                if (returnCode == (int)Enums.SpReturnCode.NotFound)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "User");
                    return response;
                }

                if (data != null && data.Tables.Count > 0)
                {
                    // A missing row gives a null userid, so the lookup below finds no user and the
                    // 404 branch runs.
                    var userid = GlobalCode.ConvertToList<ResetPasswordSPModel>(data.Tables[0])?.FirstOrDefault()?.UserId;
                    var user = _context.AgencyUsers.FirstOrDefault(u => u.Id == userid);
                    if (user != null)
                    {
                        // Only codes of the reset type with an expiry still in the future are
                        // considered, and the newest expiry wins if several remain.
                        var resetPasswordRequest = await _context.AgencyUserVerificationCodes.Where(x => x.Userid == user.Id && x.Verificationcodetype == (byte)VerificationCodeType.ResetPassword && x.Expirationdate > DateTime.UtcNow).OrderByDescending(x => x.Expirationdate).FirstOrDefaultAsync();
                        if (resetPasswordRequest == null)
                        {
                            return new ResponseViewModel
                            {
                                Status = false,
                                Code = 400,
                                Message = CommonResources.VerificationCodeExpired
                            };
                        }
                        // Ordinal comparison is case-sensitive, so "AB12CD" and "ab12cd" do not
                        // match.
                        if (!string.Equals(resetPasswordModel.VerificationCode, resetPasswordRequest.Verificationcode, StringComparison.Ordinal))
                        {
                            return new ResponseViewModel
                            {
                                Status = false,
                                Code = 404,
                                Message = CommonResources.incorrectverificationcode
                            };
                        }

                        // When no password is stored yet, the same-password check is skipped and
                        // the new password is simply set.
                        if (user.Password != null && AesEncryption.Decrypt(user.Password, "", "") == resetPasswordModel.Password)
                        {
                            response.Status = false;
                            response.Code = 400;
                            response.Message = CommonResources.PasswordCannotBeTheSame;
                            return response;
                        }
                        user.Password = AesEncryption.Encrypt(resetPasswordModel.Password, "", "");
                        // The user is recorded as their own updater, since the reset is done by
                        // the account holder.
                        user.UpdatedBy = user.Id;
                        user.UpdatedOn = DateTime.UtcNow;

                        _context.AgencyUserVerificationCodes.Remove(resetPasswordRequest);

                        // Saving the new password and deleting the used code in one call keeps
                        // them together: either both are applied or neither is.
                        await _context.SaveChangesAsync();

                        response.Message = string.Format(CommonResources.PasswordChangedSuccessfully, CommonResources.UserText);
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, "User");
                        return response;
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
        /// Accepts an invitation. The token decrypts to the user's id, and a malformed token throws
        /// during decrypt or Guid.Parse and returns 500. An already accepted invitation gives 400,
        /// and an expired one is marked Expired and gives 400. Otherwise the user and the user's
        /// agency are activated, the password is stored encrypted and the invitation is marked
        /// Accepted. UpdatedOn, UpdatedBy and SaveChangesAsync run in all three branches, so the
        /// Expired marking is saved too.
        /// </summary>
        public async Task<ResponseViewModel> SetInviteUserPasswordAsync(SetInviteUserPasswordRequestModel request)
          {
              var response = new ResponseViewModel();

              try
              {
                  var Token= AesEncryption.Decrypt(request.Token, "", "");
                  var userId = Guid.Parse(Token);
                  // Encrypted up front but written only in the valid-invite branch.
                  var encryptedPassword = AesEncryption.Encrypt(request.Password, "", "");

                  var user = await _context.AgencyUsers
                      .Where(x => x.Id == userId)
                      .FirstOrDefaultAsync();

                  if (user != null)
                  {
                      var currentStatus = user.InvitationStatus;

                      // Check if invite already accepted
                      if (currentStatus == (byte)Enums.InvitationStatus.Accepted)
                      {
                          response.Status = false;
                          response.Code = 400;
                          response.Message = CommonResources.InvitationAlreadyAccepted;
                      }
                      // Check if invite has expired
                      else if (user.InvitationExpiryDate < DateTime.UtcNow)
                      {

                          // This status change is saved by the shared SaveChangesAsync below even
                          // though the call reports failure.
                          user.InvitationStatus = (byte)Enums.InvitationStatus.Expired;
                          response.Status = false;
                          response.Code = 400;
                          response.Message = CommonResources.InvitationLinkExpired;
                      }
                      // Valid invite — activate agency and set password
                      else
                      {
                          // A missing agency does not stop the user from being activated; only the
                          // user changes are saved then.
                          var agency = await _context.Agencies.Where(x => x.Id == user.AgencyId).FirstOrDefaultAsync();
                          if (agency is not null)
                          {
                              agency.Status = (byte)Enums.Status.Active;
                              agency.UpdatedOn = DateTime.UtcNow;
                          }

                          user.Status = (byte)Enums.Status.Active;
                          user.Password = encryptedPassword;
                          user.InvitationStatus = (byte)Enums.InvitationStatus.Accepted;

                          response.Code = 200;
                          response.Message = string.Format(CommonResources.PasswordSetSuccessfully, CommonResources.UserText);
                      }

                      // Save common updates for all cases
                      user.UpdatedOn = DateTime.UtcNow;
                      // The user is recorded as their own updater, because accepting an invitation
                      // is done by the invited user.
                      user.UpdatedBy = userId;

                      await _context.SaveChangesAsync();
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
        /// Uses the same stored procedure as GetAgencyUserByIdAsync but maps to the profile view
        /// model. The result is wrapped in an anonymous object, so the serialized data has a
        /// UserProfile key around the fields.
        /// </summary>
        public async Task<ResponseViewModel> GetProfileByIdAsync(Guid userId)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@Id", userId)
                };

                var data = await DbHelper.GetDataSet("sp_GetAgencyUserById", CommandType.StoredProcedure, parameters, ConnectionString);
                // Needs at least one row; an unknown id gives 404.
                if (data != null && data.Tables.Count > 0 && data.Tables[0].Rows.Count > 0)
                {
                    var UserData = GlobalCode.ConvertToList<AgencyUserProfileViewModel>(data.Tables[0]).FirstOrDefault();

                    response.Status = true;
                    response.Code = 200;
                    response.Data = new { UserProfile = UserData };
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
        /// Changes the password of an active user after verifying the current one. Non-active users
        /// get 404. The stored password is decrypted and must equal CurrentPassword, and
        /// NewPassword must differ from it; the new password is then encrypted and saved.
        /// </summary>
        public async Task<ResponseViewModel> ChangeUserPassword(Guid userId, UserChangePassRequestModel model)
        {
            var response = new ResponseViewModel();

            try
            {
                var user = await _context.AgencyUsers
       .FirstOrDefaultAsync(u => u.Id == userId && u.Status == (byte)Enums.Status.Active);

                if (user == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, "User");
                    return response;
                }

                // A null stored password becomes an empty string, which the next check always
                // rejects, so users without a password cannot use this method.
                var currentDbPassword = user.Password != null ? AesEncryption.Decrypt(user.Password, "", "") : string.Empty;

                if (string.IsNullOrEmpty(currentDbPassword) || model.CurrentPassword != currentDbPassword)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvalidCurrentPassword;
                    return response;
                }

                // Compared with the decrypted stored password, which at this point equals
                // CurrentPassword.
                if (model.NewPassword == currentDbPassword)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.CurrentPassword_NewPasswordSameMsg;
                    return response;
                }

                // Encrypt new password and update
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
                response.Message = ex.Message;
            }

            return response;
        }

        /// <summary>
        /// Resends an invitation. The stored procedure receives the user id and the super-admin
        /// flag and returns one row whose Result decides the outcome: positive sends the email, -1
        /// user not found (404), -2 invitation already accepted (400), anything else 500. An empty
        /// result also gives 500.
        /// </summary>
        public async Task<ResponseViewModel> ResendInvitationMail(AgencyInvitationModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new SqlParameter[]
                {
            new SqlParameter("@Id", model.Id),
            new SqlParameter("@IsSuperAdmin", model.IsSuperAdmin)
                };

                // Square brackets around the procedure name are valid T-SQL quoting and do not
                // change which procedure runs.
                var datatable = DbHelper.GetDataTable("[sp_GetAgencyUserDetailsForResendInvitation]", CommandType.StoredProcedure, parameters, ConnectionString);
                if (datatable == null || datatable.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                }
                else
                {
                    // Field<int> throws on a DBNull Result, which ends in the catch and a 500
                    // response.
                    int result = datatable.Rows[0].Field<int>("Result");


                    if (result > 0)
                    {
                        // Null user id, name and email fall back to Guid.Empty and empty strings;
                        // agency name and link can still be null when passed to the email.
                        var userId = datatable.Rows[0].Field<Guid?>("UserId") ?? Guid.Empty;
                        var userName = datatable.Rows[0].Field<string>("UserName") ?? string.Empty;
                        var email = datatable.Rows[0].Field<string>("Email") ?? string.Empty;
                        var agencyName = datatable.Rows[0].Field<string>("AgencyName");
                        var invitationLink = datatable.Rows[0].Field<string>("InvitationLink");

                        var emailModel = new UserEmailActionModel
                        {
                            UserId = userId,
                            FullName = userName,
                            Email = email,
                            AgencyName = agencyName,
                            InvitationLink = invitationLink,
                            ForNewAgency = false
                        };

                        // The same email call as AddAgencyUserAsync, with ForNewAgency false; its
                        // bool result chooses between the resend success message and the email
                        // failure message.
                        if (await _commonRepository.SendUserSetPasswordLinkEmail(emailModel))
                        {
                            response.Status = true;
                            response.Code = 200;
                            response.Message = CommonResources.InvitationResendSuccess;
                        }
                        else
                        {
                            response.Status = false;
                            response.Code = 500;
                            response.Message = CommonResources.EmailSentFailedMsg;
                        }
                    }
                    else if (result == -1)
                    {
                        // No such user exists with the provided ID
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
                    else
                    {
                        // Unexpected result
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError("AgencyUserRepository : ResendInvitationMail : " + ex.Message);
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

    }
}
