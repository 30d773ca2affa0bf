-- Agency staff: sign-in, password reset codes, invitations, and the agency's management of its
-- users. Names, e-mail and phone are stored encrypted with QuadanixSymmetricKey.

CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyUserDataForLogin
    @Email nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @UserId uniqueidentifier =
        (SELECT TOP 1 au.Id FROM dbo.AgencyUsers au
         WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) = @Email
         ORDER BY CASE WHEN au.Status = 2 THEN 1 ELSE 0 END);

    SELECT au.Id,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName)) AS LastName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) AS Email,
           au.Password, CAST(au.Status AS int) AS Status, au.RoleId, ar.RoleName, au.ProfileImagePath,
           au.AgencyId, CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName,
           CASE WHEN a.Status = 1 THEN 1 ELSE 0 END AS IsAgencyActive
    FROM dbo.AgencyUsers au
    JOIN dbo.Agencies a ON a.Id = au.AgencyId
    JOIN dbo.AgencyRoles ar ON ar.Id = au.RoleId
    WHERE au.Id = @UserId;

    SELECT m.Id AS MenuId, m.Menuname AS MenuName, m.DisplayName AS MenuDisplayName,
           p.CanView, p.CanAdd, p.CanEdit, p.CanDelete
    FROM dbo.AgencyUsers au
    JOIN dbo.AgencyRolePermission p ON p.RoleId = au.RoleId
    JOIN dbo.AgencyMenu m ON m.Id = p.MenuId
    WHERE au.Id = @UserId AND m.Status = 1
    ORDER BY m.MenuOrder;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- T0: the user and the reset code still valid at @CurrentDate (NULL when none);
-- T1: that code again. @ReturnCode -1 when no active user has the e-mail.
CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyUserVerificationCodeByEmail
    @Email nvarchar(256),
    @CurrentDate datetime2,
    @Verificationcodetype tinyint,
    @ReturnCode int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @UserId uniqueidentifier =
        (SELECT TOP 1 au.Id FROM dbo.AgencyUsers au
         WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) = @Email AND au.Status <> 2);

    IF @UserId IS NULL
    BEGIN
        SET @ReturnCode = -1;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
        RETURN;
    END

    DECLARE @Code nvarchar(50) =
        (SELECT TOP 1 vc.Verificationcode FROM dbo.AgencyUserVerificationCodes vc
         WHERE vc.Userid = @UserId AND vc.Verificationcodetype = @Verificationcodetype AND vc.Expirationdate > @CurrentDate
         ORDER BY vc.Expirationdate DESC);

    SELECT au.Id AS UserId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName)) AS LastName,
           @Code AS Verificationcode
    FROM dbo.AgencyUsers au
    WHERE au.Id = @UserId;

    SELECT @Code AS Verificationcode;

    SET @ReturnCode = 1;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

CREATE OR ALTER PROCEDURE dbo.sp_CheckAgencyUserExistsByEmail
    @Email nvarchar(256),
    @ReturnCode int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @UserId uniqueidentifier =
        (SELECT TOP 1 au.Id FROM dbo.AgencyUsers au
         WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) = @Email AND au.Status <> 2);

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    IF @UserId IS NULL
    BEGIN
        SET @ReturnCode = -1;
        RETURN;
    END

    SELECT @UserId AS UserId;
    SET @ReturnCode = 1;
END
GO

-- Renews a pending invitation. @Id is the agency user, or with @IsSuperAdmin = 1 the agency whose
-- administrator is invited. Result: 1 renewed, -1 no such user, -2 already accepted.
CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyUserDetailsForResendInvitation
    @Id uniqueidentifier,
    @IsSuperAdmin bit = 0
AS
BEGIN
    SET NOCOUNT ON;

    DECLARE @UserId uniqueidentifier =
        CASE WHEN @IsSuperAdmin = 1
             THEN (SELECT TOP 1 au.Id FROM dbo.AgencyUsers au WHERE au.AgencyId = @Id AND au.IsAgencyAdmin = 1 AND au.Status <> 2 ORDER BY au.CreatedOn)
             ELSE (SELECT au.Id FROM dbo.AgencyUsers au WHERE au.Id = @Id AND au.Status <> 2)
        END;

    IF @UserId IS NULL
    BEGIN
        SELECT -1 AS Result;
        RETURN;
    END

    IF EXISTS (SELECT 1 FROM dbo.AgencyUsers WHERE Id = @UserId AND InvitationStatus = 1)
    BEGIN
        SELECT -2 AS Result;
        RETURN;
    END

    DECLARE @Hours int, @Link nvarchar(max);
    SELECT TOP 1 @Hours = ISNULL(s.AgencyUserInvitationExpiryHours, 48), @Link = s.AgencyUserSetPasswordLink
    FROM dbo.Settings s ORDER BY s.Id;

    UPDATE dbo.AgencyUsers
    SET InvitationStatus = 0, InvitationExpiryDate = DATEADD(HOUR, @Hours, SYSUTCDATETIME()), UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @UserId;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT 1 AS Result, au.Id AS UserId,
           CONCAT(CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)), N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName))) AS UserName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) AS Email,
           CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName,
           @Link AS InvitationLink
    FROM dbo.AgencyUsers au
    JOIN dbo.Agencies a ON a.Id = au.AgencyId
    WHERE au.Id = @UserId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyUserById
    @Id uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT au.Id,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName)) AS LastName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) AS Email,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.Phone)) AS Phone,
           au.RoleId, ar.RoleName, au.Status, au.InvitationStatus, au.ProfileImagePath,
           CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName
    FROM dbo.AgencyUsers au
    JOIN dbo.Agencies a ON a.Id = au.AgencyId
    JOIN dbo.AgencyRoles ar ON ar.Id = au.RoleId
    WHERE au.Id = @Id AND au.Status <> 2;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- One page of an agency's users. @Filters is GridBinder's condition on the aliases au and ar;
-- @SortOrder is "<column> Asc|Desc" on a column of the result.
CREATE OR ALTER PROCEDURE dbo.sp_GetAllAgencyUserList
    @PageNumber int,
    @PageSize int,
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Order nvarchar(200) = N'CreatedOn DESC';
    IF (@SortOrder LIKE N'[A-Za-z]% Asc' OR @SortOrder LIKE N'[A-Za-z]% Desc')
        AND LEFT(@SortOrder, CHARINDEX(N' ', @SortOrder + N' ') - 1) IN (N'FirstName', N'LastName', N'Email', N'Phone', N'RoleName', N'Status', N'CreatedOn')
        SET @Order = @SortOrder;

    DECLARE @Where nvarchar(max) = N'au.AgencyId = @AgencyId AND au.Status <> 2';
    IF ISNULL(@Filters, N'') <> N'' SET @Where += N' AND (' + @Filters + N')';
    IF ISNULL(@CustomSearch, N'') <> N''
        SET @Where += N' AND (CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)) LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName)) LIKE @Search'
            + N' OR CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(au.Phone)) LIKE @Search)';

    DECLARE @Sql nvarchar(max) = N'
        SELECT * FROM (
            SELECT au.Id,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)) AS FirstName,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName)) AS LastName,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) AS Email,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(au.Phone)) AS Phone,
                   au.RoleId, ar.RoleName, au.Status, au.InvitationStatus, au.CreatedOn
            FROM dbo.AgencyUsers au
            JOIN dbo.AgencyRoles ar ON ar.Id = au.RoleId
            WHERE ' + @Where + N') list
        ORDER BY ' + @Order + N'
        OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
        SELECT COUNT(*) FROM dbo.AgencyUsers au JOIN dbo.AgencyRoles ar ON ar.Id = au.RoleId WHERE ' + @Where + N';';

    DECLARE @Search nvarchar(210) = N'%' + @CustomSearch + N'%';
    EXEC sp_executesql @Sql, N'@AgencyId uniqueidentifier, @Search nvarchar(210), @PageNumber int, @PageSize int',
        @AgencyId = @AgencyId, @Search = @Search,
        @PageNumber = @PageNumber, @PageSize = @PageSize;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Adds an agency user who must set a password through the invitation link. Result: 1 added,
-- -1 e-mail already used, -2 no such agency, -3 no such role in the agency.
CREATE OR ALTER PROCEDURE dbo.sp_InsertAgencyUser
    @FirstName nvarchar(150),
    @LastName nvarchar(150),
    @Email nvarchar(256),
    @RoleId int,
    @Phone nvarchar(20) = NULL,
    @CreatedBy uniqueidentifier,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    IF EXISTS (SELECT 1 FROM dbo.AgencyUsers au WHERE au.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) = @Email)
        SELECT -1 AS Result, CAST(NULL AS uniqueidentifier) AS NewUserId;
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.Agencies WHERE Id = @AgencyId AND Status <> 2)
        SELECT -2 AS Result, CAST(NULL AS uniqueidentifier) AS NewUserId;
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.AgencyRoles WHERE Id = @RoleId AND AgencyId = @AgencyId AND ISNULL(Status, 1) <> 2)
        SELECT -3 AS Result, CAST(NULL AS uniqueidentifier) AS NewUserId;
    ELSE
    BEGIN
        DECLARE @NewUserId uniqueidentifier = NEWID(), @Hours int, @Link nvarchar(max);
        SELECT TOP 1 @Hours = ISNULL(s.AgencyUserInvitationExpiryHours, 48), @Link = s.AgencyUserSetPasswordLink
        FROM dbo.Settings s ORDER BY s.Id;

        INSERT INTO dbo.AgencyUsers (Id, AgencyId, FirstName, LastName, Email, Phone, Password, RoleId, IsAgencyAdmin,
            Status, InvitationStatus, InvitationExpiryDate, CreatedBy, CreatedOn)
        VALUES (@NewUserId, @AgencyId,
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @FirstName)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @LastName)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Email)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Phone)),
            NULL, @RoleId, 0, 0, 0, DATEADD(HOUR, @Hours, SYSUTCDATETIME()), @CreatedBy, SYSUTCDATETIME());

        SELECT 1 AS Result, @NewUserId AS NewUserId,
               CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName, @Link AS InvitationLink
        FROM dbo.Agencies a WHERE a.Id = @AgencyId;
    END

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- @ReturnCode: 1 updated, -1 no such user, -2 the e-mail belongs to another user.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateAgencyUser
    @Id uniqueidentifier,
    @FirstName nvarchar(150),
    @LastName nvarchar(150),
    @Email nvarchar(256),
    @RoleId int,
    @Phone nvarchar(20) = NULL,
    @UpdatedBy uniqueidentifier,
    @ReturnCode int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    IF NOT EXISTS (SELECT 1 FROM dbo.AgencyUsers WHERE Id = @Id AND Status <> 2)
        SET @ReturnCode = -1;
    ELSE IF EXISTS (SELECT 1 FROM dbo.AgencyUsers au WHERE au.Id <> @Id AND au.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) = @Email)
        SET @ReturnCode = -2;
    ELSE
    BEGIN
        UPDATE dbo.AgencyUsers
        SET FirstName = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @FirstName)),
            LastName = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @LastName)),
            Email = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Email)),
            Phone = ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Phone)),
            RoleId = @RoleId, UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
        WHERE Id = @Id;
        SET @ReturnCode = 1;
    END

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Sets a user's status (0 inactive, 1 active, 2 deleted). Returns 1, or -1 when no such user.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateAgencyUserStatus
    @Status int,
    @Id uniqueidentifier,
    @UpdatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM dbo.AgencyUsers WHERE Id = @Id AND Status <> 2)
        RETURN -1;

    UPDATE dbo.AgencyUsers
    SET Status = @Status, UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @Id;
    RETURN 1;
END
GO
