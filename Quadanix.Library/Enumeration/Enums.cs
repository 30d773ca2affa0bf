/*
 * Groups the shared enumerations, most members pinned to explicit numbers and many carrying a
 * DescriptionAttribute with display text that can differ from the member name. Two enums sit in
 * the global namespace, and the rest nest inside the static Enums class, so callers write
 * Enums.Gender, Enums.Status and so on. The nested Roles and ScreenName classes hold string
 * constants rather than numbers. Code that shows a label has to read the DescriptionAttribute by
 * reflection, and must fall back to the member name for enums such as CaregiverScheduleType or
 * UserType, which carry none.
 */
using System.ComponentModel;

/// <summary>
/// Declared outside any namespace, so code anywhere refers to ModuleType without a using directive.
/// </summary>
public enum ModuleType
{
    AdminUser = 0,
    AdminRole = 1,
    AgencyRole = 2,
    AgencyUser = 3,
    AgencyViewCaregiver = 4,
    AdminAgency = 5,
    AdminCaregiver = 6,
    SupportTicket = 7,
    AdminClient = 8,
    AgencyClient = 9,
    AdminAgenciesLeads = 10,
    AgencyViewMeetings = 11,
    UserMeetings = 12,
    AgencySupportTicket = 13
}
/// <summary>
/// Also global; Asc is 0, so an unset SortDirection field defaults to ascending.
/// </summary>
public enum SortDirection
{
    Asc = 0,
    Desc = 1
}
namespace Quadanix.Library.Enumeration
{
    /// <summary>
    /// Only a container: because enums nested in a static class cannot be imported by a plain
    /// using, callers qualify each one with Enums.
    /// </summary>
    public static class Enums
    {
        /// <summary>
        /// Other is 101 rather than 6, leaving 6 to 100 free for future specific items while
        /// keeping Other at a fixed number; CaregiverDocumentType and CommunicationStyle follow the
        /// same pattern.
        /// </summary>
        public enum AdaptiveEquipment
        {
            [Description("N/A")]
            NA = 0,
            [Description("Walker")]
            Walker = 1,
            [Description("Cane")]
            Cane = 2,
            [Description("Wheelchair")]
            Wheelchair = 3,
            [Description("Braces")]
            Braces = 4,
            [Description("Communication Tablet")]
            CommunicationTablet = 5,
            [Description("Other")]
            Other = 101
        }
        /// <summary>
        /// The descriptions use an en dash between the bounds, so text matched against them must
        /// use the same character.
        /// </summary>
        public enum AgeGroup
        {
            [Description("0–3 years")]
            Age0To3 = 0,
            [Description("4–6 years")]
            Age4To6 = 1,
            [Description("7–12 years")]
            Age7To12 = 2,
            [Description("13–17 years")]
            Age13To17 = 3,
            [Description("18–30 years")]
            Age18To30 = 4,
            [Description("31–50 years")]
            Age31To50 = 5,
            [Description("51–65 years")]
            Age51To65 = 6,
            [Description("65+ years")]
            Age65Plus = 7
        }
        public enum AgencyLeadStatus
        {
            [Description("New")]
            New = 0,
            [Description("Not Interested")]
            NotInterested = 1,
            [Description("Created")]
            Created = 2,
            [Description("Pending")]
            Pending = 3
        }
        /// <summary>
        /// An unset ApprovalStatus is 0, which reads as Pending.
        /// </summary>
        public enum ApprovalStatus
        {
            [Description("Pending")]
            Pending = 0,
            [Description("Approve")]
            Approve = 1,
            [Description("Reject")]
            Reject = 2,
            [Description("Onboarding")]
            Onboarding = 3,
            [Description("Unlink")]
            Unlink = 4,
        }
        /// <summary>
        /// Numbered 1 to 7 from Monday, unlike System.DayOfWeek where Sunday is 0 and Monday is 1,
        /// so a direct cast between the two is wrong for every day; for example DayOfWeek.Sunday
        /// (0) matches no member here. Also, default(CaregiverAvailabilityDays) is 0, which is no
        /// member.
        /// </summary>
        public enum CaregiverAvailabilityDays
        {
            [Description("Monday")]
            Monday = 1,
            [Description("Tuesday")]
            Tuesday = 2,
            [Description("Wednesday")]
            Wednesday = 3,
            [Description("Thursday")]
            Thursday = 4,
            [Description("Friday")]
            Friday = 5,
            [Description("Saturday")]
            Saturday = 6,
            [Description("Sunday")]
            Sunday = 7
        }
        public enum CaregiverDocumentType
        {
            [Description("CPR/AED Certification (First Aid)")]
            CPRAEDFirstAid = 1,
            [Description("Applied Behavior Analysis (ABA)")]
            ABA = 2,
            [Description("Special Ed. Teacher")]
            SpecEdTeacher = 3,
            [Description("Registered Behavior Technician (RBT)")]
            RBT = 4,
            [Description("Other")]
            Other = 101
        }
        /// <summary>
        /// It has no descriptions, so a label lookup falls back to the member name.
        /// </summary>
        public enum CaregiverScheduleType
        {
            SpecificSchedule = 1,
            FlexibleSchedule = 2
        }
        /// <summary>
        /// A four-step coarse view, starting at 0, alongside the detailed CheckrStatus values.
        /// </summary>
        public enum CheckrParentStatus
        {
            [Description("Payment")]
            Payment = 0,
            [Description("Checkr Invitation")]
            CheckrInvitation = 1,
            [Description("Under Review")]
            UnderReview = 2,
            [Description("Completed")]
            Completed = 3
        }
        /// <summary>
        /// The numbers do not follow the declaration order; for example ReInitiateForPayment is 12
        /// but is declared fourth, and ReviewCompleted is 8 but is declared last. Enum.GetValues
        /// returns members sorted by value (1, 2, 3, 4, 5 … 13), not in the order written here.
        /// Several descriptions differ from their names, such as UnderReview showing "Verification
        /// in progress". Since values start at 1, an unset field holds 0, which matches no member.
        /// </summary>
        public enum CheckrStatus
        {
            [Description("Awaiting For Payment")]
            AwaitingForPayment = 1,
            [Description("Payment Completed")]
            PaymentCompleted = 2,
            [Description("Payment Failed")]
            PaymentFailed = 3,
            [Description("Re-initiate For payment")]
            ReInitiateForPayment = 12,
            [Description("Checkr Invitation Sent")]
            InvitationSent = 4,
            [Description("Checkr Invitation Expired")]
            InvitationExpired = 10,
            [Description("Checkr Invitation Resent")]
            InvitationResent = 11,
            [Description("Awaiting For Submission")]
            AwaitingForSubmission = 5,
            [Description("Form Submitted")]
            FormSubmitted = 6,
            [Description("Verification in progress")]
            UnderReview = 7,
            [Description("Suspended")]
            Suspended = 13,
            [Description("Verification Failed")]
            VerificationFailed = 9,
            [Description("Verification Completed")]
            ReviewCompleted = 8
        }
        /// <summary>
        /// A separate numbering from CheckrStatus (Suspended is 4 here and 13 there), so the two
        /// cannot be cast into each other.
        /// </summary>
        public enum CheckrStatusForAdmin
        {
            [Description("N/A")]
            NA = 0,
            [Description("Pending Submission")]
            PendingSumbission = 1,
            [Description("In Progress")]
            InProgress = 2,
            [Description("Approved")]
            Approved = 3,
            [Description("Suspended")]
            Suspended = 4,
            [Description("Failed")]
            Failed = 5
        }
        /// <summary>
        /// Starts at 1, so 0 is neither Paired nor UnPaired.
        /// </summary>
        public enum ClientPairingStatus
        {
            Paired = 1,
            UnPaired = 2,
        }
        public enum CommunicationStyle
        {
            [Description("Verbal")]
            Verbal = 0,
            [Description("Non-Verbal")]
            NonVerbal = 1,
            [Description("Technology")]
            Technology = 2,
            [Description("Other")]
            Other = 101
        }
        /// <summary>
        /// Declared on one line with no descriptions.
        /// </summary>
        public enum DashboardType { Admin = 1, Executive = 2 }
        public enum DeviceType
        {
            Android = 1,
            iOS = 2,
        }
        /// <summary>
        /// There is no 0 member, so an uninitialised Gender field holds a value that matches no
        /// name and has no description.
        /// </summary>
        public enum Gender
        {

            [Description("Male")]
            Male = 1,
            [Description("Female")]
            Female = 2,
            [Description("Non Binary")]
            NonBinary = 3,
            [Description("Other")]
            Other = 4,
            [Description("Prefer not to disclose")]
            PreferNotToDisclose = 5
        }
        /// <summary>
        /// Pending is 0, so a fresh InvitationStatus value counts as pending.
        /// </summary>
        public enum InvitationStatus
        {
            Pending = 0,
            Accepted = 1,
            Revoked = 2,
            Expired = 3
        }
        /// <summary>
        /// No explicit values, so the compiler numbers these 0 to 18 in order (StatusList 0,
        /// CheckrStatusForAdminList 18). Inserting or reordering a member renumbers every member
        /// after it.
        /// </summary>
        public enum MasterListType
        {
            StatusList,
            AdminRoleList,
            AgencyRoleList,
            GenderList,
            AgencyLeadList,
            ApprovalStatusList,
            MeetingStatusList,
            AgeGroupList,
            CountryList,
            CaregiverDocTypeList,
            CommunicationStyleList,
            AdaptiveEquipmentList,
            MeetingRequestTypeList,
            SupportTicketStatusList,
            CaregiverApprovalStatusList,
            UserTypeList,
            ProfileTypeList,
            SubscriptionStatusList,
            CheckrStatusForAdminList
        }
        /// <summary>
        /// Starts at 1, so 0 is neither request type.
        /// </summary>
        public enum MeetingRequestType
        {
            [Description("Sent Meeting Request")]
            SentRequest = 1,
            [Description("Received Meeting Request")]
            ReceivedRequest = 2,
        }
        /// <summary>
        /// Draft is 8 and CancelByAgency is 7; both were appended after Live without renumbering,
        /// so the numbers do not follow the meeting's life order.
        /// </summary>
        public enum MeetingStatus
        {
            [Description("Scheduled")]
            Scheduled = 0,
            [Description("Accepted")]
            Accepted = 1,
            [Description("Completed")]
            Completed = 2,
            [Description("Rescheduled")]
            Rescheduled = 3,
            [Description("Cancelled")]
            Cancelled = 4,
            [Description("Declined")]
            Declined = 5,
            [Description("Live")]
            Live = 6,
            [Description("Cancelled By Agency")]
            CancelByAgency = 7,
            [Description("Draft")]
            Draft = 8
        }
        /// <summary>
        /// Mixes delivery channels (Push, InApp, Normal) and event kinds (Meetings onward) in one
        /// numbering from 1 to 17.
        /// </summary>
        public enum NotificationType
        {
            Push = 1,
            InApp = 2,
            Normal = 3,
            Meetings = 4,
            MeetingRescheduled = 5,
            MeetingCanceled = 6,
            Matching = 7,
            CheckOut = 8,
            ProfileApprovedorrejected = 9,
            NewIntroductionMeetingRequest = 10,
            IntroductionMeetingScheduled = 11,
            ClientNewMeetingRequest = 12,
            AgencyAdminNewMeeting = 13,
            ScreenRelated = 14,
            Caregiver = 15,
            AgencyAssigned = 16,
            Clients = 17
        }
        /// <summary>
        /// Dual is 3, the value after Independent (1) and Associated (2); the type is plain, not a
        /// [Flags] enum, so bitwise combining gives no meaning.
        /// </summary>
        public enum ProfileType
        {
            [Description("Independent")]
            Independent = 1,
            [Description("Associated")]
            Associated = 2,
            [Description("Dual")]
            Dual = 3
        }
        /// <summary>
        /// Each value matches an HTTP status number, so for example
        /// (int)ResponseStatusCode.NotFound gives 404. NotActivated uses 300 for an app-specific
        /// state, and UpgradeRequired uses 426.
        /// </summary>
        public enum ResponseStatusCode
        {
            OK = 200,
            BadRequest = 400,
            Unauthorized = 401,
            Forbidden = 403,
            NotFound = 404,
            Conflict = 409,
            InternalServerError = 500,
            NotActivated = 300,
            UpgradeRequired = 426
        }
        public enum ScheduleJobStatus
        {
            SystemAutoCancel = 1,
            SystemCheckoutTimePassed = 2,
            CaregiverIndependentProfileOff = 3,
            ClientIndependentProfileOff = 4
        }
        /// <summary>
        /// Inactive is 0, so an unset Status reads as inactive; its description is "In Active".
        /// </summary>
        public enum Status
        {
            [Description("In Active")]
            Inactive = 0,
            [Description("Active")]
            Active = 1,
            [Description("Delete")]
            Delete = 2,
        }

        /// <summary>
        /// Alpha is 0, so an unset StringType means letters only.
        /// </summary>
        public enum StringType
        {
            Alpha = 0,
            Numeric = 1,
            AlphaNumeric = 2,
            AlphaNumericSpecialCharacter = 3,
        }

        /// <summary>
        /// NA is 0 and labelled "N/A", covering users with no subscription.
        /// </summary>
        public enum SubscriptionStatus
        {
            [Description("N/A")]
            NA = 0,
            [Description("Active")]
            Active = 1,
            [Description("Expired")]
            Expired = 2
        }
        /// <summary>
        /// Pending is 0, so a fresh ticket status defaults to pending.
        /// </summary>
        public enum SupportTicketStatus
        {
            [Description("Pending")]
            Pending = 0,
            [Description("In Progress")]
            InProgress = 1,
            [Description("Resolved")]
            Resolved = 2,
            [Description("Not Valid")]
            NotValid = 3
        }
        /// <summary>
        /// Starts at 1, so 0 is none of the three lookup methods.
        /// </summary>
        public enum TimeZoneType
        {
            ByCurrentLocation = 1,
            ByAddress = 2,
            ByZipCode = 3
        }
        /// <summary>
        /// SuperAdmin is 4, and there is no 0 member, so an unset UserType matches no role.
        /// </summary>
        public enum UserType
        {
            Caregiver = 1,
            Client = 2,
            Agency = 3,
            SuperAdmin = 4,
        }
        /// <summary>
        /// Starts at 1, so 0 names neither code purpose.
        /// </summary>
        public enum VerificationCodeType
        {
            Activation = 1,
            ResetPassword = 2
        }
        /// <summary>
        /// Kinds of meeting note a user adds.
        /// </summary>
        public enum MeetingNoteType
        {
            /// <summary>
            /// Starts at 1.
            /// </summary>
            Notes = 1,
            RescheduleNote = 2
        }

        /// <summary>
        /// How a caregiver's availability is given: by days, by hours, or available at all times.
        /// </summary>
        public enum ScheduleType
        {
            /// <summary>
            /// The member name Full_Time_Available keeps its underscores, and these show in any
            /// label that falls back to the name.
            /// </summary>
            Days = 1,
            Hours = 2,
            Full_Time_Available = 3
        }

        /// <summary>
        /// IsExired value of the invitation check.
        /// </summary>
        public enum InvitaionAccepted
        {
            /// <summary>
            /// Only 0 and 1 are named.
            /// </summary>
            No = 0,
            LinkExpired = 1
        }

        /// <summary>
        /// Return codes of sp_CreateMeetingByClient.
        /// </summary>
        public enum ResultCode
        {
            /// <summary>
            /// Only Success is 0; each of 1 to 6 names a distinct refusal.
            /// </summary>
            Success = 0,
            DatePast = 1,
            EndTimeGreaterThanStart = 2,
            MeetingExits = 3,
            CaregiverHaveMeeting = 4,
            ClientNotAssociatedWithAgency = 5,
            CaregiverNotAssociateWithClientAgency = 6
        }

        /// <summary>
        /// IsExist result of sp_ClientRegistration.
        /// </summary>
        public enum AlreadyExist
        {
            /// <summary>
            /// There is no 0 member.
            /// </summary>
            AlreadyExist = 1,
            Registered = 2
        }

        /// <summary>
        /// Return codes of sp_ActivateClientUser.
        /// </summary>
        public enum ClientActivateCodeResult
        {
            /// <summary>
            /// No member names a success value.
            /// </summary>
            UserNotFound = 1,
            VerificationCodeNotFound = 2,
            VerificationCodeInvalid = 3
        }

        /// <summary>
        /// Return codes of sp_SendClientActivationCode.
        /// </summary>
        public enum ClientResendVerificationCodeResult
        {
            /// <summary>
            /// No member names a success value.
            /// </summary>
            UserNotFound = 1,
            UserAlreadyActive = 2,
            VerificationCodeExpired = 3
        }

        /// <summary>
        /// Return codes of sp_SendClientPasswordResetCode and sp_ResetClientPassword.
        /// </summary>
        public enum UserPasswordResetCodeResult
        {
            /// <summary>
            /// Codes 1 to 3 are shared by both procedures named in the summary.
            /// </summary>
            UserNotFound = 1,
            VerificationCodeExpired = 2,
            SomethingWentWrong = 3
        }

        /// <summary>
        /// Return code of a procedure that found no row to act on.
        /// </summary>
        public enum SpReturnCode
        {
            /// <summary>
            /// The only member, and the only negative value among these codes.
            /// </summary>
            NotFound = -1
        }

        /// <summary>
        /// Name of the agency role that every agency has for its administrators, in lower case.
        /// </summary>
        public static class Roles
        {
            /// <summary>
            /// A const, so its value is copied into calling assemblies at compile time; changing it
            /// needs those assemblies rebuilt.
            /// </summary>
            public const string Admin = "admin";
        }

        /// <summary>
        /// Screens the app opens from a notification.
        /// </summary>
        public static class ScreenName
        {
            /// <summary>
            /// Ends with a slash, so appending an id such as 42 gives /intro-meetings/view/42.
            /// </summary>
            public const string CareGiverMeetingView = "/intro-meetings/view/";
        }
    }
}
