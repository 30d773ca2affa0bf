/*
 * EF Core context for the SQL Server database, built per request from the options Program passes
 * to AddDbContext. Its DbSets give LINQ access to each mapped table. OnModelCreating adds further
 * types without DbSets, sets keys that are not named Id, links State to Country and each
 * verification code to its user, and declares one keyless result type.
 */
using Microsoft.EntityFrameworkCore;
using Quadanix.Library.ViewModels.Caregiver;

namespace Quadanix.DataLayer.QuadanixContext;

/// <summary>
/// The program's database on SQL Server. Hangfire's tables are owned by Hangfire and are not mapped here.
/// </summary>
public partial class QuadanixContext : DbContext
{
    /// <summary>
    /// The options carry the provider and connection string, which AddDbContext in Program supplies
    /// with UseSqlServer and DefaultConnection.
    /// </summary>
    public QuadanixContext(DbContextOptions<QuadanixContext> options)
        : base(options)
    {
    }

    public virtual DbSet<AdminRole> AdminRoles { get; set; }

    public virtual DbSet<AdminUser> AdminUsers { get; set; }

    public virtual DbSet<AdminUserVerificationCode> AdminUserVerificationCodes { get; set; }

    public virtual DbSet<Agency> Agencies { get; set; }

    public virtual DbSet<AgencyRole> AgencyRoles { get; set; }

    public virtual DbSet<AgencyUser> AgencyUsers { get; set; }

    public virtual DbSet<AgencyUserVerificationCode> AgencyUserVerificationCodes { get; set; }

    public virtual DbSet<CaregiverAgeWorked> CaregiverAgeWorkeds { get; set; }

    public virtual DbSet<CaregiverCheckrBackgroundStatus> CaregiverCheckrBackgroundStatuses { get; set; }

    public virtual DbSet<CaregiverFavouriteClient> CaregiverFavouriteClients { get; set; }

    public virtual DbSet<Caregiver> Caregivers { get; set; }

    public virtual DbSet<CaregiversAssociatedAgency> CaregiversAssociatedAgencies { get; set; }

    public virtual DbSet<CaregiversAvailability> CaregiversAvailabilities { get; set; }

    public virtual DbSet<CaregiversDetail> CaregiversDetails { get; set; }

    public virtual DbSet<CaregiversDocument> CaregiversDocuments { get; set; }

    public virtual DbSet<CaregiverVerificationCode> CaregiverVerificationCodes { get; set; }

    public virtual DbSet<CheckrPackageDetail> CheckrPackageDetails { get; set; }

    public virtual DbSet<ClientAssociatedAgency> ClientAssociatedAgencies { get; set; }

    public virtual DbSet<ClientAvailability> ClientAvailabilities { get; set; }

    public virtual DbSet<ClientDetail> ClientDetails { get; set; }

    public virtual DbSet<ClientFavouriteCaregiver> ClientFavouriteCaregivers { get; set; }

    public virtual DbSet<ClientPairingDetail> ClientPairingDetails { get; set; }

    public virtual DbSet<ClientPlanDetail> ClientPlanDetails { get; set; }

    public virtual DbSet<Client> Clients { get; set; }

    public virtual DbSet<Country> Countries { get; set; }

    public virtual DbSet<EnumLabelValue> EnumLabelValues { get; set; }

    public virtual DbSet<MeetingReScheduleMeeting> MeetingReScheduleMeetings { get; set; }

    public virtual DbSet<Meeting> Meetings { get; set; }

    /// <summary>
    /// Unless configured otherwise, EF Core names the table after the DbSet property, so
    /// MeetingSchedulesDatum rows map to MeetingSchedulesData.
    /// </summary>
    public virtual DbSet<MeetingSchedulesDatum> MeetingSchedulesData { get; set; }

    public virtual DbSet<MeetingsNote> MeetingsNotes { get; set; }

    public virtual DbSet<Notification> Notifications { get; set; }

    public virtual DbSet<Setting> Settings { get; set; }

    public virtual DbSet<State> States { get; set; }

    public virtual DbSet<SupportTicket> SupportTickets { get; set; }

    public virtual DbSet<SupportTicketDocument> SupportTicketDocuments { get; set; }

    public virtual DbSet<UserDeviceToken> UserDeviceTokens { get; set; }

    public virtual DbSet<ZipCodeTimezone> ZipCodeTimezones { get; set; }

    /// <summary>
    /// Keys and relations that EF Core cannot infer from the names, and the tables that only the
    /// stored procedures use.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Keyless and mapped to no table or view, so its rows can come only from raw SQL queries.
        // They are never tracked or saved, and migrations create nothing for this type.
        modelBuilder.Entity<CaregiverIdResult>().HasNoKey().ToView(null);

        // Country's key is CountryId, which State.CountryId references below.
        modelBuilder.Entity<Country>().HasKey(e => e.CountryId);

        // Tables that only the stored procedures read and write.
        modelBuilder.Entity<AdminActivityLog>().HasKey(e => e.LogId);
        // AgencyUserActivityLog keys on LogId, like the admin log; neither name matches the Id
        // convention.
        modelBuilder.Entity<AgencyUserActivityLog>().HasKey(e => e.LogId);
        // Types with no DbSet still join the model here and are reachable through Set<T>(). Each
        // needs a key that EF finds by convention, a property named Id or the type name plus Id,
        // or building the model throws.
        modelBuilder.Entity<AdminMenu>();
        modelBuilder.Entity<AgencyMenu>();
        modelBuilder.Entity<AgencyLead>();
        modelBuilder.Entity<CaregiverPackageDetail>();
        modelBuilder.Entity<CaregiverStripePaymentDetail>();
        modelBuilder.Entity<ClientAdaptiveEquipment>();
        modelBuilder.Entity<ClientGoal>();
        modelBuilder.Entity<ClientInvitation>();
        modelBuilder.Entity<ClientVerificationCode>();
        modelBuilder.Entity<NotificationMessage>();
        modelBuilder.Entity<SubscriptionPlan>();

        // Each State belongs to one Country by CountryId and appears in Country.States. The
        // Agencies and ClientDetails collections are left to convention.
        modelBuilder.Entity<State>(entity =>
        {
            entity.HasKey(e => e.StateId);
            entity.HasOne(e => e.Country).WithMany(c => c.States).HasForeignKey(e => e.CountryId);
        });

        // Userid is the foreign key to AdminUser. Adding a code to a user's
        // AdminUserVerificationCodes sets Userid on save.
        modelBuilder.Entity<AdminUserVerificationCode>()
            .HasOne(e => e.User).WithMany(u => u.AdminUserVerificationCodes).HasForeignKey(e => e.Userid);

        // The same link is made for agency users, through AgencyUserVerificationCodes.
        modelBuilder.Entity<AgencyUserVerificationCode>()
            .HasOne(e => e.User).WithMany(u => u.AgencyUserVerificationCodes).HasForeignKey(e => e.Userid);
    }
}
