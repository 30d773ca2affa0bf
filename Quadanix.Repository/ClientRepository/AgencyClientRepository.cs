/*
 * Serves an agency's client screens over two data paths: stored procedures run through DbHelper
 * with the configured connection string, and the EF context for association rows, client rows and
 * settings. Procedure results are read by position, either as DataSet tables or as the first row
 * of a DataTable whose "Result" column carries the outcome. Adding a client inserts the row and
 * then mails a set-password link through the common repository. The workbook import runs each
 * valid row through that same AddClient path, so imported and hand-added clients follow one flow.
 * Most public methods turn any exception into a 500 response with a generic message; the status
 * update and the association methods do not catch.
 */
using ClosedXML.Excel;
using Microsoft.AspNetCore.Http;
using Microsoft.Data.SqlClient;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Library.Helpers;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;
using Quadanix.Library.ViewModels.Notification;
using System.Data;

namespace Quadanix.Repository.ClientRepository
{
    /// <summary>
    /// An agency's clients: the grid and export, adding (one by one or from the import workbook),
    /// profile and status changes, association and invitations. Personal data is written and read
    /// through procedures, which encrypt it; association rows go through EF.
    /// </summary>
    public class AgencyClientRepository : IAgencyClientRepository
    {
        private readonly QuadanixContext _context;
        /// <summary>
        /// Read once in the constructor. The constructor throws if "DefaultConnection" is not
        /// configured, so a missing setting fails when the repository is created, not on the first
        /// query.
        /// </summary>
        private readonly string ConnectionString;
        private readonly ICommonRepository _commonRepository;
        private readonly INotificationRepository _notificationRepository;

        public AgencyClientRepository(QuadanixContext context, IConfiguration configuration, ICommonRepository commonRepository, INotificationRepository notificationRepository)
        {
            _context = context;
            ConnectionString = configuration.GetConnectionString("DefaultConnection")
                           ?? throw new NullReferenceException("ConnectionString");
            _commonRepository = commonRepository;
            _notificationRepository = notificationRepository;
        }

        /// <summary>
        /// Returns one page of the agency's clients for the grid. The procedure must return two
        /// tables: the rows in table 0 and the total count in the first cell of table 1. A missing
        /// table or row makes the indexing throw, and the catch reports that as a 500.
        /// </summary>
        public async Task<ResponseViewModel> GetAllAgencyClientListAsync(GridRequestFilterWithIdModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                // GridQuery turns the grid request's filter and sort state into the two values
                // passed as @Filters and @SortOrder, for the AgencyClient module.
                var (filters, sortOrder) = GridQuery.For(request, ModuleType.AgencyClient);
                SqlParameter[] parameters =
                {
                    new SqlParameter("@PageNumber", request.KendoDataSourceRequest.Page),
                    new SqlParameter("@PageSize", request.KendoDataSourceRequest.PageSize),
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters", filters),
                    new SqlParameter("@SortOrder", sortOrder),
                    new SqlParameter("@AgencyId", request.Id),
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAgencyAllClientList", CommandType.StoredProcedure, parameters, ConnectionString);
                response.Data = new AgencyClientDataModel
                {
                    ClientList = GlobalCode.ConvertToList<AgencyClientListViewModel>(dataSet.Tables[0]),
                    Total = Convert.ToInt32(dataSet.Tables[1].Rows[0][0])
                };
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientText);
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
        /// Uses the same search, filter and sort as the grid, but sends no paging parameters, so
        /// the procedure's single table holds every matching row. That table is turned into xlsx
        /// bytes with the sheet name given here.
        /// </summary>
        public async Task<ResponseViewModel> ExportAgencyClientDataAsync(GridRequestFilterWithIdModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                var (filters, sortOrder) = GridQuery.For(request, ModuleType.AgencyClient);
                SqlParameter[] parameters =
                {
                    new SqlParameter("@CustomSearch", request.CustomSearch ?? (object)DBNull.Value),
                    new SqlParameter("@Filters", filters),
                    new SqlParameter("@SortOrder", sortOrder),
                    new SqlParameter("@AgencyId", request.Id),
                };
                DataSet dataSet = await DbHelper.GetDataSet("sp_ExportAgencyClientData", CommandType.StoredProcedure, parameters, ConnectionString);
                var file = ExcelHelper.GenerateExcelFile(dataSet.Tables[0], "Agency Client Data");
                response.Data = new ExportExcelData { fileByte = file, fileName = "AgencyClientData.xlsx" };
                response.Message = CommonResources.Clientdataexportedsuccessfully;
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
        /// Changes, or with status Delete removes, the client's association with this agency.
        /// </summary>
        public async Task<ResponseViewModel> UpdateAgencyClientStatusAsync(UpdateClientAssociatedStatuswithReasonModel model, Guid userId, Guid agencyId)
        {
            // An empty ClientAssociatedId matches any non-deleted association of this client with
            // this agency. A set id must also match the row's own id. Deleted rows are never
            // matched, so updating an already deleted association returns 404.
            var association = await _context.ClientAssociatedAgencies.FirstOrDefaultAsync(a =>
                a.ClientId == model.ClientId && a.AgencyId == agencyId && a.Status != (byte)Status.Delete
                && (model.ClientAssociatedId == Guid.Empty || a.Id == model.ClientAssociatedId));
            if (association == null)
            {
                return new ResponseViewModel { Status = false, Code = 404, Message = string.Format(CommonResources.NotFound, CommonResources.ClientText) };
            }

            // A Delete status only marks the row, it stays in the table. A null reason is stored
            // as an empty string, and a failing save is not caught here.
            association.Status = (byte)model.Status;
            association.StatusReason = model.Reason ?? string.Empty;
            association.UpdatedBy = userId;
            association.UpdatedOn = DateTime.UtcNow;
            await _context.SaveChangesAsync();
            return new ResponseViewModel
            {
                Message = model.Status == (int)Status.Delete
                    ? string.Format(CommonResources.deletedSuccessfully, CommonResources.ClientText)
                    : string.Format(CommonResources.StatusUpdatedSuccessfully, CommonResources.ClientText)
            };
        }

        /// <summary>
        /// Adds the client to the agency and mails the link to set a password.
        /// </summary>
        public async Task<ResponseViewModel> AddClient(AddAgencyClientModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                // The unique code is built from the trimmed names before anything is inserted. The
                // null-forgiving Trim calls throw on a missing first or last name, which ends in
                // the catch as a 500.
                var uniqueCode = await _commonRepository.GenerateUniqueCodeAsync(model.FirstName!.Trim(), model.LastName!.Trim(), _context, (byte)UserType.Client);
                // The fixed identity fields come first. ProfileParameters then adds the goals,
                // joined with "\n" after blank ones are dropped (for example "Walk", " ", "Read"
                // become "Walk\nRead"), and the optional fields, each sent as DBNull when null.
                SqlParameter[] parameters = new[]
                {
                    new SqlParameter("@AgencyId", model.AgencyId),
                    new SqlParameter("@UniqueId", uniqueCode),
                    new SqlParameter("@CreatedBy", model.CreatedBy),
                    new SqlParameter("@FirstName", model.FirstName?.Trim() ?? string.Empty),
                    new SqlParameter("@LastName", model.LastName?.Trim() ?? string.Empty),
                    new SqlParameter("@Email", model.Email?.Trim() ?? string.Empty),
                }.Concat(ProfileParameters(model)).ToArray();
                DataTable result = DbHelper.GetDataTable("sp_InsertAgencyClient", CommandType.StoredProcedure, parameters, ConnectionString);
                // The procedure answers with one row. Any negative Result is reported as a 409
                // with the email-already-exists message, and no mail is sent.
                int code = result.Rows[0].Field<int>("Result");
                if (code < 0)
                {
                    response.Status = false;
                    response.Code = StatusCodes.Status409Conflict;
                    response.Message = string.Format(CommonResources.AlreadyExist, CommonResources.EmailText);
                    return response;
                }

                // On success the same row also carries the new client id, the agency name and the
                // invitation link that the mail needs.
                var clientId = result.Rows[0].Field<Guid>("NewClientId");
                // The client is already stored by this point. A failed mail only changes the
                // message, and the new id is still returned in Data.
                bool isSent = await _commonRepository.SendUserSetPasswordLinkEmail(new UserEmailActionModel
                {
                    UserId = clientId,
                    FullName = $"{model.FirstName} {model.LastName}",
                    Email = model.Email,
                    AgencyName = result.Rows[0].Field<string>("AgencyName"),
                    InvitationLink = result.Rows[0].Field<string>("InvitationLink")
                });
                response.Data = new { Id = clientId };
                response.Message = isSent ? CommonResources.UserInvitationEmailSuccess : CommonResources.EmailSentFailedMsg;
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
        /// The goals and the optional profile fields, shared by adding and updating a client.
        /// </summary>
        private static IEnumerable<SqlParameter> ProfileParameters(AgencyClientViewModel model) => new[]
        {
            new SqlParameter("@Goals", string.Join("\n", (model.GoalList ?? new List<ClientGoalModel>()).Select(g => g.GoalDescription).Where(g => !string.IsNullOrWhiteSpace(g)))),
            new SqlParameter("@MiddleName", model.MiddleName?.Trim() ?? (object)DBNull.Value),
            new SqlParameter("@Phone", model.Phone ?? (object)DBNull.Value),
            new SqlParameter("@AlternatePhone", model.AlternatePhone ?? (object)DBNull.Value),
            new SqlParameter("@Age", model.Age ?? (object)DBNull.Value),
            new SqlParameter("@Gender", model.Gender ?? (object)DBNull.Value),
            new SqlParameter("@Address", model.Address ?? (object)DBNull.Value),
            new SqlParameter("@City", model.City ?? (object)DBNull.Value),
            new SqlParameter("@StateId", model.StateId ?? (object)DBNull.Value),
            new SqlParameter("@CountryId", model.CountryId ?? (object)DBNull.Value),
            new SqlParameter("@PostalCode", model.PostalCode ?? (object)DBNull.Value),
            new SqlParameter("@PreferredLanguage", model.PreferredLanguage ?? (object)DBNull.Value),
            new SqlParameter("@ProfilePhoto", model.ProfilePhoto ?? (object)DBNull.Value),
            new SqlParameter("@Latitude", model.Latitude ?? (object)DBNull.Value),
            new SqlParameter("@Longitude", model.Longitude ?? (object)DBNull.Value),
        };

        /// <summary>
        /// Updates the client's identity and profile fields through the same ProfileParameters list
        /// used when adding. The outcome comes from the procedure's return value: exactly 1 means
        /// updated, and any other value is reported as 404.
        /// </summary>
        public async Task<ResponseViewModel> UpdateClientProfile(UpdateAgencyClientModel model, Guid userId)
        {
            var response = new ResponseViewModel();
            try
            {
                // An unnamed ReturnValue parameter receives the integer that the procedure
                // returns. It is read after the call.
                var returnCode = new SqlParameter { Direction = ParameterDirection.ReturnValue, SqlDbType = SqlDbType.Int };
                SqlParameter[] parameters = new[]
                {
                    new SqlParameter("@Id", model.Id),
                    new SqlParameter("@UpdatedBy", userId),
                    new SqlParameter("@FirstName", model.FirstName?.Trim() ?? string.Empty),
                    new SqlParameter("@LastName", model.LastName?.Trim() ?? string.Empty),
                    new SqlParameter("@Email", model.Email?.Trim() ?? string.Empty),
                    returnCode
                }.Concat(ProfileParameters(model)).ToArray();
                DbHelper.ExecuteNonQuery("sp_UpdateAgencyClientProfile", CommandType.StoredProcedure, parameters, ConnectionString);
                if ((int)returnCode.Value == 1)
                {
                    response.Message = string.Format(CommonResources.UpdatedSuccessfully, CommonResources.ProfileDetails);
                }
                else
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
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
        /// Builds the full client view from five result tables, in this order: details, goals,
        /// availability, equipment and responsible parties. When the first table has no row, the
        /// method returns 404 before reading the others.
        /// </summary>
        public async Task<ResponseViewModel> GetClientDetailsByIdAsync(Guid clientId)
        {
            var response = new ResponseViewModel();
            try
            {
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetAgencyClientDetailsById", CommandType.StoredProcedure,
                    new[] { new SqlParameter("@ClientId", clientId) }, ConnectionString);
                var details = GlobalCode.ConvertToList<AgencyClientDetailsByIdModel>(dataSet.Tables[0]).FirstOrDefault();
                if (details == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                    return response;
                }
                details.GoalList = GlobalCode.ConvertToList<ClientGoalModel>(dataSet.Tables[1]);
                var availability = GlobalCode.ConvertToList<ClientAvailabilityListModel>(dataSet.Tables[2]);
                // Availability rows are split by ProfileType into independent and associated
                // lists. Rows with any other ProfileType value go into neither list.
                details.IndependentAvailabilityList = availability.Where(a => a.ProfileType == (byte)ProfileType.Independent).ToList();
                details.AssociatedAvailabilityList = availability.Where(a => a.ProfileType == (byte)ProfileType.Associated).ToList();
                // Equipment rows with a null EquipmentId are skipped. Each remaining id is
                // converted to a byte, and the note is the first non-blank OtherEquipmentNote
                // among those rows.
                var equipment = dataSet.Tables[3].AsEnumerable().Where(r => r["EquipmentId"] != DBNull.Value).ToList();
                details.EquipmentId = equipment.Select(r => Convert.ToByte(r["EquipmentId"])).ToList();
                details.OtherEquipmentNote = equipment.Select(r => r["OtherEquipmentNote"]?.ToString()).FirstOrDefault(note => !string.IsNullOrWhiteSpace(note));
                // The display text joins each id's AdaptiveEquipment description with ", ". For
                // example, two ids give "first description, second description".
                details.EquipmentList = string.Join(", ", details.EquipmentId.Select(id => GlobalCode.GetEnumDescription<AdaptiveEquipment>(id)));
                details.ResponsiblePartyList = GlobalCode.ConvertToList<ClientResponsiblePartyListModel>(dataSet.Tables[4]);
                response.Data = details;
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.Clientdetails);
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
        /// Passes the given unique id to the procedure and returns its first table as dropdown
        /// items. An empty table gives an empty list with the success message.
        /// </summary>
        public async Task<ResponseViewModel> GetClientUniqueIdList(string uniqueId)
        {
            var response = new ResponseViewModel();
            try
            {
                DataSet dataSet = await DbHelper.GetDataSet("sp_GetClientByUniqueId", CommandType.StoredProcedure,
                    new[] { new SqlParameter("@UniqueId", uniqueId) }, ConnectionString);
                response.Data = GlobalCode.ConvertToList<ClientUniqueIdListFOrDDL>(dataSet.Tables[0]);
                response.Message = string.Format(CommonResources.retrievedsuccessfully, CommonResources.ClientText);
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
        /// Links an existing client to the agency, approved and active, and tells the client.
        /// </summary>
        public async Task<ResponseViewModel> AddClientAssociationWithAgency(AddClientAssociateWithAgencyModel model)
        {
            // The client must exist and not be deleted.
            if (!await _context.Clients.AnyAsync(c => c.Id == model.ClientId && c.Status != (byte)Status.Delete))
            {
                return new ResponseViewModel { Status = false, Code = 404, Message = string.Format(CommonResources.NotFound, CommonResources.ClientText) };
            }
            // Only non-deleted associations count as duplicates, so a client whose earlier link
            // was deleted can be linked again with a new row.
            if (await _context.ClientAssociatedAgencies.AnyAsync(a => a.ClientId == model.ClientId && a.AgencyId == model.AgencyId && a.Status != (byte)Status.Delete))
            {
                return new ResponseViewModel { Status = false, Code = StatusCodes.Status409Conflict, Message = CommonResources.Agencyisalreadyassociated };
            }

            // The new row is approved and active at once. The client's details row, if there is
            // one, is flagged as associated, and both changes are written by the single
            // SaveChangesAsync below.
            _context.ClientAssociatedAgencies.Add(new ClientAssociatedAgency
            {
                Id = Guid.NewGuid(),
                ClientId = model.ClientId,
                AgencyId = model.AgencyId,
                ApprovalStatus = (byte)ApprovalStatus.Approve,
                ApprovalReason = string.Empty,
                Status = (byte)Status.Active,
                StatusReason = string.Empty,
                CreatedBy = model.Createdby,
                CreatedOn = DateTime.UtcNow
            });
            var details = await _context.ClientDetails.FirstOrDefaultAsync(d => d.ClientId == model.ClientId);
            if (details != null)
                details.IsAssociatedClient = true;
            await _context.SaveChangesAsync();

            // The notification is sent after the save. If it throws, the association stays stored
            // and the exception reaches the caller, because nothing here catches it. The title and
            // the body use the same text.
            await _notificationRepository.AddNotification(new NotificationRequest
            {
                UserId = model.ClientId,
                Title = string.Format(CommonResources.AssociatedSuccessfully, CommonResources.AgencyText),
                Message = string.Format(CommonResources.AssociatedSuccessfully, CommonResources.AgencyText),
                NotificationType = (byte)NotificationType.Clients,
                CreatedBy = model.Createdby,
                ModuleId = model.AgencyId,
                ScreenNavigation = string.Empty
            });
            return new ResponseViewModel { Message = string.Format(CommonResources.AssociatedSuccessfully, CommonResources.ClientText) };
        }

        /// <summary>
        /// Mails an invitation code that a client enters to join the agency.
        /// </summary>
        public async Task<ResponseViewModel> SendClientInvitationAsync(SendClientInvitationModel model)
        {
            var response = new ResponseViewModel();
            try
            {
                // Makes a 6-character code from uppercase letters and digits. The procedure stores
                // it with the email, and the mail carries it.
                var code = AesEncryption.GenerateCode(6, "ABCDEFGHIJKLMNOPQRSTUVWXYZ1234567890");
                SqlParameter[] parameters = new[]
                {
                    new SqlParameter("@AgencyId", model.AgencyId),
                    new SqlParameter("@Email", model.Email),
                    new SqlParameter("@InvitationCode", code),
                    new SqlParameter("@CreatedBy", model.Createdby),
                };
                // The first result row must carry AgencyName. The mail uses the email address as
                // the full name because no name is known yet.
                DataTable result = DbHelper.GetDataTable("sp_InsertClientInvitation", CommandType.StoredProcedure, parameters, ConnectionString);
                bool isSent = await _commonRepository.SendUserInvitationEmail(new UserEmailActionModel
                {
                    FullName = model.Email,
                    Email = model.Email,
                    AgencyName = result.Rows[0].Field<string>("AgencyName"),
                    UserType = (byte)UserType.Client,
                    InvitationCode = code
                });
                // Here Status follows the mail result, so a stored invitation whose mail failed is
                // reported as a 500.
                response.Status = isSent;
                response.Code = isSent ? 200 : 500;
                response.Message = isSent ? CommonResources.UserInvitationEmailSuccess : CommonResources.EmailSentFailedMsg;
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
        /// Adds each row of the import workbook as a client of the agency; rows that cannot be
        /// added are reported with their row number.
        /// </summary>
        public async Task<ResponseViewModel> ImportClientDataAsync(CommonImportRequestModel request, Guid userId, Guid agencyId)
        {
            var result = new ClientImportResponseDto();
            IXLWorksheet sheet;
            try
            {
                // Bytes that do not open as a workbook with a first sheet give 400 before any row
                // is read. A null FileBytes is read as an empty stream.
                sheet = new XLWorkbook(new MemoryStream(request.FileBytes ?? Array.Empty<byte>())).Worksheet(1);
            }
            catch (Exception)
            {
                return new ResponseViewModel { Status = false, Code = 400, Message = CommonResources.InvalidRequest };
            }

            // Header text in row 1 is trimmed and mapped to its column number, ignoring case. The
            // headers must be distinct, because ToDictionary throws on a repeated key.
            var columns = sheet.Row(1).CellsUsed().ToDictionary(c => c.GetString().Trim(), c => c.Address.ColumnNumber, StringComparer.OrdinalIgnoreCase);
            // Every column in ClientImportColumns must be present, or the whole file is rejected.
            // Extra columns do not matter.
            if (SampleDataHelper.ClientImportColumns.Any(c => !columns.ContainsKey(c)))
            {
                return new ResponseViewModel { Status = false, Code = 400, Message = CommonResources.InvalidRequest };
            }

            int added = 0;
            // RowsUsed skips blank rows, and the numbers reported come from the sheet itself. For
            // example, an error on the third data row under the header is reported as row 4.
            foreach (var row in sheet.RowsUsed().Where(r => r.RowNumber() > 1))
            {
                string Cell(string name) => row.Cell(columns[name]).GetString().Trim();
                var stateCode = Cell("StateCode");
                // States are looked up one row at a time. A blank StateCode is allowed and leaves
                // both StateId and CountryId null.
                var state = _context.States.FirstOrDefault(s => s.StateCode == stateCode);
                // The checks run in this order, and only the first failing one is reported: a
                // missing first name, last name or email, then an unknown state code, then a
                // non-numeric Age. A row with no email and Age "abc" therefore gets only the
                // inadequate-request message.
                string? error =
                    Cell("FirstName").Length == 0 || Cell("LastName").Length == 0 || Cell("Email").Length == 0 ? CommonResources.InadequateRequestMessage
                    : stateCode.Length > 0 && state == null ? string.Format(CommonResources.NotFound, CommonResources.State)
                    : Cell("Age").Length > 0 && !int.TryParse(Cell("Age"), out _) ? CommonResources.InvalidRequest
                    : null;
                if (error == null)
                {
                    // Each valid row goes through AddClient, so it gets its own unique code,
                    // insert and set-password mail. AddClient's failure message, such as the 409
                    // email-exists text, becomes that row's error.
                    var addResult = await AddClient(new AddAgencyClientModel
                    {
                        AgencyId = agencyId,
                        CreatedBy = userId,
                        FirstName = Cell("FirstName"),
                        MiddleName = Cell("MiddleName"),
                        LastName = Cell("LastName"),
                        Email = Cell("Email"),
                        Phone = Cell("Phone"),
                        AlternatePhone = Cell("AlternatePhone"),
                        Gender = Enum.TryParse<Gender>(Cell("Gender").Replace(" ", ""), true, out var gender) ? (byte)gender : null,
                        Age = int.TryParse(Cell("Age"), out var age) ? age : null,
                        Address = Cell("Address"),
                        City = Cell("City"),
                        StateId = state?.StateId,
                        CountryId = state?.CountryId,
                        PostalCode = Cell("PostalCode"),
                        PreferredLanguage = Cell("PreferredLanguage")
                    });
                    error = addResult.Status ? null : addResult.Message;
                }

                if (error == null)
                    added++;
                else
                    result.Errors.Add(new ImportErrorDto { RowNumber = row.RowNumber(), ErrorMessage = error });
            }

            // The count covers only rows that were added. Status is true only when no row failed,
            // so a file of 10 rows with 2 errors returns Status false, a message counting 8, and
            // the 2 errors in Data.
            result.Message = string.Format(CommonResources.AddedSuccessfully, $"{added} {CommonResources.ClientText}");
            return new ResponseViewModel { Status = result.Errors.Count == 0, Data = result, Message = result.Message };
        }

        /// <summary>
        /// Sets the password of a client the agency added, through the invitation link's token.
        /// </summary>
        public async Task<ResponseViewModel> SetInviteClientUserPasswordAsync(SetInviteUserPasswordRequestModel request)
        {
            var response = new ResponseViewModel();
            try
            {
                // The token must decrypt to a Guid text. Anything else fails in the decrypt or
                // parse step and ends in the catch as a 500.
                var clientId = Guid.Parse(AesEncryption.Decrypt(request.Token));
                var client = await _context.Clients.FirstOrDefaultAsync(c => c.Id == clientId && c.Status != (byte)Status.Delete);
                // The checks run in order: not found, then already accepted, then expired. Only a
                // pending invitation whose link is still valid reaches the password branch.
                if (client == null)
                {
                    response.Status = false;
                    response.Code = 404;
                    response.Message = string.Format(CommonResources.NotFound, CommonResources.ClientText);
                }
                else if (client.InvitationStatus == (byte)InvitationStatus.Accepted)
                {
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvitationAlreadyAccepted;
                }
                else if (client.SetPasswordLinkExpiry < DateTime.UtcNow)
                {
                    // The expired state is persisted by the save below, even though the response
                    // is a failure.
                    client.InvitationStatus = (byte)InvitationStatus.Expired;
                    response.Status = false;
                    response.Code = 400;
                    response.Message = CommonResources.InvitationLinkExpired;
                }
                else
                {
                    // The password is stored through AesEncryption.Encrypt. The client is
                    // activated, its email is marked verified, and the client is recorded as its
                    // own updater.
                    client.Password = AesEncryption.Encrypt(request.Password);
                    client.Status = (byte)Status.Active;
                    client.Isemailverified = true;
                    client.InvitationStatus = (byte)InvitationStatus.Accepted;
                    client.UpdatedBy = clientId;
                    client.UpdatedOn = DateTime.UtcNow;
                    response.Message = string.Format(CommonResources.PasswordSetSuccessfully, CommonResources.ClientText);
                }
                // A single save covers both the expired branch and the success branch. The other
                // branches change nothing, so the save writes nothing for them.
                await _context.SaveChangesAsync();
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
        /// Re-sends the set-password link using the details the procedure returns for the client.
        /// The mail result decides the Status and Code.
        /// </summary>
        public async Task<ResponseViewModel> ResendInvitationMail(Guid id)
        {
            var response = new ResponseViewModel();
            try
            {
                DataTable result = DbHelper.GetDataTable("sp_GetClientDetailsForResendInvitation", CommandType.StoredProcedure,
                    new[] { new SqlParameter("@ClientId", id) }, ConnectionString);
                int code = result.Rows[0].Field<int>("Result");
                if (code < 0)
                {
                    response.Status = false;
                    // A Result of -1 means the client is not found (404). Any other negative
                    // value, for example -2, is treated as an already accepted invitation (400).
                    response.Code = code == -1 ? 404 : 400;
                    response.Message = code == -1 ? string.Format(CommonResources.NotFound, CommonResources.ClientText) : CommonResources.InvitationAlreadyAccepted;
                    return response;
                }

                bool isSent = await _commonRepository.SendUserSetPasswordLinkEmail(new UserEmailActionModel
                {
                    UserId = id,
                    FullName = result.Rows[0].Field<string>("UserName"),
                    Email = result.Rows[0].Field<string>("Email"),
                    AgencyName = result.Rows[0].Field<string>("AgencyName"),
                    InvitationLink = result.Rows[0].Field<string>("InvitationLink")
                });
                response.Status = isSent;
                response.Code = isSent ? 200 : 500;
                response.Message = isSent ? CommonResources.InvitationResendSuccess : CommonResources.EmailSentFailedMsg;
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
