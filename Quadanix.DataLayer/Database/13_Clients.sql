-- Clients: registration, activation, sign-in and password reset. Personal data is stored
-- encrypted with QuadanixSymmetricKey; passwords arrive already encrypted by the API.

-- Adds an inactive, unverified client with an empty details row. Result: 2 registered (with Id), 1 the e-mail is taken.
CREATE OR ALTER PROCEDURE dbo.sp_ClientRegistration
    @FirstName nvarchar(150),
    @MiddleName nvarchar(150) = NULL,
    @LastName nvarchar(150),
    @Email nvarchar(256),
    @EncryptedPassword nvarchar(max),
    @UniqueId nvarchar(20)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    IF EXISTS (SELECT 1 FROM dbo.Clients c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email)
        SELECT 1 AS Result;
    ELSE
    BEGIN
        DECLARE @Id uniqueidentifier = NEWID();
        INSERT INTO dbo.Clients (Id, UniqueId, FirstName, MiddleName, LastName, Email, Password, Status, Isemailverified, CreatedBy, CreatedOn)
        VALUES (@Id,
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @UniqueId)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @FirstName)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), ISNULL(@MiddleName, N''))),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @LastName)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Email)),
            @EncryptedPassword, 0, 0, @Id, SYSUTCDATETIME());
        INSERT INTO dbo.ClientDetails (Id, ClientId, Phone, AlternatePhone, Age, Address, City, PostalCode, ProfilePhotoPath, Preferredlanguage,
            PetsDetails, Allergies, SensitiveTriggers, AdditionalDetails, CreatedBy, CreatedOn, Latitude, Longitude, OtherCommunicationNote, IsLookingForCaregvier)
        VALUES (NEWID(), @Id, ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), @Id, SYSUTCDATETIME(), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), N''), 0);
        SELECT 2 AS Result, @Id AS Id;
    END

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Replaces the client's codes of that type with a new one, valid for Settings.CodeExpiryMinutes.
CREATE OR ALTER PROCEDURE dbo.sp_InsertClientVerificationCode
    @ClientId uniqueidentifier,
    @VerificationCode nvarchar(50),
    @VerificationCodeType int
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Minutes int = ISNULL((SELECT TOP 1 s.CodeExpiryMinutes FROM dbo.Settings s ORDER BY s.Id), 10);

    DELETE FROM dbo.ClientVerificationCode WHERE ClientId = @ClientId AND VerificationCodeType = @VerificationCodeType;
    INSERT INTO dbo.ClientVerificationCode (Id, ClientId, VerificationCode, ExpirationDate, VerificationCodeType, CreatedBy, CreatedOn)
    VALUES (NEWID(), @ClientId, @VerificationCode, DATEADD(MINUTE, @Minutes, SYSUTCDATETIME()), @VerificationCodeType, @ClientId, SYSUTCDATETIME());
END
GO

-- Result: 0 activated (with the client's columns), 1 no such client, 2 no valid code, 3 wrong code.
CREATE OR ALTER PROCEDURE dbo.sp_ActivateClientUser
    @Email nvarchar(256),
    @VerificationCode nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Id uniqueidentifier =
        (SELECT TOP 1 c.Id FROM dbo.Clients c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email);
    DECLARE @Code nvarchar(50) =
        (SELECT TOP 1 vc.VerificationCode FROM dbo.ClientVerificationCode vc
         WHERE vc.ClientId = @Id AND vc.VerificationCodeType = 1 AND vc.ExpirationDate > SYSUTCDATETIME()
         ORDER BY vc.ExpirationDate DESC);

    IF @Id IS NULL
        SELECT 1 AS Result;
    ELSE IF @Code IS NULL
        SELECT 2 AS Result;
    ELSE IF @Code <> @VerificationCode
        SELECT 3 AS Result;
    ELSE
    BEGIN
        UPDATE dbo.Clients SET Isemailverified = 1, Status = 1, UpdatedBy = @Id, UpdatedOn = SYSUTCDATETIME() WHERE Id = @Id;
        DELETE FROM dbo.ClientVerificationCode WHERE ClientId = @Id AND VerificationCodeType = 1;
        SELECT 0 AS Result, c.Id,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.MiddleName)) AS MiddleName,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email
        FROM dbo.Clients c WHERE c.Id = @Id;
    END

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- ResultCode: 0 with the client and its valid code (NULL when none), 1 no such client,
-- 2 already active, 3 the same code was asked for and none is valid.
CREATE OR ALTER PROCEDURE dbo.sp_SendClientActivationCode
    @Email nvarchar(256),
    @IsSameCodeSend bit
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Id uniqueidentifier, @Verified bit;
    SELECT TOP 1 @Id = c.Id, @Verified = c.Isemailverified
    FROM dbo.Clients c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email;
    DECLARE @Code nvarchar(50) =
        (SELECT TOP 1 vc.VerificationCode FROM dbo.ClientVerificationCode vc
         WHERE vc.ClientId = @Id AND vc.VerificationCodeType = 1 AND vc.ExpirationDate > SYSUTCDATETIME()
         ORDER BY vc.ExpirationDate DESC);

    IF @Id IS NULL
        SELECT 1 AS ResultCode;
    ELSE IF @Verified = 1
        SELECT 2 AS ResultCode;
    ELSE IF @IsSameCodeSend = 1 AND @Code IS NULL
        SELECT 3 AS ResultCode;
    ELSE
        SELECT 0 AS ResultCode, c.Id AS ClientId,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
               @Code AS VerificationCode
        FROM dbo.Clients c WHERE c.Id = @Id;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Stores @GeneratedCode as the client's reset code, or with @IsSameCodeSend = 1 returns the one
-- still valid. ResultCode: 0 with the code to send, 1 no such client, 2 no valid code to resend.
CREATE OR ALTER PROCEDURE dbo.sp_SendClientPasswordResetCode
    @Email nvarchar(256),
    @IsSameCodeSend bit,
    @GeneratedCode nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Id uniqueidentifier =
        (SELECT TOP 1 c.Id FROM dbo.Clients c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email);
    DECLARE @Code nvarchar(50) =
        (SELECT TOP 1 vc.VerificationCode FROM dbo.ClientVerificationCode vc
         WHERE vc.ClientId = @Id AND vc.VerificationCodeType = 2 AND vc.ExpirationDate > SYSUTCDATETIME()
         ORDER BY vc.ExpirationDate DESC);

    IF @Id IS NULL
        SELECT 1 AS ResultCode;
    ELSE IF @IsSameCodeSend = 1 AND @Code IS NULL
        SELECT 2 AS ResultCode;
    ELSE
    BEGIN
        IF @IsSameCodeSend = 0
        BEGIN
            EXEC dbo.sp_InsertClientVerificationCode @ClientId = @Id, @VerificationCode = @GeneratedCode, @VerificationCodeType = 2;
            SET @Code = @GeneratedCode;
        END
        SELECT 0 AS ResultCode, c.Id AS ClientId,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
               @Code AS VerificationCode
        FROM dbo.Clients c WHERE c.Id = @Id;
    END

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- ResultCode: 2 changed, 0 no such client, 1 no valid reset code, -2 wrong code.
CREATE OR ALTER PROCEDURE dbo.sp_ResetClientPassword
    @Email nvarchar(256),
    @EncryptedPassword nvarchar(max),
    @VerificationCode nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    DECLARE @Id uniqueidentifier =
        (SELECT TOP 1 c.Id FROM dbo.Clients c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email);
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    DECLARE @Code nvarchar(50) =
        (SELECT TOP 1 vc.VerificationCode FROM dbo.ClientVerificationCode vc
         WHERE vc.ClientId = @Id AND vc.VerificationCodeType = 2 AND vc.ExpirationDate > SYSUTCDATETIME()
         ORDER BY vc.ExpirationDate DESC);

    IF @Id IS NULL
        SELECT 0 AS ResultCode;
    ELSE IF @Code IS NULL
        SELECT 1 AS ResultCode;
    ELSE IF @Code <> ISNULL(@VerificationCode, N'')
        SELECT -2 AS ResultCode;
    ELSE
    BEGIN
        UPDATE dbo.Clients SET Password = @EncryptedPassword, UpdatedBy = @Id, UpdatedOn = SYSUTCDATETIME() WHERE Id = @Id;
        DELETE FROM dbo.ClientVerificationCode WHERE ClientId = @Id AND VerificationCodeType = 2;
        SELECT 2 AS ResultCode;
    END
END
GO

-- An unknown e-mail gives one table with Result 0. A known one gives T0 the client, T1 the status
-- of each agency lead the client created, T2 Result 1.
CREATE OR ALTER PROCEDURE dbo.sp_GetClientLoginData
    @Email nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Id uniqueidentifier =
        (SELECT TOP 1 c.Id FROM dbo.Clients c WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email
         ORDER BY CASE WHEN c.Status = 2 THEN 1 ELSE 0 END);

    IF @Id IS NULL
    BEGIN
        SELECT 0 AS Result;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
        RETURN;
    END

    SELECT c.Id,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email,
           c.Password, c.Isemailverified, c.Status,
           TRY_CONVERT(int, CONVERT(nvarchar(20), DECRYPTBYKEY(cd.Age))) AS Age,
           cd.Gender,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Address)) AS Address,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.City)) AS City,
           cd.StateId, cd.CountryId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PostalCode)) AS PostalCode,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath)) AS ProfilePhotoPath,
           CAST(CASE WHEN c.InvitationStatus = 1 THEN 1 ELSE 0 END AS bit) AS HasInvitationAccepted,
           cd.IsIndependentClient, cd.IsAssociatedClient,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.ClientPlanDetails p
                                  WHERE p.ClientId = c.Id AND p.Status = 1 AND p.ExpiryDate > SYSUTCDATETIME())
                THEN 1 ELSE 0 END AS bit) AS IsSubscriptionActive
    FROM dbo.Clients c
    LEFT JOIN dbo.ClientDetails cd ON cd.ClientId = c.Id
    WHERE c.Id = @Id;

    SELECT CAST(al.LeadStatus AS int) AS LeadStatus
    FROM dbo.AgencyLead al
    WHERE al.CreatedBy = @Id AND ISNULL(al.Status, 1) <> 2;

    SELECT 1 AS Result;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
