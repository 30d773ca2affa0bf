/*
 * Handles client sign-in and onboarding: login, registration, email activation, resending
 * activation codes and sending password-reset codes. Most operations call a stored procedure
 * through DbHelper.GetDataSet with the configured connection string. They read a result code from
 * the first row of a returned table and turn each code into a ResponseViewModel carrying an HTTP
 * status and a resource message. The EF context is used separately, to upsert device tokens at
 * login and to store activation codes. Registration, an unverified login and an activation resend
 * all go through SendVerificationEmail, which fills an email template and records the code only
 * after the mail is sent. Each public operation catches exceptions and returns a generic
 * internal-error response instead of throwing.
 */
using System.Data;
using System.Net;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Microsoft.EntityFrameworkCore;
using Quadanix.Interface.Repository.TokenRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Microsoft.Data.SqlClient;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quadanix.Library.Models;
using Microsoft.AspNetCore.Hosting;
using System.IO;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Enumeration;
using Quadanix.Library.Resources;

namespace Quadanix.Repository.ClientRepository
{

    public partial class ClientRepository : IClientRepository
    {
        /// <summary>
        /// Only SendVerificationEmail writes to this logger; the catch blocks of the public methods
        /// return their error response without logging.
        /// </summary>
        private readonly ILogger<ClientRepository> _logger;
        /// <summary>
        /// EF context used for the device-token upsert in Login and for the raw stored-procedure
        /// call that stores activation codes. It is also handed to GenerateUniqueCodeAsync during
        /// registration.
        /// </summary>
        private readonly QuadanixContext _context;
        private readonly ITokenRepository _tokenRepository;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Raw connection string for the DbHelper stored-procedure calls, which take it directly
        /// instead of going through _context.
        /// </summary>
        private readonly string ConnectionString;
        /// <summary>
        /// Its WebRootPath is the base under which the Content/EmailTemplates files for activation
        /// and password-reset mails are read.
        /// </summary>
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly EmailHelper _mailHelper;
        private readonly ICommonRepository _commonRepository;
        private readonly INotificationRepository _notificationRepository;
        /// <summary>
        /// All collaborators are injected. The connection string is resolved here, so a missing
        /// DefaultConnection entry fails when the repository is built rather than on its first
        /// query.
        /// </summary>
        public ClientRepository(ILogger<ClientRepository> logger, IWebHostEnvironment hostEnvironment, EmailHelper mailHelper, QuadanixContext context, ITokenRepository tokenRepository, IConfiguration configuration, ICommonRepository commonRepository, INotificationRepository notificationRepository)
        {
            _logger = logger;
            _context = context;
            _tokenRepository = tokenRepository;
            _configuration = configuration;
            // Throws NullReferenceException with the text "ConnectionString" when the
            // configuration has no DefaultConnection entry.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException(nameof(ConnectionString));
            _hostingEnvironment = hostEnvironment;
            _mailHelper = mailHelper;
            _commonRepository = commonRepository;
            _notificationRepository = notificationRepository;
        }

        /// <summary>
        /// Authenticates a client by email and password and returns a ClientViewModel with an
        /// access token and app-access flags. On the way it resends activation mail to unverified
        /// accounts and registers the caller's push-notification device token. Each failed check
        /// returns early with its own status code.
        /// </summary>
        public async Task<ResponseViewModel> Login(ClientLoginRequestModel request)
        {
            ResponseViewModel response = new();
            try
            {
                // The lookup is by email only; the password is checked further down, in code,
                // against the decrypted stored value.
                SqlParameter[] parameters = {
                new SqlParameter("@Email", request.Email)
            };
                DataSet? ds = await DbHelper.GetDataSet("sp_GetClientLoginData", CommandType.StoredProcedure, parameters, ConnectionString);

                // Without at least one table there is neither a result code nor user data to read,
                // so this is reported as an internal error.
                if (ds == null || ds.Tables.Count == 0)
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.InternalServerError;
                    response.Message = CommonResources.CommonException;
                    return response;
                }
                // Where the result code sits depends on how many tables come back: with one table
                // it is in table 0, and with three it is in table 2. Any other count, such as two,
                // leaves result at 0 and is treated as not registered. For example, three tables
                // holding a user row, lead statuses and Result = 1 give result 1 and the method
                // continues.
                int result = 0;
                if (ds.Tables.Count > 0 && ds.Tables.Count == 1)
                {
                    result = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]);
                }
                else if (ds.Tables.Count == 3)
                {
                    result = Convert.ToInt32(ds.Tables[2].Rows[0]["Result"]);
                }
                // A zero result means the email matched no client; the caller gets 403 before any
                // user data is read.
                if (result == 0)
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.Forbidden;
                    response.Message = CommonResources.UserNotRegistered;
                    return response;
                }
                // Only the first row of table 0 is used; an empty table gives null and a 500
                // response.
                ClientLoginDataModel? userModel = GlobalCode.ConvertToList<ClientLoginDataModel>(ds.Tables[0]).FirstOrDefault();
                if (userModel == null)
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.InternalServerError;
                    response.Message = CommonResources.CommonException;
                    return response;
                }
                // The lead-status table is optional. Each of its rows contributes its LeadStatus
                // as an int, and when the table is missing an empty list is used, so the Contains
                // checks below simply come out false.
                if (ds.Tables.Count > 1  && ds.Tables[1].Rows.Count > 0)
                {
                    userModel.AgencyLeadStatusList = ds.Tables[1].AsEnumerable().Select(x => Convert.ToInt32(x["LeadStatus"])).ToList();
                }
                else
                {
                   userModel.AgencyLeadStatusList = new List<int>();
                }
                // Starts with identity fields only; profile fields and the token are added after
                // every check passes, while the unverified branch returns this partial object.
                ClientViewModel responseData = new ClientViewModel
                {
                    Id = userModel.Id,
                    UniqueId = userModel.UniqueId,
                    FirstName = userModel.FirstName,
                    LastName = userModel.LastName,
                    Email = userModel.Email
                };
                // The stored password is decrypted and compared to the submitted one with ordinal
                // string equality. A null stored password gives the same invalid-password 403, so
                // such an account cannot log in through this method.
                if (userModel.Password != null)
                {
                    string dbPass = AesEncryption.Decrypt(userModel.Password, "","");
                    if (request.Password != dbPass)
                    {
                        response.Status = false;
                        response.Code = (int)HttpStatusCode.Forbidden;
                        response.Message = CommonResources.InvalidPasswordErrorMsg;
                        return response;
                    }
                }
                else
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.Forbidden;
                    response.Message = CommonResources.InvalidPasswordErrorMsg;
                    return response;
                }

                // These status checks run after the password check, so the deleted, inactive and
                // unverified messages are returned only once the password has matched.
                if (userModel.Status == (byte)Enums.Status.Delete)
                {
                    response.Status = false;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.Account);
                    response.Code = (int)HttpStatusCode.NotFound;
                    return response;
                }
                // Inactive with a verified email means the account was switched off, giving 403;
                // inactive and unverified is handled by the next branch.
                if (userModel.Status == (byte)Enums.Status.Inactive && userModel.Isemailverified)
                {
                    response.Status = false;
                    response.Message = CommonResources.AccessDenied;
                    response.Code = (int)HttpStatusCode.Forbidden;
                    return response;
                }
                // Every login attempt by an unverified client mails a new activation code and
                // returns 426 with IsEmailVerified false and no token. The response is the same
                // whether or not the mail went out, since the send result is not checked.
                if (userModel.Status == (byte)Enums.Status.Inactive && !userModel.Isemailverified)
                {
                    ClientRegistrationResponse resendVerificationObj = new ClientRegistrationResponse
                    {
                        Id = userModel.Id,
                        FirstName = userModel.FirstName,
                        LastName = userModel.LastName,
                        Email = userModel.Email
                    };

                    await SendVerificationEmail(resendVerificationObj);

                    response.Status = false;
                    response.Message = CommonResources.UserNotVerified;
                    response.Code = (int)HttpStatusCode.UpgradeRequired;
                    responseData.IsEmailVerified = false;
                    response.Data = responseData;
                    return response;
                }

                // Generate JWT token
                UserClaimModel userClaim = new()
                {
                    UserId = responseData.Id,
                    FirstName = responseData.FirstName,
                    LastName = responseData.LastName,
                    Email = responseData.Email,
                    UniqueId = responseData.UniqueId,
                };
            
                // Profile fields are copied only on the success path, after the token claims were
                // built from the identity fields.
                responseData.ProfileImagePath = userModel.ProfilePhotoPath;
                responseData.Age = userModel.Age;
                responseData.Gender = userModel.Gender;
                //Generate Access Token
                responseData.Token = _tokenRepository.GenerateTokenForClientUsers(userClaim);
                // The profile counts as incomplete when any address part is blank or the state or
                // country id is null or not positive; for example, StateId 0 sets IsProfileUpdated
                // to false. Otherwise the flag keeps whatever value the view model gives it.
                if (string.IsNullOrWhiteSpace(userModel.Address) || string.IsNullOrWhiteSpace(userModel.City) || userModel.StateId == null || userModel.StateId <= 0 || userModel.CountryId == null || userModel.CountryId <= 0 || string.IsNullOrWhiteSpace(userModel.PostalCode))
                {
                    responseData.IsProfileUpdated = false;
                }

                List<int> AgencyLeadStatus = userModel.AgencyLeadStatusList;
                bool hasInvitationAccepted = userModel.HasInvitationAccepted;
                bool IsSubscriptionActive = userModel.IsSubscriptionActive;
                responseData.IsSubscriptionActive = IsSubscriptionActive;
                responseData.IsIndependentClient = userModel.IsIndependentClient;
                // Access is granted to an associated client that has a lead status of 2 or an
                // accepted invitation, or to an independent client with an active subscription.
                // For example, an associated client with statuses [1, 2] gets access, while an
                // independent client whose subscription is inactive does not.
                if ((userModel.IsAssociatedClient == true && (AgencyLeadStatus.Contains(2) || hasInvitationAccepted)) || (responseData.IsIndependentClient == true && IsSubscriptionActive == true))
                { 
                    responseData.HasAppAccess = true;
                }
                else
                {
                    responseData.HasAppAccess = false;
                }
                // A lead status of 0 anywhere in the list sets the association message; otherwise
                // the message is cleared to null.
                if (AgencyLeadStatus.Contains(0))
                {
                    responseData.AgencyAssociationStatusMsg = CommonResources.ClientAddAgency;
                }
                else
                {
                    responseData.AgencyAssociationStatusMsg = null;
                }

                // Device registration is optional; a null UserDeviceToken skips it and the login
                // still succeeds.
                if (request.UserDeviceToken != null)
                {
                    // DeviceType must equal one of the values listed for Enums.DeviceType.
                    // Otherwise the method returns 400 before touching the database, and the token
                    // already generated is not returned.
                    if (!GlobalCode.GetEnumList<Enums.DeviceType>().Where(x => x.Value == request.UserDeviceToken.DeviceType).Any())
                    {
                        response.Code = (int)HttpStatusCode.BadRequest;
                        response.Message = CommonResources.InvalidRequest;
                        return response;
                    }
                    
                    // An empty FCM token skips all device-token writes, so no SaveChangesAsync
                    // happens.
                    if (!string.IsNullOrEmpty(request.UserDeviceToken.FcmToken))
                    {
                        // Rows for the same DeviceId that belong to other users are removed, so a
                        // device stays linked only to the client who last logged in on it.
                        var existingTokens = _context.UserDeviceTokens.Where(x => x.DeviceId == request.UserDeviceToken.DeviceId && x.Userid != userModel.Id);
                        if (existingTokens != null && existingTokens.Any())
                        {
                            _context.UserDeviceTokens.RemoveRange(existingTokens);
                        }

                        // Upsert keyed on user and device: an existing row gets the new FCM token
                        // and a refreshed CreatedOn, and otherwise a new row is added with the
                        // Client user type and the app version.
                        var deviceToken = await _context.UserDeviceTokens.FirstOrDefaultAsync(x => x.Userid == userModel.Id && x.DeviceId == request.UserDeviceToken.DeviceId);
                        if (deviceToken != null)
                        {
                            deviceToken.FcmToken = request.UserDeviceToken.FcmToken;
                            deviceToken.CreatedOn = DateTime.UtcNow;
                        }
                        else
                        {
                            _context.UserDeviceTokens.Add(new()
                            {
                                Userid = userModel.Id,
                                Usertype = (byte)Enums.UserType.Client,
                                DeviceId = request.UserDeviceToken.DeviceId,
                                Devicetype = request.UserDeviceToken.DeviceType,
                                FcmToken = request.UserDeviceToken.FcmToken,
                                CurrentAppVersion = request.UserDeviceToken.CurrentAppVersion,
                                CreatedOn = DateTime.UtcNow
                            });
                        }
                        // One save commits the removals together with the insert or update.
                        await _context.SaveChangesAsync();
                    }
                }

                    // Reached after the device-token step, or directly when no usable device token
                    // was sent.
                    response.Status = true;
                response.Code = (int)HttpStatusCode.OK;
                response.Data = responseData;
                response.Message = CommonResources.LoginSuccessMsg;
            }
            catch
            {
                // Any exception, from the stored procedure, from decryption or from the database
                // save, becomes a generic 500.
                response.Status = false;
                response.Code = (int)HttpStatusCode.InternalServerError;
                response.Message = CommonResources.CommonException;
            }
            return response;
        }

        /// <summary>
        /// Creates a client account through sp_ClientRegistration and then mails an activation
        /// code. The response reports success only when that mail was sent.
        /// </summary>
        public async Task<ResponseViewModel> Registration(ClientRegistrationRequest userRegistration)
        {
            ResponseViewModel response = new();
            try
            {
                // The password is stored encrypted with the same AesEncryption arguments that
                // Login uses to decrypt it, so the two calls must stay in step.
                string encryptedPassword = AesEncryption.Encrypt(userRegistration.Password,"","");
                // The unique code is built from the trimmed first and last names, and the shared
                // context and the Client user type are passed along with them.
                string uniqueCode = await _commonRepository.GenerateUniqueCodeAsync(userRegistration.FirstName.Trim(), userRegistration.LastName.Trim(),_context,(byte)Enums.UserType.Client);
                // Names and email are trimmed before storage; a null MiddleName is sent as DBNull
                // so that the parameter is still supplied.
                SqlParameter[] parameters = {
                    new SqlParameter("@FirstName", userRegistration.FirstName.Trim()),
                    new SqlParameter("@MiddleName", (userRegistration.MiddleName?.Trim()) ?? (object)DBNull.Value),
                    new SqlParameter("@LastName", userRegistration.LastName.Trim()),
                    new SqlParameter("@Email", userRegistration.Email.Trim()),
                    new SqlParameter("@EncryptedPassword", encryptedPassword),
                    new SqlParameter("@UniqueId", uniqueCode)
                };
                DataSet? ds = await DbHelper.GetDataSet("sp_ClientRegistration", CommandType.StoredProcedure, parameters, ConnectionString);
                // Unlike Login, this also checks for an empty first table, since the result is
                // read from row 0.
                if (ds == null || ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0 )
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.InternalServerError;
                    response.Message = CommonResources.CommonException;
                    return response;
                }
                int isExist = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]);
                // An existing email gives 409 Conflict, and no mail is sent.
                if (isExist == (int)Enums.AlreadyExist.AlreadyExist)
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.Conflict;
                    response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.ClientEmail);
                    return response;
                }
                // On success the stored procedure returns the new client's Id, which is parsed as
                // a Guid. The mail greeting uses the names as submitted, untrimmed.
                if (isExist == (int)Enums.AlreadyExist.Registered)
                {
                    Guid userId = Guid.Parse(ds.Tables[0].Rows[0]["Id"].ToString());


                    ClientRegistrationResponse responseData = new ClientRegistrationResponse
                    {
                        Id = userId,
                        FirstName = userRegistration.FirstName,
                        LastName = userRegistration.LastName,
                        Email = userRegistration.Email
                    };
                    // Success depends on the mail. When sending fails the caller gets 500, but
                    // nothing here undoes the stored procedure's work, and a later login as an
                    // unverified client mails a new code.
                    bool isMailSent = await SendVerificationEmail(responseData);
                    if (isMailSent)
                    {
                        response.Status = true;
                        response.Data = new { UserId = responseData.Id };
                        response.Message = CommonResources.SignUpSuccessful;
                    }
                    else
                    {
                        response.Status = false;
                        response.Message = CommonResources.SomethingWentWrongErrorMsg;
                        response.Code = (int)HttpStatusCode.InternalServerError;
                    }
                    return response;
                }
                // Any result code other than AlreadyExist or Registered is treated as an internal
                // error.
                response.Status = false;
                response.Code = (int)HttpStatusCode.InternalServerError;
                response.Message = CommonResources.CommonException;
                return response;
            }
            catch (Exception)
            {
                // Exceptions from encryption, code generation or the database all end here as a
                // 500.
                response.Status = false;
                response.Code = (int)HttpStatusCode.InternalServerError;
                response.Message = CommonResources.CommonException;
                return response;
            }
        }

        /// <summary>
        /// Mails an activation code and, only after the mail succeeds, stores that code as an
        /// Activation-type verification code for the client. It returns false on any exception.
        /// </summary>
        private async Task<bool> SendVerificationEmail(ClientRegistrationResponse userObj, string verificationCode = "" )
        {
            bool mailResponse = false;
            try
            {
                // With no code given (empty or whitespace), a fresh 6-character code is drawn from
                // the 26 uppercase letters and 10 digits. Login and Registration rely on this,
                // while SendActivationCode passes its own code.
                if (string.IsNullOrWhiteSpace(verificationCode))
                {
                    verificationCode = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");
                }
                // The template is read from the web root's Content/EmailTemplates folder, and its
                // #UserName# and #VerificationCode# placeholders are replaced.
                string body = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "ClientActivationEmail"));
                body = body.Replace("#UserName#", userObj.FirstName + " " + userObj.LastName);
                body = body.Replace("#VerificationCode#", verificationCode);
                MailRequest emailRequest = new()
                {
                    Subject = CommonResources.VerifyClientMailSubject,
                    SendTo = new string[] { userObj.Email },
                    Body = body
                };
                mailResponse = await _mailHelper.SendEmailAsync(emailRequest);
                // The code is recorded only when the mail was sent, so a failed send stores
                // nothing. If the insert throws after the mail went out, the catch returns false
                // even though the client received the code.
                if (mailResponse)
                {
                    await _context.Database.ExecuteSqlRawAsync("EXEC sp_InsertClientVerificationCode @ClientId, @VerificationCode, @VerificationCodeType",
                    new SqlParameter("@ClientId", userObj.Id),
                    new SqlParameter("@VerificationCode", verificationCode),
                    new SqlParameter("@VerificationCodeType", (int)Enums.VerificationCodeType.Activation)
                    );
                }
            }
            catch (Exception ex)
            {
                // Failures are logged here instead of being passed on; callers only see false.
                _logger.LogError(ex, "Error occurred while sending verification email.");
                return false;
            }
            return mailResponse;
        }

        /// <summary>
        /// Checks an emailed activation code through sp_ActivateClientUser and returns the
        /// activated client's details. Each failure result code maps to a 404 with its own message.
        /// </summary>
        public async Task<ResponseViewModel> ActivateUser(ClientActivationModel activationModel)
        {
            ResponseViewModel response = new();
            try
            {
                SqlParameter[] parameters = { new SqlParameter("@Email", activationModel.Email),
                                              new SqlParameter("@VerificationCode", activationModel.VerificationCode)
                                            };

                // The stored procedure receives the email and code, and all matching of the code
                // happens there.
                DataSet? ds = await DbHelper.GetDataSet("sp_ActivateClientUser", CommandType.StoredProcedure, parameters, ConnectionString);
                if (ds == null || ds.Tables.Count == 0)
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.InternalServerError;
                    response.Message = CommonResources.CommonException;
                    return response;
                }
                // A single table carries a result code. For example, a Result equal to
                // VerificationCodeInvalid returns the incorrect-code message. A code matching none
                // of the three checks falls through, and row 0 is read as user data.
                if (ds.Tables.Count == 1)
                {
                    // check for repository response
                    int result = Convert.ToInt32(ds.Tables[0].Rows[0]["Result"]);
                    if (result == (int)Enums.ClientActivateCodeResult.UserNotFound)
                    {
                        response.Status = false;
                        response.Code = (int)HttpStatusCode.NotFound;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                        return response;
                    }
                    if (result == (int)Enums.ClientActivateCodeResult.VerificationCodeNotFound)
                    {
                        response.Status = false;
                        response.Code = (int)HttpStatusCode.NotFound;
                        response.Message = CommonResources.InvalidOTP; 
                        return response;
                    }
                    if (result == (int)Enums.ClientActivateCodeResult.VerificationCodeInvalid)
                    {
                        response.Status = false;
                        response.Code = (int)HttpStatusCode.NotFound;
                        response.Message = CommonResources.incorrectverificationcode; 
                        return response;
                    }
                }
                // With more than one table, table 0 is taken to hold the activated client's row.
                DataRow dr = ds.Tables[0].Rows[0];

                    // A DBNull MiddleName becomes an empty string through ToString, not null.
                    ClientViewModel responseData = new ClientViewModel
                    {
                        Id = Guid.Parse(dr["Id"].ToString()),
                        UniqueId = dr["UniqueId"].ToString(),
                        FirstName = dr["FirstName"].ToString(),
                        MiddleName = dr["MiddleName"]?.ToString(),
                        LastName = dr["LastName"].ToString(),
                        Email = dr["Email"].ToString()
                    };
                    //Set response
                    response.Status = true;
                    // On success Code is not set here, so it keeps whatever value
                    // ResponseViewModel starts with.
                    response.Data = responseData;
                    response.Message = CommonResources.ClientUserActivated;
            }
            catch (Exception)
            {
                // Also covers a missing column or an unparsable Id in the returned row.
                response.Status = false;
                response.Code = (int)HttpStatusCode.InternalServerError;
                response.Message = CommonResources.CommonException;
            }
            return response;
        }


        /// <summary>
        /// Resends an activation code. Depending on IsSameCodeSend, it either reuses the code
        /// returned by sp_SendClientActivationCode or generates a new one, and it mails that code
        /// through SendVerificationEmail.
        /// </summary>
        public async Task<ResponseViewModel> SendActivationCode(ClientResendVerificationCode resendVerificationCodeModel)
        {
            ResponseViewModel response = new();
            try
            {
                // IsSameCodeSend is passed to the stored procedure as well, so it can return the
                // existing code when reuse is asked for.
                SqlParameter[] parameters =
                {
                    new SqlParameter("@Email", resendVerificationCodeModel.Email),
                    new SqlParameter("@IsSameCodeSend", resendVerificationCodeModel.IsSameCodeSend),
                };

            DataSet? ds = await DbHelper.GetDataSet("sp_SendClientActivationCode", CommandType.StoredProcedure, parameters, ConnectionString);
            // When no table comes back, control skips to the generic 500 below.
            if(ds.Tables.Count > 0)
            {
                    // This procedure names its status column ResultCode, not Result as the other
                    // procedures do.
                    int ResultCode = Convert.ToInt32(ds.Tables[0].Rows[0]["ResultCode"]);
                    // An unknown email gives 404 and an already verified account gives 409; an
                    // expired code gives 404 as well, and the next branch handles it.
                    if(ResultCode == (int)Enums.ClientResendVerificationCodeResult.UserNotFound) 
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.NotFound;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                    return response;
                }
                    else if(ResultCode == (int)Enums.ClientResendVerificationCodeResult.UserAlreadyActive) 
                {
                        response.Status = false;
                        response.Code = (int)HttpStatusCode.Conflict;
                        response.Message = CommonResources.AlreadyVerified;
                        return response;
                }
                else if (ResultCode == (int)Enums.ClientResendVerificationCodeResult.VerificationCodeExpired)
                {
                        response.Status = false;
                        response.Code = (int)HttpStatusCode.NotFound;
                        response.Message = CommonResources.VerificationCodeExpired;
                        return response;
                }

                        // The same first row also holds the client's id, names and current code,
                        // and it is mapped to ActivationResultDataModel.
                        ActivationResultDataModel? verificationCodeViewModel = GlobalCode.ConvertToList<ActivationResultDataModel>(ds.Tables[0]).FirstOrDefault();
                        if (verificationCodeViewModel == null)
                        {
                            response.Status = false;
                            response.Code = (int)HttpStatusCode.NotFound;
                            response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                            return response;
                        }
                        // The email comes from the request rather than from the stored-procedure
                        // row.
                        ClientRegistrationResponse responseData = new ClientRegistrationResponse
                        {
                            Id = verificationCodeViewModel.ClientId,
                            FirstName = verificationCodeViewModel.FirstName,
                            LastName = verificationCodeViewModel.LastName,
                            Email = resendVerificationCodeModel.Email
                        };

                        // Example: with IsSameCodeSend true, the code from the row is mailed
                        // again; with false, a new 6-character code is made here. In both cases
                        // SendVerificationEmail inserts the mailed code after a successful send.
                        string newVerificationCode = verificationCodeViewModel.VerificationCode;
                        if (!resendVerificationCodeModel.IsSameCodeSend)
                        {
                           newVerificationCode = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");
                        }

                        // The result of the mail step, including storing the code, decides between
                        // 200 and 500.
                        bool isMailSent = await SendVerificationEmail(responseData, newVerificationCode);
                        if (isMailSent)
                        {
                            response.Status = true;
                            response.Code = (int)HttpStatusCode.OK;
                            response.Message = CommonResources.ResendActivationOTP;
                        }
                        else
                        {
                            response.Status = false;
                            response.Message = CommonResources.SomethingWentWrongErrorMsg;
                            response.Code = (int)HttpStatusCode.InternalServerError;
                        }
                        return response;
            }

            // Reached only when the stored procedure returned no tables.
            response.Status = false;
            response.Code = (int)HttpStatusCode.InternalServerError;
            response.Message = CommonResources.CommonException;
            return response;

            }
            catch (Exception)
            {
                // Exceptions from the database or from mapping the row give a generic 500.
                response.Status = false;
                response.Code = (int)HttpStatusCode.InternalServerError;
                response.Message = CommonResources.CommonException;
                return response;
            }
        }

        /// <summary>
        /// Starts a password reset. It calls sp_SendClientPasswordResetCode and mails the code the
        /// procedure returns, using the password-reset template.
        /// </summary>
        public async Task<ResponseViewModel> SendPasswordResetCode(ClientResendVerificationCode resendVerificationCodeModel)
        {
            ResponseViewModel response = new();
            try
            {
                // Unlike SendActivationCode, the new code is generated before the stored procedure
                // call and passed in as @GeneratedCode; it is DBNull when the existing code should
                // be reused.
                string? newVerificationCode = null;
                if (!resendVerificationCodeModel.IsSameCodeSend)
                {
                    newVerificationCode = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");
                }
                
                SqlParameter[] parameters =
                {
                    new SqlParameter("@Email", resendVerificationCodeModel.Email),
                    new SqlParameter("@IsSameCodeSend", resendVerificationCodeModel.IsSameCodeSend),
                    new SqlParameter("@GeneratedCode", newVerificationCode ?? (object)DBNull.Value),
                };
                DataSet? ds = await DbHelper.GetDataSet("sp_SendClientPasswordResetCode", CommandType.StoredProcedure, parameters, ConnectionString);

                // Both an empty table set and an empty first table count as internal errors,
                // because the ResultCode is read from row 0.
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0 )
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.InternalServerError;
                    response.Message = CommonResources.CommonException;
                    return response;
                }
                // Check for Repository Response
                int result = Convert.ToInt32(ds.Tables[0].Rows[0]["ResultCode"]);
                // An unknown email gives 404, an expired code gives 404 with its own message, and
                // the procedure's own failure code gives 500.
                if (result == (int)Enums.UserPasswordResetCodeResult.UserNotFound)
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.NotFound;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                    return response;
                }
                if (result == (int)Enums.UserPasswordResetCodeResult.VerificationCodeExpired)
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.NotFound;
                    response.Message = CommonResources.VerificationCodeExpired; // OTP Expired.
                    return response;
                }
                if (result == (int)Enums.UserPasswordResetCodeResult.SomethingWentWrong)
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.InternalServerError;
                    response.Message = CommonResources.CommonException;
                    return response;
                }

                // The mail uses the VerificationCode column returned by the stored procedure, not
                // the local newVerificationCode; when IsSameCodeSend is true, that column is the
                // only source of the code.
                ActivationResultDataModel? verificationCodeViewModel = GlobalCode.ConvertToList<ActivationResultDataModel>(ds.Tables[0]).FirstOrDefault();
                //Create Mail Body
                string body = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "ClientSendPasswordResetEmail"));
                // The greeting joins the first and last names from the returned row.
                body = body.Replace("#UserName#", verificationCodeViewModel.FirstName + " " + verificationCodeViewModel.LastName);
                body = body.Replace("#VerificationCode#", verificationCodeViewModel.VerificationCode);
                MailRequest emailRequest = new()
                {
                    Subject = CommonResources.PasswordResetMailSubject,
                    SendTo = new string[] { resendVerificationCodeModel.Email },
                    Body = body
                };
                // No code is written here after mailing; any storing of the code happens inside
                // the stored procedure before the mail, and nothing here reverses it when sending
                // fails.
                bool isMailSent = await _mailHelper.SendEmailAsync(emailRequest);
                if (isMailSent)
                {
                    response.Status = true;
                    response.Code = (int)HttpStatusCode.OK;
                    response.Message = CommonResources.EmailSentSuccessfully;
                }
                else
                {
                    response.Status = false;
                    response.Code = (int)HttpStatusCode.InternalServerError;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                }
                return response;
            }
            catch
            {
                // Any exception, including a missing template file or a missing column, gives a
                // generic 500.
                response.Status = false;
                response.Code = (int)HttpStatusCode.InternalServerError;
                response.Message = CommonResources.CommonException;
                return response;
            }
        }

    }
}
