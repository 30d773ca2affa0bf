-- Caregivers: registration, activation, sign-in, password reset and the lookups the API shares
-- (unique codes, a caregiver or client by id or e-mail). Personal data is stored encrypted with
-- QuadanixSymmetricKey; passwords arrive already encrypted by the API.

-- Whether a unique code is taken by a caregiver (@UserType 1) or a client (2).
CREATE OR ALTER PROCEDURE dbo.sp_CheckUniqueCodeExists
    @UniqueCode nvarchar(20),
    @UserType int
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT CAST(CASE
        WHEN @UserType = 1 AND EXISTS (SELECT 1 FROM dbo.Caregivers c WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) = @UniqueCode) THEN 1
        WHEN @UserType = 2 AND EXISTS (SELECT 1 FROM dbo.Clients c WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) = @UniqueCode) THEN 1
        ELSE 0 END AS bit) AS IsExists;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Adds an inactive, unverified caregiver. StatusCode: 1 added, 0 the e-mail is already registered.
CREATE OR ALTER PROCEDURE dbo.sp_CaregiverRegistration
    @FirstName nvarchar(150),
    @MiddleName nvarchar(150) = NULL,
    @LastName nvarchar(150),
    @Email nvarchar(256),
    @Password nvarchar(max),
    @UniqueId nvarchar(20)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    IF EXISTS (SELECT 1 FROM dbo.Caregivers c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email)
        SELECT 0 AS StatusCode, CAST(NULL AS uniqueidentifier) AS Id;
    ELSE
    BEGIN
        DECLARE @Id uniqueidentifier = NEWID();
        INSERT INTO dbo.Caregivers (Id, UniqueId, FirstName, MiddleName, LastName, Email, Password, Isemailverified, Status, CreatedBy, CreatedOn)
        VALUES (@Id,
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @UniqueId)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @FirstName)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @MiddleName)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @LastName)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Email)),
            @Password, 0, 0, @Id, SYSUTCDATETIME());
        SELECT 1 AS StatusCode, @Id AS Id;
    END

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Replaces the caregiver's codes of that type with a new one, valid for Settings.CodeExpiryMinutes.
CREATE OR ALTER PROCEDURE dbo.sp_InsertCaregiverVerificationCode
    @CaregiverId uniqueidentifier,
    @VerificationCode nvarchar(50),
    @VerificationCodeType tinyint
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Minutes int = ISNULL((SELECT TOP 1 s.CodeExpiryMinutes FROM dbo.Settings s ORDER BY s.Id), 10);

    DELETE FROM dbo.CaregiverVerificationCodes WHERE CaregiverId = @CaregiverId AND Verificationcodetype = @VerificationCodeType;
    INSERT INTO dbo.CaregiverVerificationCodes (Id, CaregiverId, Verificationcode, Verificationcodetype, Expirationdate)
    VALUES (NEWID(), @CaregiverId, @VerificationCode, @VerificationCodeType, DATEADD(MINUTE, @Minutes, SYSUTCDATETIME()));
END
GO

-- StatusCode: 1 activated, 0 no such caregiver, -1 no valid activation code, -2 wrong code.
CREATE OR ALTER PROCEDURE dbo.sp_ActivateCaregiver
    @Email nvarchar(256),
    @VerificationCode nvarchar(50)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Id uniqueidentifier =
        (SELECT TOP 1 c.Id FROM dbo.Caregivers c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email);
    DECLARE @Code nvarchar(50) =
        (SELECT TOP 1 vc.Verificationcode FROM dbo.CaregiverVerificationCodes vc
         WHERE vc.CaregiverId = @Id AND vc.Verificationcodetype = 1 AND vc.Expirationdate > SYSUTCDATETIME()
         ORDER BY vc.Expirationdate DESC);

    IF @Id IS NULL
        SELECT 0 AS StatusCode;
    ELSE IF @Code IS NULL
        SELECT -1 AS StatusCode;
    ELSE IF @Code <> @VerificationCode
        SELECT -2 AS StatusCode;
    ELSE
    BEGIN
        UPDATE dbo.Caregivers SET Isemailverified = 1, Status = 1, UpdatedBy = @Id, UpdatedOn = SYSUTCDATETIME() WHERE Id = @Id;
        DELETE FROM dbo.CaregiverVerificationCodes WHERE CaregiverId = @Id AND Verificationcodetype = 1;
        SELECT 1 AS StatusCode, c.Id,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
               CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email
        FROM dbo.Caregivers c WHERE c.Id = @Id;
    END

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- One caregiver by id or by e-mail, deleted ones included (callers read Status).
CREATE OR ALTER PROCEDURE dbo.sp_GetCaregiversById
    @Id uniqueidentifier = NULL,
    @Email nvarchar(256) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT TOP 1 c.Id,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.MiddleName)) AS MiddleName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), NULLIF(CONVERT(nvarchar(400), DECRYPTBYKEY(c.MiddleName)), N''),
                     CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS CaregiverFullName,
           c.Password, c.Status, c.Isemailverified
    FROM dbo.Caregivers c
    WHERE (@Id IS NOT NULL AND c.Id = @Id)
       OR (@Id IS NULL AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email)
    ORDER BY CASE WHEN c.Status = 2 THEN 1 ELSE 0 END;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- One client by id or by e-mail, deleted ones included (callers read Status).
CREATE OR ALTER PROCEDURE dbo.sp_GetClientsById
    @Id uniqueidentifier = NULL,
    @Email nvarchar(256) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT TOP 1 c.Id,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.MiddleName)) AS MiddleName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), NULLIF(CONVERT(nvarchar(400), DECRYPTBYKEY(c.MiddleName)), N''),
                     CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientFullName,
           c.Password, c.Status, c.Isemailverified AS IsEmailVerified
    FROM dbo.Clients c
    WHERE (@Id IS NOT NULL AND c.Id = @Id)
       OR (@Id IS NULL AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email)
    ORDER BY CASE WHEN c.Status = 2 THEN 1 ELSE 0 END;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- StatusCode: 1 changed, 0 no such caregiver, -1 no valid reset code, -3 wrong code.
CREATE OR ALTER PROCEDURE dbo.sp_ResetCaregiverPassword
    @Email nvarchar(256),
    @VerificationCode nvarchar(50),
    @EncryptedPassword nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Id uniqueidentifier =
        (SELECT TOP 1 c.Id FROM dbo.Caregivers c WHERE c.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email);
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    DECLARE @Code nvarchar(50) =
        (SELECT TOP 1 vc.Verificationcode FROM dbo.CaregiverVerificationCodes vc
         WHERE vc.CaregiverId = @Id AND vc.Verificationcodetype = 2 AND vc.Expirationdate > SYSUTCDATETIME()
         ORDER BY vc.Expirationdate DESC);

    IF @Id IS NULL
        SELECT 0 AS StatusCode;
    ELSE IF @Code IS NULL
        SELECT -1 AS StatusCode;
    ELSE IF @Code <> @VerificationCode
        SELECT -3 AS StatusCode;
    ELSE
    BEGIN
        UPDATE dbo.Caregivers SET Password = @EncryptedPassword, UpdatedBy = @Id, UpdatedOn = SYSUTCDATETIME() WHERE Id = @Id;
        DELETE FROM dbo.CaregiverVerificationCodes WHERE CaregiverId = @Id AND Verificationcodetype = 2;
        SELECT 1 AS StatusCode;
    END
END
GO

-- T0 the caregiver; T1 profile; T2 the CDN settings; T3-T5 agency counts. T1-T5 always hold a
-- row when T0 does.
CREATE OR ALTER PROCEDURE dbo.sp_CaregiverLogin
    @Email nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Id uniqueidentifier =
        (SELECT TOP 1 c.Id FROM dbo.Caregivers c WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) = @Email
         ORDER BY CASE WHEN c.Status = 2 THEN 1 ELSE 0 END);

    SELECT c.Id, c.Password, c.Status, c.Isemailverified AS IsEmailVerified,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email
    FROM dbo.Caregivers c WHERE c.Id = @Id;

    SELECT CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath)) AS ProfilePhotoPath, cd.Gender,
           cd.IsIndependentCaregiver, cd.IsAssociatedCaregiver, ISNULL(cd.IsCheckerVerified, 0) AS IsCheckerVerified,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Address)) AS Address,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.City)) AS City,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PostalCode)) AS PostalCode,
           cd.StateId, cd.CountryId
    FROM dbo.Caregivers c
    LEFT JOIN dbo.CaregiversDetails cd ON cd.CaregiverId = c.Id
    WHERE c.Id = @Id;

    SELECT TOP 1 s.Cdnurl, s.CaregiverProfilePicForlderName FROM dbo.Settings s ORDER BY s.Id;

    SELECT COUNT(*) AS IsAgencyLeadCreated FROM dbo.AgencyLead al WHERE al.CreatedBy = @Id AND ISNULL(al.Status, 1) <> 2;

    SELECT COUNT(*) AS IsRequestedForAgency FROM dbo.CaregiversAssociatedAgencies ca
    WHERE ca.CaregiversId = @Id AND ca.ApprovalStatus = 0 AND ISNULL(ca.Status, 1) <> 2;

    SELECT COUNT(*) AS IsAssociatedwithAnyAgency FROM dbo.CaregiversAssociatedAgencies ca
    WHERE ca.CaregiversId = @Id AND ca.ApprovalStatus = 1 AND ca.Status = 1;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Active agencies whose name contains @SearchText (all when it is NULL).
CREATE OR ALTER PROCEDURE dbo.sp_GetAllAgencyListForCaregiver
    @SearchText nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT a.Id AS AgencyId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(a.City)) AS City
    FROM dbo.Agencies a
    WHERE a.Status = 1
      AND (@SearchText IS NULL OR CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) LIKE N'%' + @SearchText + N'%')
    ORDER BY AgencyName;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
