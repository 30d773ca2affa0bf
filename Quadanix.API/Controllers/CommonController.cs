/*
 * An ASP.NET Core API controller whose POST endpoints supply dropdown data and a few small
 * utilities. GetAllMasterStatusList builds one composite object. Each requested list type id fills
 * one of its properties, either from an enum through GlobalCode.GetEnumList or from an
 * ICommonService call whose untyped Data is reshaped into name/id pairs. The other endpoints
 * mostly forward to ICommonService and return its ResponseViewModel with the HTTP status the
 * service put in Code. Each action catches exceptions and logs the message; most then return
 * BadRequest with model state errors, while the encryption helper returns 404 with an empty body.
 */
using FirebaseAdmin.Auth;
using Quadanix.Interface.Services.CommonService;
using Quadanix.Library.Attributes;
using Quadanix.Library.Enumeration;
using Quadanix.Library.Helpers;
using Quadanix.Library.ViewModels.Common;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.HttpResults;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using static Quadanix.Library.Helpers.GlobalCode;
namespace Quadanix.API.Controllers
{
    /// <summary>
    /// Controller for common routines
    /// </summary>
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    public class CommonController : BaseController
    {

        /// <summary>
        /// Used only inside the catch blocks, where it records the exception message with the
        /// controller and action name as a prefix.
        /// </summary>
        private readonly ILogger<CommonController> _logger;
        /// <summary>
        /// Injected service that does the data work for every endpoint except the encryption
        /// helper.
        /// </summary>
        private readonly ICommonService _commonService;

        /// <summary>
        /// Passes baseClass on to BaseController; the constructor only stores the two other
        /// dependencies.
        /// </summary>
        public CommonController(IBaseClass baseClass, ILogger<CommonController> logger, ICommonService commonService) : base(baseClass)
        {
            _logger = logger;
            _commonService = commonService;


        }

        /// <summary>
        /// Returns only the lists whose MasterListType value appears in TypeIds. Every other
        /// property of the result keeps whatever AllEnumMasterList sets by default. Unknown ids are
        /// ignored, and a repeated id has no extra effect because each check is a separate Any
        /// test.
        /// </summary>
        [HttpPost("GetAllMasterStatusList")]
        [Produces("application/json")]
        [ProducesResponseType(404, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> GetAllMasterStatusList([FromBody] MasterStatusModel.GetEnumlistRequestModel requestModel)
        {
            // Nothing in this method sets Code or Message, so the status of both the success and
            // NotFound responses comes from ResponseViewModel's own defaults.
            ResponseViewModel response = new();
            try
            {
                // The single result object that each matching branch below fills in; it is
                // attached to the response only after every branch has run.
                MasterStatusModel.AllEnumMasterList StatusListForAdmin = new MasterStatusModel.AllEnumMasterList();

                // A null TypeIds makes Count() return null, and null > 0 is false, so both a null
                // and an empty list fall through to NotFound.
                if (requestModel.TypeIds?.Count() > 0)
                {
                    // Each enum item exposes Value and Text, which are copied into Id and Name.
                    // This enum-to-NameIdModel pattern repeats in most of the branches below.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.StatusList))
                    {
                        //Common Status Enum
                        StatusListForAdmin.StatusList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.Status>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }

                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.SubscriptionStatusList))
                    {
                        //Subscription Status Enum
                        StatusListForAdmin.SubscriptionStatusList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.SubscriptionStatus>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }

                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.CheckrStatusForAdminList))
                    {
                        //Checkr Status Enum
                        StatusListForAdmin.CheckrStatusForAdminList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.CheckrStatusForAdmin>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }

                    // The service returns its list as an untyped Data object. Serializing it to
                    // JSON and deserializing into NameIdModel maps any properties named Id and
                    // Name. If Data is null, Newtonsoft produces "null" and the list ends up null.
                    // The service's own Code is not checked.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.AdminRoleList))
                    {
                        //Admin Role Type
                        ResponseViewModel Adminr = await _commonService.GetAdminRoleListForDropdown();

                        var json = JsonConvert.SerializeObject(Adminr.Data);
                        List<MasterStatusModel.NameIdModel> adminRoleList = new List<MasterStatusModel.NameIdModel>();
                        adminRoleList = JsonConvert.DeserializeObject<List<MasterStatusModel.NameIdModel>>(json);

                        StatusListForAdmin.AdminRoleList = adminRoleList;
                    }

                    // Same JSON round trip as the admin roles. The country id values returned here
                    // are what GetStateListByCountryId expects as RequestId.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.CountryList))
                    {
                        //Country
                        ResponseViewModel counrtyList = await _commonService.GetCountryListForDropdown(); ;

                        var json = JsonConvert.SerializeObject(counrtyList.Data);
                        List<MasterStatusModel.NameIdModel> countryList = new List<MasterStatusModel.NameIdModel>();
                        countryList = JsonConvert.DeserializeObject<List<MasterStatusModel.NameIdModel>>(json);

                        StatusListForAdmin.CountryList = countryList;
                    }

                    // Skipped silently when the caller's claims carry no agency, so a caller with
                    // Guid.Empty gets no agency role list even if it was requested.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.AgencyRoleList) && UserClaims.AgencyId != Guid.Empty)
                    {
                        //Agency Role Type
                        ResponseViewModel roleListForDropdown = await _commonService.GetAgencyRoleListForDropdown(UserClaims.AgencyId);

                        // Same JSON reshaping as above, so a null Data from the service leaves
                        // AgencyRoleList null.
                        var json = JsonConvert.SerializeObject(roleListForDropdown.Data);
                        List<MasterStatusModel.NameIdModel> roleList = new List<MasterStatusModel.NameIdModel>();
                        roleList = JsonConvert.DeserializeObject<List<MasterStatusModel.NameIdModel>>(json);

                        StatusListForAdmin.AgencyRoleList = roleList;
                    }


                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.GenderList))
                    {
                        //Gender Enum
                        StatusListForAdmin.GenderList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.Gender>().ToList()
                        .Select(s => new MasterStatusModel.NameIdModel()
                        {
                            Id = s.Value,
                            Name = s.Text
                        }).ToList();
                    }

                    // Drops the Created status, leaving all other lead statuses. The result goes
                    // into the property spelled AgencyLeadStausList.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.AgencyLeadList))
                    {
                        //Agency Lead Status Enum, excluding Created
                        StatusListForAdmin.AgencyLeadStausList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.AgencyLeadStatus>().Where(x => x.Value != (int)AgencyLeadStatus.Created).ToList()
                        .Select(s => new MasterStatusModel.NameIdModel()
                        {
                            Id = s.Value,
                            Name = s.Text
                        }).ToList();

                    }

                    // Drops Unlink from the approval statuses. The caregiver approval list further
                    // down applies the same filter, so both lists come out identical.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.ApprovalStatusList))
                    {
                        //Approval Status Enum, excluding Unlink
                        StatusListForAdmin.ApprovalStatusList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.ApprovalStatus>().Where(x => x.Value != (int)ApprovalStatus.Unlink).ToList()
                        .Select(s => new MasterStatusModel.NameIdModel()
                        {
                            Id = s.Value,
                            Name = s.Text
                        }).ToList();

                    }

                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.MeetingStatusList))
                    {
                        //Meeting Status Enum
                        StatusListForAdmin.MeetingStatusList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.MeetingStatus>().ToList()
                        .Select(s => new MasterStatusModel.NameIdModel()
                        {
                            Id = s.Value,
                            Name = s.Text
                        }).ToList();
                    }

                    // Only this list is explicitly ordered by numeric value; the others keep the
                    // order GetEnumList yields.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.AgeGroupList))
                    {
                        //Age Group Enum
                        StatusListForAdmin.AgeGroupList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.AgeGroup>().OrderBy(x => x.Value).ToList()
                        .Select(s => new MasterStatusModel.NameIdModel()
                        {
                            Id = s.Value,
                            Name = s.Text
                        }).ToList();
                    }
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.CaregiverDocTypeList))
                    {
                        //CaregiverDocumentType Enum
                        StatusListForAdmin.CaregiverDocTypeList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.CaregiverDocumentType>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.CommunicationStyleList))
                    {
                        //Communication Style
                        StatusListForAdmin.CommunicationStyleList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.CommunicationStyle>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }

                    // Unlike the other enum lists, Name comes from GetEnumDescription for each
                    // value rather than the item's Text.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.AdaptiveEquipmentList))
                    {
                        //AdaptiveEquipment
                        StatusListForAdmin.AdaptiveEquipmentList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.AdaptiveEquipment>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = GlobalCode.GetEnumDescription<Quadanix.Library.Enumeration.Enums.AdaptiveEquipment>(s.Value)
                           }).ToList();
                    }
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.MeetingRequestTypeList))
                    {
                        //MeetingRequestType
                        StatusListForAdmin.MeetingRequestTypeList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.MeetingRequestType>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }

                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.SupportTicketStatusList))
                    {
                        //SupportTicketStatus
                        StatusListForAdmin.SupportTicketStatusList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.SupportTicketStatus>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }

                    // Built from the same ApprovalStatus enum and Unlink filter as
                    // ApprovalStatusList, but stored in its own property.
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.CaregiverApprovalStatusList))
                    {
                        //Caregiver Approval status
                        StatusListForAdmin.CaregiverApprovalStatusList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.ApprovalStatus>().Where(x => x.Value != (int)ApprovalStatus.Unlink).ToList()
                        .Select(s => new MasterStatusModel.NameIdModel()
                        {
                            Id = s.Value,
                            Name = s.Text
                        }).ToList();
                    }
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.UserTypeList))
                    {
                        //UserType
                        StatusListForAdmin.UserTypeList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.UserType>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }
                    if (requestModel.TypeIds.Any(x => x == (int)MasterListType.ProfileTypeList))
                    {
                        //ProfileTypeList
                        StatusListForAdmin.ProfileTypeList = GlobalCode.GetEnumList<Quadanix.Library.Enumeration.Enums.ProfileType>().ToList()
                           .Select(s => new MasterStatusModel.NameIdModel()
                           {
                               Id = s.Value,
                               Name = s.Text
                           }).ToList();
                    }

                    // Assigned after all requested branches have run, so a failure in any service
                    // call reaches the catch block and no partial data is returned.
                    response.Data = StatusListForAdmin;
                }
                else
                {
                    // The body is an anonymous object with only Code and Message from the fresh
                    // response, not a full ResponseViewModel.
                    return NotFound(new { response.Code, response.Message });
                }
                // Even if no requested id matched a known list, this still returns the response
                // with an all-default result object.
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the stack trace is not included.
                _logger.LogError("CommonController : GetAllMasterStatusList : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                // The message is added under the "Exception" key so GetModelStateErrors can turn
                // it into the error body.
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Returns the states of one country; RequestId is passed to the service as the country id.
        /// </summary>
        [HttpPost("GetStateListByCountryId")]
        [Produces("application/json")]
        [ProducesResponseType(404, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> GetStateListByCountryId([FromBody] RequestIdentityModel requestModel)
        {
            ResponseViewModel response = new();
            try
            {
                // The service decides both the payload and the status code; this action only
                // relays them.
                response = await _commonService.GetStateListForDropdown(requestModel.RequestId);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("CommonController : GetStateListByCountryId : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Limited to the AdminUser role. With no FromBody, ApiController binds the simple-type
        /// parameters data and Encrypt from the query string.
        /// </summary>
        [HttpPost("EncryptionHelper")]
        [Authorize(Roles = "AdminUser")]
        [Produces("application/json")]
        [NoEncryption]
        public async Task<IActionResult> EncryptionHelper([NoEncryption] string data, [NoEncryption] bool Encrypt)
        {
            IActionResult? response;
            try
            {
                // Encrypt picks the direction: true runs the double encryption over data, false
                // runs the double decryption and reads the result back as a string.
                if (Encrypt)
                {
                    var result = AesEncryption.DoubleEncryption(data);
                    // The result is returned directly with status 200, not wrapped in a
                    // ResponseViewModel.
                    response = StatusCode(200, result);
                }
                else
                {
                    var result = AesEncryption.DoubleDecryption<string>(data);
                    response = StatusCode(200, result);
                }
                // The method is marked async but awaits nothing, so the work runs synchronously on
                // the request thread.
                return response;
            }
            catch (Exception ex)
            {
                _logger.LogError("CommonController : EncryptionHelper : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                // Any error, including input that cannot be decrypted, returns 404 with an empty
                // body. The model state error added above is never returned.
                return StatusCode(404, "");
            }
        }

        /// <summary>
        /// Forwards the invitation check model to the service and relays its response and status
        /// unchanged.
        /// </summary>
        [HttpPost("CheckInvitationAccepted")]
        [Produces("application/json")]
        [ProducesResponseType(404, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(ResponseViewModel))]
        public async Task<IActionResult> CheckInvitationAccepted([FromBody] UserInvitationcheckModel model)
        {
            ResponseViewModel response = new();
            try
            {


                // Success or failure of the check is reported through the service's Code, which
                // becomes the HTTP status.
                response = await _commonService.CheckInvitationAccepted(model);
                return StatusCode(response.Code, response);
            }
            catch (Exception ex)
            {
                _logger.LogError("CommonController : CheckInvitationAccepted : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }

        /// <summary>
        /// Returns a sample Excel import template for one user type, chosen by RequestId, scoped to
        /// the caller's agency.
        /// </summary>
        [HttpPost("SampleFileforImport")]
        [Produces("application/json")]
        [ProducesResponseType(400, Type = typeof(ErrorResponse))]
        [ProducesResponseType(200, Type = typeof(FileContentResult))]

        public async Task<IActionResult> SampleFileforImport([FromBody] RequestIdentityModel request)
        {
            try
            {

                // The agency id from the caller's claims is passed so the service can build
                // agency-specific sample data.
                var data = await _commonService.SampleFileforImportDataAsync(request, UserClaims.AgencyId);
                string fileName = string.Empty;
                // Only Client and Caregiver get a file name; any other RequestId leaves fileName
                // empty, but the file bytes from the service are still wrapped and returned.
                if (request.RequestId == (int)UserType.Client)
                {
                    fileName = "SampleClientData.xlsx";
                }
                else if (request.RequestId == (int)UserType.Caregiver)
                {
                    fileName = "SampleCaregiverData.xlsx";
                }
                // The cast expects Data to be a byte array or null. Any other type throws
                // InvalidCastException, which the catch turns into BadRequest.
                var obj = new ExportExcelData()
                {
                    fileByte = (byte[]?)data.Data,
                    fileName = fileName
                };
                // The raw bytes in Data are replaced by a wrapper that carries both the bytes and
                // the download name, while the service's Code is kept.
                data.Data = obj;
                return StatusCode(data.Code, data);

            }
            catch (Exception ex)
            {
                // Logs with the same prefix format as the other actions so errors can be traced to
                // this endpoint.
                _logger.LogError("CommonController : SampleFileforImport : " + ex.Message);
                ModelState.AddModelError("Exception", ex.Message);
                return BadRequest(ErrorHandler.GetModelStateErrors(ModelState));
            }
        }






    }


}
