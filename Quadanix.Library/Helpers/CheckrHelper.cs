/*
 * Posts requests to Checkr's candidates and invitations endpoints with an HttpClient whose base
 * address and Basic-auth header are set once in the constructor. Each JSON answer is read into the
 * matching response type. Both public calls go through one private post method. That method logs a
 * non-success status with its body, or any thrown exception, and returns null in either case.
 */
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Quadanix.Library.ViewModels.Checkr;

namespace Quadanix.Library.Helpers
{
    /// <summary>
    /// Calls the Checkr API (settings Checkr:BaseUrl and Checkr:ApiKey; the key is the Basic-auth
    /// user name). A failed call is logged and answered with null.
    /// </summary>
    public class CheckrHelper
    {
        private readonly HttpClient _httpClient;
        private readonly ILogger<CheckrHelper> _logger;

        public CheckrHelper(HttpClient httpClient, IConfiguration configuration, ILogger<CheckrHelper> logger)
        {
            _httpClient = httpClient;
            _logger = logger;
            // When Checkr:BaseUrl is missing or not an absolute URI, the client's base address is
            // left unchanged.
            if (Uri.TryCreate(configuration["Checkr:BaseUrl"], UriKind.Absolute, out var baseUrl))
                _httpClient.BaseAddress = baseUrl;
            // Basic auth encodes "key:" with an empty password; a missing key still yields a
            // header, encoding just ":".
            _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic",
                Convert.ToBase64String(Encoding.UTF8.GetBytes((configuration["Checkr:ApiKey"] ?? string.Empty) + ":")));
        }

        public Task<CreateCandidateResponse?> CreateCandidateAsync(CreateCandidateRequest request) =>
            PostAsync<CreateCandidateResponse>("candidates", request);

        public Task<CreateInvitationResponse?> CreateInvitationAsync(CreateInvitationRequest request) =>
            PostAsync<CreateInvitationResponse>("invitations", request);

        private async Task<T?> PostAsync<T>(string path, object request) where T : class
        {
            try
            {
                var response = await _httpClient.PostAsJsonAsync(path, request);
                if (response.IsSuccessStatusCode)
                    return await response.Content.ReadFromJsonAsync<T>();
                _logger.LogError("Checkr {Path} answered {Status}: {Body}", path, (int)response.StatusCode, await response.Content.ReadAsStringAsync());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Checkr {Path} could not be called.", path);
            }
            // Reached both after a logged error status and after a caught exception, so callers
            // cannot tell the two apart.
            return null;
        }
    }
}
