/*
 * Declares two of the caregiver Checkr operations, with the same signatures as the matching
 * IStripePaymentRepository members.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Stripe;

namespace Quadanix.Interface.Services.CaregiverService
{
    public interface IStripePaymentService
    {
        Task<ResponseViewModel> AddCaregiverCheckrStatus(checkrStatusModel req);
        Task<ResponseViewModel> CreateCheckrinvitation(Guid caregiverId);
    }
}
