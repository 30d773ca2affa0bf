-- Rows the program starts from. Run after 03_Encryption.sql with sqlcmd, giving the first
-- administrator's e-mail address and names as variables, e.g.
--   sqlcmd -S <server> -d Quadanix -i 04_Seed.sql -v AdminEmail="admin@example.com" AdminFirstName="Ada" AdminLastName="Admin"
-- The administrator gets no password here: ask for the invitation (AdminUserLogin/ResendInvitationLink)
-- and set the password through the link (AdminUserLogin/SetInviteAdminUserPassword).
-- Addresses marked example.com and the SMTP server are placeholders to replace.

INSERT INTO Settings (Name, Server, SmtpPort, SmtpUsername, SmtpPassword, SmtpFromemail, SmtpFromname,
    Cdnurl, CaregiverDocumentFolderName, CaregiverProfilePicForlderName, ClientProfilePicFolderName, SupportTicketFolderName,
    CodeExpiryMinutes, AgencyUserInvitationExpiryHours, AgencyUserInvitationLink, AdminUserInvitationExpiryHours, AdminUserInvitationLink,
    ClientInvitationExpiryHours, ClientInvitationLink, AdminUserSetPasswordLink, SetPasswordLinkExpiryHours, AgencyUserSetPasswordLink,
    SymmetricKeyName, EncryptionCertificateName, Appurl, StripePaymentSuccessUrl, StripePaymentfailUrl)
VALUES (N'Quadanix', N'localhost', 25, N'', N'', N'no-reply@example.com', N'Quadanix',
    N'https://cdn.example.com/', N'caregiver-documents/', N'caregiver-profile/', N'client-profile/', N'support-tickets/',
    10, 48, N'https://agency.example.com/set-password', 48, N'https://admin.example.com/set-password',
    48, N'https://app.example.com/client/set-password', N'https://admin.example.com/set-password', 48, N'https://agency.example.com/set-password',
    N'QuadanixSymmetricKey', N'QuadanixCertificate', N'https://app.example.com/', N'https://app.example.com/payment/success', N'https://app.example.com/payment/failed');
GO

INSERT INTO Countries (CountryName, CountryCode, Status, PhoneFormatDescription, PhoneFormatStructure, PhoneFormatRegexStructure, PhoneInternationalCode)
VALUES (N'United States', N'US', 1, N'10 digits', N'(###) ###-####', N'^\d{10}$', N'+1');
GO

INSERT INTO States (CountryId, StateName, StateCode) VALUES
    (1, N'Alabama', N'AL'),
    (1, N'Alaska', N'AK'),
    (1, N'Arizona', N'AZ'),
    (1, N'Arkansas', N'AR'),
    (1, N'California', N'CA'),
    (1, N'Colorado', N'CO'),
    (1, N'Connecticut', N'CT'),
    (1, N'Delaware', N'DE'),
    (1, N'District of Columbia', N'DC'),
    (1, N'Florida', N'FL'),
    (1, N'Georgia', N'GA'),
    (1, N'Hawaii', N'HI'),
    (1, N'Idaho', N'ID'),
    (1, N'Illinois', N'IL'),
    (1, N'Indiana', N'IN'),
    (1, N'Iowa', N'IA'),
    (1, N'Kansas', N'KS'),
    (1, N'Kentucky', N'KY'),
    (1, N'Louisiana', N'LA'),
    (1, N'Maine', N'ME'),
    (1, N'Maryland', N'MD'),
    (1, N'Massachusetts', N'MA'),
    (1, N'Michigan', N'MI'),
    (1, N'Minnesota', N'MN'),
    (1, N'Mississippi', N'MS'),
    (1, N'Missouri', N'MO'),
    (1, N'Montana', N'MT'),
    (1, N'Nebraska', N'NE'),
    (1, N'Nevada', N'NV'),
    (1, N'New Hampshire', N'NH'),
    (1, N'New Jersey', N'NJ'),
    (1, N'New Mexico', N'NM'),
    (1, N'New York', N'NY'),
    (1, N'North Carolina', N'NC'),
    (1, N'North Dakota', N'ND'),
    (1, N'Ohio', N'OH'),
    (1, N'Oklahoma', N'OK'),
    (1, N'Oregon', N'OR'),
    (1, N'Pennsylvania', N'PA'),
    (1, N'Rhode Island', N'RI'),
    (1, N'South Carolina', N'SC'),
    (1, N'South Dakota', N'SD'),
    (1, N'Tennessee', N'TN'),
    (1, N'Texas', N'TX'),
    (1, N'Utah', N'UT'),
    (1, N'Vermont', N'VT'),
    (1, N'Virginia', N'VA'),
    (1, N'Washington', N'WA'),
    (1, N'West Virginia', N'WV'),
    (1, N'Wisconsin', N'WI'),
    (1, N'Wyoming', N'WY');
GO

INSERT INTO EnumLabelValues (GroupName, Value, Name) VALUES
    (N'AgeGroup', 0, N'0–3 years'),
    (N'AgeGroup', 1, N'4–6 years'),
    (N'AgeGroup', 2, N'7–12 years'),
    (N'AgeGroup', 3, N'13–17 years'),
    (N'AgeGroup', 4, N'18–30 years'),
    (N'AgeGroup', 5, N'31–50 years'),
    (N'AgeGroup', 6, N'51–65 years'),
    (N'AgeGroup', 7, N'65+ years');
GO

INSERT INTO AdminRoles (RoleName, Description, Status, IsSystemRole, CreatedBy, CreatedOn)
VALUES (N'Admin', N'Full access', 1, 1, '00000000-0000-0000-0000-000000000000', SYSUTCDATETIME());
GO

INSERT INTO AdminMenu (Menuname, Actionname, Controllername, Parentid, MenuOrder, Status, DisplayName, IsCreateHide, IsDeleteHide, IsUpdateHide) VALUES
    (N'Dashboard', N'GetAdminDashboard', N'AdminDashboard', NULL, 1, 1, N'Dashboard', 1, 1, 1),
    (N'AgencyLeads', N'GetAllAgenciesLeadList', N'AdminAgenciesLead', NULL, 2, 1, N'Agency Leads', 0, 0, 0),
    (N'SupportTickets', N'GetAllTickets', N'AdminSupportTicket', NULL, 3, 1, N'Support Tickets', 1, 0, 0);
GO

INSERT INTO AdminRolePermission (RoleId, MenuId, CanView, CanAdd, CanEdit, CanDelete)
SELECT r.Id, m.Id, 1, 1, 1, 1 FROM AdminRoles r CROSS JOIN AdminMenu m WHERE r.RoleName = N'Admin';
GO

INSERT INTO AgencyMenu (Menuname, Actionname, Controllername, Parentid, MenuOrder, Status, DisplayName, IsCreateHide, IsDeleteHide, IsUpdateHide) VALUES
    (N'Users', N'GetAgencyUserList', N'AgencyUsers', NULL, 1, 1, N'Users', 0, 0, 0),
    (N'Caregivers', N'GetCaregiverList', N'AgencyViewCaregiver', NULL, 2, 1, N'Caregivers', 0, 0, 0),
    (N'Clients', N'GetAgencyClientList', N'AgencyManageClient', NULL, 3, 1, N'Clients', 0, 0, 0),
    (N'Meetings', N'GetAllMeetingsList', N'AgencyViewMeetings', NULL, 4, 1, N'Meetings', 1, 1, 1);
GO

INSERT INTO SubscriptionPlan (Id, PlanName, PlanType, Fee, CreatedBy, CreatedOn) VALUES
    (NEWID(), N'Monthly', 1, 9.99, '00000000-0000-0000-0000-000000000000', SYSUTCDATETIME()),
    (NEWID(), N'Yearly', 2, 99.99, '00000000-0000-0000-0000-000000000000', SYSUTCDATETIME());
GO

INSERT INTO CheckrPackageDetails (Id, PackageName, Price, Status, CheckrPackageName)
VALUES (NEWID(), N'Background check', 35.00, 1, N'kare_package');
GO

-- One zip code per US time zone; GmtOffset is the standard offset in hours, GmtOffsetDst the
-- summer one.
INSERT INTO ZipCodeTimezones (City, State, StateIso, Country, CountryIso, ZipCode, GmtOffset, GmtOffsetDst, DstObserved, Latitude, Longitude) VALUES
    (N'New York', N'New York', N'NY', N'United States', N'US', N'10001', -5, -4, 1, 40.7506, -73.9971),
    (N'Chicago', N'Illinois', N'IL', N'United States', N'US', N'60601', -6, -5, 1, 41.8857, -87.6181),
    (N'Denver', N'Colorado', N'CO', N'United States', N'US', N'80202', -7, -6, 1, 39.7527, -104.9992),
    (N'Phoenix', N'Arizona', N'AZ', N'United States', N'US', N'85001', -7, -7, 0, 33.4484, -112.0740),
    (N'Los Angeles', N'California', N'CA', N'United States', N'US', N'90001', -8, -7, 1, 33.9731, -118.2479);
GO

OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
INSERT INTO AdminUsers (Id, FirstName, LastName, Email, RoleId, Status, InvitationStatus, InvitationExpiryDate, CreatedBy, CreatedOn)
SELECT NEWID(),
    ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(150), N'$(AdminFirstName)')),
    ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(150), N'$(AdminLastName)')),
    ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), N'$(AdminEmail)')),
    r.Id, 1, 0, SYSUTCDATETIME(), '00000000-0000-0000-0000-000000000000', SYSUTCDATETIME()
FROM AdminRoles r WHERE r.RoleName = N'Admin';
CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
GO
