-- An agency's clients: grid and export, adding, profile edits, details, look-up by unique id,
-- invitations. Personal data is stored encrypted with QuadanixSymmetricKey.

-- One page of the agency's clients. @Filters is GridBinder's condition on the aliases c, cd, ca
-- and cName; @SortOrder is "<column> Asc|Desc" on a column of the result.
CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyAllClientList
    @PageNumber int,
    @PageSize int,
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    EXEC dbo.sp_ExportAgencyClientData @CustomSearch = @CustomSearch, @Filters = @Filters, @SortOrder = @SortOrder,
        @AgencyId = @AgencyId, @PageNumber = @PageNumber, @PageSize = @PageSize;
END
GO

-- The agency's clients with the grid's filters and sort: the Excel export, or with @PageNumber
-- one page and the total.
CREATE OR ALTER PROCEDURE dbo.sp_ExportAgencyClientData
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL,
    @AgencyId uniqueidentifier,
    @PageNumber int = NULL,
    @PageSize int = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Order nvarchar(200) = N'CreatedOn DESC';
    IF (@SortOrder LIKE N'[A-Za-z]% Asc' OR @SortOrder LIKE N'[A-Za-z]% Desc')
        AND LEFT(@SortOrder, CHARINDEX(N' ', @SortOrder + N' ') - 1) IN (N'UniqueId', N'ClientName', N'Email', N'Phone', N'Status', N'CreatedOn')
        SET @Order = @SortOrder;

    DECLARE @Where nvarchar(max) = N'ca.AgencyId = @AgencyId AND ca.Status <> 2 AND c.Status <> 2';
    IF ISNULL(@Filters, N'') <> N'' SET @Where += N' AND (' + @Filters + N')';
    IF ISNULL(@CustomSearch, N'') <> N'' SET @Where += N' AND (cName.ClientName LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Phone)) LIKE @Search)';

    DECLARE @From nvarchar(max) = N'
            FROM dbo.ClientAssociatedAgencies ca
            JOIN dbo.Clients c ON c.Id = ca.ClientId
            LEFT JOIN dbo.ClientDetails cd ON cd.ClientId = c.Id
            CROSS APPLY (SELECT CONCAT_WS(N'' '', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), NULLIF(CONVERT(nvarchar(400), DECRYPTBYKEY(c.MiddleName)), N''''), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName) cName
            WHERE ' + @Where;
    DECLARE @Rows nvarchar(max) = N'SELECT c.Id, ca.Id AS ClientAssociatedId, CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId, cName.ClientName,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Phone)) AS Phone,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(cd.City)) AS City, ca.Status, c.InvitationStatus, ca.CreatedOn' + @From;
    DECLARE @Sql nvarchar(max) = CASE WHEN @PageNumber IS NULL
        THEN N'SELECT UniqueId AS [Unique Id], ClientName AS [Client Name], Email, Phone, City,
               CASE Status WHEN 1 THEN N''Active'' ELSE N''Inactive'' END AS [Status], CreatedOn AS [Added On]
               FROM (' + @Rows + N') list ORDER BY ' + @Order + N';'
        ELSE N'SELECT * FROM (' + @Rows + N') list ORDER BY ' + @Order + N'
               OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
               SELECT COUNT(*)' + @From + N';' END;

    DECLARE @Search nvarchar(210) = N'%' + @CustomSearch + N'%';
    EXEC sp_executesql @Sql, N'@AgencyId uniqueidentifier, @Search nvarchar(210), @PageNumber int, @PageSize int',
        @AgencyId = @AgencyId, @Search = @Search, @PageNumber = @PageNumber, @PageSize = @PageSize;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Adds a client of the agency, who sets a password through the invitation link. Result: 1 added
-- (with NewClientId, AgencyName and InvitationLink), -1 the e-mail is already a client's.
CREATE OR ALTER PROCEDURE dbo.sp_InsertAgencyClient
    @AgencyId uniqueidentifier,
    @UniqueId nvarchar(20),
    @Goals nvarchar(max) = NULL,
    @CreatedBy uniqueidentifier,
    @FirstName nvarchar(150),
    @MiddleName nvarchar(150) = NULL,
    @LastName nvarchar(150),
    @Email nvarchar(256),
    @Phone nvarchar(20) = NULL,
    @AlternatePhone nvarchar(20) = NULL,
    @Age int = NULL,
    @Gender tinyint = NULL,
    @Address nvarchar(400) = NULL,
    @City nvarchar(100) = NULL,
    @StateId int = NULL,
    @CountryId int = NULL,
    @PostalCode nvarchar(20) = NULL,
    @PreferredLanguage nvarchar(100) = NULL,
    @ProfilePhoto nvarchar(400) = NULL,
    @Latitude float = NULL,
    @Longitude float = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    IF EXISTS (SELECT 1 FROM dbo.Clients c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email)
    BEGIN
        SELECT -1 AS Result;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
        RETURN;
    END

    DECLARE @Id uniqueidentifier = NEWID(), @Hours int, @Link nvarchar(max);
    SELECT TOP 1 @Hours = ISNULL(s.ClientInvitationExpiryHours, 48), @Link = s.ClientInvitationLink FROM dbo.Settings s ORDER BY s.Id;

    INSERT INTO dbo.Clients (Id, UniqueId, FirstName, MiddleName, LastName, Email, Password, Status, Isemailverified, CreatedBy, CreatedOn,
        SetPasswordLinkExpiry, InvitationStatus)
    VALUES (@Id, ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@UniqueId, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@FirstName, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@MiddleName, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@LastName, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Email, N''))),
        N'', 0, 0, @CreatedBy, SYSUTCDATETIME(), DATEADD(HOUR, @Hours, SYSUTCDATETIME()), 0);

    INSERT INTO dbo.ClientDetails (Id, ClientId, Gender, Phone, AlternatePhone, Age, Address, City, PostalCode, StateId, CountryId,
        ProfilePhotoPath, Preferredlanguage, PetsDetails, Allergies, SensitiveTriggers, AdditionalDetails, IsAssociatedClient,
        CreatedBy, CreatedOn, Latitude, Longitude, OtherCommunicationNote, IsLookingForCaregvier)
    VALUES (NEWID(), @Id, @Gender, ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Phone, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@AlternatePhone, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(20), @Age), N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Address, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@City, N''))),
        ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@PostalCode, N''))), @StateId, @CountryId, ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@ProfilePhoto, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@PreferredLanguage, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), 1,
        @CreatedBy, SYSUTCDATETIME(), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(40), @Latitude), N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(40), @Longitude), N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), 0);

    INSERT INTO dbo.ClientAssociatedAgencies (Id, ClientId, AgencyId, ApprovalStatus, ApprovalReason, Status, StatusReason, CreatedBy, CreatedOn)
    VALUES (NEWID(), @Id, @AgencyId, 1, N'', 1, N'', @CreatedBy, SYSUTCDATETIME());

    INSERT INTO dbo.ClientGoal (Id, ClientId, GoalDesription, CreatedOn, CreatedBy)
    SELECT NEWID(), @Id, LTRIM(RTRIM(g.value)), SYSUTCDATETIME(), @CreatedBy
    FROM STRING_SPLIT(ISNULL(@Goals, N''), NCHAR(10)) g WHERE LTRIM(RTRIM(g.value)) <> N'';

    SELECT 1 AS Result, @Id AS NewClientId, CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName, @Link AS InvitationLink
    FROM dbo.Agencies a WHERE a.Id = @AgencyId;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Returns 1 when the client's profile and goals are updated, -1 when there is no such client.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateAgencyClientProfile
    @Id uniqueidentifier,
    @UpdatedBy uniqueidentifier,
    @FirstName nvarchar(150),
    @MiddleName nvarchar(150) = NULL,
    @LastName nvarchar(150),
    @Email nvarchar(256),
    @Goals nvarchar(max) = NULL,
    @Phone nvarchar(20) = NULL,
    @AlternatePhone nvarchar(20) = NULL,
    @Age int = NULL,
    @Gender tinyint = NULL,
    @Address nvarchar(400) = NULL,
    @City nvarchar(100) = NULL,
    @StateId int = NULL,
    @CountryId int = NULL,
    @PostalCode nvarchar(20) = NULL,
    @PreferredLanguage nvarchar(100) = NULL,
    @ProfilePhoto nvarchar(400) = NULL,
    @Latitude float = NULL,
    @Longitude float = NULL
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM dbo.Clients WHERE Id = @Id AND Status <> 2)
        RETURN -1;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    UPDATE dbo.Clients
    SET FirstName = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@FirstName, N''))), MiddleName = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@MiddleName, N''))), LastName = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@LastName, N''))), Email = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Email, N''))),
        UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @Id;

    UPDATE dbo.ClientDetails
    SET Gender = @Gender, Phone = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Phone, N''))), AlternatePhone = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@AlternatePhone, N''))), Age = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(20), @Age), N''))),
        Address = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Address, N''))), City = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@City, N''))), PostalCode = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@PostalCode, N''))), StateId = @StateId, CountryId = @CountryId,
        ProfilePhotoPath = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@ProfilePhoto, N''))), Preferredlanguage = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@PreferredLanguage, N''))),
        Latitude = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(40), @Latitude), N''))), Longitude = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(40), @Longitude), N''))),
        UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE ClientId = @Id;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    DELETE FROM dbo.ClientGoal WHERE ClientId = @Id;
    INSERT INTO dbo.ClientGoal (Id, ClientId, GoalDesription, CreatedOn, CreatedBy)
    SELECT NEWID(), @Id, LTRIM(RTRIM(g.value)), SYSUTCDATETIME(), @UpdatedBy
    FROM STRING_SPLIT(ISNULL(@Goals, N''), NCHAR(10)) g WHERE LTRIM(RTRIM(g.value)) <> N'';
    RETURN 1;
END
GO

-- T0 the client's profile, T1 goals, T2 availability slots, T3 adaptive equipment, T4 responsible parties.
CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyClientDetailsById
    @ClientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT c.Id, CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId, CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName, CONVERT(nvarchar(400), DECRYPTBYKEY(c.MiddleName)) AS MiddleName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName, CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Phone)) AS Phone, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.AlternatePhone)) AS AlternatePhone,
           TRY_CONVERT(int, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Age))) AS Age, cd.Gender, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Address)) AS Address, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.City)) AS City, cd.StateId, cd.CountryId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PostalCode)) AS PostalCode, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Preferredlanguage)) AS PreferredLanguage, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath)) AS ProfilePhoto,
           CONCAT(s.Cdnurl, s.ClientProfilePicFolderName, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath))) AS ProfilePhotoUrl,
           TRY_CONVERT(float, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Latitude))) AS Latitude, TRY_CONVERT(float, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Longitude))) AS Longitude,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PetsDetails)) AS PetsDetails, cd.CommunicationStyle, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.OtherCommunicationNote)) AS OtherCommunicationNote,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.SensitiveTriggers)) AS SensitiveTriggers, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.AdditionalDetails)) AS AdditionalDetails, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Allergies)) AS Allergies,
           cd.IsIndependentClient, cd.IsAssociatedClient, cd.IndependentScheduleType, cd.AssociatedScheduleType,
           cd.AssociatedHoursAvailablePerWeek, cd.IndependentHoursAvailablePerWeek
    FROM dbo.Clients c
    LEFT JOIN dbo.ClientDetails cd ON cd.ClientId = c.Id
    OUTER APPLY (SELECT TOP 1 st.Cdnurl, st.ClientProfilePicFolderName FROM dbo.Settings st ORDER BY st.Id) s
    WHERE c.Id = @ClientId AND c.Status <> 2;

    SELECT g.GoalDesription AS GoalDescription FROM dbo.ClientGoal g WHERE g.ClientId = @ClientId ORDER BY g.CreatedOn;

    SELECT a.Id, CAST(a.Day AS int) AS Day, CAST(a.StartTime AS time) AS StartTime, CAST(a.EndTime AS time) AS EndTime, a.ProfileType
    FROM dbo.ClientAvailabilities a WHERE a.ClientId = @ClientId ORDER BY a.Day, a.StartTime;

    SELECT e.EquipmentId, e.OtherEquipmentNote FROM dbo.ClientAdaptiveEquipment e WHERE e.ClientId = @ClientId;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
    EXEC dbo.USP_GetClientPartyList @ClientId = @ClientId;
END
GO

-- Clients whose unique id starts with @UniqueId, for an agency to find and associate.
CREATE OR ALTER PROCEDURE dbo.sp_GetClientByUniqueId
    @UniqueId nvarchar(20)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT c.Id, CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath)) AS ProfilePhoto
    FROM dbo.Clients c
    LEFT JOIN dbo.ClientDetails cd ON cd.ClientId = c.Id
    WHERE c.Status = 1 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) LIKE @UniqueId + N'%';

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Stores an invitation code for the e-mail address, valid for Settings.ClientInvitationExpiryHours,
-- and returns the agency's name for the e-mail.
CREATE OR ALTER PROCEDURE dbo.sp_InsertClientInvitation
    @AgencyId uniqueidentifier,
    @Email nvarchar(256),
    @InvitationCode nvarchar(20),
    @CreatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Hours int = ISNULL((SELECT TOP 1 s.ClientInvitationExpiryHours FROM dbo.Settings s ORDER BY s.Id), 48);

    INSERT INTO dbo.ClientInvitation (Id, AgencyId, InvitationCode, ExpirationDate, StatusReason, CreatedBy, CreatedOn, InvitationStatus, Email)
    VALUES (NEWID(), @AgencyId, @InvitationCode, DATEADD(HOUR, @Hours, SYSUTCDATETIME()), N'', @CreatedBy, SYSUTCDATETIME(), 0, @Email);

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName FROM dbo.Agencies a WHERE a.Id = @AgencyId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Renews the set-password link of a client an agency added. Result: 1 renewed, -1 no such client,
-- -2 the password is already set.
CREATE OR ALTER PROCEDURE dbo.sp_GetClientDetailsForResendInvitation
    @ClientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM dbo.Clients WHERE Id = @ClientId AND Status <> 2)
    BEGIN
        SELECT -1 AS Result;
        RETURN;
    END
    IF EXISTS (SELECT 1 FROM dbo.Clients WHERE Id = @ClientId AND InvitationStatus = 1)
    BEGIN
        SELECT -2 AS Result;
        RETURN;
    END

    DECLARE @Hours int, @Link nvarchar(max);
    SELECT TOP 1 @Hours = ISNULL(s.ClientInvitationExpiryHours, 48), @Link = s.ClientInvitationLink FROM dbo.Settings s ORDER BY s.Id;
    UPDATE dbo.Clients SET InvitationStatus = 0, SetPasswordLinkExpiry = DATEADD(HOUR, @Hours, SYSUTCDATETIME()) WHERE Id = @ClientId;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT TOP 1 1 AS Result, CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS UserName, CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email,
           CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName, @Link AS InvitationLink
    FROM dbo.Clients c
    LEFT JOIN dbo.ClientAssociatedAgencies ca ON ca.ClientId = c.Id AND ca.Status <> 2
    LEFT JOIN dbo.Agencies a ON a.Id = ca.AgencyId
    WHERE c.Id = @ClientId
    ORDER BY ca.CreatedOn;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
