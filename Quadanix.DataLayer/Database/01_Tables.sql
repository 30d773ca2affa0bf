-- Tables of the Quadanix database, as QuadanixContext maps them (the same DDL that
-- QuadanixContext.Database.GenerateCreateScript() produces). Personal data columns are varbinary
-- holding text encrypted with the symmetric key of 03_Encryption.sql. Hangfire creates its own
-- tables at start.

CREATE TABLE [AdminActivityLog] (
    [LogId] uniqueidentifier NOT NULL,
    [TableName] nvarchar(max) NULL,
    [ActionType] nvarchar(max) NULL,
    [RecordId] uniqueidentifier NULL,
    [PerformedBy] uniqueidentifier NULL,
    [OldValues] nvarchar(max) NULL,
    [NewValues] nvarchar(max) NULL,
    [CreatedOn] datetime2 NULL,
    CONSTRAINT [PK_AdminActivityLog] PRIMARY KEY ([LogId])
);
GO


CREATE TABLE [AdminMenu] (
    [Id] int NOT NULL IDENTITY,
    [Menuname] nvarchar(max) NOT NULL,
    [Actionname] nvarchar(max) NULL,
    [Controllername] nvarchar(max) NULL,
    [Parentid] int NULL,
    [MenuOrder] int NOT NULL,
    [Iconpath] nvarchar(max) NULL,
    [Whiteiconpath] nvarchar(max) NULL,
    [Status] tinyint NOT NULL,
    [CreatedBy] uniqueidentifier NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [DisplayName] nvarchar(max) NOT NULL,
    [IsCreateHide] bit NOT NULL,
    [IsDeleteHide] bit NOT NULL,
    [IsUpdateHide] bit NOT NULL,
    CONSTRAINT [PK_AdminMenu] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [AdminRoles] (
    [Id] int NOT NULL IDENTITY,
    [RoleName] nvarchar(max) NOT NULL,
    [Description] nvarchar(max) NULL,
    [Status] tinyint NOT NULL,
    [IsSystemRole] bit NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_AdminRoles] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [AgencyLead] (
    [Id] uniqueidentifier NOT NULL,
    [AgencyName] varbinary(max) NULL,
    [Address] varbinary(max) NULL,
    [Email] varbinary(max) NULL,
    [Phone] varbinary(max) NULL,
    [City] varbinary(max) NULL,
    [ZipCode] varbinary(max) NULL,
    [AlternatePhone] varbinary(max) NULL,
    [LeadStatus] tinyint NULL,
    [Status] tinyint NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [UserType] tinyint NULL,
    [CountryId] int NULL,
    [StateId] int NULL,
    CONSTRAINT [PK_AgencyLead] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [AgencyMenu] (
    [Id] int NOT NULL IDENTITY,
    [Menuname] nvarchar(max) NOT NULL,
    [Actionname] nvarchar(max) NULL,
    [Controllername] nvarchar(max) NULL,
    [Parentid] int NULL,
    [MenuOrder] int NOT NULL,
    [Iconpath] nvarchar(max) NULL,
    [Whiteiconpath] nvarchar(max) NULL,
    [Status] tinyint NOT NULL,
    [CreatedBy] uniqueidentifier NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [DisplayName] nvarchar(max) NOT NULL,
    [IsCreateHide] bit NOT NULL,
    [IsDeleteHide] bit NOT NULL,
    [IsUpdateHide] bit NOT NULL,
    CONSTRAINT [PK_AgencyMenu] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [AgencyUserActivityLog] (
    [LogId] uniqueidentifier NOT NULL,
    [TableName] nvarchar(max) NULL,
    [ActionType] nvarchar(max) NULL,
    [RecordId] uniqueidentifier NULL,
    [PerformedBy] uniqueidentifier NULL,
    [OldValues] nvarchar(max) NULL,
    [NewValues] nvarchar(max) NULL,
    [CreatedOn] datetime2 NULL,
    CONSTRAINT [PK_AgencyUserActivityLog] PRIMARY KEY ([LogId])
);
GO


CREATE TABLE [CaregiverPackageDetail] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NULL,
    [PackageId] uniqueidentifier NULL,
    [Status] tinyint NULL,
    [CreatedOn] datetime2 NULL,
    CONSTRAINT [PK_CaregiverPackageDetail] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [Caregivers] (
    [Id] uniqueidentifier NOT NULL,
    [UniqueId] varbinary(max) NULL,
    [FirstName] varbinary(max) NULL,
    [MiddleName] varbinary(max) NULL,
    [LastName] varbinary(max) NULL,
    [Email] varbinary(max) NULL,
    [Password] nvarchar(max) NOT NULL,
    [Isemailverified] bit NOT NULL,
    [Status] tinyint NOT NULL,
    [CreatedBy] uniqueidentifier NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_Caregivers] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [CaregiverStripePaymentDetail] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NULL,
    [TotalPrice] decimal(18,2) NULL,
    [PaymentLink] nvarchar(max) NULL,
    [PaymentStatus] tinyint NULL,
    [Status] tinyint NULL,
    [CreatedOn] datetime2 NULL,
    CONSTRAINT [PK_CaregiverStripePaymentDetail] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [CheckrPackageDetails] (
    [Id] uniqueidentifier NOT NULL,
    [PackageName] nvarchar(max) NULL,
    [Price] decimal(18,2) NULL,
    [StripeProductId] nvarchar(max) NULL,
    [Status] tinyint NULL,
    [StripePriceId] nvarchar(max) NULL,
    [CheckrPackageName] nvarchar(max) NULL,
    CONSTRAINT [PK_CheckrPackageDetails] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [Clients] (
    [Id] uniqueidentifier NOT NULL,
    [UniqueId] varbinary(max) NOT NULL,
    [FirstName] varbinary(max) NOT NULL,
    [LastName] varbinary(max) NOT NULL,
    [MiddleName] varbinary(max) NOT NULL,
    [Email] varbinary(max) NOT NULL,
    [Password] nvarchar(max) NOT NULL,
    [Status] tinyint NOT NULL,
    [Isemailverified] bit NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [SetPasswordLinkExpiry] datetime2 NULL,
    [InvitationStatus] tinyint NULL,
    CONSTRAINT [PK_Clients] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [Countries] (
    [CountryId] int NOT NULL IDENTITY,
    [CountryName] nvarchar(max) NOT NULL,
    [CountryCode] nvarchar(max) NOT NULL,
    [Status] bit NOT NULL,
    [PhoneFormatDescription] nvarchar(max) NOT NULL,
    [PhoneFormatStructure] nvarchar(max) NOT NULL,
    [PhoneFormatRegexStructure] nvarchar(max) NOT NULL,
    [PhoneInternationalCode] nvarchar(max) NOT NULL,
    CONSTRAINT [PK_Countries] PRIMARY KEY ([CountryId])
);
GO


CREATE TABLE [EnumLabelValues] (
    [Id] int NOT NULL IDENTITY,
    [GroupName] nvarchar(max) NOT NULL,
    [Value] tinyint NOT NULL,
    [Name] nvarchar(max) NULL,
    CONSTRAINT [PK_EnumLabelValues] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [MeetingReScheduleMeetings] (
    [Id] uniqueidentifier NOT NULL,
    [MeetingId] uniqueidentifier NOT NULL,
    [SchedulingDateTime] datetime2 NULL,
    [Note] nvarchar(max) NULL,
    [ApprovedStatus] tinyint NOT NULL,
    [DateStatus] int NOT NULL,
    [IsClientReschedule] bit NOT NULL,
    [RescheduleByCaregiver] uniqueidentifier NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    CONSTRAINT [PK_MeetingReScheduleMeetings] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [MeetingSchedulesData] (
    [Id] uniqueidentifier NOT NULL,
    [MeetingId] uniqueidentifier NOT NULL,
    [DateOfSchedule] datetime2 NOT NULL,
    [CheckIn] datetime2 NULL,
    [CheckOut] datetime2 NULL,
    [Latitude] float NULL,
    [Longitude] float NULL,
    [MeetingStatus] tinyint NOT NULL,
    CONSTRAINT [PK_MeetingSchedulesData] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [NotificationMessage] (
    [Id] int NOT NULL IDENTITY,
    [NotificationUserType] tinyint NULL,
    [Message] nvarchar(max) NOT NULL,
    [NotificationMessageType] tinyint NULL,
    [IsSendToAdmin] bit NULL,
    [TriggerType] tinyint NULL,
    [NotificationTitle] nvarchar(max) NULL,
    CONSTRAINT [PK_NotificationMessage] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [Notifications] (
    [Id] uniqueidentifier NOT NULL,
    [Notificationtype] tinyint NOT NULL,
    [Message] nvarchar(max) NOT NULL,
    [Senddate] datetime2 NOT NULL,
    [Userid] uniqueidentifier NOT NULL,
    [Isread] bit NULL,
    [Createddate] datetime2 NULL,
    [Createdby] uniqueidentifier NULL,
    [Moduleid] uniqueidentifier NULL,
    [Title] nvarchar(max) NULL,
    [IsCreatedByMe] nvarchar(max) NULL,
    [ScreenNavigation] nvarchar(max) NULL,
    CONSTRAINT [PK_Notifications] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [Settings] (
    [Id] int NOT NULL IDENTITY,
    [Name] nvarchar(max) NULL,
    [Server] nvarchar(max) NULL,
    [SmtpUsername] nvarchar(max) NULL,
    [SmtpPassword] nvarchar(max) NULL,
    [SmtpPort] int NULL,
    [SmtpFromemail] nvarchar(max) NULL,
    [SmtpFromname] nvarchar(max) NULL,
    [Azureaccesskey] nvarchar(max) NULL,
    [Cdnurl] nvarchar(max) NULL,
    [CaregiverDocumentFolderName] nvarchar(max) NULL,
    [CaregiverProfilePicForlderName] nvarchar(max) NULL,
    [ClientProfilePicFolderName] nvarchar(max) NULL,
    [CodeExpiryMinutes] int NULL,
    [AgencyUserInvitationExpiryHours] int NULL,
    [AgencyUserInvitationLink] nvarchar(max) NULL,
    [AdminUserInvitationExpiryHours] int NULL,
    [AdminUserInvitationLink] nvarchar(max) NULL,
    [ClientInvitationExpiryHours] int NULL,
    [ClientInvitationLink] nvarchar(max) NULL,
    [SupportTicketFolderName] nvarchar(max) NULL,
    [AdminUserSetPasswordLink] nvarchar(max) NULL,
    [SetPasswordLinkExpiryHours] int NULL,
    [AgencyUserSetPasswordLink] nvarchar(max) NULL,
    [SymmetricKeyName] nvarchar(max) NULL,
    [EncryptionCertificateName] nvarchar(max) NULL,
    [Appurl] nvarchar(max) NULL,
    [StripePaymentSuccessUrl] nvarchar(max) NULL,
    [StripePaymentfailUrl] nvarchar(max) NULL,
    CONSTRAINT [PK_Settings] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [SubscriptionPlan] (
    [Id] uniqueidentifier NOT NULL,
    [PlanName] nvarchar(max) NULL,
    [PlanType] tinyint NULL,
    [Fee] decimal(18,2) NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NULL,
    CONSTRAINT [PK_SubscriptionPlan] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [SupportTickets] (
    [Id] uniqueidentifier NOT NULL,
    [Title] nvarchar(max) NOT NULL,
    [Description] nvarchar(max) NOT NULL,
    [UserType] tinyint NOT NULL,
    [AddedById] uniqueidentifier NOT NULL,
    [AdminComment] nvarchar(max) NULL,
    [TicketStatus] tinyint NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [Status] tinyint NOT NULL,
    [ViewByAdmin] bit NOT NULL,
    CONSTRAINT [PK_SupportTickets] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [UserDeviceTokens] (
    [Id] uniqueidentifier NOT NULL,
    [Userid] uniqueidentifier NULL,
    [Usertype] tinyint NOT NULL,
    [DeviceId] nvarchar(max) NOT NULL,
    [Devicetype] tinyint NULL,
    [CreatedOn] datetime2 NULL,
    [CurrentAppVersion] nvarchar(max) NULL,
    [FcmToken] nvarchar(max) NULL,
    CONSTRAINT [PK_UserDeviceTokens] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [ZipCodeTimezones] (
    [Id] int NOT NULL IDENTITY,
    [Npa] int NULL,
    [Nxx] int NULL,
    [Npanxx] int NULL,
    [City] nvarchar(max) NULL,
    [State] nvarchar(max) NULL,
    [StateIso] nvarchar(max) NULL,
    [Country] nvarchar(max) NULL,
    [CountryIso] nvarchar(max) NULL,
    [ZipCode] nvarchar(max) NULL,
    [GmtOffset] int NULL,
    [GmtOffsetDst] int NULL,
    [DstObserved] tinyint NULL,
    [Latitude] float NULL,
    [Longitude] float NULL,
    [Updatedon] datetime2 NULL,
    CONSTRAINT [PK_ZipCodeTimezones] PRIMARY KEY ([Id])
);
GO


CREATE TABLE [AdminRolePermission] (
    [Id] int NOT NULL IDENTITY,
    [RoleId] int NOT NULL,
    [MenuId] int NOT NULL,
    [CanView] bit NOT NULL,
    [CanAdd] bit NOT NULL,
    [CanEdit] bit NOT NULL,
    [CanDelete] bit NOT NULL,
    CONSTRAINT [PK_AdminRolePermission] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_AdminRolePermission_AdminMenu_MenuId] FOREIGN KEY ([MenuId]) REFERENCES [AdminMenu] ([Id]) ON DELETE CASCADE,
    CONSTRAINT [FK_AdminRolePermission_AdminRoles_RoleId] FOREIGN KEY ([RoleId]) REFERENCES [AdminRoles] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [AdminUsers] (
    [Id] uniqueidentifier NOT NULL,
    [FirstName] varbinary(max) NULL,
    [LastName] varbinary(max) NULL,
    [Email] varbinary(max) NULL,
    [Phone] varbinary(max) NULL,
    [Password] nvarchar(max) NULL,
    [RoleId] int NOT NULL,
    [ProfileImagePath] nvarchar(max) NULL,
    [Status] tinyint NOT NULL,
    [InvitationStatus] tinyint NOT NULL,
    [InvitationExpiryDate] datetime2 NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_AdminUsers] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_AdminUsers_AdminRoles_RoleId] FOREIGN KEY ([RoleId]) REFERENCES [AdminRoles] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [CaregiverAgeWorkeds] (
    [Id] uniqueidentifier NOT NULL,
    [Caregiverid] uniqueidentifier NOT NULL,
    [Agegroup] tinyint NOT NULL,
    [Createdon] datetime2 NULL,
    [Createdby] uniqueidentifier NULL,
    CONSTRAINT [PK_CaregiverAgeWorkeds] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiverAgeWorkeds_Caregivers_Caregiverid] FOREIGN KEY ([Caregiverid]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [CaregiverCheckrBackgroundStatuses] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NULL,
    [Status] tinyint NULL,
    [CreatedOn] datetime2 NULL,
    [ReferenceId] nvarchar(max) NULL,
    [ParentCheckrStatus] tinyint NULL,
    [InvitationExpiryDate] datetime2 NULL,
    [ExpectedDate] datetime2 NULL,
    [CompletedDate] datetime2 NULL,
    [SuspendedDate] datetime2 NULL,
    CONSTRAINT [PK_CaregiverCheckrBackgroundStatuses] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiverCheckrBackgroundStatuses_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id])
);
GO


CREATE TABLE [CaregiverFavouriteClients] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NOT NULL,
    [CreatesOn] datetime2 NULL,
    [IsFavorite] bit NOT NULL,
    CONSTRAINT [PK_CaregiverFavouriteClients] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiverFavouriteClients_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [CaregiversAvailabilities] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NOT NULL,
    [Day] tinyint NOT NULL,
    [StartTime] time NOT NULL,
    [EndTime] time NOT NULL,
    [DayStartDay] tinyint NULL,
    [DayEndDay] tinyint NULL,
    [DayStartTime] time NULL,
    [DayEndTime] time NULL,
    [TimeStartDay] tinyint NULL,
    [TimeEndDay] tinyint NULL,
    [TimeStartTime] time NULL,
    [TimeEndTime] time NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [ProfileType] tinyint NULL,
    [DstdayStartDay] tinyint NULL,
    [DstdayEndDay] tinyint NULL,
    [DstdayStartTime] time NULL,
    [DstdayEndTime] time NULL,
    [DsttimeStartDay] tinyint NULL,
    [DsttimeEndDay] tinyint NULL,
    [DsttimeStartTime] time NULL,
    [DsttimeEndTime] time NULL,
    CONSTRAINT [PK_CaregiversAvailabilities] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiversAvailabilities_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [CaregiversDetails] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NOT NULL,
    [Bio] varbinary(max) NULL,
    [Gender] tinyint NULL,
    [Dob] varbinary(max) NULL,
    [Phone] varbinary(max) NULL,
    [AlternatePhone] varbinary(max) NULL,
    [Address] varbinary(max) NULL,
    [City] varbinary(max) NULL,
    [StateId] int NULL,
    [CountryId] int NULL,
    [PostalCode] varbinary(max) NULL,
    [Experience] varbinary(max) NULL,
    [Expertise] varbinary(max) NULL,
    [ProfilePhotoPath] varbinary(max) NULL,
    [ResumeFileName] varbinary(max) NULL,
    [IsIndependentCaregiver] bit NULL,
    [IsAssociatedCaregiver] bit NULL,
    [IndependentHoursAvailablePerWeek] int NULL,
    [IndependentScheduleType] tinyint NULL,
    [IsCheckerVerified] bit NOT NULL,
    [CreatedBy] uniqueidentifier NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [Latitude] decimal(18,2) NULL,
    [Longitude] decimal(18,2) NULL,
    [HourlyRate] decimal(18,2) NULL,
    [IsProfileOpenToWork] bit NOT NULL,
    [AssociatedHoursAvailablePerWeek] int NULL,
    [AssociatedScheduleType] tinyint NULL,
    [CheckerCandidateId] nvarchar(max) NULL,
    [CheckerInvitationId] nvarchar(max) NULL,
    [CheckerInvitationExpiryDate] datetime2 NULL,
    CONSTRAINT [PK_CaregiversDetails] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiversDetails_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [CaregiversDocuments] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NOT NULL,
    [Title] nvarchar(max) NOT NULL,
    [DocType] tinyint NOT NULL,
    [DocPath] nvarchar(max) NOT NULL,
    [Status] tinyint NULL,
    [CreatedBy] uniqueidentifier NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [OtherDocTypeNote] nvarchar(max) NULL,
    CONSTRAINT [PK_CaregiversDocuments] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiversDocuments_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [CaregiverVerificationCodes] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NULL,
    [Verificationcode] nvarchar(max) NULL,
    [Verificationcodetype] tinyint NULL,
    [Expirationdate] datetime2 NULL,
    CONSTRAINT [PK_CaregiverVerificationCodes] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiverVerificationCodes_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id])
);
GO


CREATE TABLE [ClientFavouriteCaregivers] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NOT NULL,
    [CreatesOn] datetime2 NULL,
    [IsFavorite] bit NOT NULL,
    CONSTRAINT [PK_ClientFavouriteCaregivers] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientFavouriteCaregivers_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [ClientAdaptiveEquipment] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NULL,
    [EquipmentId] tinyint NULL,
    [Createdby] uniqueidentifier NULL,
    [CreatedOn] datetime2 NULL,
    [OtherEquipmentNote] nvarchar(max) NOT NULL,
    CONSTRAINT [PK_ClientAdaptiveEquipment] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientAdaptiveEquipment_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id])
);
GO


CREATE TABLE [ClientAvailabilities] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [Day] tinyint NOT NULL,
    [StartTime] time NOT NULL,
    [EndTime] time NOT NULL,
    [ProfileType] tinyint NULL,
    [DayStartDay] tinyint NULL,
    [DayEndDay] tinyint NULL,
    [DayStartTime] time NULL,
    [DayEndTime] time NULL,
    [TimeStartDay] tinyint NULL,
    [TimeEndDay] tinyint NULL,
    [TimeStartTime] time NULL,
    [TimeEndTime] time NULL,
    [DstdayStartDay] tinyint NULL,
    [DstdayEndDay] tinyint NULL,
    [DstdayStartTime] time NULL,
    [DstdayEndTime] time NULL,
    [DsttimeStartDay] tinyint NULL,
    [DsttimeEndDay] tinyint NULL,
    [DsttimeStartTime] time NULL,
    [DsttimeEndTime] time NULL,
    CONSTRAINT [PK_ClientAvailabilities] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientAvailabilities_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [ClientGoal] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [GoalDesription] nvarchar(max) NOT NULL,
    [CreatedOn] datetime2 NULL,
    [CreatedBy] uniqueidentifier NULL,
    CONSTRAINT [PK_ClientGoal] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientGoal_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [ClientPairingDetails] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [PairingStauts] tinyint NOT NULL,
    [CreatedOn] datetime2 NULL,
    [CreatedBy] uniqueidentifier NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NOT NULL,
    CONSTRAINT [PK_ClientPairingDetails] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientPairingDetails_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE,
    CONSTRAINT [FK_ClientPairingDetails_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [ClientPlanDetails] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [PurchaseToken] nvarchar(max) NOT NULL,
    [LatestOrderId] nvarchar(max) NOT NULL,
    [ProductId] nvarchar(max) NOT NULL,
    [SubscriptionState] nvarchar(max) NOT NULL,
    [AcknowledgementState] nvarchar(max) NOT NULL,
    [StartDate] datetime2 NULL,
    [ExpiryDate] datetime2 NULL,
    [CancelDate] datetime2 NULL,
    [IsAutoPay] bit NULL,
    [PlanCurrencyCode] nvarchar(max) NOT NULL,
    [PlanAmount] decimal(18,2) NULL,
    [Status] tinyint NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [DeviceType] tinyint NULL,
    CONSTRAINT [PK_ClientPlanDetails] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientPlanDetails_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [ClientVerificationCode] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [VerificationCode] nvarchar(max) NOT NULL,
    [ExpirationDate] datetime2 NULL,
    [VerificationCodeType] tinyint NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NULL,
    CONSTRAINT [PK_ClientVerificationCode] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientVerificationCode_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [States] (
    [StateId] int NOT NULL IDENTITY,
    [CountryId] int NOT NULL,
    [StateName] nvarchar(max) NOT NULL,
    [StateCode] nvarchar(max) NOT NULL,
    CONSTRAINT [PK_States] PRIMARY KEY ([StateId]),
    CONSTRAINT [FK_States_Countries_CountryId] FOREIGN KEY ([CountryId]) REFERENCES [Countries] ([CountryId]) ON DELETE CASCADE
);
GO


CREATE TABLE [SupportTicketDocuments] (
    [Id] uniqueidentifier NOT NULL,
    [SupportTicketId] uniqueidentifier NOT NULL,
    [FileName] nvarchar(max) NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_SupportTicketDocuments] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_SupportTicketDocuments_SupportTickets_SupportTicketId] FOREIGN KEY ([SupportTicketId]) REFERENCES [SupportTickets] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [AdminUserVerificationCodes] (
    [Id] uniqueidentifier NOT NULL,
    [Userid] uniqueidentifier NOT NULL,
    [Verificationcode] nvarchar(max) NOT NULL,
    [Verificationcodetype] tinyint NOT NULL,
    [Expirationdate] datetime2 NOT NULL,
    CONSTRAINT [PK_AdminUserVerificationCodes] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_AdminUserVerificationCodes_AdminUsers_Userid] FOREIGN KEY ([Userid]) REFERENCES [AdminUsers] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [Agencies] (
    [Id] uniqueidentifier NOT NULL,
    [AgencyName] varbinary(max) NULL,
    [FirstName] varbinary(max) NULL,
    [LastName] varbinary(max) NULL,
    [Email] varbinary(max) NULL,
    [Phone] varbinary(max) NULL,
    [AlternatePhone] varbinary(max) NULL,
    [Address] varbinary(max) NULL,
    [City] varbinary(max) NULL,
    [StateId] int NOT NULL,
    [CountryId] int NOT NULL,
    [PostalCode] varbinary(max) NULL,
    [Status] tinyint NOT NULL,
    [Createdby] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [Updatedby] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_Agencies] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_Agencies_Countries_CountryId] FOREIGN KEY ([CountryId]) REFERENCES [Countries] ([CountryId]) ON DELETE CASCADE,
    CONSTRAINT [FK_Agencies_States_StateId] FOREIGN KEY ([StateId]) REFERENCES [States] ([StateId]) ON DELETE CASCADE
);
GO


CREATE TABLE [ClientDetails] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [Gender] tinyint NULL,
    [Phone] varbinary(max) NOT NULL,
    [AlternatePhone] varbinary(max) NOT NULL,
    [Age] varbinary(max) NOT NULL,
    [Address] varbinary(max) NOT NULL,
    [City] varbinary(max) NOT NULL,
    [PostalCode] varbinary(max) NOT NULL,
    [StateId] int NULL,
    [CountryId] int NULL,
    [ProfilePhotoPath] varbinary(max) NOT NULL,
    [CommunicationStyle] tinyint NULL,
    [Preferredlanguage] varbinary(max) NOT NULL,
    [PetsDetails] varbinary(max) NOT NULL,
    [Allergies] varbinary(max) NOT NULL,
    [SensitiveTriggers] varbinary(max) NOT NULL,
    [AdditionalDetails] varbinary(max) NOT NULL,
    [IsIndependentClient] bit NULL,
    [IsAssociatedClient] bit NULL,
    [IndependentScheduleType] tinyint NULL,
    [IndependentHoursAvailablePerWeek] int NULL,
    [IsAgreeTc] bit NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [Latitude] varbinary(max) NOT NULL,
    [Longitude] varbinary(max) NOT NULL,
    [OtherCommunicationNote] varbinary(max) NOT NULL,
    [IsLookingForCaregvier] bit NOT NULL,
    [AssociatedHoursAvailablePerWeek] int NULL,
    [AssociatedScheduleType] tinyint NULL,
    CONSTRAINT [PK_ClientDetails] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientDetails_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id]) ON DELETE CASCADE,
    CONSTRAINT [FK_ClientDetails_Countries_CountryId] FOREIGN KEY ([CountryId]) REFERENCES [Countries] ([CountryId]),
    CONSTRAINT [FK_ClientDetails_States_StateId] FOREIGN KEY ([StateId]) REFERENCES [States] ([StateId])
);
GO


CREATE TABLE [AgencyRoles] (
    [Id] int NOT NULL IDENTITY,
    [AgencyId] uniqueidentifier NOT NULL,
    [RoleName] nvarchar(max) NOT NULL,
    [Description] nvarchar(max) NULL,
    [Status] tinyint NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    [IsSystemRole] bit NOT NULL,
    CONSTRAINT [PK_AgencyRoles] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_AgencyRoles_Agencies_AgencyId] FOREIGN KEY ([AgencyId]) REFERENCES [Agencies] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [CaregiverInvitation] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiversId] uniqueidentifier NOT NULL,
    [AgencyId] uniqueidentifier NULL,
    [InvitationCode] nvarchar(max) NOT NULL,
    [ExpirationDate] datetime2 NULL,
    [CreatedBy] uniqueidentifier NULL,
    [CreatedOn] datetime2 NULL,
    CONSTRAINT [PK_CaregiverInvitation] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiverInvitation_Agencies_AgencyId] FOREIGN KEY ([AgencyId]) REFERENCES [Agencies] ([Id]),
    CONSTRAINT [FK_CaregiverInvitation_Caregivers_CaregiversId] FOREIGN KEY ([CaregiversId]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [CaregiversAssociatedAgencies] (
    [Id] uniqueidentifier NOT NULL,
    [CaregiversId] uniqueidentifier NULL,
    [AgencyId] uniqueidentifier NULL,
    [ApprovalStatus] tinyint NULL,
    [ApprovalReason] nvarchar(max) NULL,
    [Status] tinyint NULL,
    [StatusReason] nvarchar(max) NULL,
    [CreatedBy] uniqueidentifier NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_CaregiversAssociatedAgencies] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_CaregiversAssociatedAgencies_Agencies_AgencyId] FOREIGN KEY ([AgencyId]) REFERENCES [Agencies] ([Id]),
    CONSTRAINT [FK_CaregiversAssociatedAgencies_Caregivers_CaregiversId] FOREIGN KEY ([CaregiversId]) REFERENCES [Caregivers] ([Id])
);
GO


CREATE TABLE [ClientAssociatedAgencies] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [AgencyId] uniqueidentifier NOT NULL,
    [ApprovalStatus] tinyint NULL,
    [ApprovalReason] nvarchar(max) NOT NULL,
    [Status] tinyint NULL,
    [StatusReason] nvarchar(max) NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_ClientAssociatedAgencies] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientAssociatedAgencies_Agencies_AgencyId] FOREIGN KEY ([AgencyId]) REFERENCES [Agencies] ([Id]) ON DELETE CASCADE,
    CONSTRAINT [FK_ClientAssociatedAgencies_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [ClientInvitation] (
    [Id] uniqueidentifier NOT NULL,
    [AgencyId] uniqueidentifier NOT NULL,
    [InvitationCode] nvarchar(max) NOT NULL,
    [ExpirationDate] datetime2 NULL,
    [StatusReason] nvarchar(max) NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NULL,
    [InvitationStatus] tinyint NOT NULL,
    [Email] nvarchar(max) NOT NULL,
    CONSTRAINT [PK_ClientInvitation] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_ClientInvitation_Agencies_AgencyId] FOREIGN KEY ([AgencyId]) REFERENCES [Agencies] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [Meetings] (
    [Id] uniqueidentifier NOT NULL,
    [ClientId] uniqueidentifier NOT NULL,
    [CaregiverId] uniqueidentifier NOT NULL,
    [AgencyId] uniqueidentifier NULL,
    [MeetingStatus] tinyint NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [UpdatedOn] datetime2 NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [ClockIn] time NULL,
    [ClockOut] time NULL,
    [StartDateTime] datetime2 NULL,
    [EndDateTime] datetime2 NULL,
    [Note] nvarchar(max) NULL,
    [ScheduleJobStatus] tinyint NULL,
    [IsIndependent] bit NULL,
    CONSTRAINT [PK_Meetings] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_Meetings_Agencies_AgencyId] FOREIGN KEY ([AgencyId]) REFERENCES [Agencies] ([Id]),
    CONSTRAINT [FK_Meetings_Caregivers_CaregiverId] FOREIGN KEY ([CaregiverId]) REFERENCES [Caregivers] ([Id]) ON DELETE CASCADE,
    CONSTRAINT [FK_Meetings_Clients_ClientId] FOREIGN KEY ([ClientId]) REFERENCES [Clients] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [AgencyRolePermission] (
    [Id] int NOT NULL IDENTITY,
    [RoleId] int NOT NULL,
    [MenuId] int NOT NULL,
    [CanView] bit NOT NULL,
    [CanAdd] bit NOT NULL,
    [CanEdit] bit NOT NULL,
    [CanDelete] bit NOT NULL,
    CONSTRAINT [PK_AgencyRolePermission] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_AgencyRolePermission_AgencyMenu_MenuId] FOREIGN KEY ([MenuId]) REFERENCES [AgencyMenu] ([Id]) ON DELETE CASCADE,
    CONSTRAINT [FK_AgencyRolePermission_AgencyRoles_RoleId] FOREIGN KEY ([RoleId]) REFERENCES [AgencyRoles] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [AgencyUsers] (
    [Id] uniqueidentifier NOT NULL,
    [AgencyId] uniqueidentifier NOT NULL,
    [FirstName] varbinary(max) NULL,
    [LastName] varbinary(max) NULL,
    [Email] varbinary(max) NULL,
    [Phone] varbinary(max) NULL,
    [Password] nvarchar(max) NULL,
    [RoleId] int NOT NULL,
    [ProfileImagePath] nvarchar(max) NULL,
    [IsAgencyAdmin] bit NOT NULL,
    [Status] tinyint NOT NULL,
    [InvitationStatus] tinyint NOT NULL,
    [InvitationExpiryDate] datetime2 NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_AgencyUsers] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_AgencyUsers_Agencies_AgencyId] FOREIGN KEY ([AgencyId]) REFERENCES [Agencies] ([Id]) ON DELETE CASCADE,
    CONSTRAINT [FK_AgencyUsers_AgencyRoles_RoleId] FOREIGN KEY ([RoleId]) REFERENCES [AgencyRoles] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [MeetingsNotes] (
    [Id] uniqueidentifier NOT NULL,
    [MeetingId] uniqueidentifier NOT NULL,
    [Notes] nvarchar(max) NULL,
    [IsCaregiverNotes] bit NOT NULL,
    [IsClientNotes] bit NOT NULL,
    [CreatedOn] datetime2 NOT NULL,
    [CreatedBy] uniqueidentifier NOT NULL,
    [UpdatedBy] uniqueidentifier NULL,
    [UpdatedOn] datetime2 NULL,
    CONSTRAINT [PK_MeetingsNotes] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_MeetingsNotes_Meetings_MeetingId] FOREIGN KEY ([MeetingId]) REFERENCES [Meetings] ([Id]) ON DELETE CASCADE
);
GO


CREATE TABLE [AgencyUserVerificationCodes] (
    [Id] uniqueidentifier NOT NULL,
    [Userid] uniqueidentifier NOT NULL,
    [Verificationcode] nvarchar(max) NOT NULL,
    [Verificationcodetype] tinyint NOT NULL,
    [Expirationdate] datetime2 NOT NULL,
    CONSTRAINT [PK_AgencyUserVerificationCodes] PRIMARY KEY ([Id]),
    CONSTRAINT [FK_AgencyUserVerificationCodes_AgencyUsers_Userid] FOREIGN KEY ([Userid]) REFERENCES [AgencyUsers] ([Id]) ON DELETE CASCADE
);
GO


CREATE INDEX [IX_AdminRolePermission_MenuId] ON [AdminRolePermission] ([MenuId]);
GO


CREATE INDEX [IX_AdminRolePermission_RoleId] ON [AdminRolePermission] ([RoleId]);
GO


CREATE INDEX [IX_AdminUsers_RoleId] ON [AdminUsers] ([RoleId]);
GO


CREATE INDEX [IX_AdminUserVerificationCodes_Userid] ON [AdminUserVerificationCodes] ([Userid]);
GO


CREATE INDEX [IX_Agencies_CountryId] ON [Agencies] ([CountryId]);
GO


CREATE INDEX [IX_Agencies_StateId] ON [Agencies] ([StateId]);
GO


CREATE INDEX [IX_AgencyRolePermission_MenuId] ON [AgencyRolePermission] ([MenuId]);
GO


CREATE INDEX [IX_AgencyRolePermission_RoleId] ON [AgencyRolePermission] ([RoleId]);
GO


CREATE INDEX [IX_AgencyRoles_AgencyId] ON [AgencyRoles] ([AgencyId]);
GO


CREATE INDEX [IX_AgencyUsers_AgencyId] ON [AgencyUsers] ([AgencyId]);
GO


CREATE INDEX [IX_AgencyUsers_RoleId] ON [AgencyUsers] ([RoleId]);
GO


CREATE INDEX [IX_AgencyUserVerificationCodes_Userid] ON [AgencyUserVerificationCodes] ([Userid]);
GO


CREATE INDEX [IX_CaregiverAgeWorkeds_Caregiverid] ON [CaregiverAgeWorkeds] ([Caregiverid]);
GO


CREATE INDEX [IX_CaregiverCheckrBackgroundStatuses_CaregiverId] ON [CaregiverCheckrBackgroundStatuses] ([CaregiverId]);
GO


CREATE INDEX [IX_CaregiverFavouriteClients_CaregiverId] ON [CaregiverFavouriteClients] ([CaregiverId]);
GO


CREATE INDEX [IX_CaregiverInvitation_AgencyId] ON [CaregiverInvitation] ([AgencyId]);
GO


CREATE INDEX [IX_CaregiverInvitation_CaregiversId] ON [CaregiverInvitation] ([CaregiversId]);
GO


CREATE INDEX [IX_CaregiversAssociatedAgencies_AgencyId] ON [CaregiversAssociatedAgencies] ([AgencyId]);
GO


CREATE INDEX [IX_CaregiversAssociatedAgencies_CaregiversId] ON [CaregiversAssociatedAgencies] ([CaregiversId]);
GO


CREATE INDEX [IX_CaregiversAvailabilities_CaregiverId] ON [CaregiversAvailabilities] ([CaregiverId]);
GO


CREATE INDEX [IX_CaregiversDetails_CaregiverId] ON [CaregiversDetails] ([CaregiverId]);
GO


CREATE INDEX [IX_CaregiversDocuments_CaregiverId] ON [CaregiversDocuments] ([CaregiverId]);
GO


CREATE INDEX [IX_CaregiverVerificationCodes_CaregiverId] ON [CaregiverVerificationCodes] ([CaregiverId]);
GO


CREATE INDEX [IX_ClientAdaptiveEquipment_ClientId] ON [ClientAdaptiveEquipment] ([ClientId]);
GO


CREATE INDEX [IX_ClientAssociatedAgencies_AgencyId] ON [ClientAssociatedAgencies] ([AgencyId]);
GO


CREATE INDEX [IX_ClientAssociatedAgencies_ClientId] ON [ClientAssociatedAgencies] ([ClientId]);
GO


CREATE INDEX [IX_ClientAvailabilities_ClientId] ON [ClientAvailabilities] ([ClientId]);
GO


CREATE INDEX [IX_ClientDetails_ClientId] ON [ClientDetails] ([ClientId]);
GO


CREATE INDEX [IX_ClientDetails_CountryId] ON [ClientDetails] ([CountryId]);
GO


CREATE INDEX [IX_ClientDetails_StateId] ON [ClientDetails] ([StateId]);
GO


CREATE INDEX [IX_ClientFavouriteCaregivers_CaregiverId] ON [ClientFavouriteCaregivers] ([CaregiverId]);
GO


CREATE INDEX [IX_ClientGoal_ClientId] ON [ClientGoal] ([ClientId]);
GO


CREATE INDEX [IX_ClientInvitation_AgencyId] ON [ClientInvitation] ([AgencyId]);
GO


CREATE INDEX [IX_ClientPairingDetails_CaregiverId] ON [ClientPairingDetails] ([CaregiverId]);
GO


CREATE INDEX [IX_ClientPairingDetails_ClientId] ON [ClientPairingDetails] ([ClientId]);
GO


CREATE INDEX [IX_ClientPlanDetails_ClientId] ON [ClientPlanDetails] ([ClientId]);
GO


CREATE INDEX [IX_ClientVerificationCode_ClientId] ON [ClientVerificationCode] ([ClientId]);
GO


CREATE INDEX [IX_Meetings_AgencyId] ON [Meetings] ([AgencyId]);
GO


CREATE INDEX [IX_Meetings_CaregiverId] ON [Meetings] ([CaregiverId]);
GO


CREATE INDEX [IX_Meetings_ClientId] ON [Meetings] ([ClientId]);
GO


CREATE INDEX [IX_MeetingsNotes_MeetingId] ON [MeetingsNotes] ([MeetingId]);
GO


CREATE INDEX [IX_States_CountryId] ON [States] ([CountryId]);
GO


CREATE INDEX [IX_SupportTicketDocuments_SupportTicketId] ON [SupportTicketDocuments] ([SupportTicketId]);
GO



