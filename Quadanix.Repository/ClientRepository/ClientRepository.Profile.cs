/*
 * Handles client profile and account operations, turning each request into a ResponseViewModel
 * with Status, Code and Message set. Most methods build SqlParameter arrays, call a stored
 * procedure through DbHelper, and map the integer outcome to an HTTP-style code and a resource
 * message. That outcome arrives as a result-set column, a return value or an output parameter. The
 * profile read builds one ClientProfileViewModel from up to seven result tables, while the
 * password change works through the EF Core context instead of a procedure. Each method catches
 * any exception and returns 500 with the common error message, and four of the six also log it.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using System;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Data.SqlClient;
using Quadanix.Library.ViewModels.Common.MasterStatusModel;
namespace Quadanix.Repository.ClientRepository
{
    public partial class ClientRepository : IClientRepository
    {
        /// <summary>
        /// Sets a client's password by email, sending the new password AES-encrypted along with the
        /// verification code. The outcome is read from the ResultCode column of the first row of
        /// the first table: 0 gives 404 user not found, 1 gives 400 invalid OTP, 2 is the only
        /// success, and -2 gives 404 incorrect verification code. Any other value, an empty result
        /// or an exception gives 500, and exceptions are not logged here.
        /// </summary>
        public async Task<ResponseViewModel> ResetPassword(ClientResetPasswordModel resetPasswordModel)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new[]
                {
                    new SqlParameter("@Email", resetPasswordModel.Email),
                    new SqlParameter("@EncryptedPassword", AesEncryption.Encrypt(resetPasswordModel.Password)),
                    new SqlParameter("@VerificationCode", (object?)resetPasswordModel.VerificationCode ?? DBNull.Value)
                };

                var ds = await DbHelper.GetDataSet("sp_ResetClientPassword", CommandType.StoredProcedure, parameters, ConnectionString);
                // Without this guard, indexing Rows[0] would throw and the catch would still
                // produce 500; the guard reaches the same response without an exception.
                if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.CommonException;
                    return response;
                }
                // A DBNull ResultCode makes Convert.ToInt32 throw InvalidCastException, which ends
                // in the catch with a 500 response.
                int resultCode = Convert.ToInt32(ds.Tables[0].Rows[0]["ResultCode"]);
                if (resultCode == 0)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                    return response;
                }
                else if (resultCode == 1)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvalidOTP;
                    return response;
                }
                else if (resultCode == 2)
                {
                    response.Status = true;
                    response.Code = 200;
                    // The success message uses the client label, while the not-found case above
                    // uses the user label.
                    response.Message = string.Format(CommonResources.PasswordChangedSuccessfully, CommonResources.ClientText);
                    return response;
                }
                else if (resultCode == -2)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = CommonResources.incorrectverificationcode;
                    return response;
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.CommonException;
                    return response;
                }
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
        /// Loads a client's full profile from sp_GetClientProfileById, reading its result tables by
        /// position: 0 is the profile row, 1 the agency name, 2 independent availability, 3 agency
        /// availability, 4 equipment, 5 goals and 6 states. Only table 0 is required. Each later
        /// table is applied only when the data set has that many tables, so missing trailing tables
        /// leave their properties at the model's defaults. A missing or empty table 0 gives 404,
        /// and exceptions give 500 without logging.
        /// </summary>
        public async Task<ResponseViewModel> UserProfileById(Guid userId)
        {
            var response = new ResponseViewModel();
            try
            {
                var parameters = new[]
                {
            new SqlParameter("@ClientId", userId),
            new SqlParameter("@USCountryId", _configuration.GetValue<int>("USCountryId"))
        };

                var ds = await DbHelper.GetDataSet("sp_GetClientProfileById", CommandType.StoredProcedure, parameters, ConnectionString);

                if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    // Only the first mapped row is used. The null check below covers a conversion
                    // that yields no items even though the table has rows.
                    var userData = GlobalCode.ConvertToList<ClientProfileViewModel>(ds.Tables[0]).FirstOrDefault();

                    if (userData == null)
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                        return response;
                    }

                    // Agency Names
                    if (ds.Tables.Count > 1 && ds.Tables[1].Rows.Count > 0)
                    {
                        // Only the first row's AgencyName is read, and any further rows in this
                        // table are ignored.
                        userData.AssociatedAgencyNames = ds.Tables[1].Rows[0]["AgencyName"]?.ToString();
                    }

                    // Independent Availability
                    if (ds.Tables.Count > 2)
                    {
                        // Both availability lists use the same model. The procedure's result-set
                        // order alone decides whether entries land in the independent list (table
                        // 2) or the agency list (table 3).
                        userData.IndependentAvailabilityList = GlobalCode.ConvertToList<ClientAvailabilityListModel>(ds.Tables[2]);
                    }

                    // Agency Availability
                    if (ds.Tables.Count > 3)
                    {
                        userData.AssociatedAvailabilityList = GlobalCode.ConvertToList<ClientAvailabilityListModel>(ds.Tables[3]);
                    }

                    // Equipment IDs + Notes
                    if (ds.Tables.Count > 4)
                    {
                        var equipmentTable = ds.Tables[4];

                        // Rows with a DBNull EquipmentId are skipped and each remaining value is
                        // converted to a byte. For example, cells 3, NULL and 7 give [3, 7]. A
                        // value above 255 makes Convert.ToByte throw OverflowException, which ends
                        // in the 500 path.
                        userData.EquipmentId = equipmentTable.AsEnumerable()
                            .Where(r => r["EquipmentId"] != DBNull.Value)
                            .Select(r => Convert.ToByte(r["EquipmentId"]))
                            .ToList();

                        // The note is the first non-null, non-blank OtherEquipmentNote across the
                        // equipment rows, so a note repeated on every row is kept once. If there
                        // is none, the property is null.
                        userData.OtherEquipmentNote = equipmentTable.AsEnumerable()
                            .Where(r => r["OtherEquipmentNote"] != DBNull.Value)
                            .Select(r => r["OtherEquipmentNote"].ToString())
                            .FirstOrDefault(note => !string.IsNullOrWhiteSpace(note));
                    }

                    // Goals
                    if (ds.Tables.Count > 5)
                    {
                        // Every row of table 5 becomes one goal string. Unlike the equipment
                        // table, there is no DBNull filter here, so a NULL cell becomes an empty
                        // entry through DBNull.ToString.
                        userData.DefineGoals = ds.Tables[5].AsEnumerable()
                            .Select(r => r["DefineGoals"].ToString())
                            .ToList();
                    }

                    // States
                    if (ds.Tables.Count > 6)
                    {
                        userData.StateList = GlobalCode.ConvertToList<NameIdModel>(ds.Tables[6]);
                    }
                    response.Status = true;
                    response.Code = 200;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientText);
                    response.Data = userData;
                    return response;
                }

                // Reached when the data set has no tables or table 0 has no rows.
                response.Status = false;
                response.Code = 404;
                response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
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
        /// Saves client profile changes through sp_UpdateClientProfileDetails and maps the
        /// procedure's return value: -4 gives invalid postal code, -1 client not found, 1 updated,
        /// and anything else a generic 500. The row written is chosen by model.Id, while userId is
        /// passed only as UpdatedBy. Branches fill the response rather than returning, except the
        /// early validation failure, and the single return sits after the try/catch.
        /// </summary>
        public async Task<ResponseViewModel> UpdateUserProfile(ClientProfileUpdateViewModel model, Guid userId)
        {
            var response = new ResponseViewModel();
            try
            {
                // ReturnValue direction captures the procedure's RETURN status; it is read right
                // after the procedure runs.
                var retParam = new SqlParameter
                {
                    SqlDbType = System.Data.SqlDbType.Int,
                    Direction = System.Data.ParameterDirection.ReturnValue
                };

                // A communication style of Other requires a note. This check runs before any
                // database work, so a null or empty note gives 400 without calling the procedure.
                // A whitespace-only note passes, because IsNullOrEmpty is used.
                if (model.CommunicationStyle == (byte)CommunicationStyle.Other &&
                    string.IsNullOrEmpty(model.OtherCommunicationNote))
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.Noteisrequiredcommunication;
                    return response;
                }

                // Equipment IDs go as one comma-joined string, e.g. [2, 5, 9] becomes "2,5,9". An
                // empty list gives an empty string rather than NULL, whereas goals below treat an
                // empty list as NULL.
                var equipmentIds = model.EquipmentId != null
                    ? string.Join(",", model.EquipmentId)
                    : null;

                // Goals are joined the same way, e.g. ["Walk", "Read"] becomes "Walk,Read"; both a
                // null and an empty list become NULL.
                var goalsString = model.DefineGoals != null && model.DefineGoals.Any()
                     ? string.Join(",", model.DefineGoals)
                     : null;
                var defaultUsCountryId = _configuration.GetValue<int>("USCountryId");

                // A missing or zero CountryId falls back to the configured US country id. The
                // model itself is changed, so a caller holding the same model sees the default
                // afterwards.
                if (model.CountryId == null || model.CountryId == 0)
                {
                    model.CountryId = defaultUsCountryId;
                }

                var parameters = new[]
                {
                        new SqlParameter("@Id", model.Id),
                        new SqlParameter("@FirstName", model.FirstName.Trim()),
                        new SqlParameter("@MiddleName", model.MiddleName?.Trim() ?? (object)DBNull.Value),
                        new SqlParameter("@LastName", model.LastName.Trim()),
                        new SqlParameter("@Age", model.Age ?? (object)DBNull.Value),
                        new SqlParameter("@Gender", model.Gender),
                        new SqlParameter("@Phone", model.Phone?.Trim() ?? (object)DBNull.Value),
                        new SqlParameter("@AlternatePhone", model.AlternatePhone?.Trim() ?? (object)DBNull.Value),
                        new SqlParameter("@Address", model.Address?.Trim()),
                        new SqlParameter("@Latitude", model.latitude! ?? (object)DBNull.Value),
                        new SqlParameter("@Longitude", model.longitude! ?? (object)DBNull.Value),
                        new SqlParameter("@PostalCode", model.PostalCode?.Trim()),
                        new SqlParameter("@City", model.City?.Trim()),
                        new SqlParameter("@StateId", model.StateId),
                        new SqlParameter("@CountryId", model.CountryId),
                        new SqlParameter("@Preferredlanguage", model.Preferredlanguage?.Trim() ?? (object)DBNull.Value),
                        new SqlParameter("@PetsDetails", model.PetsDetails?.Trim() ?? (object)DBNull.Value),
                        new SqlParameter("@CommunicationStyle", model.CommunicationStyle ?? (object)DBNull.Value),
                        new SqlParameter("@OtherCommunicationNote", model.OtherCommunicationNote ?? (object)DBNull.Value),
                        new SqlParameter("@EquipmentIds", equipmentIds ?? (object)DBNull.Value),
                        new SqlParameter("@EquipmentOtherNote", model.OtherEquipmentNote ?? (object)DBNull.Value),
                        new SqlParameter("@Allergies", model.Allergies ?? (object)DBNull.Value),
                        new SqlParameter("@SensitiveTriggers", model.SensitiveTriggers ?? (object)DBNull.Value),
                        new SqlParameter("@AdditionalDetails", model.AdditionalDetails ?? (object)DBNull.Value),
                        new SqlParameter("@DefineGoals", goalsString ?? (object)DBNull.Value),
                        new SqlParameter("@UpdatedBy", userId),
                        retParam
                    };

                DbHelper.ExecuteNonQuery("sp_UpdateClientProfileDetails", CommandType.StoredProcedure, parameters, ConnectionString);
                // The cast unboxes the RETURN status, which SQL Server always reports as an int. A
                // procedure that returns without a value yields 0, which falls to the 500 branch.
                var resultCode = (int)retParam.Value;
                if (resultCode == -4)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = CommonResources.InvalidPostalCode;
                }
                else if (resultCode == -1)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                }
                else if (resultCode == 1)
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
                response.Code = 500;
                response.Status = false;
                response.Message = CommonResources.CommonException;
                // The full exception goes to the log, while the caller sees only the common error
                // message.
                _logger.LogError(ex, "UpdateUserProfile : Error occurred while updating client profile ");
            }
            return response;
        }

        /// <summary>
        /// Stores a new profile image name for the client and maps the first row's ResultCode: 0
        /// gives 404 client not found, 1 gives 200 updated, and any other value gives 500. A data
        /// set with no tables also gives 500. Only the name string is passed; no image content is
        /// handled here.
        /// </summary>
        public async Task<ResponseViewModel> UpdateProfileImageAsync(Guid userId, string imageName)
        {
            var response = new ResponseViewModel();

            try
            {
                var parameters = new[]
                {
                    new SqlParameter("@ClientId", userId),
                    new SqlParameter("@ImageName", imageName)
                };

                var ds = await DbHelper.GetDataSet("sp_UpdateClientProfileImage", CommandType.StoredProcedure, parameters, ConnectionString);
                if (ds.Tables.Count > 0)
                {
                    var result = Convert.ToInt32(ds.Tables[0].Rows[0]["ResultCode"]);
                    if (result == 0)
                    {
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                    }
                    else if (result == 1)
                    {
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.UpdatedSuccessfully, CommonResources.ProfilePicture);
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.CommonException;
                    }
                }
                else
                {
                    response.Status = false;
                    response.Code = 500;
                    response.Message = CommonResources.CommonException;
                }
            }
            catch (Exception ex)
            {
                response.Code = 500;
                response.Status = false;
                response.Message = CommonResources.CommonException;
                _logger.LogError(ex, "UpdateProfileImageAsync : Error occurred while updating client profile image ");
            }
            return response;
        }

        /// <summary>
        /// Changes a client's password through the EF Core context rather than a procedure. It
        /// loads an active client by id and decrypts the stored password to compare it with the
        /// supplied current password as plain strings. It then rejects a new password equal to the
        /// old one and stores the new one encrypted, with audit fields. Every check runs before any
        /// entity change, so a rejected request writes nothing.
        /// </summary>
        public async Task<ResponseViewModel> ChangeUserPassword(Guid userId, ClientChangePassRequestModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                // Only clients whose Status equals Active match. An inactive client therefore gets
                // the same 404 as an unknown id.
                var user = await _context.Clients.FirstOrDefaultAsync(u => u.Id == userId && u.Status == (byte)Status.Active);
                if (user == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.UserText);
                    return response;
                }

                // A null stored password becomes an empty string. The next check treats that as a
                // wrong current password, so such an account cannot change its password here.
                var decryptedPassword = user.Password != null ? AesEncryption.Decrypt(user.Password) : string.Empty;
                // The current-password check comes first, so a wrong current password returns
                // InvalidCurrentPassword even when the new password also matches the stored one.
                if (string.IsNullOrEmpty(decryptedPassword) || model.CurrentPassword != decryptedPassword)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvalidCurrentPassword;
                    return response;
                }

                // The == comparison is ordinal and case-sensitive, so a new password that differs
                // from the old one only in letter case is accepted.
                if (model.NewPassword == decryptedPassword)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.CurrentPassword_NewPasswordSameMsg;
                    return response;
                }

                user.Password = AesEncryption.Encrypt(model.NewPassword);
                // The client is recorded as its own updater, with a UTC timestamp.
                user.UpdatedBy = userId;
                user.UpdatedOn = DateTime.UtcNow;

                // Persists the tracked changes, including Password, UpdatedBy and UpdatedOn. A
                // failure here goes to the catch, which logs it and returns 500.
                await _context.SaveChangesAsync();

                response.Status = true;
                response.Code = 200;
                response.Message = string.Format(CommonResources.PasswordChangedSuccessfully, "User");
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
                _logger.LogError(ex, "ChangeUserPassword : Error occurred while changing user password ");
            }
            return response;
        }

        public async Task<ResponseViewModel> ClientAcceptInvitationByCode(string code, string Email)
        {
            var response = new ResponseViewModel();
            try
            {
                var resultParam = new SqlParameter("@Result", System.Data.SqlDbType.Int)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var agencyIdParam = new SqlParameter("@AgencyId", System.Data.SqlDbType.UniqueIdentifier)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                // Variable-length output parameters need an explicit Size. Agency names longer
                // than 300 characters and cities longer than 100 come back cut to those lengths.
                var agencyNameParam = new SqlParameter("@AgencyName", System.Data.SqlDbType.NVarChar, 300)
                {
                    Direction = System.Data.ParameterDirection.Output
                };
                var cityParam = new SqlParameter("@City", System.Data.SqlDbType.NVarChar, 100)
                {
                    Direction = System.Data.ParameterDirection.Output
                };

                var parameters = new[]
                {
                        new SqlParameter("@Code", code),
                        new SqlParameter("@Email", Email),
                        agencyIdParam,
                        agencyNameParam,
                        cityParam,
                        resultParam
                    };

                DbHelper.ExecuteNonQuery("sp_ClientAcceptInvitationByCode", CommandType.StoredProcedure, parameters, ConnectionString);

                // A null Value maps to 0, which is the agency-not-found response.
                int result = (int?)resultParam.Value ?? 0;

                switch (result)
                {
                    case 6: // Success
                        response.Status = true;
                        response.Code = 200;
                        response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.AgencyText);
                        // The (Guid) unboxing requires the procedure to set @AgencyId whenever it
                        // reports 6. Name and city go through ?.ToString(), so they tolerate a
                        // missing value.
                        response.Data = new AgencyListModel
                        {
                            AgencyId = (Guid)agencyIdParam.Value,
                            AgencyName = agencyNameParam.Value?.ToString(),
                            City = cityParam.Value?.ToString(),
                        };
                        break;

                    case 0: // Agency not found
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.AgencyCode);
                        break;

                    case 1: // Already accepted
                        response.Status = false;
                        response.Code = 400;
                        response.Message = CommonResources.InvitationAlreadyAccepted;
                        break;

                    case 2: // Revoked
                        response.Status = false;
                        response.Code = 400;
                        response.Message = CommonResources.Theinvitationcoderevoked;
                        break;

                    case 3: // Expired
                        response.Status = false;
                        response.Code = 400;
                        response.Message = CommonResources.Theinvitationcodeexpired;
                        break;

                    // Result 4 also gives 404, but the message names the agency itself rather than
                    // the agency code used for result 0.
                    case 4:
                        response.Status = false;
                        response.Code = 404;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.AgencyText);
                        break;

                    case -1: // Invalid code
                        response.Status = false;
                        response.Code = 404;
                        response.Message = CommonResources.incorrectinvitationcode;
                        break;

                    default:
                        response.Status = false;
                        response.Code = 500;
                        response.Message = CommonResources.CommonException;
                        break;
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = 500;
                response.Message = CommonResources.CommonException;
                // The email is passed as a structured template value, so it is stored with the log
                // entry alongside the exception.
                _logger.LogError(ex, "ClientAcceptInvitationByCode : Error occurred while accepting agency invitation by code for email {Email}", Email);
            }

            return response;
        }
    }
}
