/*
 * Request shapes for creating a Stripe product with images and a whole-number unit amount. Another
 * shape creates a checkout session from a price id, success and cancel URLs, a caregiver id and a
 * user email.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Quadanix.Library.ViewModels.Stripe
{
    public class StripeProductRequest
    {
        public string ProductName { get; set; }
        public string Description { get; set; }

        public List<string> Images { get; set; }
        public long UnitAmount { get; set; }
    }

    public class CreateCheckOutSessionURLRequest
    {
        public string CaregiverId { get; set; }
        public string cardPriceId { get; set; }
        public string stripeSuccessUrl { get; set; }
        public string stripeCancelUrl { get; set; }
        public string UserEmail { get; set; }
    }
}
