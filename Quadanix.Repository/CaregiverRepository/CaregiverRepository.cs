/*
 * Handles caregiver accounts: registration, email activation, resending activation codes,
 * password-reset codes, resetting passwords and loading a full profile. Most steps run stored
 * procedures through DbHelper with the raw connection string and map the first result row's
 * StatusCode to an HTTP-style code and message in a ResponseViewModel. Verification-code rows are
 * also read and written through the EF context. SendVerificationEmail is shared by Registration
 * and SendActivationCode. Within it, the activation code is stored only after the mail is
 * accepted, so a failed send leaves no new code row. Exceptions are caught per public method and
 * turned into an error response rather than rethrown.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AdminUser;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Interface.Repository.TokenRepository;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;

namespace Quadanix.Repository.CaregiverRepository
{
    /// <summary>
    /// CaregiverRepository
    /// </summary>
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// Not read in the code shown; failures are reported through the response object instead of
        /// being logged.
        /// </summary>
        private readonly ILogger<CaregiverRepository> _logger;
        /// <summary>
        /// EF context used for direct queries on CaregiverVerificationCodes and Settings and for
        /// the raw stored-procedure call that saves activation codes.
        /// </summary>
        private readonly QuadanixContext _context;
        private readonly ITokenRepository _tokenRepository;
        private readonly IConfiguration _configuration;
        /// <summary>
        /// Raw connection string passed to every DbHelper call; it runs alongside the EF context
        /// rather than through it.
        /// </summary>
        private readonly string ConnectionString;
        private readonly IWebHostEnvironment _hostingEnvironment;
        /// <summary>
        /// Used to load email template text from disk and to send the mail; its send result decides
        /// whether codes are persisted.
        /// </summary>
        private readonly EmailHelper _mailHelper;
        private readonly ICommonRepository _commonRepository;
        private readonly INotificationRepository _notificationRepository;
        /// <summary>
        /// Initializes a new instance of the <see cref="CaregiverRepository"/> class.
        /// </summary>
        /// <param name="logger">The logger.</param>
        /// <param name="context">The context.</param>
        /// <param name="tokenRepository">The token repository.</param>
        /// <param name="configuration">The configuration.</param>
        /// <param name="commonRepository">The common repository.</param>
        /// <exception cref="System.NullReferenceException">ConnectionString</exception>
        public CaregiverRepository(ILogger<CaregiverRepository> logger, IWebHostEnvironment hostEnvironment, EmailHelper mailHelper, QuadanixContext context, ITokenRepository tokenRepository, IConfiguration configuration, ICommonRepository commonRepository, INotificationRepository notificationRepository)
        {
            _logger = logger;
            _context = context;
            _tokenRepository = tokenRepository;
            _configuration = configuration;
            // Construction fails at once if "DefaultConnection" is absent, so no method can later
            // run a stored procedure with a null connection string.
            ConnectionString = _configuration.GetConnectionString("DefaultConnection") ?? throw new System.NullReferenceException("ConnectionString");
            _hostingEnvironment = hostEnvironment;
            _mailHelper = mailHelper;
            _commonRepository = commonRepository;
            _notificationRepository = notificationRepository;
        }
        #region Common Methods
        /// <summary>
        /// Parses the date.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public static DateOnly? ParseDate(string value)
        {
            // Null, empty and whitespace-only input returns null rather than throwing.
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            // The match is exact and culture-invariant: month, day and four-digit year separated
            // by slashes, each month and day two digits. A one-digit month, a year-first value or
            // extra spaces fails and falls through to null.
            if (DateOnly.TryParseExact(value, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var result))
            {
                return result;
            }

            return null;
        }
        #endregion

        #region Register Methods
        /// <summary>
        /// registration
        /// </summary>
        /// <param name="userRegistration">The user registration.</param>
        /// <returns>Task&lt;ResponseViewModel&gt;.</returns>
        public async Task<ResponseViewModel> Registration(CaregiverRegistrationRequest userRegistration)
        {
            ResponseViewModel? response = new ResponseViewModel();
            try
            {
                // The unique code is built from the trimmed first and last names plus the
                // caregiver user type. It is passed to the stored procedure as @UniqueId.
                var uniqueCode = await _commonRepository.GenerateUniqueCodeAsync(userRegistration.FirstName.Trim(), userRegistration.LastName.Trim(), _context, (byte)UserType.Caregiver);
                // The key and IV come from configuration; a missing value becomes an empty string.
                // ResetPassword uses the same two settings, so the stored ciphertext stays
                // consistent between registration and reset.
                var encryptedPassword = AesEncryption.Encrypt(userRegistration.Password, _configuration.GetValue<string>(CommonResources.VerificationCode) ?? "", _configuration.GetValue<string>("Varification:IV") ?? "");

                // A null middle name is sent as DBNull.Value, because a SqlParameter with a null
                // value is not sent as a SQL NULL.
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@FirstName", userRegistration.FirstName),
                    new SqlParameter("@MiddleName", userRegistration.MiddleName ?? (object)DBNull.Value),
                    new SqlParameter("@LastName", userRegistration.LastName),
                    new SqlParameter("@Email", userRegistration.Email),
                    new SqlParameter("@Password", encryptedPassword),
                    new SqlParameter("@UniqueId", uniqueCode)
                };
                // The procedure is expected to return one row with StatusCode and a nullable Id. A
                // missing table or no rows is treated as a server error.
                DataTable result = DbHelper.GetDataTable("sp_CaregiverRegistration", CommandType.StoredProcedure, parameters, ConnectionString);
                if (result == null || result.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                    response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
                    return response;
                }
                int statusCode = result.Rows[0].Field<int>("StatusCode");
                // A DBNull Id becomes Guid.Empty, so the success test below also requires a real
                // Id, not just a positive code.
                Guid userId = result.Rows[0].Field<Guid?>("Id") ?? Guid.Empty;

                // Success needs both a positive StatusCode and a non-empty Id. StatusCode 0 is the
                // duplicate-email case. Any other combination, such as a negative code, matches
                // neither branch and returns the response as constructed.
                if (statusCode > 0 && userId != Guid.Empty)
                {
                    var responseData = new Quadanix.Library.ViewModels.Caregiver.CaregiverRegistrationResponse
                    {
                        Id = userId,
                        FirstName = userRegistration.FirstName,
                        LastName = userRegistration.LastName,
                        Email = userRegistration.Email
                    };


                    // The account row already exists at this point. If the mail fails, the caller
                    // still gets a 500 with no Id, even though the account was created.
                    if (await SendVerificationEmail(responseData))
                    {
                        response.Status = true;
                        // Only the new Id is returned, wrapped in an anonymous object, not the
                        // whole registration record.
                        response.Data = new { Id = responseData.Id };
                        response.Message = CommonResources.SignUpSuccessful;
                    }
                    else
                    {
                        response.Status = false;
                        response.Message = CommonResources.SomethingWentWrongErrorMsg;
                        response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                    }
                }
                else
                {
                    if (statusCode == 0)
                    {
                        response.Status = false;
                        response.Code = (int)System.Net.HttpStatusCode.Conflict;
                        // The conflict message is the AlreadyExist format filled with the email
                        // label.
                        response.Message = string.Format(CommonResources.AlreadyExist, Quadanix.Library.Resources.CommonResources.EmailText);
                    }
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                // This also catches exceptions rethrown from SendVerificationEmail, such as a
                // missing template or a failed insert.
                response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }

        /// <summary>
        /// sends the verification email.
        /// </summary>
        /// <param name="userObj">The user object.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        private async Task<bool> SendVerificationEmail(Quadanix.Library.ViewModels.Caregiver.CaregiverRegistrationResponse userObj, string verificationCode = "")
        {
            bool mailResponse = false;
            try
            {
                if (string.IsNullOrWhiteSpace(verificationCode))
                {
                    // Six characters drawn from uppercase letters and digits.
                    verificationCode = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");
                }
                // The template is read from Content/EmailTemplates under the web root. Its
                // #UserName# and #VerificationCode# markers are replaced by plain string
                // substitution.
                var body = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "CaregiverActivationEmail"));
                // The display name is first name, a space, then last name.
                body = body.Replace("#UserName#", userObj.FirstName + " " + userObj.LastName);
                body = body.Replace("#VerificationCode#", verificationCode);
                MailRequest mailObj = new MailRequest()
                {
                    Subject = CommonResources.VerifyCaregiverMailSubject,
                    SendTo = new[] { userObj.Email },
                    Body = body
                };

                mailResponse = await _mailHelper.SendEmailAsync(mailObj);
                // The code is persisted only after the mail is accepted, so a user is never sent a
                // code that is missing from the store because of a failed send.
                if (mailResponse)
                {
                    // Raw EXEC with SqlParameter values, so the code and Id are passed as
                    // parameters and not spliced into the SQL text. The type marks the row as an
                    // activation code.
                    await _context.Database.ExecuteSqlRawAsync(
                        "EXEC sp_InsertCaregiverVerificationCode @CaregiverId, @VerificationCode, @VerificationCodeType",
                     new SqlParameter("@CaregiverId", userObj.Id),
                     new SqlParameter("@VerificationCode", verificationCode),
                     new SqlParameter("@VerificationCodeType", (byte)VerificationCodeType.Activation));
                }
            }
            catch (Exception ex)
            {
                // Rethrows to the caller, whose own catch turns the error into a 500 response.
                throw;
            }
            return mailResponse;
        }
        #endregion

        /// <summary>
        /// activates the user.
        /// </summary>
        /// <param name="activationModel">The activation model.</param>
        /// <returns>Task&lt;ResponseViewModel&gt;.</returns>
        public async Task<ResponseViewModel> ActivateUser(ActivationModel activationModel)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@Email", activationModel.Email),
                    new SqlParameter("@VerificationCode", activationModel.VerificationCode)
                };
                // The procedure checks the email and code together and returns StatusCode with the
                // caregiver's details when activation succeeds.
                DataTable result = DbHelper.GetDataTable("sp_ActivateCaregiver", CommandType.StoredProcedure, parameters, ConnectionString);
                if (result == null || result.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                    response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
                    return response;
                }
                int statusCode = result.Rows[0].Field<int>("StatusCode");
                // A positive StatusCode means activated. The row must then have non-null Id,
                // UniqueId and names, or Field<Guid> throws and the catch returns CommonException.
                if (statusCode > 0)
                {
                    Guid id = result.Rows[0].Field<Guid>("Id");
                    string uniqueId = result.Rows[0].Field<string>("UniqueId");
                    string fname = result.Rows[0].Field<string>("FirstName");
                    string lname = result.Rows[0].Field<string>("LastName");
                    string email = result.Rows[0].Field<string>("Email");

                    CaregiverViewModel caregiver = new CaregiverViewModel()
                    {
                        Id = id,
                        UniqueId = uniqueId,
                        FirstName = fname,
                        LastName = lname,
                        Email = email,
                    };

                    response.Data = caregiver;
                    response.Message = Quadanix.Library.Resources.CommonResources.UserActivated;
                }
                else
                {
                    // 0 means no caregiver for that email, -1 is reported as an invalid OTP and -2
                    // as an incorrect code; all three use NotFound. Any other non-positive code
                    // matches no case and leaves the response as constructed.
                    switch (statusCode)
                    {
                        case 0:
                            response.Status = false;
                            response.Code = (int)System.Net.HttpStatusCode.NotFound;
                            response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.CaregiverText);
                            break;
                        case -1:
                            response.Status = false;
                            response.Code = (int)System.Net.HttpStatusCode.NotFound;
                            response.Message = Quadanix.Library.Resources.CommonResources.InvalidOTP;
                            break;
                        case -2:
                            response.Status = false;
                            response.Code = (int)System.Net.HttpStatusCode.NotFound;
                            response.Message = Quadanix.Library.Resources.CommonResources.incorrectverificationcode;
                            break;
                    }
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                response.Message = Quadanix.Library.Resources.CommonResources.CommonException;
            }
            return response;
        }

        /// <summary>
        /// sends the activation code.
        /// </summary>
        /// <param name="resendVerificationCodeModel">The resend verification code model.</param>
        /// <returns>Task&lt;ResponseViewModel&gt;.</returns>
        public async Task<ResponseViewModel> SendActivationCode(ResendVerificationCode resendVerificationCodeModel)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The caregiver is looked up by email only; the null first argument means no Id is
                // used.
                var userDetails = await _commonRepository.GetCaregiverAsync(null, resendVerificationCodeModel.Email);
                // Soft-deleted caregivers are reported as not found, just like missing ones.
                if (userDetails == null || userDetails.Status == (int)Status.Delete)
                {
                    response.Status = false;
                    response.Code = (int)System.Net.HttpStatusCode.NotFound;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.CaregiverText);
                    return response;
                }
                // Re-sending is refused with Conflict once the email is verified, so no new code
                // is stored for an active account.
                if (userDetails.Isemailverified == true)
                {
                    response.Status = false;
                    response.Code = (int)System.Net.HttpStatusCode.Conflict;
                    response.Message = Quadanix.Library.Resources.CommonResources.AlreadyVerified;
                    return response;
                }
                var userObj = new Quadanix.Library.ViewModels.Caregiver.CaregiverRegistrationResponse
                {
                    Id = userDetails.Id,
                    FirstName = userDetails.FirstName,
                    LastName = userDetails.LastName,
                    Email = userDetails.Email
                };
                string verificationCode = string.Empty;
                // IsSameCodeSend false makes a new code. True re-sends the caregiver's current
                // activation code, if one has not expired.
                if (resendVerificationCodeModel.IsSameCodeSend == false)
                {
                    verificationCode = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");

                }
                else
                {
                    // Only unexpired activation-type rows for this caregiver count. With several,
                    // FirstOrDefault takes whichever the query returns first, as there is no
                    // ordering.
                    CaregiverVerificationCode? existingCode = _context.CaregiverVerificationCodes.Where(x => x.CaregiverId == userObj.Id && x.Expirationdate > DateTime.UtcNow && x.Verificationcodetype == (byte)VerificationCodeType.Activation).FirstOrDefault();
                    // With no live code to reuse, the caller gets VerificationCodeExpired and must
                    // request a new code instead.
                    if (existingCode == null)
                    {
                        response.Status = false;
                        response.Code = (int)System.Net.HttpStatusCode.NotFound;
                        response.Message = Quadanix.Library.Resources.CommonResources.VerificationCodeExpired;
                        return response;
                    }
                    verificationCode = existingCode.Verificationcode;
                }
                // Passing the code means SendVerificationEmail mails it and, once sent, stores it
                // again through the same insert procedure, whether new or reused.
                if (await SendVerificationEmail(userObj, verificationCode))
                {
                    response.Message = CommonResources.ResendActivationOTP;
                }
                else
                {
                    response.Status = false;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                }

                // On success Status and Code are left as constructed; only the message is set.
                return response;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                response.Message = CommonResources.CommonException;
                return response;
            }
        }
        /// <summary>
        /// sends the password reset code.
        /// </summary>
        /// <param name="resendVerificationCodeModel">The resend verification code model.</param>
        /// <returns>Task&lt;ResponseViewModel&gt;.</returns>
        public async Task<ResponseViewModel> SendPasswordResetCode(ResendVerificationCode resendVerificationCodeModel)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                var userDetails = await _commonRepository.GetCaregiverAsync(null, resendVerificationCodeModel.Email);
                // Not-found applies to a missing caregiver, or to one that is soft-deleted and has
                // an empty password. A deleted caregiver with a password still gets a reset code.
                if (userDetails == null || (userDetails.Status == (int)Status.Delete && String.IsNullOrEmpty(userDetails.Password)))
                {
                    response.Status = false;
                    response.Code = (int)System.Net.HttpStatusCode.NotFound;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.UserText);
                    return response;
                }
                string verificationCode = string.Empty;
                // Same choice as for activation: a new six-character code, or the current
                // unexpired reset-type code when IsSameCodeSend is true.
                if (resendVerificationCodeModel.IsSameCodeSend == false)
                {
                    verificationCode = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");

                }
                else
                {
                    // The search is limited to ResetPassword-type rows, so an activation code can
                    // never be reused as a reset code.
                    CaregiverVerificationCode? existingCode = _context.CaregiverVerificationCodes.Where(x => x.CaregiverId == userDetails.Id && x.Expirationdate > DateTime.UtcNow && x.Verificationcodetype == (byte)VerificationCodeType.ResetPassword).FirstOrDefault();
                    if (existingCode == null)
                    {
                        response.Status = false;
                        response.Code = (int)System.Net.HttpStatusCode.NotFound;
                        response.Message = Quadanix.Library.Resources.CommonResources.VerificationCodeExpired;
                        return response;
                    }
                    verificationCode = existingCode.Verificationcode;
                }
                //1.SEND MAIL TO USER
                var body = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "CaregiverSendPasswordResetEmail"));
                // A null full name becomes an empty string, so the marker is still removed from
                // the template.
                body = body.Replace("#UserName#", userDetails.CaregiverFullName ?? "");
                body = body.Replace("#VerificationCode#", verificationCode);

                MailRequest mailObj = new MailRequest()
                {
                    Subject = CommonResources.PasswordResetMailSubject,
                    SendTo = new[] { userDetails.Email },
                    Body = body
                };

                // Nothing is written unless the mail is accepted; a failed send leaves existing
                // reset codes untouched.
                var mailResponse = await _mailHelper.SendEmailAsync(mailObj);
                if (mailResponse)
                {
                    //2.REMOVE PASSWORD RESET CODE LIST
                    List<CaregiverVerificationCode> verificationCodesList = _context.CaregiverVerificationCodes.Where(x => x.CaregiverId == userDetails.Id && x.Verificationcodetype == (byte)VerificationCodeType.ResetPassword).ToList();
                    if (verificationCodesList.Any())
                    {
                        _context.CaregiverVerificationCodes.RemoveRange(verificationCodesList);
                    }
                    //3.ADD PASSWORD RESET CODE
                    Setting? setting = _context.Settings.FirstOrDefault();
                    DateTime dbtime = DateTime.UtcNow;
                    // The expiry is UtcNow plus CodeExpiryMinutes. For example, a setting of 15
                    // gives a code valid for 15 minutes. A null setting counts as 0, giving a code
                    // that has already expired at the next check.
                    var expired = dbtime.AddMinutes(setting.CodeExpiryMinutes ?? 0);
                    CaregiverVerificationCode caregiverVerification = new CaregiverVerificationCode()
                    {
                        CaregiverId = userDetails.Id,
                        Verificationcode = verificationCode,
                        Verificationcodetype = (byte)VerificationCodeType.ResetPassword,
                        Expirationdate = expired,
                    };
                    _context.CaregiverVerificationCodes.Add(caregiverVerification);
                    // The removals and the new row are saved in one SaveChangesAsync call, so the
                    // old codes are removed and the new one added together.
                    await _context.SaveChangesAsync();

                    response.Message = CommonResources.EmailSentSuccessfully;
                }
                else
                {
                    response.Status = false;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                }
                return response;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                response.Message = CommonResources.CommonException;
                return response;
            }
        }

        /// <summary>
        /// resets the password.
        /// </summary>
        /// <param name="resetPasswordModel">The reset password model.</param>
        /// <returns>Task&lt;ResponseViewModel&gt;.</returns>
        public async Task<ResponseViewModel> ResetPassword(CaregiverResetPasswordModel resetPasswordModel)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // Encrypted with the same configured key and IV as Registration, so the procedure
                // can store it directly as the new password.
                var encryptedPassword = AesEncryption.Encrypt(resetPasswordModel.Password, _configuration.GetValue<string>(CommonResources.VerificationCode) ?? "", _configuration.GetValue<string>("Varification:IV") ?? "");
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@Email", resetPasswordModel.Email),
                    new SqlParameter("@VerificationCode", resetPasswordModel.VerificationCode),
                    new SqlParameter("@EncryptedPassword", encryptedPassword)
                };
                // The procedure checks the email and code and, if they match, writes the new
                // encrypted password.
                DataTable result = DbHelper.GetDataTable("sp_ResetCaregiverPassword", CommandType.StoredProcedure, parameters, ConnectionString);
                // Unlike the other methods, an empty result here means not found (404), not a
                // server error.
                if (result == null || result.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = (int)System.Net.HttpStatusCode.NotFound;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.UserText);
                    return response;
                }
                // Convert.ToInt32 accepts any numeric column type, whereas Field<int> would need
                // an exact int column.
                int statusCode = Convert.ToInt32(result.Rows[0]["StatusCode"]);

                if (statusCode > 0)
                {
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.PasswordChangedSuccessfully, Quadanix.Library.Resources.CommonResources.CaregiverText);
                }
                else
                {
                    // 0 means no caregiver, -1 an invalid OTP (BadRequest), -2 an error inside the
                    // procedure (500) and -3 a code that does not match (NotFound). Other
                    // non-positive values leave the response as constructed.
                    switch (statusCode)
                    {
                        case 0:
                            response.Status = false;
                            response.Code = (int)System.Net.HttpStatusCode.NotFound;
                            response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.CaregiverText);
                            break;


                        case -1:
                            response.Status = false;
                            response.Code = (int)System.Net.HttpStatusCode.BadRequest;
                            response.Message = Quadanix.Library.Resources.CommonResources.InvalidOTP;
                            break;

                        case -2:
                            response.Status = false;
                            response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                            response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
                            break;
                        case -3:
                            response.Status = false;
                            response.Code = (int)System.Net.HttpStatusCode.NotFound;
                            response.Message = Quadanix.Library.Resources.CommonResources.incorrectverificationcode;
                            break;
                    }
                }


            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                response.Message = Quadanix.Library.Resources.CommonResources.CommonException;
            }

            return response;
        }

        /// <summary>
        /// users the profile by identifier.
        /// </summary>
        /// <param name="userId">The user identifier.</param>
        /// <returns>Task&lt;ResponseViewModel&gt;.</returns>
        public async Task<ResponseViewModel> UserProfileById(Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // GetValue<int> returns 0 when the key is missing, so the procedure then gets 0 as
                // the US country Id.
                int uSCountryId = _configuration.GetValue<int>("USCountryId");
                SqlParameter[] parameters = new SqlParameter[] {
                    new SqlParameter("@UserId", userId),
                    new SqlParameter("@USCountryId", uSCountryId)
                };
                // The procedure returns six result sets, read by position: profile, agency names,
                // ages worked, states, independent availability and associated availability.
                DataSet ds = await DbHelper.GetDataSet("sp_GetCaregiverProfileDetailsById", CommandType.StoredProcedure, parameters, ConnectionString);
                var userdetails = new CaregiverProfileViewModel();
                // Only the first table is checked for rows. The later tables are indexed directly,
                // so a missing table, or no row in the agency table, throws and ends in the 500
                // branch.
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    userdetails = GlobalCode.ConvertToList<CaregiverProfileViewModel>(ds.Tables[0]).FirstOrDefault();

                    string userfolder = string.Empty;
                    string imagepath = string.Empty;
                    var setting = _context.Settings.FirstOrDefault();
                    // With no Settings row or an empty Cdnurl, both prefixes stay empty and stored
                    // file paths are returned unchanged.
                    if (setting != null && !string.IsNullOrEmpty(setting.Cdnurl))
                    {
                        // Each prefix is the CDN base followed by a folder name, joined with no
                        // separator. For example, base "A", folder "B" and file "c.pdf" give
                        // "ABc.pdf".
                        userfolder = setting.Cdnurl + setting.CaregiverDocumentFolderName;
                        imagepath = setting.Cdnurl + setting.CaregiverProfilePicForlderName;
                    }
                    if (!string.IsNullOrEmpty(userdetails.ProfilePhotoPath))
                    {
                        userdetails.ProfilePhotoPath = imagepath + userdetails.ProfilePhotoPath;
                    }
                    else
                    {
                        // An empty stored path is returned as null, not as a bare folder prefix.
                        userdetails.ProfilePhotoPath = null;
                    }

                    if (!string.IsNullOrEmpty(userdetails.ResumeFilePath))
                    {
                        userdetails.ResumeFilePath = userfolder + userdetails.ResumeFilePath;
                    }
                    else
                    {
                        userdetails.ResumeFilePath = null;
                    }

                    // Agency names come as one preformatted value in the second table's first row;
                    // a DB null gives an empty string, not null.
                    userdetails.AssociatedAgencyNames = ds.Tables[1].Rows[0]["AssociatedAgencyNames"]?.ToString();

                    // Each row of the third table becomes one byte value in the AgesWorked list.
                    var agesWorked = GlobalCode.ConvertToList<byte>(ds.Tables[2]).ToList();
                    userdetails.AgesWorked = agesWorked != null ? agesWorked : new List<byte>();

                    userdetails.StateList = GlobalCode.ConvertToList<MasterStatusModel.NameIdModel>(ds.Tables[3]).ToList();
                    // Independent and associated availability share a row model but come from
                    // separate tables and are kept in separate lists.
                    List<UserAvailabilityListModel> IndependentList = GlobalCode.ConvertToList<UserAvailabilityListModel>(ds.Tables[4]).ToList();
                    userdetails.IndependentAvailabilityList = IndependentList;
                    List<UserAvailabilityListModel> AssociatedList = GlobalCode.ConvertToList<UserAvailabilityListModel>(ds.Tables[5]).ToList();
                    userdetails.AssociatedAvailabilityList = AssociatedList;
                    response.Status = true;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.CaregiverText);
                    response.Data = userdetails;
                }
                else
                {
                    response.Status = false;
                    response.Code = (int)System.Net.HttpStatusCode.NotFound;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.CaregiverText);
                }
            }
            catch (Exception)
            {
                response.Status = false;
                response.Code = (int)System.Net.HttpStatusCode.InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }     

    }
}
