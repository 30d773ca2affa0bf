/*
 * Declares a caregiver payment controller open only to callers in the CareGiverUser role, under
 * the same versioned route pattern as the other controllers. It takes the caregiver service and a
 * logger through its constructor but defines no actions.
 */
using Quadanix.Library.Helpers;
using Quadanix.Interface.Services.CaregiverService;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace Quadanix.API.Controllers
{
    [ApiVersion("1.0")]
    [Route("api/v{version:apiVersion}/[controller]")]
    [ApiController]
    [Authorize(Roles = "CareGiverUser")]
    public class CaregiverPaymentController : BaseController
    {
        private readonly ILogger<CaregiverPaymentController> _logger;
        private readonly ICaregiverService _caregiverService;
        public CaregiverPaymentController(IBaseClass baseClass, ICaregiverService caregiverService, ILogger<CaregiverPaymentController> logger) : base(baseClass)
        {
            _logger = logger;
            _caregiverService = caregiverService;
        }
    }
}
