/*
 * Rechecks recently lapsed store subscriptions with Google Play or Apple and syncs the local plan
 * and client rows with the answer. AutoCheckSubscriptionPlanAsync selects candidate rows and sends
 * each one to the Android or iOS checker by device type. Both checkers map the store's reply onto
 * a Play-style SubscriptionState string, then derive the same Active/Expired status and
 * independent-client flag from it and save. Each checker catches and logs its own errors, so one
 * failing row does not stop the loop.
 */
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Interface.Repository.ClientRepository;
using Microsoft.AspNetCore.Hosting;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using FirebaseAdmin.Auth;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.AndroidPublisher.v3;
using System.IO;
using Microsoft.IdentityModel.Tokens;
using Microsoft.Extensions.Options;
using System.Net.Http.Headers;
using System.Security.Claims;
using System.Security.Cryptography;


namespace Quadanix.Repository.ClientSubscriptionJobRepository
{
    /// <summary>
    /// All work goes through the injected QuadanixContext, and store settings come from
    /// configuration, the Apple options and files under the web root.
    /// </summary>
    public class ClientSubscriptionJobRepository : IClientSubscriptionJobRepository
    {
        #region Variables Declarations
        private readonly ILogger<Repository.ClientSubscriptionJobRepository.ClientSubscriptionJobRepository> _logger;
        private readonly QuadanixContext _context;
        private readonly IConfiguration _configuration;
        private readonly string ConnectionString;
        private readonly AppleSubscriptionSettings _appleSettings;
        private readonly IWebHostEnvironment _env;
        #endregion

        #region Constructor Declarations

        public ClientSubscriptionJobRepository(ILogger<Repository.ClientSubscriptionJobRepository.ClientSubscriptionJobRepository> logger, QuadanixContext context, IConfiguration configuration, IOptions<AppleSubscriptionSettings> settings, IWebHostEnvironment env)
        {
            _logger = logger;
            _context = context;
            _configuration = configuration;
            // A missing DefaultConnection entry fails construction here, before any check can run.
            ConnectionString = configuration.GetConnectionString("DefaultConnection") ?? throw new NullReferenceException("ConnectionString");
            _env = env;
            _appleSettings = settings.Value;
        }
        #endregion

        #region Public Methods/Functions
        /// <summary>
        /// Auto Check Subscription Plan of client
        /// </summary>
        /// <returns></returns>
        public async Task AutoCheckSubscriptionPlanAsync()
        {
            try
            {
                // The filter keeps Active rows with a purchase token whose expiry is no more than
                // two days in the past, including rows not yet expired; the loop below drops
                // those. For example, a row that expired 30 hours ago is rechecked, one that
                // expired three days ago is never queried, and one expiring tomorrow is loaded but
                // skipped.
                List<ClientPlanDetail> expiredSubs = _context.ClientPlanDetails
                    .Where(x => x.PurchaseToken != null && x.ExpiryDate > DateTime.UtcNow.AddDays(-2) && x.Status == (byte)Enums.SubscriptionStatus.Active)
                    .ToList();

                foreach (var sub in expiredSubs)
                {
                    if (sub.ExpiryDate < DateTime.UtcNow)
                    {
                        // Rows whose device type is neither Android nor iOS are passed over
                        // without any change.
                        if (sub.DeviceType == ((byte)DeviceType.Android))
                        {
                            await ValidateAndUpdateAsync(sub);
                        }
                        if (sub.DeviceType == ((byte)DeviceType.iOS))
                        {
                            await GetAppleSubscriptionAsync(sub);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only failures outside the per-row checkers land here, such as the query itself
                // throwing.
                _logger.LogError(ex, "Error occurred while AutoCheck plan subscriptions");
            }
        }
        /// <summary>
        /// Check Subscription Status from play store api & update
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        public async Task ValidateAndUpdateAsync(ClientPlanDetail subscription)
        {
            try
            {
                var packageName = _configuration.GetValue<string>("SubscriptionPlan:PackageName");
                var applicationName = _configuration.GetValue<string>("SubscriptionPlan:ApplicationName");
                var purchaseToken = subscription.PurchaseToken;

                GoogleCredential credential;
                // The relative path resolves against the process working directory, and the
                // service-account credential is reread on every call.
                using (var stream = new FileStream("wwwroot/AndroidSubscriptionApp/service-account.json", FileMode.Open, FileAccess.Read))
                {
                    credential = GoogleCredential
                        .FromStream(stream)
                        .CreateScoped(AndroidPublisherService.Scope.Androidpublisher);
                }

                var service = new AndroidPublisherService(new BaseClientService.Initializer
                {
                    HttpClientInitializer = credential,
                    ApplicationName = applicationName
                });

                // Get subscription status
                var result = await service.Purchases.Subscriptionsv2.Get(packageName, purchaseToken).ExecuteAsync();
                // The raw Play state is stored first because the premium test below reads it back
                // from the row.
                subscription.SubscriptionState = result.SubscriptionState;
                subscription.UpdatedOn = DateTime.UtcNow;
                // Only the first line item's expiry is used; if there are none, the stored
                // ExpiryDate stays as it was and still drives the premium test.
                if (result.LineItems != null && result.LineItems.Count > 0)
                {
                    var lineItem = result.LineItems?.FirstOrDefault();
                    if (lineItem != null && lineItem.ExpiryTime != null)
                    {
                        // ExpiryTime is accepted either as a DateTimeOffset or as text; text is
                        // parsed with RoundtripKind so a trailing Z or offset keeps its time-zone
                        // meaning.
                        if (lineItem.ExpiryTime is DateTimeOffset dateOffset)
                        {
                            subscription.ExpiryDate = dateOffset.UtcDateTime;
                        }
                        else
                        {
                            var rawDate = lineItem.ExpiryTime.ToString();
                            if (!string.IsNullOrEmpty(rawDate))
                            {
                                subscription.ExpiryDate = DateTime.Parse(rawDate, null, System.Globalization.DateTimeStyles.RoundtripKind);
                            }
                        }
                    }
                }

                // A canceled subscription stays premium until its paid period ends. For example,
                // CANCELED with expiry in five days gives Active, while CANCELED with expiry an
                // hour ago gives Expired.
                bool isPremium = (subscription.SubscriptionState == "SUBSCRIPTION_STATE_ACTIVE" || subscription.SubscriptionState == "SUBSCRIPTION_STATE_CANCELED")
                    && subscription.ExpiryDate > DateTime.UtcNow;
                subscription.Status = isPremium ? ((byte)Enums.SubscriptionStatus.Active) : ((byte)Enums.SubscriptionStatus.Expired);
                //check indy cli /Client
                var client = _context.ClientDetails.FirstOrDefault(x => x.ClientId == subscription.ClientId);
                if (client != null)
                {
                    // The flag is set to true or cleared to null, never false.
                    client.IsIndependentClient = isPremium ? true : null;
                    // The client's own id is recorded as the updater, since no user drives this
                    // job.
                    client.UpdatedBy = subscription.ClientId;
                    client.UpdatedOn = DateTime.UtcNow;
                }

                // One save writes the plan row and the client row changes together.
                await _context.SaveChangesAsync();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error occurred while subscriptions check in google play store api.");
            }
        }
        /// <summary>
        /// Generate Apple Server Token
        /// </summary>
        private string GenerateAppleToken()
        {
            string AuthKeyPath = string.Empty;
            try
            {
                // The key file is looked up under the web root in the AppleSubscriptionPlan
                // folder, using the configured file name.
                AuthKeyPath = Path.Combine(_env.WebRootPath, "AppleSubscriptionPlan", _appleSettings.PrivateKeyPath);
                if (!File.Exists(AuthKeyPath))
                {
                    throw new Exception("Apple key not found: " + AuthKeyPath);
                }
                using var ecdsa = ECDsa.Create();
                var authKey = File.ReadAllText(AuthKeyPath);
                // The key file must hold PEM text that ECDsa can import; other formats throw and
                // are logged below.
                ecdsa.ImportFromPem(authKey.ToCharArray());
                var securityKey = new ECDsaSecurityKey(ecdsa)
                {
                    KeyId = _appleSettings.KeyId
                };

                var credentials = new SigningCredentials(securityKey, SecurityAlgorithms.EcdsaSha256);
                // The signed token carries the issuer id, the App Store Connect audience, the
                // bundle id as a bid claim and the key id in its header, and it is valid for 20
                // minutes, so a new one is made for each check.
                var token = new JwtSecurityToken(
                    issuer: _appleSettings.IssuerId,
                    audience: "appstoreconnect-v1",
                    claims: new[] { new Claim("bid", _appleSettings.BundleId) },
                    notBefore: null,
                    expires: DateTime.UtcNow.AddMinutes(20),
                    signingCredentials: credentials
                );
                // The token is written and signed while the ECDsa key is still in scope; the using
                // declaration disposes the key only when the method returns.
                return new JwtSecurityTokenHandler().WriteToken(token);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error in GenerateAppleToken : " + AuthKeyPath);
                // The error is thrown on to GetAppleSubscriptionAsync, whose catch logs it again
                // with the subscription.
                throw ex;
            }
        }
        /// <summary>
        /// Check Subscription Status from apple api & update
        /// </summary>
        /// <param name="subscription"></param>
        /// <returns></returns>
        public async Task GetAppleSubscriptionAsync(ClientPlanDetail subscription)
        {
            try
            {
                string token = GenerateAppleToken();
                // The parts are joined as plain strings, so any slash between the base URL, the
                // endpoint and the purchase token must already be in the settings.
                string fullUrl = _appleSettings.BaseUrl + _appleSettings.SubscriptionPlanEndPoint + subscription.PurchaseToken;
                using var client = new HttpClient();
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                var response = await client.GetAsync(fullUrl);
                string responseBody = await response.Content.ReadAsStringAsync();

                if (!response.IsSuccessStatusCode)
                {
                    _logger.LogError("Error occurred while subscriptions check from IOS: " + responseBody);
                    // On a failed response the row is left untouched and stays Active, so later
                    // runs keep retrying it while it is inside the two-day window.
                    return;
                }
                JObject? json = Newtonsoft.Json.Linq.JObject.Parse(responseBody);

                if (json != null && json["data"].Count() > 0)
                {
                    // Only the first subscription group's first last-transaction entry is
                    // examined.
                    var lastTransaction = json["data"]?[0]?["lastTransactions"]?[0];
                    if (lastTransaction != null)
                    {
                        int apiStatus = lastTransaction["status"].Value<int>();//1=active,2=expired,4=active
                        var signedTransactionInfoToken = lastTransaction["signedTransactionInfo"]?.ToString();
                        var signedRenewalInfoToken = lastTransaction["signedRenewalInfo"]?.ToString();
                        var handler = new JwtSecurityTokenHandler();
                        // The signed transaction and renewal info are decoded only to read their
                        // payload claims.
                        JwtSecurityToken jwtSecurityToken = handler.ReadJwtToken(signedTransactionInfoToken);
                        var autoRenewStatus = Convert.ToInt16(handler.ReadJwtToken(signedRenewalInfoToken).Payload["autoRenewStatus"].ToString());
                        // Apple gives expiresDate in milliseconds since the Unix epoch; it is
                        // turned into a UTC DateTime.
                        var expiresDate = DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(jwtSecurityToken.Payload["expiresDate"])).UtcDateTime;

                        // Status 1 with auto-renew off and a future expiry maps to CANCELED, other
                        // 1 or 4 values to ACTIVE, 2 to EXPIRED, and anything else to an empty
                        // state. For example, status 1 with auto-renew off and a past expiry takes
                        // the ACTIVE arm, but the expiry check below still marks it Expired.
                        string subscriptionState = apiStatus switch
                        {
                            1 when autoRenewStatus == 0 && expiresDate > DateTime.UtcNow => "SUBSCRIPTION_STATE_CANCELED",
                            1 or 4 => "SUBSCRIPTION_STATE_ACTIVE",
                            2 => "SUBSCRIPTION_STATE_EXPIRED",
                            _ => ""
                        };

                        subscription.SubscriptionState = subscriptionState;
                        subscription.UpdatedOn = DateTime.UtcNow;
                        // Unlike the Android path, the expiry is always overwritten with the value
                        // from Apple.
                        subscription.ExpiryDate = expiresDate;
                        // An empty state from an unknown status is never premium, so such rows
                        // become Expired.
                        bool isPremium = (subscription.SubscriptionState == "SUBSCRIPTION_STATE_ACTIVE" || subscription.SubscriptionState == "SUBSCRIPTION_STATE_CANCELED")
                        && subscription.ExpiryDate > DateTime.UtcNow;
                        subscription.Status = isPremium ? ((byte)Enums.SubscriptionStatus.Active) : ((byte)Enums.SubscriptionStatus.Expired);

                        var clientDetail = _context.ClientDetails.FirstOrDefault(x => x.ClientId == subscription.ClientId);
                        if (clientDetail != null)
                        {
                            clientDetail.IsIndependentClient = isPremium ? true : null;
                            clientDetail.UpdatedBy = subscription.ClientId;
                            clientDetail.UpdatedOn = DateTime.UtcNow;
                        }
                        await _context.SaveChangesAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                // The whole subscription row is serialized into the log message to identify which
                // purchase failed.
                _logger.LogError(ex, "Error occurred while subscriptions check from IOS. : " + JsonConvert.SerializeObject(subscription));
            }
        }
        #endregion
    }
}
