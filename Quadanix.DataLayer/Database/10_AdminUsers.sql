-- Administrators: sign-in, password reset codes and invitations. Names, e-mail and phone are
-- stored encrypted with QuadanixSymmetricKey; passwords arrive already encrypted by the API.

CREATE OR ALTER PROCEDURE dbo.sp_GetAdminUserDataForLogin
    @Email nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @UserId uniqueidentifier =
        (SELECT TOP 1 au.Id FROM dbo.AdminUsers au
         WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) = @Email
         ORDER BY CASE WHEN au.Status = 2 THEN 1 ELSE 0 END);

    SELECT au.Id,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName)) AS LastName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) AS Email,
           au.Password, au.Status, au.RoleId, ar.RoleName, au.ProfileImagePath,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.SupportTickets st WHERE st.ViewByAdmin = 0 AND st.Status <> 2)
                THEN 1 ELSE 0 END AS bit) AS IsAnyNewSupportTicket
    FROM dbo.AdminUsers au
    JOIN dbo.AdminRoles ar ON ar.Id = au.RoleId
    WHERE au.Id = @UserId;

    SELECT m.Id AS MenuId, m.Menuname AS MenuName, m.DisplayName AS MenuDisplayName,
           p.CanView, p.CanAdd, p.CanEdit, p.CanDelete
    FROM dbo.AdminUsers au
    JOIN dbo.AdminRolePermission p ON p.RoleId = au.RoleId
    JOIN dbo.AdminMenu m ON m.Id = p.MenuId
    WHERE au.Id = @UserId AND m.Status = 1
    ORDER BY m.MenuOrder;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- T0: the user and the reset code still valid at @CurrentDate (NULL when none);
-- T1: that code again. @ReturnCode -1 when no active user has the e-mail.
CREATE OR ALTER PROCEDURE dbo.sp_GetAdminUserVerificationCodeByEmail
    @Email nvarchar(256),
    @CurrentDate datetime2,
    @Verificationcodetype tinyint,
    @ReturnCode int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @UserId uniqueidentifier =
        (SELECT TOP 1 au.Id FROM dbo.AdminUsers au
         WHERE CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) = @Email AND au.Status <> 2);

    IF @UserId IS NULL
    BEGIN
        SET @ReturnCode = -1;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
        RETURN;
    END

    DECLARE @Code nvarchar(50) =
        (SELECT TOP 1 vc.Verificationcode FROM dbo.AdminUserVerificationCodes vc
         WHERE vc.Userid = @UserId AND vc.Verificationcodetype = @Verificationcodetype AND vc.Expirationdate > @CurrentDate
         ORDER BY vc.Expirationdate DESC);

    SELECT au.Id AS UserId,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)) AS FirstName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName)) AS LastName,
           @Code AS Verificationcode
    FROM dbo.AdminUsers au
    WHERE au.Id = @UserId;

    SELECT @Code AS Verificationcode;

    SET @ReturnCode = 1;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

CREATE OR ALTER PROCEDURE dbo.sp_CheckAdminUserExistsByEmail
    @Email nvarchar(256),
    @ReturnCode int OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @UserId uniqueidentifier =
        (SELECT TOP 1 au.Id FROM dbo.AdminUsers au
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

-- Renews a pending invitation and returns what its e-mail needs. Result: 1 renewed, -1 no such
-- user, -2 the invitation was already accepted.
CREATE OR ALTER PROCEDURE dbo.sp_GetAdminUserDataForResendInvitation
    @UserId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;

    IF NOT EXISTS (SELECT 1 FROM dbo.AdminUsers WHERE Id = @UserId AND Status <> 2)
    BEGIN
        SELECT -1 AS Result;
        RETURN;
    END

    IF EXISTS (SELECT 1 FROM dbo.AdminUsers WHERE Id = @UserId AND InvitationStatus = 1)
    BEGIN
        SELECT -2 AS Result;
        RETURN;
    END

    DECLARE @Hours int, @Link nvarchar(max);
    SELECT TOP 1 @Hours = ISNULL(s.AdminUserInvitationExpiryHours, 48), @Link = s.AdminUserSetPasswordLink
    FROM dbo.Settings s ORDER BY s.Id;

    UPDATE dbo.AdminUsers
    SET InvitationStatus = 0, InvitationExpiryDate = DATEADD(HOUR, @Hours, SYSUTCDATETIME()), UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @UserId;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT 1 AS Result,
           CONCAT(CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)), N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName))) AS UserName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(au.Email)) AS Email,
           @Link AS InvitationLink
    FROM dbo.AdminUsers au
    WHERE au.Id = @UserId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
