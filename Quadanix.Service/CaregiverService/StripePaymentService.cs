/*
 * Forwards caregiver payment-link emails, status records and invitation requests to an injected
 * IStripePaymentRepository, one repository call per method with arguments in the same order. Its
 * ResponseViewModel is returned unchanged, and nothing is checked, cached or caught here.
 */
using System;
using System.Threading.Tasks;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Interface.Services.CaregiverService;
using Quadanix.Library.ViewModels.Common;
using Quadanix.Library.ViewModels.Stripe;

namespace Quadanix.Service.CaregiverService
{
    public class StripePaymentService : IStripePaymentService
    {
        private readonly IStripePaymentRepository _stripePaymentRepository;
        public StripePaymentService(IStripePaymentRepository stripePaymentRepository)
        {
            _stripePaymentRepository = stripePaymentRepository;
        }
        public async Task<ResponseViewModel> SendStripePaymentLinkViaEmail(Guid caregiverId, bool isResend)
        {
            // isResend is passed as given; telling a first send from a resend is not done in this
            // method.
            return await _stripePaymentRepository.SendStripePaymentLinkViaEmail(caregiverId, isResend);
        }

        public async Task<ResponseViewModel> AddCaregiverCheckrStatus(checkrStatusModel req)
        {
            // Only the status model is passed, with no separate caregiver id, so any
            // identification has to travel inside req.
            return await _stripePaymentRepository.AddCaregiverCheckrStatus(req);
        }

        public async Task<ResponseViewModel> CreateCheckrinvitation(Guid caregiverId)
        {
            return await _stripePaymentRepository.CreateCheckrinvitation(caregiverId);
        }

        public async Task<ResponseViewModel> ResentCheckrInvitation(Guid caregiverId)
        {
            // The method name must match the interface member exactly to implement it.
            return await _stripePaymentRepository.ResentCheckrInvitation(caregiverId);
        }
    }
}
