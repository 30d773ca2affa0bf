/*
 * Authenticates a caregiver by email and password against rows from a stored procedure, then
 * builds the caregiver's login view with a profile image URL, onboarding flags and a token. The
 * procedure's result set is read by position. Table 0 holds the account row, tables 1 and 2 the
 * profile and CDN settings, and tables 3 to 5 one count row each. Each failure check returns early
 * with a code and message, before the token is generated. When a device token is supplied, its row
 * is upserted through the EF context, and any exception becomes a 500 response.
 */
using System.Data;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Library.Enumeration;
using Quadanix.Library.Models;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.Tokens;
using static Quadanix.Library.Enumeration.Enums;
using Quadanix.DataLayer.QuadanixContext;
using System.Security.Cryptography;
using Quadanix.Library.Helpers;
using Microsoft.Extensions.Configuration;
using ClosedXML.Excel;
using Microsoft.Data.SqlClient;

namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {

        /// <summary>
        /// The outcome is carried in Code: 403 for an unregistered email, a wrong password or an
        /// inactive verified account; 404 for a deleted account; 426 for an unverified one; 400 for
        /// an unknown device type; 200 on success; and 500 on any exception.
        /// </summary>
        public async Task<ResponseViewModel> Login(CaregiverLoginRequest request)
        {
            var response = new ResponseViewModel();
            try
            {
                var sqlParameter = new SqlParameter[] {
                new SqlParameter("@Email", request.Email)
                  };
                // Only the email goes to the procedure, and the password is compared here after
                // the stored value is decrypted.
                var result = await DbHelper.GetDataSet("sp_CaregiverLogin", CommandType.StoredProcedure, sqlParameter, this.ConnectionString);

                // An empty first table means no account exists for the email; otherwise only its
                // first row is used.
                if (result.Tables[0].Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = 403;
                    response.Message = CommonResources.UserNotRegistered;
                    return response;
                }


                var userRow = result.Tables[0].Rows[0];

                // Guid.Parse throws on a malformed Id, and the catch turns that into a 500.
                Guid userId = Guid.Parse(userRow["Id"].ToString());

                var userPassword = userRow["Password"]?.ToString();


                int status = Convert.ToInt32(userRow["Status"]);

                bool isEmailVerified = Convert.ToBoolean(userRow["IsEmailVerified"]);

                var userDetails = new CaregiverViewModel()
                {
                    Id = userId,
                    UniqueId = userRow["UniqueId"]?.ToString(),
                    FirstName = userRow["FirstName"]?.ToString(),
                    LastName = userRow["LastName"]?.ToString(),
                    Email = userRow["Email"]?.ToString()
                };


                // A null or empty stored password is compared as an empty string instead of being
                // decrypted.
                string actualPassword = !string.IsNullOrEmpty(userPassword) ? AesEncryption.Decrypt(userPassword) : string.Empty;

                // String inequality here is ordinal and case-sensitive.
                if (request.Password != actualPassword)
                {
                    response.Status = false;
                    response.Code = 403;
                    response.Message = CommonResources.InvalidPasswordErrorMsg;
                    return response;
                }

                // The status checks run only after the password matches, so a deleted account with
                // a wrong password gets 403, not 404.
                if (status == (int)Status.Delete)
                {
                    response.Status = false;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.Account);
                    response.Code = 404;
                    return response;
                }

                if (status == (int)Status.Inactive && isEmailVerified)
                {

                    response.Status = false;
                    response.Message = CommonResources.AccessDenied;
                    response.Code = 403;

                    return response;

                }
                // An inactive, unverified account is sent a verification email before 426 is
                // returned, and its details go back with IsEmailVerified false and no token.
                if (status == (int)Status.Inactive && !isEmailVerified)
                {

                    var registrationResponse = new CaregiverRegistrationResponse()
                    {
                        Id = userId,
                        FirstName = userRow["FirstName"]?.ToString(),
                        LastName = userRow["LastName"]?.ToString(),
                        Email = userRow["Email"]?.ToString()

                    };

                    await SendVerificationEmail(registrationResponse, "");

                    response.Status = false;
                    response.Message = CommonResources.UserNotVerified;
                    response.Code = 426;
                    userDetails.IsEmailVerified = false;
                    response.Data = userDetails;

                    return response;
                }

                // Tables 1 and 2 are read only past the inactive checks, and each must have a row,
                // or the indexing throws into the 500 path.
                var profileRow = result.Tables[1].Rows[0];
                var baseUrlRow = result.Tables[2].Rows[0];

                var Cdnurl = baseUrlRow["Cdnurl"].ToString();
                var CaregiverProfilePicForlderName = baseUrlRow["CaregiverProfilePicForlderName"].ToString();

                var profileImagePath = string.Empty;


                if (!string.IsNullOrEmpty(profileRow["ProfilePhotoPath"]?.ToString()))
                {
                    // The parts are joined with no separator, so "X/" + "pics/" + "a.jpg" gives
                    // "X/pics/a.jpg", and the stored values must carry their own slashes.
                    profileImagePath = Cdnurl + CaregiverProfilePicForlderName + profileRow["ProfilePhotoPath"].ToString();
                }

                var userClaim = new UserClaimModel()
                {
                    UserId = userDetails.Id,
                    FirstName = userDetails.FirstName,
                    LastName = userDetails.LastName,
                    Email = userDetails.Email,
                    UniqueId = userRow["UniqueId"]?.ToString()
                };


                userDetails.ProfileImagePath = profileImagePath;
                // A DBNull gender stays null instead of reaching Convert.ToByte.
                userDetails.Gender = profileRow["Gender"] != DBNull.Value ? Convert.ToByte(profileRow["Gender"]) : null;

                userDetails.Token = _tokenRepository.GenerateTokenForCaregiverUsers(userClaim);

                // Tables 3 to 5 each hold a single count row, and a count above zero is read as
                // true.
                bool isAgencyLeadCreatedForCurrentCaregiver = Convert.ToInt32(result.Tables[3].Rows[0]["IsAgencyLeadCreated"]) > 0;

                bool IsCaregiverAgencyRequested = Convert.ToInt32(result.Tables[4].Rows[0]["IsRequestedForAgency"]) > 0;


                // Association is pending only when both caregiver-type flags are DBNull and there
                // is neither an agency lead nor an agency request. For example, null flags with an
                // agency request count of 1 give false.
                if (
                    profileRow["IsIndependentCaregiver"] == DBNull.Value &&
                    profileRow["IsAssociatedCaregiver"] == DBNull.Value &&
                    !isAgencyLeadCreatedForCurrentCaregiver &&
                    !IsCaregiverAgencyRequested)
                {
                    userDetails.IsAssociationPending = true;
                }
                else
                {
                    userDetails.IsAssociationPending = false;
                }

                // This line only ever assigns false, so a true checker flag leaves the view
                // model's own value in place.
                if (profileRow["IsCheckerVerified"] == DBNull.Value || !Convert.ToBoolean(profileRow["IsCheckerVerified"]))
                {
                    userDetails.IsCheckerVerified = false;
                }

                string? Address = profileRow["Address"] == DBNull.Value ? null : profileRow["Address"].ToString();
                string? City = profileRow["City"] == DBNull.Value ? null : profileRow["City"].ToString();
                string? PostalCode = profileRow["PostalCode"] == DBNull.Value ? null : profileRow["PostalCode"].ToString();
                int? StateId = profileRow["StateId"] == DBNull.Value ? null : Convert.ToInt32(profileRow["StateId"]);
                int? CountryId = profileRow["CountryId"] == DBNull.Value ? null : Convert.ToInt32(profileRow["CountryId"]);

                // This is a synchronous EF query, separate from the stored procedure, that looks
                // for a Checkr status row awaiting payment.
                userDetails.IsRequestedForCheckr = _context.CaregiverCheckrBackgroundStatuses
                                  .Any(x => x.CaregiverId == userId &&
                                            x.Status == (int)CheckrStatus.AwaitingForPayment);

                // The profile counts as incomplete if the address, city or postal code is blank,
                // or if the state or country id is null or not positive. IsProfileUpdated is only
                // set false here.
                if (string.IsNullOrWhiteSpace(Address) || string.IsNullOrWhiteSpace(City) || StateId == null || StateId <= 0 || CountryId == null || CountryId <= 0 || string.IsNullOrWhiteSpace(PostalCode))
                {
                    userDetails.IsProfileUpdated = false;
                }

                bool IsAssociateWithAnyAgency = Convert.ToInt32(result.Tables[5].Rows[0]["IsAssociatedwithAnyAgency"]) > 0;

                // A DBNull checker flag is checked first so Convert.ToBoolean never sees it.
                bool IsCheckerVerified = profileRow["IsCheckerVerified"] != DBNull.Value && Convert.ToBoolean(profileRow["IsCheckerVerified"]);

                // App access needs either an association with an agency or a true checker flag.
                if (IsAssociateWithAnyAgency || IsCheckerVerified)
                {
                    userDetails.HasAppAccess = true;
                }
                else
                {
                    userDetails.HasAppAccess = false;
                }

                if (request.UserDeviceToken != null)
                {
                    // A device type that is not among the DeviceType enum values ends the call
                    // with 400 and no user data.
                    if (!GlobalCode.GetEnumList<Enums.DeviceType>().Where(t => t.Value == request.UserDeviceToken.DeviceType).Any())
                    {


                        response.Code = 400;
                        response.Message = CommonResources.InvalidRequest;
                        return response;
                    }


                    // Without an FCM token, no device row is touched.
                    if (!string.IsNullOrEmpty(request.UserDeviceToken.FcmToken))
                    {
                        // Rows with this device id that belong to other users are removed, so a
                        // device stays tied to the caregiver who last logged in on it.
                        var existingTokens = _context.UserDeviceTokens
                                             .Where(x => x.DeviceId == request.UserDeviceToken.DeviceId && x.Userid != userId);

                        if (existingTokens != null && existingTokens.Any())
                        {
                            _context.UserDeviceTokens.RemoveRange(existingTokens);
                        }

                        // If this user already has a row for the device, its token and timestamp
                        // are refreshed; otherwise a new row is added.
                        var userDeviceToken = await _context.UserDeviceTokens
                                           .FirstOrDefaultAsync(x => x.Userid == userId && x.DeviceId == request.UserDeviceToken.DeviceId);


                        if (userDeviceToken != null)
                        {
                            userDeviceToken.FcmToken = request.UserDeviceToken.FcmToken;
                            userDeviceToken.CreatedOn = DateTime.UtcNow;

                        }
                        else
                        {
                            _context.UserDeviceTokens.Add(new UserDeviceToken()
                            {
                                Userid = userId,
                                Usertype = (byte)Enums.UserType.Caregiver,
                                DeviceId = request.UserDeviceToken.DeviceId,
                                Devicetype = request.UserDeviceToken.DeviceType,
                                FcmToken = request.UserDeviceToken.FcmToken,
                                CurrentAppVersion = request.UserDeviceToken.CurrentAppVersion,
                                CreatedOn = DateTime.UtcNow,

                            });
                        }
                        // A single SaveChangesAsync commits the removals together with the update
                        // or insert.
                        await _context.SaveChangesAsync();
                    }
                }

                response.Status = true;
                response.Code = 200;
                response.Data = userDetails;
                response.Message = CommonResources.LoginSuccessMsg;

            }
            catch (Exception)
            {
                // Any exception, including a missing table, a missing row or a failed conversion,
                // gives a 500 with a generic message.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
            }

            return response;
        }
    }
}
