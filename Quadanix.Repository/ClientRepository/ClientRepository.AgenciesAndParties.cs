/*
 * Links a client to agencies and manages the client's related parties, and each method is a thin
 * wrapper around a SQL Server stored procedure called through DbHelper. The method reads a result
 * code from the first returned row and turns it into a ResponseViewModel with a status flag, an
 * HTTP status code and a resource message. The agency association and agency lead flows also post
 * in-app notifications through the notification repository, and they do so only after the
 * procedure reports success. Every party create, read, update and delete passes the caller's user
 * id as the client id, so each party operation is tied to that client. Only some methods catch
 * exceptions; the others let database and parsing errors reach the caller.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Notification;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Identity.Client;

using Microsoft.Data.SqlClient;
using System.Data;

namespace Quadanix.Repository.ClientRepository
{
    public partial class ClientRepository : IClientRepository
    {
        /// <summary>
        /// Links the client identified by Email to an agency by invitation code. The procedure's
        /// ResultCode picks the outcome: 0 means the agency was not found, -1 a wrong invitation
        /// code, 2 already associated, 3 the client was not found, 1 success, and any other value a
        /// generic 500. Any exception, including a missing ResultCode column, is logged and turned
        /// into a 500 response.
        /// </summary>
        public async Task<ResponseViewModel> SubmitClientasAssociatedAgency(SubmitAgencyByClientViewModel request, string Email)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {

                SqlParameter[] parameters = {
                new SqlParameter("@InvitationCode",request.InvitationCode),
                new SqlParameter("@AgencyId",request.AgencyId),
                new SqlParameter("@Email" ,Email)
            };

                DataSet dataSet = await DbHelper.GetDataSet("sp_SubmitClientAsAssociatedAgency", CommandType.StoredProcedure, parameters, ConnectionString);

                // When the procedure returns no tables, the response comes back as constructed,
                // with no status, code or message set.
                if (dataSet.Tables.Count > 0)
                {
                    // Only the first row is read. A first table with no rows throws here and ends
                    // in the catch block as a 500.
                    int resultCode = Convert.ToInt32(dataSet.Tables[0].Rows[0]["ResultCode"]);
                    if (resultCode == 0)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status404NotFound;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.AgencyCode);
                        return response;
                    }
                    else if (resultCode == -1)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status404NotFound;
                        response.Message = CommonResources.incorrectinvitationcode;
                        return response;
                    }
                    else if (resultCode == 2)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status409Conflict;
                        response.Message = CommonResources.Agencyisalreadyassociated;
                        return response;
                    }
                    else if (resultCode == 3)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status404NotFound;
                        response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                        return response;

                    }
                    else if (resultCode == 1)
                    {
                        // NewAssociateId is read as text and parsed, so on success the procedure
                        // must return a parseable Guid, or Guid.Parse throws into the catch block.
                        Guid newId = Guid.Parse(dataSet.Tables[0].Rows[0]["NewAssociateId"].ToString());
                        string clientName = dataSet.Tables[0].Rows[0]["ClientName"].ToString();

                        // Looks up the agency's active admin to receive both notifications; with no
                        // such user the link stays saved and nobody is notified.
                        var user = await _context.AgencyUsers.FirstOrDefaultAsync(au => au.AgencyId == request.AgencyId && au.IsAgencyAdmin == true && au.Status == (byte)Status.Active);
                        if (user != null)
                        {
                            // The first notification announces the new association request. The
                            // second, sent to the same admin, confirms that the client is mapped.
                            // Both carry the agency id as CreatedBy and open the clients screen.
                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Clients,
                                Title = string.Format(NotificationMessageResources.NewAssociationRequest, CommonResources.ClientText),
                                Message = string.Format(NotificationMessageResources.AssociatedAgencyRequest, clientName),
                                CreatedBy = request.AgencyId,
                                UserId = user.Id,
                                ScreenNavigation = "/clients"
                            });

                            await _notificationRepository.AddNotification(new NotificationRequest
                            {
                                NotificationType = (byte)NotificationType.Clients,
                                Title = string.Format(NotificationMessageResources.ClientMappedSuccess, clientName),
                                Message = string.Format(NotificationMessageResources.ClientAssociatedYAge, clientName),
                                CreatedBy = request.AgencyId,
                                UserId = user.Id,
                                ScreenNavigation = "/clients"
                            });
                        }

                        // Success returns only the new association id, wrapped in an anonymous
                        // object with an Id property.
                        response.Data = new { Id = newId };
                        response.Status = true;
                        response.Code = StatusCodes.Status200OK;
                        response.Message = string.Format(CommonResources.AddedSuccessfully, CommonResources.AgencyText);
                    }
                    else
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status500InternalServerError;
                        response.Message = CommonResources.CommonException;
                    }
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.CommonException;
                _logger.LogError(ex, "SubmitClientasAssociatedAgency : Error occurred while submitting client as associated agency");
            }
            return response;

        }

        /// <summary>
        /// Creates an agency lead from details the client entered and notifies the super admin
        /// whose id the procedure returns. There is no try/catch, so exceptions from the procedure
        /// call, the row reads or the notification call reach the caller.
        /// </summary>
        public async Task<ResponseViewModel> ClientAgencyRegistration(ClientAgencyRegistrationRequest model, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();

            // GetValue<int> yields 0 when the USCountryId key is absent, and that 0 is still sent
            // as @USCountryID.
            var Countryid = _configuration.GetValue<int>("USCountryId");

            // City and PostalCode are optional and go to the database as NULL when missing; the
            // other fields are sent as given.
            SqlParameter[] parameters = {
                new SqlParameter("@AgencyName",model.AgencyName),
                new SqlParameter("@Email",model.Email),
                new SqlParameter("@Phone" ,model.ContactNumber),
                 new SqlParameter("@Address",model.Address),
                new SqlParameter("@StateId", model.StateId),
                new SqlParameter("@City",  (object)model.City ?? DBNull.Value),
                new SqlParameter("@ZipCode", (object)model.PostalCode ?? DBNull.Value),
                new SqlParameter("@UserId",userId),
                new SqlParameter("@USCountryID",Countryid)
            };

            // GetDataTable is called synchronously, so the method blocks on the database before
            // its only await, the notification.
            DataTable dt = DbHelper.GetDataTable("sp_ClientCreateAgencyLead", CommandType.StoredProcedure, parameters, ConnectionString);

            if (dt == null || dt.Rows.Count == 0)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            else
            {
                // Result is read as a non-nullable int, so a NULL Result column throws.
                var result = dt.Rows[0].Field<int>("Result");
                var leadId = dt.Rows[0].Field<Guid?>("AgencyLeadId");
                // A NULL AgencyLeadId comes back as Guid.Empty in the response data instead of
                // failing.
                var aleadId = leadId.HasValue ? leadId.Value : Guid.Empty;

                // Success needs both a positive Result and a non-empty userId. With Result 1 and
                // an empty userId, or with Result 0 or below -1, neither branch runs, and the
                // response returns with no status or message set.
                if (result > 0 && userId != Guid.Empty)
                {
                    string clientName = dt.Rows[0].Field<string>("ClientName") ?? string.Empty;
                    // Field<Guid> throws if SuperAdminId is NULL, unlike the nullable read of
                    // AgencyLeadId above.
                    Guid SuperAdminId = dt.Rows[0].Field<Guid>("SuperAdminId");
                    await _notificationRepository.AddNotification(new NotificationRequest
                    {
                        NotificationType = (byte)NotificationType.Clients,
                        Title = string.Format(NotificationMessageResources.NewAgencyLeadSubmitted, clientName),
                        Message = string.Format(NotificationMessageResources.NewAgencyOnboardingRequest, clientName),
                        CreatedBy = userId,
                        UserId = SuperAdminId,
                        ScreenNavigation = "/agencies-leads"
                    });
                    response.Status = true;
                    // isFromSettings picks which association message the caller sees, and the lead
                    // id and message travel together in an anonymous object. Code is not set on
                    // this success path.
                    response.Data = new { AgencyLeadId = aleadId, AssociationMessage = model.isFromSettings ? CommonResources.AgencyAssociationStatusMessage : CommonResources.ClientAddAgency };
                    response.Message = CommonResources.Agencyregistrationsuccessful;
                }
                else if (result == -1)
                {
                    // Result -1 means the email is already registered, which is reported as a 409
                    // conflict.
                    response.Status = false;
                    response.Code = StatusCodes.Status409Conflict;
                    response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.EmailText);
                }
            }
            return response;
        }
        /// <summary>
        /// Returns one page of agencies for the client, along with the total count the procedure
        /// supplies for paging.
        /// </summary>
        public async Task<ResponseViewModel> GetAllAgencyListing(Quadanix.Library.ViewModels.Common.CommonSettingsModel.CommonSearchRequestModel request, Guid clientId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                // CustomSearch is optional and is sent as NULL when absent; Page and PageSize go
                // through unchanged.
                SqlParameter[] parameters = {
                   new SqlParameter("@ClientId",clientId),
                    new SqlParameter("@PageNumber",request.Page),
                    new SqlParameter("@PageSize",request.PageSize),
                    new SqlParameter("@CustomSearch",(object)request.CustomSearch ?? DBNull.Value),
            };

                var agencyData = new ClientAgencyListingDataModel();
                DataSet ds = await DbHelper.GetDataSet("sp_GetAllAgencyListingforClient", CommandType.StoredProcedure, parameters, ConnectionString);
                if (ds != null && ds.Tables.Count > 0)
                {
                    // The first table holds the page rows, mapped onto
                    // ClientAgencyListingViewModel, and the second table's first cell holds the
                    // total. If the procedure returns 10 rows in its first table and 25 in its
                    // second, the caller gets 10 agencies and Total 25.
                    agencyData.AgencyList = GlobalCode.ConvertToList<ClientAgencyListingViewModel>(ds.Tables[0]).ToList();
                    // Reading Tables[1] requires the procedure to return both result sets. With
                    // only one table this line throws, and the catch below handles it.
                    agencyData.Total = Convert.ToInt32(ds.Tables[1].Rows[0][0]);
                    response.Data = agencyData;
                    response.Status = true;
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.AgencyText);
                    response.Code = StatusCodes.Status200OK;
                }
                else
                {
                    response.Status = false;
                    response.Code = StatusCodes.Status404NotFound;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.AgencyText);
                }
            }
            catch (Exception ex)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                // The exception's own message, not a resource string, is returned in the response.
                response.Message = ex.Message;
                _logger.LogError(ex, "GetAllAgencyListing : Error occurred while retrieving agency listing for client with id {ClientId}", clientId);
            }
            return response;

        }

        /// <summary>
        /// Lists the parties of the client whose id is userId. The method contains no await, so it
        /// runs synchronously and returns an already completed task.
        /// </summary>
        public async Task<ResponseViewModel> GetClientPartyList(Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            try
            {
                SqlParameter[] parameters = {
                   new SqlParameter("@ClientId",userId),
            };
                DataTable dt = DbHelper.GetDataTable("USP_GetClientPartyList", CommandType.StoredProcedure, parameters, ConnectionString);
                // An empty result leaves the response as constructed, with no status or message,
                // rather than reporting not found.
                if (dt.Rows.Count > 0)
                {
                    var data = new List<ClientPartyViewModel>();
                    foreach (DataRow dr in dt.Rows)
                    {
                        data.Add(new ClientPartyViewModel
                        {
                            Id = dr["Id"] == DBNull.Value ? Guid.Empty : Guid.Parse(dr["Id"].ToString()),
                            FullName = dr["Name"]?.ToString(),
                            Email = dr["Email"]?.ToString(),
                            Phone = dr["Phone"]?.ToString(),
                            Relationship = dr["Relationship"]?.ToString()
                        });

                    }
                    response.Status = true;
                    // The rows are wrapped in ClientPartyListViewModel, so callers find them under
                    // ClientPartyList.
                    response.Data = new ClientPartyListViewModel { ClientPartyList = data };
                    response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientParty);
                }
            }

            catch (Exception ex)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
                _logger.LogError(ex, "GetClientPartyList : Error occurred while retrieving client party list for client with id {ClientId}", userId);
            }
            return response;
        }

        /// <summary>
        /// Adds a party for the client, sending userId both as the owning client id and as
        /// CreatedBy. Exceptions are not caught here, and the method runs synchronously.
        /// </summary>
        public async Task<ResponseViewModel> RegisterClientParty(ClientPartyRegistrationRequest request, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();

            SqlParameter[] parameters = {
                   new SqlParameter("@ClientId",userId),
                   new SqlParameter("@Name",request.FullName),
                    new SqlParameter("@Email",request.Email),
                    new SqlParameter("@Phone",request.Phone),
                    new SqlParameter("@Relationship",(object)request.Relationship ?? DBNull.Value),
                    new SqlParameter("@CreatedBy",userId),

            };
            DataTable dt = DbHelper.GetDataTable("SP_RegisterClientParty", CommandType.StoredProcedure, parameters, ConnectionString);
            if (dt == null || dt.Rows.Count == 0)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            else
            {

                // A StatusCode of zero or below is treated as a duplicate party email and answered
                // with 409 in the else branch.
                int result = dt.Rows[0].Field<int>("StatusCode");

                if (result > 0)
                {
                    var rec = dt.Rows[0];
                    int resultCode = Convert.ToInt32(rec["StatusCode"]);

                    if (resultCode == 0)
                    {
                        response.Status = false;
                        response.Code = StatusCodes.Status409Conflict;
                        response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.ClientPartyEmail);
                        return response;
                    }
                    else
                    {
                        // On success the returned row echoes the saved party, and its Id column
                        // must hold a parseable Guid.
                        var data = new ClientPartyViewModel
                        {
                            Id = Guid.Parse(rec["Id"].ToString()),
                            FullName = rec["Name"]?.ToString(),
                            Email = rec["Email"]?.ToString(),
                            Phone = rec["Phone"]?.ToString(),
                            Relationship = rec["Relationship"]?.ToString()
                        };

                        response.Status = true;
                        response.Data = new { ClientParty = data };
                        response.Message = string.Format(CommonResources.AddedSuccessfully, CommonResources.ClientParty);
                    }
                }
                else
                {
                    response.Status = false;
                    response.Code = StatusCodes.Status409Conflict;
                    response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.ClientPartyEmail);
                    return response;
                }


            }
            return response;
        }

        /// <summary>
        /// Fetches one party by its id together with the owning client id. An empty result, for any
        /// reason, is reported as a 500 with the generic error message rather than as not found.
        /// </summary>
        public async Task<ResponseViewModel> GetClientPartyById(Guid id, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();
            SqlParameter[] parameters = {
                   new SqlParameter("@Id",id),
                new SqlParameter("@ClientId",userId)
        };

            DataTable dt = DbHelper.GetDataTable("SP_GetClientPartyById", CommandType.StoredProcedure, parameters, ConnectionString);
            if (dt == null || dt.Rows.Count == 0)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            else
            {
                var r = dt.Rows[0];
                var data = new ClientPartyViewModel
                {
                    Id = Guid.Parse(r["Id"].ToString()),
                    FullName = r["Name"]?.ToString(),
                    Email = r["Email"]?.ToString(),
                    Phone = r["Phone"]?.ToString(),
                    Relationship = r["Relationship"]?.ToString()
                };

                response.Status = true;
                response.Data = new { ClientParty = data };
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientParty);
            }
            return response;
        }

        /// <summary>
        /// Updates a party owned by the client and returns the request values as the updated record
        /// without reading them back from the database.
        /// </summary>
        public async Task<ResponseViewModel> UpdateClientParty(UpdateClientPartyRequestModel request, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();


            // FullName, Email and Phone are trimmed before saving and must be non-null, since Trim
            // on null throws before the procedure runs.
            SqlParameter[] parameters =
            {
        new SqlParameter("@Id", request.Id),
        new SqlParameter("@ClientId", userId),
        new SqlParameter("@Name", request.FullName.Trim()),
        new SqlParameter("@Email", request.Email.Trim()),
        new SqlParameter("@Phone", request.Phone.Trim()),
        new SqlParameter("@Relationship", (object)request.Relationship ?? DBNull.Value),
        new SqlParameter("@UpdatedBy", userId)

    };

            DataTable dt = DbHelper.GetDataTable("SP_UpdateClientParty", CommandType.StoredProcedure, parameters, ConnectionString);
            if (dt == null || dt.Rows.Count == 0)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            else
            {
                int resultCode = Convert.ToInt32(dt.Rows[0]["StatusCode"]);

                // StatusCode 0 means there is no matching party for this client and is reported as
                // 404; any other value counts as success.
                if (resultCode == 0)
                {
                    response.Status = false;
                    response.Code = StatusCodes.Status404NotFound;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientParty);
                    return response;
                }

                // The response echoes the untrimmed request, so a name sent as " Ann " is stored
                // as "Ann" but returned as " Ann ".
                var data = new ClientPartyViewModel
                {
                    Id = request.Id,
                    FullName = request.FullName,
                    Email = request.Email,
                    Phone = request.Phone,
                    Relationship = request.Relationship
                };

                response.Status = true;
                response.Data = new { ClientParty = data };
                response.Message = string.Format(CommonResources.UpdatedSuccessfully, CommonResources.ClientParty);
            }
            return response;
        }

        /// <summary>
        /// Deletes a party of the client, passing userId both as the owner and as UpdatedBy. An
        /// empty result is reported as a 500.
        /// </summary>
        public async Task<ResponseViewModel> DeleteClientParty(Guid id, Guid userId)
        {
            ResponseViewModel response = new ResponseViewModel();

            SqlParameter[] parameters =
             {
        new SqlParameter("@Id", id),
        new SqlParameter("@ClientId", userId),
        new SqlParameter("@UpdatedBy", userId)
    };


            DataTable dt = DbHelper.GetDataTable("SP_DeleteClientParty", CommandType.StoredProcedure, parameters, ConnectionString);
            if (dt == null || dt.Rows.Count == 0)
            {
                response.Status = false;
                response.Code = StatusCodes.Status500InternalServerError;
                response.Message = CommonResources.SomethingWentWrongErrorMsg;
            }
            else
            {
                int resultCode = Convert.ToInt32(dt.Rows[0]["StatusCode"]);

                // StatusCode 0 is reported as 404. Any other code counts as success and returns
                // only the deleted party's id.
                if (resultCode == 0)
                {
                    response.Status = false;
                    response.Code = StatusCodes.Status404NotFound;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientParty);
                    return response;
                }

                response.Status = true;
                response.Data = new { ClientPartyId = id };
                response.Message = string.Format(CommonResources.deletedSuccessfully, CommonResources.ClientParty);
            }
            return response;
        }
    }
}
