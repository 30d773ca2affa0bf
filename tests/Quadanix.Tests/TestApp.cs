/*
 * Builds a separate host for each test from an open in-memory SQLite connection, an in-memory
 * configuration with the keys the API reads, and one DI scope. The context, services and
 * controllers are all resolved from that scope, so every call in a test shares one
 * QuadanixContext. Tests create it with using, seed through Context, call SignIn to choose the
 * user and ask Controller for the class under test.
 */
using System.Security.Claims;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Quadanix.API;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.Helpers;

namespace Quadanix.Tests;

/// <summary>
/// The API's own classes wired by AddQuadanixServices, as Program.cs wires them, over an in-memory
/// SQLite QuadanixContext. Stored procedures go to a SQL Server address where nothing listens.
/// </summary>
public sealed class TestApp : IDisposable
{
    /// <summary>
    /// An in-memory SQLite database exists only while a connection to it is open. This one is
    /// opened in the constructor and closed last in Dispose, so each TestApp starts with an empty
    /// database.
    /// </summary>
    private readonly SqliteConnection _connection = new("DataSource=:memory:");
    private readonly ServiceProvider _provider;
    private readonly IServiceScope _scope;

    public TestApp()
    {
        _connection.Open();
        var configuration = new ConfigurationBuilder().AddInMemoryCollection(new Dictionary<string, string?>
        {
            ["ConnectionStrings:DefaultConnection"] = "Server=127.0.0.1,1;Database=none;User Id=x;Password=y;Connect Timeout=1",
            ["JwtConfig:Issuer"] = "Quadanix",
            ["JwtConfig:Audience"] = "Quadanix",
            ["JwtConfig:ExpiryMinutes"] = "60",
            ["JwtConfig:SecretKey"] = "a-test-signing-key-of-forty-characters!!",
            ["Varification:Key"] = "test-key",
            ["Varification:IV"] = "test-iv",
            ["StripeSettings:WebhookSecret"] = "whsec_test",
            ["Checkr:ApiKey"] = "checkr_test",
        }).Build();
        // These are static, so AesEncryption calls made directly in tests use the same key and IV
        // as the configuration.
        AesEncryption.DefaultKey = "test-key";
        AesEncryption.DefaultIV = "test-iv";

        var services = new ServiceCollection();
        services.AddLogging();
        services.AddSingleton<IConfiguration>(configuration);
        services.AddSingleton<IWebHostEnvironment>(new Environment());
        services.AddControllers();
        // Every context instance uses the already open connection and so sees the same in-memory
        // database.
        services.AddDbContext<QuadanixContext>(options => options.UseSqlite(_connection));
        services.AddQuadanixServices(configuration);
        _provider = services.BuildServiceProvider();
        _scope = _provider.CreateScope();
        Context.Database.EnsureCreated();
    }

    /// <summary>
    /// Resolved from the single scope, so repeated reads return the same context and change
    /// tracker. Tests call ChangeTracker.Clear to force fresh reads.
    /// </summary>
    public QuadanixContext Context => _scope.ServiceProvider.GetRequiredService<QuadanixContext>();

    public IServiceProvider Services => _scope.ServiceProvider;

    public T Get<T>() where T : notnull => _scope.ServiceProvider.GetRequiredService<T>();

    /// <summary>
    /// A controller built from the container, for a request whose user is anonymous.
    /// </summary>
    public T Controller<T>() where T : ControllerBase
    {
        var controller = ActivatorUtilities.CreateInstance<T>(_scope.ServiceProvider);
        // The controller's own HttpContext has the test scope as RequestServices and an anonymous
        // user. The user set by SignIn lives on IHttpContextAccessor instead.
        controller.ControllerContext = new ControllerContext { HttpContext = new DefaultHttpContext { RequestServices = _scope.ServiceProvider } };
        return controller;
    }

    /// <summary>
    /// Adds an active agency in a US state, with an agency role.
    /// </summary>
    public AgencyRole AddAgency()
    {
        var country = new Country { CountryName = "United States", CountryCode = "US", PhoneFormatDescription = "", PhoneFormatStructure = "", PhoneFormatRegexStructure = "", PhoneInternationalCode = "+1" };
        var agency = new Agency { Id = Guid.NewGuid(), Status = 1, Country = country, State = new State { Country = country, StateName = "Illinois", StateCode = "IL" } };
        var role = new AgencyRole { Agency = agency, RoleName = "Admin", Status = 1 };
        // Adding the role also adds the agency, state and country reached through its navigations,
        // all in one SaveChanges.
        Context.AgencyRoles.Add(role);
        Context.SaveChanges();
        return role;
    }

    /// <summary>
    /// Makes the following requests come from a signed-in user with the claims a token of that
    /// role carries.
    /// </summary>
    public void SignIn(string role, Guid userId, Guid agencyId = default)
    {
        var claims = new List<Claim>
        {
            new(ClaimTypes.Role, role), new("UserId", userId.ToString()), new("FirstName", "Test"), new("LastName", "User"),
            new("Email", "test@example.com"), new("RoleId", "1"), new("AgencyId", agencyId.ToString()), new("ProfileImagePath", "")
        };
        // Replaces the accessor's HttpContext, so the claims apply to requests made after this
        // call and a later SignIn switches users. An AgencyId left at default is sent as the empty
        // Guid.
        Get<IHttpContextAccessor>().HttpContext = new DefaultHttpContext { User = new ClaimsPrincipal(new ClaimsIdentity(claims, "Bearer")) };
    }

    public void Dispose()
    {
        // Disposes in reverse order of creation, and closing the connection last discards the
        // database.
        _scope.Dispose();
        _provider.Dispose();
        _connection.Dispose();
    }

    private sealed class Environment : IWebHostEnvironment
    {
        public string WebRootPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "wwwroot");
        public IFileProvider WebRootFileProvider { get; set; } = new NullFileProvider();
        public string ApplicationName { get; set; } = "Quadanix.API";
        public IFileProvider ContentRootFileProvider { get; set; } = new NullFileProvider();
        public string ContentRootPath { get; set; } = AppContext.BaseDirectory;
        public string EnvironmentName { get; set; } = "Test";
    }
}
