/*
 * Wraps Stripe product, price and Checkout session calls in static methods that each create a new
 * service object. Those services use the library's global configuration, so the Stripe API key
 * must be set before any method here runs. Amounts passed in are in cents and currency is always
 * USD; for example, a UnitAmount of 1999 means $19.99. A product created here gets its default
 * price, later updates attach a newer price, and checkout sessions charge a given price id once.
 */
using Stripe;
using Stripe.Checkout;
using System.Collections.Generic;
using Quadanix.Library.ViewModels.Stripe;

namespace Quadanix.Library.Helpers
{
    public class StripeHelper
    {
        /// <summary>
        /// The private constructor stops instances, so all use goes through the static methods.
        /// </summary>
        private StripeHelper() { }

        /// <summary>
        /// The product and its first default price are created in one call, so the product comes
        /// back already priced.
        /// </summary>
        public static Product CreateStripeProduct(StripeProductRequest request)
        {
            var productService = new ProductService();

            var productOptions = new ProductCreateOptions
            {
                Name = request.ProductName,
                Description = request.Description,
                Images = request.Images,

                DefaultPriceData = new ProductDefaultPriceDataOptions
                {
                    Currency = "usd",
                    UnitAmount = request.UnitAmount
                }
            };

            return productService.Create(productOptions);
        }

        /// <summary>
        /// Three calls run in order: name and images, then a new price, then the default swap. The
        /// new price must exist before its id can be set as the default. The earlier price is not
        /// changed here. If a later step throws, the updates already made stay in Stripe.
        /// </summary>
        public static Product UpdateStripeProduct(string productId, StripeProductRequest request)
        {
            var productService = new ProductService();
            var priceService = new PriceService();

            // 1. Update product metadata (name, desc)
            var updateOptions = new ProductUpdateOptions
            {
                Name = request.ProductName,
                Description = request.Description,
                Images = request.Images
            };

            productService.Update(productId, updateOptions);

            // 2. Create ONE NEW price with new amount
            var priceOptions = new PriceCreateOptions
            {
                UnitAmount = request.UnitAmount,
                Currency = "usd",
                Product = productId,
                Active = true
            };

            var price = priceService.Create(priceOptions);

            // 3. Set new price as default on the product
            var finalUpdate = new ProductUpdateOptions
            {
                DefaultPrice = price.Id
            };

            return productService.Update(productId, finalUpdate);
        }

        #region Checkout Session

        /// <summary>
        /// Builds a one-time card payment for one unit of the given price, lets the buyer save the
        /// card, and requests an invoice. The caregiver id goes into the session metadata, so
        /// GetCheckoutSession can read it back for the same session.
        /// </summary>
        public static Session CreateCheckoutSession(CreateCheckOutSessionURLRequest model)
        {
            var lineItems = new List<SessionLineItemOptions>();
            lineItems.Add(new SessionLineItemOptions
            {
                Price = model.cardPriceId,
                Quantity = 1
            });

            var options = new SessionCreateOptions
            {
                LineItems = lineItems,
                PaymentMethodTypes = new List<string> { "card" },
                SavedPaymentMethodOptions = new SessionSavedPaymentMethodOptionsOptions
                {
                    PaymentMethodSave = "enabled",
                    AllowRedisplayFilters = new List<string> { "always" }
                },
                CustomerEmail = model.UserEmail,
                InvoiceCreation = new SessionInvoiceCreationOptions
                {
                    Enabled = true
                },
                Mode = "payment",
                SuccessUrl = model.stripeSuccessUrl,
                CancelUrl = model.stripeCancelUrl,
                Currency = "usd",
                Metadata = new Dictionary<string, string>
                {
                    { "caregiverid", model.CaregiverId }
                }
            };

            var service = new SessionService();
            return service.Create(options);
        }

        /// <summary>
        /// Reads the session by id, including its metadata and payment status, with the same global
        /// configuration.
        /// </summary>
        public static Session GetCheckoutSession(string sessionId)
        {
            return new SessionService().Get(sessionId);
        }

        #endregion
    }
}
