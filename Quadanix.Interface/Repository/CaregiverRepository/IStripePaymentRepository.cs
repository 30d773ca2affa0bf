/*
 * Declares the caregiver Checkr and Stripe operations. Each call is keyed by caregiver Guid except
 * the status update, which takes a checkrStatusModel, and each yields a Task<ResponseViewModel>.
 */
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Stripe;

namespace Quadanix.Interface.Repository.CaregiverRepository
{
    public interface IStripePaymentRepository
    {
        Task<ResponseViewModel> AddCaregiverCheckrStatus(checkrStatusModel req);
        Task<ResponseViewModel> CreateCheckrinvitation(Guid caregiverId);
        Task<ResponseViewModel> ResentCheckrInvitation(Guid caregiverId);
        Task<ResponseViewModel> SendStripePaymentLinkViaEmail(Guid caregiverId, bool isResend);
    }
}
