/*
 * Handles caregiver profile, photo, password, agency-lead, document and availability operations,
 * turning each outcome into a ResponseViewModel with a status flag, an HTTP-style code and a
 * resource message. Profile, photo, password, agency and availability changes go through stored
 * procedures via DbHelper with SqlParameter arrays, and each procedure's return value or first
 * result row picks the response branch. Document upload and delete use the Entity Framework
 * context directly. State shared with the rest of the partial class is the configuration,
 * connection string, context and the common and notification repositories. Methods with a try
 * block return a 500 response on exceptions instead of rethrowing.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Quadanix.Library.Resources;
using Quadanix.Library.Enumeration;
namespace Quadanix.Repository.CaregiverRepository
{
    public partial class CaregiverRepository : ICaregiverRepository
    {
        /// <summary>
        /// Saves the editable profile fields through sp_UpdateCaregiverProfileDetails and maps the
        /// procedure's integer return value to the response; the caller's userId is recorded as the
        /// updater while model.Id selects the profile row.
        /// </summary>
        public async Task<ResponseViewModel> UpdateUserProfile(CaregiverProfileUpdateViewModel model, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // Receives the procedure's RETURN value; it is only populated after the command
                // has run, so it is read after ExecuteNonQuery below.
                SqlParameter returnParam = new SqlParameter
                {
                    SqlDbType = SqlDbType.Int,
                    Direction = ParameterDirection.ReturnValue
                };
                // GetValue yields 0 when the key is absent, so a missing setting would still leave
                // CountryId at 0 after the default is applied.
                var USCountryId = _configuration.GetValue<int>("USCountryId");
                // Assign default country if not provided
                if ((model.CountryId == 0) || (model.CountryId == null))
                {
                    model.CountryId = USCountryId;
                }
                // Stored as one comma-separated string, e.g. items 2, 5 and 10 become "2,5,10"; a
                // null list is sent as DBNull rather than an empty string.
                string agesJoined = model.AgesWorked != null
                    ? string.Join(",", model.AgesWorked)
                    : null;
                // Optional fields are mapped to DBNull when null; FirstName, LastName, Bio, Phone
                // and AlternatePhone are trimmed without a null check, so a null there throws and
                // ends in the catch with a 500 and the exception text.
                var parameters = new[]
                {
                    new SqlParameter("@Id", model.Id),
                    new SqlParameter("@FirstName", model.FirstName.Trim()),
                    new SqlParameter("@MiddleName", model.MiddleName?.Trim() ?? (object)DBNull.Value),
                    new SqlParameter("@LastName", model.LastName.Trim()),
                    new SqlParameter("@Bio", model.Bio.Trim()),
                    new SqlParameter
{
                        ParameterName = "@Dob",
                        SqlDbType = SqlDbType.Date,
                        Value = model.DOB != null ? ParseDate(model.DOB) : DBNull.Value
                    },
                    new SqlParameter("@Gender", model.Gender),
                    new SqlParameter("@Phone", model.Phone.Trim()),
                    new SqlParameter("@AlternatePhone", model.AlternatePhone.Trim()),
                    new SqlParameter("@ResumeFilePath", model.ResumeFilePath?.Trim() ?? (object)DBNull.Value),
                    new SqlParameter("@Address", model.Address?.Trim()),
                    new SqlParameter("@Latitude", model.latitude ?? (object)DBNull.Value),
                    new SqlParameter("@Longitude", model.longitude ?? (object)DBNull.Value),
                    new SqlParameter("@PostalCode", model.PostalCode?.Trim()),
                    new SqlParameter("@City", model.City?.Trim()),
                    new SqlParameter("@StateId", model.StateId),
                    new SqlParameter("@CountryId", model.CountryId),
                    new SqlParameter("@Experience", model.Experience?.Trim() ?? (object)DBNull.Value),
                    new SqlParameter("@Expertise", model.Expertise?.Trim() ?? (object)DBNull.Value),
                    new SqlParameter("@AgesWorked", agesJoined ?? (object)DBNull.Value),
                    new SqlParameter("@HourlyRate", model.HourlyRate ?? (object)DBNull.Value),
                    new SqlParameter("@UpdatedBy", userId),
                    returnParam
                };

                // Runs synchronously even though the method is async; no result set is read, only
                // the return parameter.
                DbHelper.ExecuteNonQuery(
                    "sp_UpdateCaregiverProfileDetails",
                    CommandType.StoredProcedure,
                    parameters,
                    ConnectionString
                );

                // Return values: -4 means the postal code was rejected, -1 the caregiver row was
                // not found, 1 success; any other value, e.g. 0 or -2, falls to the generic 500
                // branch.
                var statusCode = (int)returnParam.Value;
                if(statusCode == -4)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = CommonResources.InvalidPostalCode;
                }
                else if (statusCode == -1)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound,CommonResources.CaregiverText);
                }
                else if (statusCode == 1)
                {
                    response.Message = string.Format(CommonResources.UpdatedSuccessfully, CommonResources.ProfileDetails);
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
                // Unlike several methods below, the raw exception message is passed back to the
                // caller here.
                response.Code = 500;
                response.Status = false;
                response.Message = ex.Message;
            }
            return response;
        }
        /// <summary>
        /// Replaces the caregiver's profile photo path; userId is used both as the caregiver key
        /// and as the updater, and a null imageName is sent as DBNull.
        /// </summary>
        public async Task<ResponseViewModel> UpdateProfileImageAsync(Guid userId, string imageName)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                var parameters = new[]
                {
                    new SqlParameter("@CaregiverId", userId),
                    new SqlParameter("@ProfilePhotoPath", imageName ?? (object)DBNull.Value),
                    new SqlParameter("@UpdatedBy", userId)
                };

                var result = DbHelper.GetDataTable("sp_UpdateCaregiverProfilePhoto", CommandType.StoredProcedure, parameters, ConnectionString);

                // Success needs a first row whose AffectedRows is above zero; a null table, no
                // rows or AffectedRows 0 are all reported as caregiver not found with 404.
                if (result != null && result.Rows.Count > 0 && Convert.ToInt32(result.Rows[0]["AffectedRows"]) > 0)
                {
                    response.Status = true;
                    response.Message = string.Format(CommonResources.UpdatedSuccessfully,CommonResources.ProfilePicture);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound,CommonResources.CaregiverText);
                }
            }
            catch (Exception ex)
            {
                response.Code = 500;
                response.Status = false;
                response.Message = ex.Message;
            }
            return response;
        }
        /// <summary>
        /// Checks the current password against the stored one before saving the new one: lookup,
        /// active check, decrypt and compare, reject reuse, encrypt, then the stored procedure.
        /// </summary>
        public async Task<ResponseViewModel> ChangeUserPassword(Guid userId, CaregiverChangePassRequestModel model)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // Get basic caregiver info
                CaregiverBasicViewModel caregiver = await _commonRepository.GetCaregiverAsync(userId);
                // A missing caregiver and an inactive one get the same 404, so callers cannot tell
                // them apart.
                if (caregiver == null || caregiver.Status == (byte)Status.Inactive)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                    return response;
                }

                // A null stored password becomes an empty string, which the next check always
                // rejects as an invalid current password.
                var currentPassword = caregiver.Password != null ? AesEncryption.Decrypt(caregiver.Password, "", "") : string.Empty;

                // String == is ordinal and case-sensitive, so "Secret1" and "secret1" do not
                // match.
                if (string.IsNullOrEmpty(currentPassword) || model.CurrentPassword != currentPassword)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvalidCurrentPassword;
                    return response;
                }

                // Compared with the decrypted current value, so resubmitting the same password is
                // refused with 400 before any write.
                if (model.NewPassword == currentPassword)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.CurrentPassword_NewPasswordSameMsg;
                    return response;
                }

                // Only the encrypted form is passed to the database; the plain text never goes
                // into a parameter.
                var encryptedNewPassword = AesEncryption.Encrypt(model.NewPassword, "", "");

                var parameters = new[]
                {
                    new SqlParameter("@UserId", caregiver.Id),
                    new SqlParameter("@EncryptedNewPassword", encryptedNewPassword)
                };

                // caregiver.Id from the lookup is sent rather than the userId argument.
                var result = DbHelper.GetDataTable("sp_UpdateCaregiverPassword", CommandType.StoredProcedure, parameters, ConnectionString);

                if (result != null && result.Rows.Count > 0)
                {
                    // Field<int> throws if StatusCode is DBNull, which would be reported through
                    // the catch as a 500 with the exception text.
                    var statusCode = result.Rows[0].Field<int>("StatusCode");

                    if (statusCode > 0)
                    {
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.PasswordChangedSuccessfully, CommonResources.CaregiverText);
                    }
                    else if (statusCode == 0)
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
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
                response.Message = ex.Message;
            }
            return response;
        }
        /// <summary>
        /// Lists agencies for the caregiver's agency picker, optionally filtered by search text,
        /// and wraps them in CaregiverAgencyViewModel.
        /// </summary>
        public async Task<ResponseViewModel> GetAllAgencyList(string searchText)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // Null, empty or whitespace-only text, e.g. "   ", is sent as DBNull so the
                // procedure receives no filter value.
                var parameters = new SqlParameter[]
                {
                   new SqlParameter("@SearchText", string.IsNullOrWhiteSpace(searchText) ? DBNull.Value : searchText),
                };

                DataSet ds = await DbHelper.GetDataSet(
                    "sp_GetAllAgencyListForCaregiver",
                    CommandType.StoredProcedure,
                    parameters,
                    ConnectionString
                );

                var result =new  CaregiverAgencyViewModel();
                // Any returned table counts as success, so a search with zero matching rows still
                // returns 200 with an empty AgencyList; only a null DataSet or one with no tables
                // gives 404.
                if (ds != null && ds.Tables.Count > 0)
                {
                    result.AgencyList = GlobalCode.ConvertToList<AgencyListModel>(ds.Tables[0]).ToList();
                    response.Data = result;
                    response.Status = true;
                    response.Code = 200;
                    response.Message =string.Format(CommonResources.retrievedsuccessfully,CommonResources.AgencyText);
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
                // The exception is discarded and only the generic message is returned.
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            return response;
        }
        /// <summary>
        /// Creates an agency lead on the caregiver's behalf through sp_CaregiverCreateAgencyLead
        /// and, when it succeeds, notifies the super admin returned by the same procedure.
        /// </summary>
        public async Task<ResponseViewModel> CareAgencyRegistration(CaregiverAgencyRegistrationRequest model, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // The configured US country id is always passed; the request carries no country of
                // its own.
                var countryId = _configuration.GetValue<int>("USCountryId");
                var parameters = new SqlParameter[]
                {
                    new SqlParameter("@AgencyName", model.AgencyName),
                    new SqlParameter("@Email", model.Email),
                    new SqlParameter("@Phone", model.ContactNumber),
                    new SqlParameter("@Address", model.Address),
                    new SqlParameter("@StateId", model.StateId),
                    new SqlParameter("@City", model.City ?? (object)DBNull.Value),
                    new SqlParameter("@ZipCode", model.PostalCode ?? (object)DBNull.Value),
                    new SqlParameter("@UserId", userId),            // CaregiverId
                    new SqlParameter("@USCountryID", countryId)
                };

                DataTable dt = DbHelper.GetDataTable(
                    "sp_CaregiverCreateAgencyLead",
                    CommandType.StoredProcedure,
                    parameters,
                    ConnectionString
                );

                // The procedure must return a row; without one nothing can be read and a 500 is
                // returned at once.
                if (dt == null || dt.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    return response;

                }
                // Result above zero means a lead was created and -1 that the email already exists;
                // AgencyLeadId falls back to Guid.Empty when the column is DBNull.
                int result = dt.Rows[0].Field<int>("Result");
                Guid aleadId = dt.Rows[0].Field<Guid?>("AgencyLeadId") ?? Guid.Empty;
                // If success => send notification
                if (result > 0 && userId != Guid.Empty)
                {
                    // safe cast from DB (if null → just use string.Empty)
                    string caregiverName = dt.Rows[0].Field<string>("CaregiverName") ?? string.Empty;
                    // Field<Guid> on a DBNull value throws, which lands in the catch as a generic
                    // 500 even though the lead row was already written by then.
                    Guid superAdminUserId = dt.Rows[0].Field<Guid>("SuperAdminId");

                    // The notification is awaited before the success response is built, so a
                    // failure while adding it also turns into the 500 from the catch.
                    await _notificationRepository.AddNotification(new NotificationRequest
                    {
                        NotificationType = 2,
                        Title = string.Format(NotificationMessageResources.NewAgencyLeadSubmitted, caregiverName),
                        Message = string.Format(NotificationMessageResources.NewAgencyOnboardingRequest, caregiverName),
                        CreatedBy = userId,
                        UserId = superAdminUserId,
                        ScreenNavigation = "/agencies-leads",
                    });

                    response.Status = true;

                    // An anonymous object is returned, so consumers see only its serialized
                    // AgencyLeadId and UserRole properties.
                    response.Data = new
                    {
                        AgencyLeadId = aleadId,
                        UserRole = CommonResources.CaregiverAddAgency
                    };

                    response.Message = CommonResources.AgencyRegistration;
                    return response;
                }

                // A duplicate email gets 409; results other than -1 that reach here keep the
                // response in its freshly created state.
                if (result == -1)
                {
                    response.Status = false;
                    response.Code = 409;
                    response.Message = string.Format(CommonResources.AlreadyExist,CommonResources.EmailText);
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
        /// Forwards to GetCaregiverDocuments with no try block, so any exception from it propagates
        /// to the caller.
        /// </summary>
        public async Task<ResponseViewModel> CaregiverAllDocuments(Guid userId)
        {
            return await GetCaregiverDocuments(userId);
        }
        /// <summary>
        /// Records an already uploaded file as a caregiver document row and returns it with a CDN
        /// link; the file content itself is not handled here.
        /// </summary>
        public async Task<ResponseViewModel> UploadDocumentsAsync(CaregiverDocumentUploadRequest request, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                //Added to validate the enter other doc type note
                if (request.DocumentType == (int)CaregiverDocumentType.Other && (string.IsNullOrEmpty(request.OtherDocTypeNote)))
                {
                    // A whitespace-only note passes, because IsNullOrEmpty does not trim; types
                    // other than Other need no note.
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.Noteisrequired;
                    return response;
                }
                // request.FileName becomes DocPath and is later appended to the CDN base, so it
                // should be a path relative to the caregiver document folder.
                var entity = new CaregiversDocument
                {
                    CaregiverId = userId,
                    Title = request.DocumentTitle,
                    DocType = (byte)request.DocumentType,
                    OtherDocTypeNote = request.OtherDocTypeNote,
                    DocPath = request.FileName,
                    CreatedOn = DateTime.UtcNow,
                    CreatedBy = userId,
                    Status = (byte)Status.Active
                };

                _context.CaregiversDocuments.Add(entity);
                // entity.Id is read only after this save, so any store-generated key is filled in
                // by then.
                await _context.SaveChangesAsync();

                string cdnUrl = string.Empty;
                // Only the first Settings row is used; with no row or an empty Cdnurl the link
                // stays empty and DocumentUrl is just the file name.
                Setting setting = _context.Settings.FirstOrDefault();
                if (setting != null && !string.IsNullOrEmpty(setting.Cdnurl))
                {
                    // Example: Cdnurl "X/" with folder "docs/" and DocPath "a.pdf" gives
                    // DocumentUrl "X/docs/a.pdf"; no separator is inserted between the parts.
                    cdnUrl = setting.Cdnurl + setting.CaregiverDocumentFolderName;
                }

                CaregiverDocumentsViewModel result = new()
                {
                    Id = entity.Id,
                    DocumentTitle = entity.Title!,
                    DocumentType = entity.DocType,
                    DocumentTypeName = GlobalCode.GetEnumDescription<Enums.CaregiverDocumentType>(entity.DocType),
                    DocumentUrl = cdnUrl + entity.DocPath,
                    DocumentFileName = entity.DocPath!,

                };

                response.Data = result;
                response.Status = true;
                response.Code = 200;
                response.Message = CommonResources.Documentuploadedsuccessfully;
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                // The message combines the generic error, the Reason label and the exception text,
                // e.g. "...: Timeout expired".
                response.Message = CommonResources.SomethingWentWrongErrorMsg + " " + CommonResources.Reason + $": {ex.Message}";
            }
            return response;
        }
        /// <summary>
        /// Soft-deletes one of the caller's documents by setting its status instead of removing the
        /// row.
        /// </summary>
        public async Task<ResponseViewModel> DeleteDocumentsAsync(RequestIdModel request, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // find the document
                var document = await _context.CaregiversDocuments
                    .FirstOrDefaultAsync(x => x.Id == request.RequestId && x.CaregiverId == userId && x.Status != (byte)Status.Delete);

                // The filter includes the caller's id and skips rows already marked deleted, so
                // another caregiver's document or a second delete of the same id gives 404.
                if (document == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.Document);
                    return response;
                }

                // soft delete
                document.Status = (byte)Status.Delete;
                // The row is tracked by the context from the query above, so setting these
                // properties is enough for SaveChangesAsync to write them.
                document.UpdatedBy = userId;
                document.UpdatedOn = DateTime.UtcNow;

                await _context.SaveChangesAsync();

                response.Status = true;
                response.Code = 200;
                response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.Document);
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
        /// Replaces the caregiver's profile type, schedule type, weekly hours and availability
        /// slots in one stored procedure call, passing the slots as a table-valued parameter.
        /// </summary>
        public async Task<ResponseViewModel> UpdateCaregiverAvailabilityAsync(CaregiverAvailabilityUpdateRequest request, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // A null TotalHoursPerWeek is sent as DBNull; a null SpecificLists becomes an
                // empty list so the table parameter is still supplied, and GetAvailabilityTVP
                // receives the daylight-saving flag with it.
                var parameters = new[]
                {
                    new SqlParameter("@CaregiverId", userId),
                    new SqlParameter("@ProfileType", request.ProfileType),
                    new SqlParameter("@ScheduleType", request.ScheduleType),
                    new SqlParameter("@TotalHoursPerWeek", (object?)request.TotalHoursPerWeek ?? DBNull.Value),

                    new SqlParameter("@AvailabilityList", GetAvailabilityTVP(request.SpecificLists??new List<SpecificList>(),request.IsDayLightSaving))
                    {
                        // Structured plus TypeName must match the user-defined table type
                        // dbo.CaregiverAvailabilityTVP in the database, or SQL Server rejects the
                        // call.
                        SqlDbType = SqlDbType.Structured,
                        TypeName = "dbo.CaregiverAvailabilityTVP"
                    }
                };

                // A null table or one with no rows is treated as a failure with 500, because the
                // status code comes from the first row.
                var dt = DbHelper.GetDataTable("sp_UpdateCaregiverAvailability", CommandType.StoredProcedure, parameters, ConnectionString);

                if (dt == null || dt.Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.SomethingWentWrongErrorMsg;
                    return response;
                }

                // Convert.ToInt32 accepts any numeric column type; 1 means saved and 0 that the
                // caregiver was not found, while other values leave the response as created.
                var statusCode = Convert.ToInt32(dt.Rows[0]["StatusCode"]);

                if (statusCode == 1)
                {
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.UpdatedSuccessfully,CommonResources.CaregiverSchedule);
                }
                else if (statusCode == 0)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound,CommonResources.CaregiverText);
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
