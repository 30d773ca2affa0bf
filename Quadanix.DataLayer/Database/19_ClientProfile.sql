-- A client's own profile, agencies, responsible parties, favourites, pairing, account deletion
-- and independent mode. Personal data is stored encrypted with QuadanixSymmetricKey.

-- T0 the profile, T1 the agencies' names, T2/T3 independent/associated availability, T4
-- equipment, T5 goals, T6 the states of the client's country (or the United States).
CREATE OR ALTER PROCEDURE dbo.sp_GetClientProfileById
    @ClientId uniqueidentifier,
    @USCountryId int
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT c.Id, CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName, CONVERT(nvarchar(400), DECRYPTBYKEY(c.MiddleName)) AS MiddleName, CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
           cd.Gender, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Phone)) AS Phone, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.AlternatePhone)) AS AlternatePhone, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Address)) AS Address,
           TRY_CONVERT(decimal(18, 6), CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Latitude))) AS latitude, TRY_CONVERT(decimal(18, 6), CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Longitude))) AS longitude,
           cd.CountryId, cd.StateId, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.City)) AS City, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PostalCode)) AS PostalCode, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Preferredlanguage)) AS Preferredlanguage,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PetsDetails)) AS PetsDetails, TRY_CONVERT(int, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Age))) AS Age, cd.IsIndependentClient, cd.IsAssociatedClient,
           cd.CommunicationStyle, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.OtherCommunicationNote)) AS OtherCommunicationNote, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Allergies)) AS Allergies,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.SensitiveTriggers)) AS SensitiveTriggers, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.AdditionalDetails)) AS AdditionalDetails, cd.IsAgreeTc,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId, CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email, cd.IndependentScheduleType, cd.AssociatedScheduleType,
           cd.IndependentHoursAvailablePerWeek AS IndependentHoursAvailablePerweek, cd.AssociatedHoursAvailablePerWeek AS AssociatedHoursAvailablePerweek,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath)) AS ProfilePhotoName,
           CASE WHEN ISNULL(CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath)), N'') <> N'' THEN CONCAT(s.Cdnurl, s.ClientProfilePicFolderName, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath))) END AS ProfilePhotoPath,
           ISNULL(cd.IsLookingForCaregvier, CAST(0 AS bit)) AS IsLookingForCaregvier
    FROM dbo.Clients c
    LEFT JOIN dbo.ClientDetails cd ON cd.ClientId = c.Id
    OUTER APPLY (SELECT TOP 1 x.Cdnurl, x.ClientProfilePicFolderName FROM dbo.Settings x ORDER BY x.Id) s
    WHERE c.Id = @ClientId AND c.Status <> 2;

    SELECT STRING_AGG(CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)), N', ') AS AgencyName
    FROM dbo.ClientAssociatedAgencies ca JOIN dbo.Agencies a ON a.Id = ca.AgencyId
    WHERE ca.ClientId = @ClientId AND ca.ApprovalStatus = 1 AND ca.Status = 1;

    SELECT a.Id, CAST(a.Day AS int) AS Day, a.StartTime, a.EndTime, a.ProfileType FROM dbo.ClientAvailabilities a
    WHERE a.ClientId = @ClientId AND a.ProfileType = 1 ORDER BY a.Day, a.StartTime;
    SELECT a.Id, CAST(a.Day AS int) AS Day, a.StartTime, a.EndTime, a.ProfileType FROM dbo.ClientAvailabilities a
    WHERE a.ClientId = @ClientId AND a.ProfileType = 2 ORDER BY a.Day, a.StartTime;

    SELECT e.EquipmentId, e.OtherEquipmentNote FROM dbo.ClientAdaptiveEquipment e WHERE e.ClientId = @ClientId;

    SELECT g.GoalDesription AS DefineGoals FROM dbo.ClientGoal g WHERE g.ClientId = @ClientId ORDER BY g.CreatedOn;

    SELECT st.StateId AS Id, st.StateName AS Name FROM dbo.States st
    WHERE st.CountryId = ISNULL((SELECT cd.CountryId FROM dbo.ClientDetails cd WHERE cd.ClientId = @ClientId), @USCountryId)
    ORDER BY st.StateName;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Returns 1 when the profile is saved, -1 when there is no such client, -4 when the postal code
-- is not a known one.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateClientProfileDetails
    @Id uniqueidentifier,
    @FirstName nvarchar(150),
    @MiddleName nvarchar(150),
    @LastName nvarchar(150),
    @Age int = NULL,
    @Gender tinyint = NULL,
    @Phone nvarchar(20),
    @AlternatePhone nvarchar(20),
    @Address nvarchar(400) = NULL,
    @Latitude decimal(18, 6) = NULL,
    @Longitude decimal(18, 6) = NULL,
    @PostalCode nvarchar(20) = NULL,
    @City nvarchar(100) = NULL,
    @StateId int = NULL,
    @CountryId int = NULL,
    @Preferredlanguage nvarchar(100) = NULL,
    @PetsDetails nvarchar(max) = NULL,
    @CommunicationStyle tinyint = NULL,
    @OtherCommunicationNote nvarchar(max) = NULL,
    @EquipmentIds nvarchar(200) = NULL,
    @EquipmentOtherNote nvarchar(max) = NULL,
    @Allergies nvarchar(max) = NULL,
    @SensitiveTriggers nvarchar(max) = NULL,
    @AdditionalDetails nvarchar(max) = NULL,
    @DefineGoals nvarchar(max) = NULL,
    @UpdatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM dbo.Clients WHERE Id = @Id AND Status <> 2)
        RETURN -1;
    IF ISNULL(@PostalCode, N'') <> N'' AND NOT EXISTS (SELECT 1 FROM dbo.ZipCodeTimezones z WHERE z.ZipCode = @PostalCode)
        RETURN -4;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    UPDATE dbo.Clients
    SET FirstName = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@FirstName, N''))), MiddleName = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@MiddleName, N''))), LastName = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@LastName, N''))), UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @Id;

    UPDATE dbo.ClientDetails
    SET Gender = ISNULL(@Gender, Gender), Phone = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Phone, N''))), AlternatePhone = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@AlternatePhone, N''))), Age = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(20), @Age), N''))),
        Address = CASE WHEN @Address IS NULL THEN Address ELSE ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Address, N''))) END,
        City = CASE WHEN @City IS NULL THEN City ELSE ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@City, N''))) END,
        PostalCode = CASE WHEN @PostalCode IS NULL THEN PostalCode ELSE ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@PostalCode, N''))) END,
        Latitude = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(40), @Latitude), N''))), Longitude = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(CONVERT(nvarchar(40), @Longitude), N''))),
        StateId = ISNULL(@StateId, StateId), CountryId = @CountryId, Preferredlanguage = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Preferredlanguage, N''))),
        PetsDetails = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@PetsDetails, N''))), CommunicationStyle = @CommunicationStyle, OtherCommunicationNote = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@OtherCommunicationNote, N''))),
        Allergies = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Allergies, N''))), SensitiveTriggers = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@SensitiveTriggers, N''))), AdditionalDetails = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@AdditionalDetails, N''))),
        UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE ClientId = @Id;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    DELETE FROM dbo.ClientAdaptiveEquipment WHERE ClientId = @Id;
    INSERT INTO dbo.ClientAdaptiveEquipment (Id, ClientId, EquipmentId, Createdby, CreatedOn, OtherEquipmentNote)
    SELECT NEWID(), @Id, TRY_CONVERT(tinyint, e.value), @UpdatedBy, SYSUTCDATETIME(),
           CASE WHEN TRY_CONVERT(tinyint, e.value) = 101 THEN ISNULL(@EquipmentOtherNote, N'') ELSE N'' END
    FROM STRING_SPLIT(ISNULL(@EquipmentIds, N''), N',') e WHERE TRY_CONVERT(tinyint, e.value) IS NOT NULL;

    DELETE FROM dbo.ClientGoal WHERE ClientId = @Id;
    INSERT INTO dbo.ClientGoal (Id, ClientId, GoalDesription, CreatedOn, CreatedBy)
    SELECT NEWID(), @Id, LTRIM(RTRIM(g.value)), SYSUTCDATETIME(), @UpdatedBy
    FROM STRING_SPLIT(ISNULL(@DefineGoals, N''), N',') g WHERE LTRIM(RTRIM(g.value)) <> N'';

    RETURN 1;
END
GO

-- ResultCode 1 when the photo is stored, 0 when there is no such client.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateClientProfileImage
    @ClientId uniqueidentifier,
    @ImageName nvarchar(400)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    UPDATE dbo.ClientDetails SET ProfilePhotoPath = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@ImageName, N''))), UpdatedBy = @ClientId, UpdatedOn = SYSUTCDATETIME()
    WHERE ClientId = @ClientId;
    SELECT CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE 0 END AS ResultCode;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Checks an agency's invitation code for the client's e-mail. @Result: 6 valid (with the
-- agency), 0 no such code, -1 the code was sent to another e-mail, 1 accepted already,
-- 2 revoked, 3 expired, 4 the agency is not active.
CREATE OR ALTER PROCEDURE dbo.sp_ClientAcceptInvitationByCode
    @Code nvarchar(20),
    @Email nvarchar(256),
    @AgencyId uniqueidentifier OUTPUT,
    @AgencyName nvarchar(300) OUTPUT,
    @City nvarchar(100) OUTPUT,
    @Result int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @InvitationEmail nvarchar(max), @Status tinyint, @Expiry datetime2;
    SELECT TOP 1 @AgencyId = i.AgencyId, @InvitationEmail = i.Email, @Status = i.InvitationStatus, @Expiry = i.ExpirationDate
    FROM dbo.ClientInvitation i WHERE i.InvitationCode = @Code ORDER BY i.CreatedOn DESC;

    SET @Result = CASE
        WHEN @AgencyId IS NULL THEN 0
        WHEN @InvitationEmail <> @Email THEN -1
        WHEN @Status = 1 THEN 1
        WHEN @Status = 2 THEN 2
        WHEN @Status = 3 OR @Expiry < SYSUTCDATETIME() THEN 3
        WHEN NOT EXISTS (SELECT 1 FROM dbo.Agencies WHERE Id = @AgencyId AND Status = 1) THEN 4
        ELSE 6 END;

    IF @Result = 6
    BEGIN
        OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
        SELECT @AgencyName = CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)), @City = CONVERT(nvarchar(400), DECRYPTBYKEY(a.City)) FROM dbo.Agencies a WHERE a.Id = @AgencyId;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
    END
END
GO

-- Joins the client (by e-mail) to an agency: approved at once with the agency's invitation code,
-- else waiting for the agency's approval. ResultCode: 1 joined (NewAssociateId, ClientName),
-- 0 no such agency, -1 the code is not this agency's, 2 already associated, 3 no such client.
CREATE OR ALTER PROCEDURE dbo.sp_SubmitClientAsAssociatedAgency
    @InvitationCode nvarchar(20) = NULL,
    @AgencyId uniqueidentifier,
    @Email nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    DECLARE @ClientId uniqueidentifier =
        (SELECT TOP 1 c.Id FROM dbo.Clients c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email);
    DECLARE @InvitationId uniqueidentifier =
        (SELECT TOP 1 i.Id FROM dbo.ClientInvitation i WHERE i.InvitationCode = @InvitationCode AND i.AgencyId = @AgencyId
         AND i.InvitationStatus = 0 AND i.ExpirationDate > SYSUTCDATETIME());

    IF @ClientId IS NULL
        SELECT 3 AS ResultCode;
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.Agencies WHERE Id = @AgencyId AND Status = 1)
        SELECT 0 AS ResultCode;
    ELSE IF @InvitationCode IS NOT NULL AND @InvitationId IS NULL
        SELECT -1 AS ResultCode;
    ELSE IF EXISTS (SELECT 1 FROM dbo.ClientAssociatedAgencies WHERE ClientId = @ClientId AND AgencyId = @AgencyId AND Status <> 2)
        SELECT 2 AS ResultCode;
    ELSE
    BEGIN
        DECLARE @NewId uniqueidentifier = NEWID();
        INSERT INTO dbo.ClientAssociatedAgencies (Id, ClientId, AgencyId, ApprovalStatus, ApprovalReason, Status, StatusReason, CreatedBy, CreatedOn)
        VALUES (@NewId, @ClientId, @AgencyId, CASE WHEN @InvitationId IS NULL THEN 0 ELSE 1 END, N'', 1, N'', @ClientId, SYSUTCDATETIME());
        UPDATE dbo.ClientInvitation SET InvitationStatus = 1 WHERE Id = @InvitationId;
        UPDATE dbo.ClientDetails SET IsAssociatedClient = 1 WHERE ClientId = @ClientId;
        SELECT 1 AS ResultCode, @NewId AS NewAssociateId, CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName
        FROM dbo.Clients c WHERE c.Id = @ClientId;
    END
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- One page of the active agencies, with the client's association status.
CREATE OR ALTER PROCEDURE dbo.sp_GetAllAgencyListingforClient
    @ClientId uniqueidentifier,
    @PageNumber int,
    @PageSize int,
    @CustomSearch nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT a.Id AS AgencyId, CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName, CONVERT(nvarchar(400), DECRYPTBYKEY(a.City)) AS City, CONVERT(nvarchar(400), DECRYPTBYKEY(a.Address)) AS Address, CONVERT(nvarchar(400), DECRYPTBYKEY(a.Phone)) AS Phone,
           CAST(ca.ApprovalStatus AS int) AS ApprovalStatus
    INTO #Agencies
    FROM dbo.Agencies a
    LEFT JOIN dbo.ClientAssociatedAgencies ca ON ca.AgencyId = a.Id AND ca.ClientId = @ClientId AND ca.Status <> 2
    WHERE a.Status = 1;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    IF ISNULL(@CustomSearch, N'') <> N''
        DELETE FROM #Agencies WHERE ISNULL(AgencyName, N'') NOT LIKE N'%' + @CustomSearch + N'%' AND ISNULL(City, N'') NOT LIKE N'%' + @CustomSearch + N'%';

    SELECT * FROM #Agencies ORDER BY AgencyName OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
    SELECT COUNT(*) AS TotalCount FROM #Agencies;
END
GO

-- The client's agency and its approval; T1 MsgCode 1 while the approval is pending.
CREATE OR ALTER PROCEDURE dbo.sp_GetAssociatedAgenciesByClientId
    @ClientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName, ca.ApprovalStatus
    FROM dbo.ClientAssociatedAgencies ca JOIN dbo.Agencies a ON a.Id = ca.AgencyId
    WHERE ca.ClientId = @ClientId AND ca.Status <> 2
    ORDER BY ca.CreatedOn DESC;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    SELECT CASE WHEN EXISTS (SELECT 1 FROM dbo.ClientAssociatedAgencies WHERE ClientId = @ClientId AND Status <> 2 AND ApprovalStatus = 0)
           THEN 1 ELSE 0 END AS MsgCode;
END
GO

CREATE OR ALTER PROCEDURE dbo.USP_GetClientPartyList
    @ClientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT p.Id, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Name)) AS Name, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Phone)) AS Phone, p.Relationship FROM dbo.ClientResponsibleParties p WHERE p.ClientId = @ClientId AND p.Status = 1 ORDER BY p.CreatedOn;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- StatusCode 1 with the new party, 0 when the client already has a party with that e-mail.
CREATE OR ALTER PROCEDURE dbo.SP_RegisterClientParty
    @ClientId uniqueidentifier,
    @Name nvarchar(200),
    @Email nvarchar(256),
    @Phone nvarchar(20) = NULL,
    @Relationship nvarchar(100) = NULL,
    @CreatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    IF EXISTS (SELECT 1 FROM dbo.ClientResponsibleParties p WHERE p.ClientId = @ClientId AND p.Status = 1 AND CONVERT(nvarchar(400), DECRYPTBYKEY(p.Email)) = @Email)
        SELECT 0 AS StatusCode;
    ELSE
    BEGIN
        DECLARE @Id uniqueidentifier = NEWID();
        INSERT INTO dbo.ClientResponsibleParties (Id, ClientId, Name, Email, Phone, Relationship, Status, CreatedBy, CreatedOn)
        VALUES (@Id, @ClientId, ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Name, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Email, N''))), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Phone, N''))), @Relationship, 1, @CreatedBy, SYSUTCDATETIME());
        SELECT 1 AS StatusCode, p.Id, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Name)) AS Name, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Phone)) AS Phone, p.Relationship FROM dbo.ClientResponsibleParties p WHERE p.Id = @Id;
    END
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

CREATE OR ALTER PROCEDURE dbo.SP_GetClientPartyById
    @Id uniqueidentifier,
    @ClientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT p.Id, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Name)) AS Name, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(p.Phone)) AS Phone, p.Relationship FROM dbo.ClientResponsibleParties p WHERE p.Id = @Id AND p.ClientId = @ClientId AND p.Status = 1;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- StatusCode 1 when updated, 0 when the client has no such party.
CREATE OR ALTER PROCEDURE dbo.SP_UpdateClientParty
    @Id uniqueidentifier,
    @ClientId uniqueidentifier,
    @Name nvarchar(200),
    @Email nvarchar(256),
    @Phone nvarchar(20) = NULL,
    @Relationship nvarchar(100) = NULL,
    @UpdatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    UPDATE dbo.ClientResponsibleParties
    SET Name = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Name, N''))), Email = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Email, N''))), Phone = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@Phone, N''))), Relationship = @Relationship, UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @Id AND ClientId = @ClientId AND Status = 1;
    SELECT CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE 0 END AS StatusCode;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- StatusCode 1 when removed, 0 when the client has no such party.
CREATE OR ALTER PROCEDURE dbo.SP_DeleteClientParty
    @Id uniqueidentifier,
    @ClientId uniqueidentifier,
    @UpdatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.ClientResponsibleParties SET Status = 2, UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @Id AND ClientId = @ClientId AND Status = 1;
    SELECT CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE 0 END AS StatusCode;
END
GO

-- One page of the caregivers the client marked favourite; T1 the total.
CREATE OR ALTER PROCEDURE dbo.sp_GetFavoriteCaregivers
    @PageNumber int,
    @PageSize int,
    @CustomSearch nvarchar(200) = NULL,
    @ClientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT cg.Id AS CaregiverId, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.UniqueId)) AS UniqueId, CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.City)) AS City, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath)) AS ProfilePhotoPath, f.IsFavorite, f.CreatesOn
    INTO #Favourites
    FROM dbo.ClientFavouriteCaregivers f
    JOIN dbo.Caregivers cg ON cg.Id = f.CaregiverId
    LEFT JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = cg.Id
    WHERE f.ClientId = @ClientId AND f.IsFavorite = 1 AND cg.Status = 1;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    IF ISNULL(@CustomSearch, N'') <> N''
        DELETE FROM #Favourites WHERE CaregiverName NOT LIKE N'%' + @CustomSearch + N'%';

    SELECT * FROM #Favourites ORDER BY CreatesOn DESC OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
    SELECT COUNT(*) AS TotalCount FROM #Favourites;
END
GO

-- Pairs (@IsPaired 1) or unpairs (2) the client with a caregiver. ResultCode: 1 paired, 2 unpaired
-- (with names, the pairing and the agency's administrator), 3 nothing to unpair, 4 bad value.
CREATE OR ALTER PROCEDURE dbo.sp_PairClientWithCaregiver
    @ClientId uniqueidentifier,
    @CaregiverId uniqueidentifier,
    @IsPaired tinyint
AS
BEGIN
    SET NOCOUNT ON;
    IF @IsPaired NOT IN (1, 2) BEGIN SELECT 4 AS ResultCode; RETURN; END

    DECLARE @PairingId uniqueidentifier = (SELECT TOP 1 Id FROM dbo.ClientPairingDetails WHERE ClientId = @ClientId AND CaregiverId = @CaregiverId);
    IF @IsPaired = 2 AND NOT EXISTS (SELECT 1 FROM dbo.ClientPairingDetails WHERE Id = @PairingId AND PairingStauts = 1)
        BEGIN SELECT 3 AS ResultCode; RETURN; END

    IF @PairingId IS NULL
    BEGIN
        SET @PairingId = NEWID();
        INSERT INTO dbo.ClientPairingDetails (Id, CaregiverId, ClientId, PairingStauts, CreatedOn, CreatedBy, UpdatedOn)
        VALUES (@PairingId, @CaregiverId, @ClientId, @IsPaired, SYSUTCDATETIME(), @ClientId, SYSUTCDATETIME());
    END
    ELSE
        UPDATE dbo.ClientPairingDetails SET PairingStauts = @IsPaired, UpdatedBy = @ClientId, UpdatedOn = SYSUTCDATETIME() WHERE Id = @PairingId;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT CAST(@IsPaired AS int) AS ResultCode, @PairingId AS PairingId, @CaregiverId AS CaregiverId,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName,
           (SELECT TOP 1 au.Id FROM dbo.ClientAssociatedAgencies ca JOIN dbo.AgencyUsers au ON au.AgencyId = ca.AgencyId AND au.IsAgencyAdmin = 1 AND au.Status = 1
            WHERE ca.ClientId = @ClientId AND ca.Status = 1 AND ca.ApprovalStatus = 1) AS AgencyAdminId
    FROM dbo.Clients c CROSS JOIN dbo.Caregivers cg
    WHERE c.Id = @ClientId AND cg.Id = @CaregiverId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Deletes the client's account: T0 the caregivers whose coming meetings with the client were
-- cancelled, T1 ResultCode 0, or -1 when there is no such client.
CREATE OR ALTER PROCEDURE dbo.sp_DeleteClientProfile
    @clientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM dbo.Clients WHERE Id = @clientId AND Status <> 2)
    BEGIN
        SELECT CAST(NULL AS uniqueidentifier) AS CaregiverId WHERE 1 = 0;
        SELECT -1 AS ResultCode;
        RETURN;
    END

    DECLARE @Cancelled TABLE (CaregiverId uniqueidentifier);
    UPDATE dbo.Meetings SET MeetingStatus = 4, UpdatedBy = @clientId, UpdatedOn = SYSUTCDATETIME()
    OUTPUT inserted.CaregiverId INTO @Cancelled
    WHERE ClientId = @clientId AND MeetingStatus IN (0, 1, 3) AND StartDateTime > SYSUTCDATETIME();

    UPDATE dbo.Clients SET Status = 2, UpdatedBy = @clientId, UpdatedOn = SYSUTCDATETIME() WHERE Id = @clientId;
    UPDATE dbo.ClientAssociatedAgencies SET Status = 2, UpdatedBy = @clientId, UpdatedOn = SYSUTCDATETIME() WHERE ClientId = @clientId;
    DELETE FROM dbo.UserDeviceTokens WHERE Userid = @clientId AND Usertype = 2;

    SELECT DISTINCT x.CaregiverId FROM @Cancelled x;
    SELECT 0 AS ResultCode;
END
GO

CREATE OR ALTER PROCEDURE dbo.sp_GetIndependentClientSettingDetails
    @ClientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT CAST(ISNULL(cd.IsIndependentClient, 0) AS bit) AS IsActive,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.ClientPlanDetails p WHERE p.ClientId = @ClientId AND p.Status = 1 AND p.ExpiryDate > SYSUTCDATETIME())
                THEN 1 ELSE 0 END AS bit) AS IsSubscribe
    FROM dbo.Clients c LEFT JOIN dbo.ClientDetails cd ON cd.ClientId = c.Id
    WHERE c.Id = @ClientId;
END
GO

-- Turns the client's independent mode on or off. @returnCode 1, or -1 when there is no such
-- client; switching off returns the client and the agency to notify.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateIndependentClientStatus
    @ClientId uniqueidentifier,
    @IsActive bit,
    @returnCode int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM dbo.ClientDetails cd JOIN dbo.Clients c ON c.Id = cd.ClientId WHERE cd.ClientId = @ClientId AND c.Status <> 2)
    BEGIN
        SET @returnCode = -1;
        RETURN;
    END

    UPDATE dbo.ClientDetails SET IsIndependentClient = @IsActive, UpdatedBy = @ClientId, UpdatedOn = SYSUTCDATETIME() WHERE ClientId = @ClientId;
    SET @returnCode = 1;

    IF @IsActive = 0
    BEGIN
        OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
        SELECT TOP 1 CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName, ca.AgencyId,
               (SELECT TOP 1 au.Id FROM dbo.AgencyUsers au WHERE au.AgencyId = ca.AgencyId AND au.IsAgencyAdmin = 1 AND au.Status = 1) AS AgencyAdminId
        FROM dbo.Clients c
        LEFT JOIN dbo.ClientAssociatedAgencies ca ON ca.ClientId = c.Id AND ca.Status = 1 AND ca.ApprovalStatus = 1
        WHERE c.Id = @ClientId;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
    END
END
GO
