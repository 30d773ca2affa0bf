/*
 * Registers what the API resolves beyond the framework defaults: the HTTP context accessor, shared
 * helpers, two bound options sections, and an interface-to-implementation pair for each repository
 * and service. Program calls AddQuadanixServices once, right after adding QuadanixContext. Every
 * pair here is scoped, matching the scoped QuadanixContext, so one instance of each lives for one
 * request and a new request gets fresh ones.
 */
using Quadanix.Interface.Repository.AdminAgenciesLeadRepository;
using Quadanix.Interface.Services.AdminAgenciesLeadService;
using Quadanix.Repository.AdminAgenciesLeadRepository;
using Quadanix.Service.AdminAgenciesLeadService;
using Quadanix.Interface.Repository.SupportTicketRepository;
using Quadanix.Interface.Services.SupportTicketService;
using Quadanix.Repository.SupportTicketRepository;
using Quadanix.Service.SupportTicketService;
using Quadanix.Interface.Repository.AgencyRepository;
using Quadanix.Interface.Services.AgencyServices;
using Quadanix.Repository.AgencyRepository;
using Quadanix.Service.AgencyService;
using Quadanix.Interface.Repository.AdminDashboardRepository;
using Quadanix.Interface.Repository.AdminUserRepository;
using Quadanix.Interface.Repository.AgencyUserRepository;
using Quadanix.Interface.Repository.AgencyViewCaregiverRepository;
using Quadanix.Interface.Repository.CaregiverRepository;
using Quadanix.Interface.Repository.ClientRepository;
using Quadanix.Interface.Repository.CommonRepository;
using Quadanix.Interface.Repository.MeetingRepository;
using Quadanix.Interface.Repository.NotificationRepository;
using Quadanix.Interface.Repository.SearchRepository;
using Quadanix.Interface.Repository.TokenRepository;
using Quadanix.Interface.Services.AdminDashboardService;
using Quadanix.Interface.Services.AdminUserService;
using Quadanix.Interface.Services.AgencyUserService;
using Quadanix.Interface.Services.AgencyViewCaregiverService;
using Quadanix.Interface.Services.CaregiverService;
using Quadanix.Interface.Services.ClientService;
using Quadanix.Interface.Services.CommonService;
using Quadanix.Interface.Services.NotificationService;
using Quadanix.Interface.Services.SearchService;
using Quadanix.Library.Helpers;
using Quadanix.Library.Models;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Repository.AdminDashboardRepository;
using Quadanix.Repository.AdminUserRepository;
using Quadanix.Repository.AgencyUserRepository;
using Quadanix.Repository.AgencyViewCaregiverRepository;
using Quadanix.Repository.CaregiverRepository;
using Quadanix.Repository.ClientRepository;
using Quadanix.Repository.ClientSubscriptionJobRepository;
using Quadanix.Repository.CommonRepository;
using Quadanix.Repository.MeetingRepository;
using Quadanix.Repository.NotificationRepository;
using Quadanix.Repository.SearchRepository;
using Quadanix.Repository.TokenRepository;
using Quadanix.Service.AdminDashboardService;
using Quadanix.Service.AdminUserService;
using Quadanix.Service.AgencyUserService;
using Quadanix.Service.AgencyViewCaregiverService;
using Quadanix.Service.CaregiverService;
using Quadanix.Service.ClientService;
using Quadanix.Service.CommonService;
using Quadanix.Service.NotificationService;
using Quadanix.Service.SearchService;

namespace Quadanix.API;

/// <summary>
/// The program's helpers, repositories and services, as the API wires them.
/// </summary>
public static class ServiceRegistration
{
    /// <summary>
    /// Returns the same collection so calls can chain. The configuration is used only to bind the
    /// two options sections.
    /// </summary>
    public static IServiceCollection AddQuadanixServices(this IServiceCollection services, IConfiguration configuration)
    {
        // Makes the current HttpContext injectable through IHttpContextAccessor, which reads the
        // request of whichever call is running.
        services.AddHttpContextAccessor();
        services.AddScoped<IBaseClass, BaseClass>();
        // Registered as the concrete class with no interface, so consumers must ask for
        // EmailHelper itself.
        services.AddScoped<EmailHelper>();
        // This is a typed client: the factory builds CheckrHelper with a managed HttpClient, and
        // typed clients are transient, so each resolve gets a new instance.
        services.AddHttpClient<CheckrHelper>();
        // Binds JwtConfig as IOptions<JwtConfigModel>. Program reads the same section directly for
        // token validation, so a change to the section affects both.
        services.Configure<JwtConfigModel>(configuration.GetSection("JwtConfig"));
        services.Configure<AppleSubscriptionSettings>(configuration.GetSection("AppleSubscriptionSettings"));

        // Each interface is registered once. A second registration would make single resolves
        // return the last one. A singleton taking any of these would capture one request's
        // instance, which scope validation rejects in Development.
        services.AddScoped<ITokenRepository, TokenRepository>();
        services.AddScoped<ICommonRepository, CommonRepository>();
        services.AddScoped<INotificationRepository, NotificationRepository>();
        services.AddScoped<IMeetingRepository, MeetingRepository>();
        services.AddScoped<IClientSubscriptionJobRepository, ClientSubscriptionJobRepository>();
        services.AddScoped<IAdminDashboardRepository, AdminDashboardRepository>();
        services.AddScoped<IAdminAgenciesLeadRepository, AdminAgenciesLeadRepository>();
        services.AddScoped<IAgencyViewMeetingsRepository, AgencyViewMeetingsRepository>();
        services.AddScoped<IAdminUserRepository, AdminUserRepository>();
        services.AddScoped<IAgencyUserRepository, AgencyUserRepository>();
        services.AddScoped<IAgencyViewCaregiverRepository, AgencyViewCaregiverRepository>();
        services.AddScoped<ICaregiverRepository, CaregiverRepository>();
        services.AddScoped<IStripePaymentRepository, StripePaymentRepository>();
        services.AddScoped<IClientRepository, ClientRepository>();
        services.AddScoped<IClientSubscriptionRepository, ClientSubscriptionRepository>();
        services.AddScoped<ISupportTicketRepository, SupportTicketRepository>();
        services.AddScoped<IAgencyClientRepository, AgencyClientRepository>();
        services.AddScoped<ICaregiverSearchRepository, CaregiverSearchRepository>();
        services.AddScoped<IClientSearchRepository, ClientSearchRepository>();

        // Order between different interfaces does not matter, because the container resolves each
        // dependency by type when it is first requested in a scope.
        services.AddScoped<IAdminDashboardService, AdminDashboardService>();
        services.AddScoped<IAdminAgenciesLeadService, AdminAgenciesLeadService>();
        services.AddScoped<IAgencyViewMeetingsService, AgencyViewMeetingsService>();
        services.AddScoped<IAdminUserService, AdminUserService>();
        services.AddScoped<IAgencyUserService, AgencyUserService>();
        services.AddScoped<IAgencyViewCaregiverService, AgencyViewCaregiverService>();
        services.AddScoped<ICaregiverService, CaregiverService>();
        services.AddScoped<IStripePaymentService, StripePaymentService>();
        services.AddScoped<IClientService, ClientService>();
        // Consumers ask for IClientSubscription and receive ClientSubscriptionPlanService.
        services.AddScoped<IClientSubscription, ClientSubscriptionPlanService>();
        services.AddScoped<ISupportTicketService, SupportTicketService>();
        services.AddScoped<IAgencyClientService, AgencyClientService>();
        services.AddScoped<ICommonService, CommonService>();
        services.AddScoped<INotificationService, NotificationService>();
        services.AddScoped<ICaregiverSearchService, CaregiverSearchService>();
        services.AddScoped<IClientSearchService, ClientSearchService>();

        return services;
    }
}
