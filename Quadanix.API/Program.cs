/*
 * Configures and starts the API host: the EF Core context, the program's services, JWT bearer
 * authentication, versioned controllers, Hangfire, and static keys for the AES, Stripe and
 * Firebase helpers. The DefaultConnection string feeds both EF Core and Hangfire storage, so both
 * use one SQL Server database. Recurring jobs are registered after Build because they need the
 * built service provider, and Run then blocks until shutdown.
 */
using System.Text;
using System.Text.Json.Serialization;
using FirebaseAdmin;
using Google.Apis.Auth.OAuth2;
using Hangfire;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.EntityFrameworkCore;
using Microsoft.IdentityModel.Tokens;
using Quadanix.API;
using Quadanix.API.BackgroundJobs;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Helpers;
using Quadanix.Library.Models;
using StripeConfiguration = Stripe.StripeConfiguration;

var builder = WebApplication.CreateBuilder(args);
var configuration = builder.Configuration;
var connectionString = configuration.GetConnectionString("DefaultConnection");

builder.Services.AddDbContext<QuadanixContext>(options => options.UseSqlServer(connectionString));
builder.Services.AddQuadanixServices(configuration);

// Read once here for token validation, and a new empty model is used when the section is absent.
// AddQuadanixServices also binds this section as IOptions<JwtConfigModel>.
var jwtConfig = configuration.GetSection("JwtConfig").Get<JwtConfigModel>() ?? new JwtConfigModel();
builder.Services.AddAuthentication(JwtBearerDefaults.AuthenticationScheme)
    .AddJwtBearer(options =>
    {
        // A token is accepted only if its issuer, audience and lifetime check out and its
        // signature verifies against the ASCII bytes of SecretKey, so whatever signs tokens must
        // use those same bytes.
        options.TokenValidationParameters = new TokenValidationParameters
        {
            ValidateIssuer = true,
            ValidateAudience = true,
            ValidateLifetime = true,
            ValidateIssuerSigningKey = true,
            ValidIssuer = jwtConfig.Issuer,
            ValidAudience = jwtConfig.Audience,
            IssuerSigningKey = new SymmetricSecurityKey(Encoding.ASCII.GetBytes(jwtConfig.SecretKey ?? string.Empty))
        };
    });
builder.Services.AddAuthorization();
builder.Services.AddApiVersioning(options =>
{
    options.DefaultApiVersion = new ApiVersion(1, 0);
    options.AssumeDefaultVersionWhenUnspecified = true;
}).AddMvc();
// IgnoreCycles writes null for a repeated reference instead of failing. For example, an
// AdminUser's Role lists that same user again in AdminUsers.
builder.Services.AddControllers()
    .AddJsonOptions(options => options.JsonSerializerOptions.ReferenceHandler = ReferenceHandler.IgnoreCycles);

builder.Services.AddHangfire(options => options.UseSqlServerStorage(connectionString));
builder.Services.AddHangfireServer(options => options.Queues = new[] { "low", "default" });

// Settings that the static helpers read.
AesEncryption.DefaultKey = configuration["Varification:Key"] ?? string.Empty;
AesEncryption.DefaultIV = configuration["Varification:IV"] ?? string.Empty;
StripeConfiguration.ApiKey = configuration["StripeSettings:SecretKey"];
var firebaseCredential = configuration["Firebase:CredentialPath"];
// Firebase is set up only when the path is set and the file exists; otherwise no default app is
// created.
if (!string.IsNullOrEmpty(firebaseCredential) && File.Exists(firebaseCredential))
    FirebaseApp.Create(new AppOptions { Credential = GoogleCredential.FromFile(firebaseCredential) });

var app = builder.Build();

// Authentication runs before authorization so the token's identity is known when access is
// checked.
app.UseAuthentication();
app.UseAuthorization();
app.MapControllers();

// Nightly jobs run soon after midnight in each US zone they serve.
var recurringJobs = app.Services.GetRequiredService<IRecurringJobManager>();
// These are Windows zone IDs, and FindSystemTimeZoneById throws if the host cannot resolve one,
// which stops startup.
var usZones = new[] { "Eastern Standard Time", "Central Standard Time", "Mountain Standard Time", "Pacific Standard Time" };
// Cron.Daily(0, 5) fires at 00:05 in the given TimeZone. AddOrUpdate keys on the job id, so
// restarts update these entries rather than adding copies.
recurringJobs.AddOrUpdate<CancelMeetingJob>("cancel-meetings-est", job => job.ExecuteESTAsync(), Cron.Daily(0, 5), new RecurringJobOptions { TimeZone = TimeZoneInfo.FindSystemTimeZoneById(usZones[0]) });
recurringJobs.AddOrUpdate<CancelMeetingJob>("cancel-meetings-cst", job => job.ExecuteCSTAsync(), Cron.Daily(0, 5), new RecurringJobOptions { TimeZone = TimeZoneInfo.FindSystemTimeZoneById(usZones[1]) });
recurringJobs.AddOrUpdate<CancelMeetingJob>("cancel-meetings-mst", job => job.ExecuteMSTAsync(), Cron.Daily(0, 5), new RecurringJobOptions { TimeZone = TimeZoneInfo.FindSystemTimeZoneById(usZones[2]) });
recurringJobs.AddOrUpdate<CancelMeetingJob>("cancel-meetings-pst", job => job.ExecutePSTAsync(), Cron.Daily(0, 5), new RecurringJobOptions { TimeZone = TimeZoneInfo.FindSystemTimeZoneById(usZones[3]) });
// Ids come from the zone name: Eastern Standard Time becomes auto-checkout-eastern-standard-time.
// Each job fires at 00:10 local time with its own zone name as the argument.
foreach (var zone in usZones)
    recurringJobs.AddOrUpdate<AutoCheckoutJob>($"auto-checkout-{zone.Replace(' ', '-').ToLowerInvariant()}", job => job.ExecuteByTimeZone(zone), Cron.Daily(0, 10), new RecurringJobOptions { TimeZone = TimeZoneInfo.FindSystemTimeZoneById(zone) });
// With no TimeZone option, this job and the next two use Hangfire's UTC default: hourly at minute
// 0 here, then daily at 01:00 and at 02:00.
recurringJobs.AddOrUpdate<CheckoutMeetingNotificationJob>("checkout-reminder", job => job.ExecuteCheckoutNotifyAsync(), Cron.Hourly());
recurringJobs.AddOrUpdate<SubscriptionValidationJob>("subscription-recheck", job => job.ExecuteSubscriptionAsync(), Cron.Daily(1, 0));
recurringJobs.AddOrUpdate<SubscriptionValidationJob>("zip-code-coordinates", job => job.UpdateZipCodeCoordinatesFromMapboxAsync(), Cron.Daily(2, 0));

app.Run();
