/*
 * Serves shared data-access and messaging needs for the wider application. Dropdown lookups read
 * the EF context. Templated emails are built from files under the web root and sent through
 * EmailHelper. Unique-code checks, meeting expiry and the caregiver and client reads go to stored
 * procedures through DbHelper on the configured connection string. The token built by
 * SendUserSetPasswordLinkEmail is the one CheckInvitationAccepted decrypts back to a user id. The
 * lookup, invitation, sample-file and zip methods turn exceptions into a 500 response, the
 * caregiver and client reads log and return null, and the email, code and meeting methods let
 * exceptions reach the caller.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System.Data;
using System.Text.Json;

namespace Quadanix.Repository.CommonRepository
{
    /// <summary>
    /// Implements ICommonRepository. An instance holds the context, the email helper, the hosting
    /// environment and three configuration values read once at construction, and the methods below
    /// combine these fields with their arguments and static helpers.
    /// </summary>
    public class CommonRepository : ICommonRepository
    {
        #region Declarations
        private readonly ILogger<CommonRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly IWebHostEnvironment _hostingEnvironment;
        private readonly Quadanix.Library.Helpers.EmailHelper _mailHelper;
        /// <summary>
        /// Connection string used by every stored-procedure call made through DbHelper, which runs
        /// outside the EF context.
        /// </summary>
        private readonly string ConnectionString;
        /// <summary>
        /// Country used by GetStateListForDropdown when the caller passes 0. If the USCountryId key
        /// is absent, GetValue yields 0, so a request for 0 then filters on country 0.
        /// </summary>
        private readonly int USCountryID;
        /// <summary>
        /// Access token placed in each Mapbox geocoding request. It is null when the
        /// Mapbox:AccessToken key is missing, and string interpolation then inserts an empty value.
        /// </summary>
        private readonly string? MapboxAccessToken;
        #endregion
        #region Constructor
        public CommonRepository(ILogger<CommonRepository> logger, QuadanixContext context, IConfiguration configuration, IWebHostEnvironment hostEnvironment, Quadanix.Library.Helpers.EmailHelper mailHelper)
        {
            _logger = logger;
            _context = context;
            // A missing DefaultConnection entry throws here, so the repository cannot be
            // constructed at all without it, rather than failing at the first procedure call.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
            _hostingEnvironment = hostEnvironment;
            _mailHelper = mailHelper;
            USCountryID = configuration.GetValue<int>("USCountryId");
            MapboxAccessToken = configuration["Mapbox:AccessToken"];
        }
        #endregion
        #region Lookup For Common

        /// <summary>
        ///  GetAdminRoleListForDropdown
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetAdminRoleListForDropdown()
        {
            var response = new ResponseViewModel();
            try
            {
                // Only roles with Status 1 are listed, projected to Id/Name pairs. The query is
                // deferred: it runs when the caller enumerates response.Data after this method
                // returns, so errors raised by that execution are not caught by this try block.
                var userList = _context.AdminRoles.Where(u => u.Status == 1).Select(u => new MasterStatusModel.NameIdModel
                {
                    Id = u.Id,
                    Name = u.RoleName,
                });

                if (userList != null)
                {
                    response.Code = 200;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.retrievedsuccessfully, Quadanix.Library.Resources.CommonResources.RoleText);
                    response.Data = userList;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.RoleText);
                }
            }
            catch (Exception ex)
            {
                // Any exception is turned into a 500 response carrying the shared generic message
                // instead of propagating to the caller.
                response.Status = false;
                response.Code = 500;
                response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        /// <summary>
        ///  GetAgencyRoleListForDropdown
        /// </summary>
        /// <param name="AgencyId"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetAgencyRoleListForDropdown(Guid AgencyId)
        {
            var response = new ResponseViewModel();
            try
            {
                // Same shape as the admin role lookup but scoped to one agency: both Status 1 and
                // a matching AgencyId are required, so an unknown AgencyId produces an empty list
                // in Data with code 200.
                var userList = _context.AgencyRoles.Where(u => u.Status == 1 && u.AgencyId == AgencyId).Select(u => new MasterStatusModel.NameIdModel
                {
                    Id = u.Id,
                    Name = u.RoleName,
                });

                if (userList != null)
                {
                    response.Code = 200;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.retrievedsuccessfully, Quadanix.Library.Resources.CommonResources.RoleText);
                    response.Data = userList;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.RoleText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        /// <summary>
        /// GetCountryListForDropdown
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetCountryListForDropdown()
        {
            var response = new ResponseViewModel();
            try
            {
                // Every country is returned with no status filter, projected to
                // CountryId/CountryName. As with the role lookups, the query executes only when
                // Data is enumerated.
                var countryList = _context.Countries.Select(u => new MasterStatusModel.NameIdModel
                {
                    Id = u.CountryId,
                    Name = u.CountryName,
                });

                if (countryList != null)
                {
                    response.Code = 200;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.retrievedsuccessfully, Quadanix.Library.Resources.CommonResources.Country);
                    response.Data = countryList;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.Country);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        /// <summary>
        /// GetStateListForDropdown
        /// </summary>
        /// <returns></returns>
        public async Task<ResponseViewModel> GetStateListForDropdown(int countryid)
        {
            var response = new ResponseViewModel();
            try
            {
                // Default to US if countryid is 0
                int targetCountryId = countryid == 0 ? USCountryID : countryid;

                // Example: countryid 0 filters on the configured USCountryID, while any non-zero
                // value such as 38 is used exactly as given.
                var stateList = _context.States.Where(x => x.CountryId == targetCountryId).Select(u => new MasterStatusModel.NameIdModel
                {
                    Name = u.StateName,
                    Id = u.StateId,
                });

                if (stateList != null)
                {
                    response.Code = 200;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.retrievedsuccessfully, Quadanix.Library.Resources.CommonResources.State);
                    // Unlike the other lookups, the states are materialized with ToList inside the
                    // try block, so query errors land in the catch below. The list is wrapped in
                    // an object with a states property, so the payload has that extra level.
                    response.Data = new { states = stateList.ToList() };
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound, Quadanix.Library.Resources.CommonResources.State);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion
        #region MailLink
        /// <summary>
        /// SendUserSetPasswordLinkEmail
        /// </summary>
        /// <param name="userObj"></param>
        /// <returns></returns>
        public async Task<bool> SendUserSetPasswordLinkEmail(UserEmailActionModel userObj)
        {
            // The user id is AES-encrypted and then URL-encoded so the ciphertext can travel as a
            // query value. For example, an InvitationLink ending in /set-password becomes
            // /set-password?token= followed by the encoded ciphertext.
            var encryptedToken = Quadanix.Library.Helpers.AesEncryption.Encrypt(userObj.UserId.ToString());
            var Token = $"{System.Web.HttpUtility.UrlEncode(encryptedToken)}";
            var link = userObj.InvitationLink + "?token=" + Token;

            string contactBody = string.Empty;

            // New agencies get the agency template and all other users get the user template. Both
            // are read from Content/EmailTemplates under the web root and share the placeholders
            // filled below.
            if (userObj.ForNewAgency)
            {
                contactBody = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "AgencySetPasswordLink"));
            }
            else
            {
                contactBody = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "UserSetPasswordLink"));
            }

            // Placeholders are literal #Name# markers replaced wherever they occur. A null
            // FullName becomes an empty string, and a null AgencyName passed to string.Replace
            // removes the marker entirely.
            contactBody = contactBody.Replace("#UserName#", userObj.FullName ?? "");
            contactBody = contactBody.Replace("#InvitationLink#", link);
            contactBody = contactBody.Replace("#AgencyName#", userObj.AgencyName);

            var mailRequest = new MailRequest
            {
                Subject = Quadanix.Library.Resources.CommonResources.UserPasswordSetSubjectMsg,
                SendTo = [userObj.Email],
                Body = contactBody,
            };
            // The boolean from EmailHelper is returned as is. Exceptions from reading the template
            // or sending are not caught here.
            return await _mailHelper.SendEmailAsync(mailRequest);
        }
        /// <summary>
        /// SendUserInvitationEmail
        /// </summary>
        /// <param name="userObj"></param>
        /// <returns></returns>
        public async Task<bool> SendUserInvitationEmail(UserEmailActionModel userObj)
        {
            var contactBody = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "UserInvitationEmail"));
            contactBody = contactBody.Replace("#UserName#", userObj.FullName ?? "");
            contactBody = contactBody.Replace("#AgencyName#", userObj.AgencyName ?? "");
            // The numeric UserType is matched against the Value of each entry in the list
            // GlobalCode builds from the enum, and the matching Text is used. An unmatched value
            // replaces #UserType# with an empty string.
            var UserType = Library.Helpers.GlobalCode.GetEnumList<Library.Enumeration.Enums.UserType>().Where(x => x.Value == userObj.UserType).FirstOrDefault()?.Text;
            contactBody = contactBody.Replace("#UserType#", UserType ?? "");

            // The invitation code is inserted as plain text. No encrypted token or link is built
            // here, unlike the set-password email.
            contactBody = contactBody.Replace("#VerificationCode#", userObj.InvitationCode);
            var mailRequest = new MailRequest
            {
                Subject = Quadanix.Library.Resources.CommonResources.UserInvitationSubjectMsg,
                SendTo = [userObj.Email],
                Body = contactBody,
            };
            return await _mailHelper.SendEmailAsync(mailRequest);
        }

        /// <summary>
        /// SendCaregiverAppInvitationEmail
        /// </summary>
        /// <param name="userObj"></param>
        /// <returns></returns>
        public async Task<bool> SendCaregiverAppInvitationEmail(UserEmailActionModel userObj)
        {
            // The app link comes from the first Settings row. If there is no row or Appurl is
            // null, the #AppLink# marker is replaced with an empty string.
            var appLink = _context.Settings.FirstOrDefault()?.Appurl ?? string.Empty;

            string contactBody = string.Empty;

            // This template is fixed: ForNewAgency is not consulted, and the placeholders filled
            // are user name, app link and agency name.
            contactBody = _mailHelper.ReadTemplateString(Path.Combine(_hostingEnvironment.WebRootPath, "Content", "EmailTemplates", "CaregiverAppInvitationEmail"));

            contactBody = contactBody.Replace("#UserName#", userObj.FullName ?? "");
            contactBody = contactBody.Replace("#AppLink#", appLink);
            contactBody = contactBody.Replace("#AgencyName#", userObj.AgencyName);
            var mailRequest = new MailRequest
            {
                Subject = Quadanix.Library.Resources.CommonResources.UserPasswordSetSubjectMsg,
                SendTo = [userObj.Email],
                Body = contactBody,
            };
            return await _mailHelper.SendEmailAsync(mailRequest);
        }
        #endregion

        #region UniqueCode generation

        /// <summary>
        /// GenerateUniqueCodeAsync
        /// </summary>
        /// <param name="firstName"></param>
        /// <param name="lastName"></param>
        /// <param name="_context"></param>
        /// <param name="userType"></param>
        /// <returns></returns>
        public async Task<string> GenerateUniqueCodeAsync(string firstName, string lastName, QuadanixContext _context, int userType)
        {
            // Both names must be non-empty, because indexing [0] on an empty string throws. The
            // two initials are upper-cased, so "anna" and "lee" give the prefix "AL".
            string prefix = $"{firstName[0]}{lastName[0]}".ToUpper();
            string uniqueCode;
            bool exists = false;
            var random = new Random();

            do
            {
                // Next excludes its upper bound, so the suffix runs from 1000 to 9998 and always
                // has four digits. With the prefix AL, a candidate looks like AL4821.
                int randomNumber = random.Next(1000, 9999);
                uniqueCode = prefix + randomNumber;

                // Only client and caregiver codes are checked against the database. For any other
                // user type the first candidate is accepted and the loop body runs once.
                if (userType == (int)Library.Enumeration.Enums.UserType.Client || userType == (int)Library.Enumeration.Enums.UserType.Caregiver)
                {

                    var parameters = new SqlParameter[]
                    {
                        new SqlParameter("@UniqueCode" , uniqueCode),
                        new SqlParameter("@UserType" , userType)
                    };

                    // The check runs through DbHelper on the configured connection string, not
                    // through the context argument, and the procedure receives both the candidate
                    // code and the user type.
                    DataTable dt = DbHelper.GetDataTable("sp_CheckUniqueCodeExists", CommandType.StoredProcedure, parameters, ConnectionString);
                    // exists is reset for each candidate, so a null or empty result table counts
                    // as a free code and ends the loop. Otherwise the IsExists column of the first
                    // row decides whether to draw again.
                    exists = false;
                    if (dt != null && dt.Rows.Count > 0)
                    {
                        exists = Convert.ToBoolean(dt.Rows[0]["IsExists"]);
                    }

                    
                }
                else
                {
                    exists = false;
                }

            } while (exists);
            return uniqueCode;
        }

        #endregion

        #region Invitation check
        /// <summary>
        /// CheckInvitationAccepted
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> CheckInvitationAccepted(UserInvitationcheckModel model)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                var TokenBytes = System.Web.HttpUtility.UrlDecode(model.Token);
                // The token is decrypted to the user id text and then parsed as a Guid. A token
                // that fails decryption or parsing throws, and the catch below reports it as a
                // 500.
                var deCryptedToken = Quadanix.Library.Helpers.AesEncryption.Decrypt(model.Token);
                var userId = Guid.Parse(deCryptedToken);
                // UserType selects the table: SuperAdmin reads AdminUsers, Agency reads
                // AgencyUsers and Client reads Clients. When a record is found, its branch returns
                // before reaching the success assignment below.
                if (model.UserType == (int)Quadanix.Library.Enumeration.Enums.UserType.SuperAdmin)
                {
                    var admin = await _context.AdminUsers.Where(x => x.Id == userId).FirstOrDefaultAsync();
                    if (admin != null)
                    {
                        var invitationStatus = admin.InvitationStatus;

                        // An already accepted invitation returns 400 with IsExired set to
                        // InvitaionAccepted.No. That value is what separates this case from the
                        // expired-link case, which uses the same code.
                        if (invitationStatus == (byte)InvitationStatus.Accepted)
                        {
                            response.Code = 400;
                            response.Status = false;
                            response.Message = Quadanix.Library.Resources.CommonResources.InvitationAlreadyAccepted;
                            response.Data = new
                            {
                                IsExired = (int)InvitaionAccepted.No
                            };
                        }
                        else
                        {

                            // Expiry is compared with DateTime.UtcNow, so the stored value is
                            // treated as UTC, and a null expiry never expires. Example: expiry
                            // 10:00 and now 10:05 gives 400 with LinkExpired. A pending, unexpired
                            // invitation returns the response as constructed, with no code or
                            // status assigned.
                            if (admin.InvitationExpiryDate != null && admin.InvitationExpiryDate < DateTime.UtcNow)
                            {
                                response.Code = 400;
                                response.Status = false;
                                response.Message = Quadanix.Library.Resources.CommonResources.InvitationLinkExpired;
                                response.Data = new
                                {
                                    IsExired = (int)InvitaionAccepted.LinkExpired
                                };
                            }
                        }
                        return response;
                    }
                }
                else if (model.UserType == (int)Quadanix.Library.Enumeration.Enums.UserType.Agency)
                {
                    var admin = await _context.AgencyUsers.Where(x => x.Id == userId).FirstOrDefaultAsync();
                    if (admin != null)
                    {
                        var invitationStatus = admin.InvitationStatus;

                        if (invitationStatus == (byte)InvitationStatus.Accepted)
                        {
                            response.Status = false;
                            response.Code = 400;
                            response.Message = Quadanix.Library.Resources.CommonResources.InvitationAlreadyAccepted;
                            response.Data = new
                            {
                                IsExired = (int)InvitaionAccepted.No
                            };
                        }
                        else
                        {

                            if (admin.InvitationExpiryDate != null && admin.InvitationExpiryDate < DateTime.UtcNow)
                            {
                                response.Status = false;
                                response.Code = 400;
                                response.Message = Quadanix.Library.Resources.CommonResources.InvitationLinkExpired;
                                response.Data = new
                                {
                                    IsExired = (int)InvitaionAccepted.LinkExpired
                                };
                            }
                        }
                        return response;
                    }
                }
                else if (model.UserType == (int)Quadanix.Library.Enumeration.Enums.UserType.Client)
                {
                    var client = await _context.Clients.Where(x => x.Id == userId).FirstOrDefaultAsync();
                    if (client != null)
                    {
                        var invitationStatus = client.InvitationStatus;
                        if (invitationStatus == (byte)InvitationStatus.Accepted)
                        {
                            response.Status = false;
                            response.Code = 400;
                            response.Message = Quadanix.Library.Resources.CommonResources.InvitationAlreadyAccepted;
                            response.Data = new
                            {
                                IsExired = (int)InvitaionAccepted.No
                            };
                        }
                        else
                        {
                            // Clients use SetPasswordLinkExpiry rather than InvitationExpiryDate,
                            // with the same null and UTC rules as the admin and agency branches.
                            if (client.SetPasswordLinkExpiry != null && client.SetPasswordLinkExpiry < DateTime.UtcNow)
                            {
                                response.Status = false;
                                response.Code = 400;
                                response.Message = Quadanix.Library.Resources.CommonResources.InvitationLinkExpired;
                                response.Data = new
                                {
                                    IsExired = (int)InvitaionAccepted.LinkExpired
                                };
                            }
                        }
                        return response;
                    }
                }
                else
                {
                    // Any user type other than SuperAdmin, Agency or Client returns Status false
                    // with the invalid-request message. Code is not assigned on this path.
                    response.Status = false;
                    response.Message = Quadanix.Library.Resources.CommonResources.InvalidRequest;
                    return response;
                }
                // Reached only when the selected table had no row for the decrypted id, so an
                // unknown user gets Status true and Code 200.
                response.Status = true;
                response.Code = 200;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        #endregion



        /// <summary>
        /// SampleFileforImportDataAsync
        /// </summary>
        /// <param name="request"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task<ResponseViewModel> SampleFileforImportDataAsync(RequestIdentityModel request, Guid userId)
        {
            var response = new ResponseViewModel();

            try
            {
                DataTable sampleTable = new DataTable();
                // Only the client import template is supported. Any other id returns 404.
                if (request.RequestId == (int)UserType.Client)
                {
                    // RequestId is compared with the Client user-type value. SampleDataHelper's
                    // table becomes a single-sheet workbook named Client Import Template, and the
                    // file bytes go in Data for the caller to deliver.
                    sampleTable = Quadanix.Library.Helpers.SampleDataHelper.GetClientSampleTable();

                    string sheetName = "Client Import Template";
                    byte[] excelFile = ExcelHelper.GenerateExcelFile(sampleTable, sheetName);

                    response.Data = excelFile;
                    response.Status = true;
                    response.Code = 200;
                    response.Message = Quadanix.Library.Resources.CommonResources.Clientdataexportedsuccessfully;
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(Quadanix.Library.Resources.CommonResources.NotFound , Quadanix.Library.Resources.CommonResources.ClientText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }



       

        public async Task<bool> CheckAndExpireMeetingAsync(Guid meetingId, Guid? updatedBy = null)
        {
            // An empty meeting id is reported as expired without touching the database.
            if (meetingId == Guid.Empty)
                return true;

            // UpdatedBy is sent as DBNull when absent. The localized auto-cancel message is passed
            // to the procedure as a text parameter.
            var parameters = new List<SqlParameter>
            {
                new SqlParameter("@MeetingId", meetingId),
                new SqlParameter("@UpdatedBy", updatedBy.HasValue ? updatedBy.Value : DBNull.Value),
                new SqlParameter("@MeetingAutoCancelledMsg", Quadanix.Library.Resources.CommonResources.MeetingAutoCancelledMsg)
            };

            DataTable dt = Quadanix.Library.Helpers.DbHelper.GetDataTable(
                "sp_CheckAndExpireMeeting",
                CommandType.StoredProcedure,
                parameters.ToArray(),
                ConnectionString);

            bool isExpired = false;
            // The first row's IsExpired column is the answer. A null or empty result gives false,
            // so only an explicit true from the procedure reports the meeting as expired.
            if (dt != null && dt.Rows.Count > 0)
            {
                isExpired = Convert.ToBoolean(dt.Rows[0]["IsExpired"]);
            }

            return isExpired;
        }


        #region Get Caregiver / Client

        /// <summary>
        /// Gets basic caregiver details by Id or Email using combined stored procedure.
        /// </summary>
        /// <param name="caregiverId">Optional caregiver Id</param>
        /// <param name="email">Optional caregiver Email</param>
        /// <returns>CaregiverBasicViewModel or null if not found</returns>
        public async Task<CaregiverBasicViewModel?> GetCaregiverAsync(Guid? caregiverId = null, string? email = null)
        {
            CaregiverBasicViewModel? response = null;
            try
            {
                // Either key may be supplied. A missing id, and an email that is null or
                // whitespace, are each sent as DBNull, and the procedure always receives both
                // parameters.
                var parameters = new List<SqlParameter>
                {
                    new SqlParameter("@Id", caregiverId.HasValue ? caregiverId.Value : DBNull.Value),
                    new SqlParameter("@Email", !string.IsNullOrWhiteSpace(email) ? email : DBNull.Value)
                };

                DataSet dataSet = await DbHelper.GetDataSet(
                    "sp_GetCaregiversById",
                    CommandType.StoredProcedure,
                    parameters.ToArray(),
                    ConnectionString);

                // Only the first row of the first table is mapped. Extra rows are ignored, and an
                // empty result leaves the response null.
                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    var row = dataSet.Tables[0].Rows[0];
                    // Each column is read through ToString and TryParse, so DBNull or unparsable
                    // values fall back to Guid.Empty, a status of 0 and false. A bit column
                    // converts to "True" or "False", which bool.TryParse accepts.
                    response = new CaregiverBasicViewModel
                    {
                        Id = Guid.TryParse(row["Id"]?.ToString(), out var outId) ? outId : Guid.Empty,
                        UniqueId = row["UniqueId"]?.ToString(),
                        FirstName = row["FirstName"]?.ToString(),
                        MiddleName = row["MiddleName"]?.ToString(),
                        LastName = row["LastName"]?.ToString(),
                        Email = row["Email"]?.ToString(),
                        CaregiverFullName = row["CaregiverFullName"]?.ToString(),
                        Password = row["Password"]?.ToString(),
                        Status = byte.TryParse(row["Status"]?.ToString(), out var status) ? status : (byte)0,
                        Isemailverified = bool.TryParse(row["Isemailverified"]?.ToString(), out var isVerified) && isVerified
                    };
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with both lookup keys and the method returns null. This is
                // the same result as not found, so callers cannot tell the two cases apart.
                _logger.LogError(ex,"An error occurred while fetching caregiver details for Id: {CaregiverId}, Email: {Email}", caregiverId, email);
            }
            return response;
        }


        /// <summary>
        /// Gets basic client details by Id or Email using combined stored procedure.
        /// </summary>
        /// <param name="clientId">Optional client Id</param>
        /// <param name="email">Optional client Email</param>
        /// <returns>ClientBasicViewModel or null if not found</returns>
        public async Task<ClientBasicViewModel?> GetClientAsync(Guid? clientId = null, string? email = null)
        {
            ClientBasicViewModel? response = null;
            try
            {
                // Mirrors GetCaregiverAsync against sp_GetClientsById, with the same DBNull rules
                // for missing keys.
                var parameters = new List<SqlParameter>
                {
                    new SqlParameter("@Id", clientId.HasValue ? clientId.Value : DBNull.Value),
                    new SqlParameter("@Email", !string.IsNullOrWhiteSpace(email) ? email : DBNull.Value)
                };

                DataSet dataSet = await DbHelper.GetDataSet(
                    "sp_GetClientsById",
                    CommandType.StoredProcedure,
                    parameters.ToArray(),
                    ConnectionString);

                if (dataSet != null && dataSet.Tables.Count > 0 && dataSet.Tables[0].Rows.Count > 0)
                {
                    var row = dataSet.Tables[0].Rows[0];
                    // Uses the same fallbacks as the caregiver mapping. Here the verification
                    // column is read as IsEmailVerified, which is the name the client result set
                    // must carry.
                    response = new ClientBasicViewModel
                    {
                        Id = Guid.TryParse(row["Id"]?.ToString(), out var outId) ? outId : Guid.Empty,
                        UniqueId = row["UniqueId"]?.ToString(),
                        FirstName = row["FirstName"]?.ToString(),
                        MiddleName = row["MiddleName"]?.ToString(),
                        LastName = row["LastName"]?.ToString(),
                        Email = row["Email"]?.ToString(),
                        ClientFullName = row["ClientFullName"]?.ToString(),
                        Password = row["Password"]?.ToString(),
                        Status = byte.TryParse(row["Status"]?.ToString(), out var status) ? status : (byte)0,
                        IsEmailVerified = bool.TryParse(row["IsEmailVerified"]?.ToString(), out var isVerified) && isVerified
                    };
                }
            }
            catch (Exception ex)
            {
                // As with caregivers, an error and a missing client both return null after
                // logging.
                _logger.LogError(ex, "An error occurred while fetching client details for Id: {ClientId}, Email: {Email}", clientId, email);
            }
            return response;
        }

        #endregion

      
        /// <summary>
        /// Update coordinates of all existing zip codes using Mapbox API
        /// </summary>
        public async Task<ResponseViewModel> UpdateZipCodeCoordinatesFromMapboxAsync()
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                string mapboxAccessToken = MapboxAccessToken;

                // Distinct zip codes that haven't been updated
                var zipCodes = await _context.ZipCodeTimezones
                    .Where(z => z.ZipCode != null && z.Updatedon == null)
                    .Select(z => z.ZipCode)
                    .Distinct()
                    .ToListAsync();

                // Only zip codes whose Updatedon is still null are loaded, de-duplicated because
                // several rows can share one zip. If none remain, including on a rerun after every
                // zip was stamped, the method returns 404.
                if (zipCodes == null || !zipCodes.Any())
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = "No postal codes found to update.";
                    return response;
                }

                // One HttpClient serves every request in the loop and is disposed when the batch
                // ends.
                using (HttpClient httpClient = new HttpClient())
                {
                    int updatedCount = 0;

                    foreach (string zipCode in zipCodes)
                    {
                        // Each zip has its own try block, so a network, JSON or save failure for
                        // one zip is logged as a warning and the loop moves on. That zip keeps a
                        // null Updatedon and is selected again on a later run.
                        try
                        {
                            // The geocoding request asks for postcode results in the US, at most
                            // one feature, authenticated by the configured token.
                            string url = $"https://api.mapbox.com/geocoding/v5/mapbox.places/{zipCode}.json?types=postcode&country=us&limit=1&access_token={mapboxAccessToken}";
                            var mapboxResponse = await httpClient.GetAsync(url);

                            // A non-success status skips the zip without logging, and its rows
                            // stay unmarked for a later run.
                            if (!mapboxResponse.IsSuccessStatusCode)
                                continue;

                            string jsonResponse = await mapboxResponse.Content.ReadAsStringAsync();
                            using (JsonDocument doc = JsonDocument.Parse(jsonResponse))
                            {
                                var features = doc.RootElement.GetProperty("features");
                                // An empty features array means Mapbox found no match. The zip is
                                // skipped and its rows keep a null Updatedon.
                                if (features.GetArrayLength() == 0)
                                    continue;

                                // GeoJSON orders center as [longitude, latitude], so index 0 is
                                // longitude. For example, center [-73.99, 40.75] stores Latitude
                                // 40.75 and Longitude -73.99.
                                var center = features[0].GetProperty("center");
                                double longitude = center[0].GetDouble();
                                double latitude = center[1].GetDouble();

                                // Update all records with the same zipcode
                                var records = await _context.ZipCodeTimezones
                                    .Where(z => z.ZipCode == zipCode)
                                    .ToListAsync();

                                // Every row with this zip gets the same coordinates and an
                                // Updatedon stamp, and that stamp removes the row from the next
                                // run's query.
                                foreach (var record in records)
                                {
                                    record.Latitude = latitude;
                                    record.Longitude = longitude;
                                    record.Updatedon = DateTime.UtcNow; // mark as updated
                                }

                                _context.ZipCodeTimezones.UpdateRange(records);
                                // Changes are saved once per zip, so zips completed before a later
                                // failure remain stored.
                                await _context.SaveChangesAsync();

                                // The count is of rows, not zip codes: a zip shared by three rows
                                // adds 3 to the reported total.
                                updatedCount += records.Count;
                            }
                        }
                        catch (Exception ex)
                        {
                            _logger.LogWarning(ex, "Failed to fetch coordinates for zip code: {ZipCode}", zipCode);
                            continue;
                        }
                    }

                    response.Status = true;
                    response.Code = 200;
                    response.Message = $"Successfully updated coordinates for {updatedCount} records.";
                }
            }
            catch (Exception ex)
            {
                // Reached when loading the zip list or creating the client fails. Failures for
                // individual zips are handled by the inner catch instead.
                _logger.LogError(ex, "UpdateZipCodeCoordinatesFromMapboxAsync : Error occurred while updating zip code coordinates.");
                response.Status = false;
                response.Code = 500;
                response.Message = Quadanix.Library.Resources.CommonResources.SomethingWentWrongErrorMsg;
            }

            return response;
        }
    }
}
