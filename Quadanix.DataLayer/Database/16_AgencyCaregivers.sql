-- An agency's caregivers: grid and export, details, availability, approval and link status,
-- unlinking, finding and associating caregivers, app invitations. Personal data is stored
-- encrypted with QuadanixSymmetricKey.

-- One page of the agency's caregivers. @Filters is GridBinder's condition on the aliases cg, cgd,
-- ca and cName; @SortOrder is "<column> Asc|Desc" on a column of the result.
CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyAllCareGiverList
    @PageNumber int,
    @PageSize int,
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    EXEC dbo.sp_ExportAgencyCaregiverData @CustomSearch = @CustomSearch, @Filters = @Filters, @SortOrder = @SortOrder,
        @AgencyId = @AgencyId, @PageNumber = @PageNumber, @PageSize = @PageSize;
END
GO

-- The agency's caregivers with the grid's filters and sort: the Excel export, or with
-- @PageNumber one page and the total.
CREATE OR ALTER PROCEDURE dbo.sp_ExportAgencyCaregiverData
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
        AND LEFT(@SortOrder, CHARINDEX(N' ', @SortOrder + N' ') - 1) IN (N'UniqueId', N'CaregiverName', N'Email', N'Phone', N'Status', N'ApprovalStatus', N'TotalPairedClient', N'CreatedOn')
        SET @Order = @SortOrder;

    DECLARE @Where nvarchar(max) = N'ca.AgencyId = @AgencyId AND ISNULL(ca.Status, 1) <> 2 AND cg.Status <> 2';
    IF ISNULL(@Filters, N'') <> N'' SET @Where += N' AND (' + @Filters + N')';
    IF ISNULL(@CustomSearch, N'') <> N'' SET @Where += N' AND (cName.CaregiverName LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(cg.Email)) LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(cg.UniqueId)) LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Phone)) LIKE @Search)';

    DECLARE @From nvarchar(max) = N'
            FROM dbo.CaregiversAssociatedAgencies ca
            JOIN dbo.Caregivers cg ON cg.Id = ca.CaregiversId
            LEFT JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = cg.Id
            CROSS APPLY (SELECT CONCAT_WS(N'' '', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), NULLIF(CONVERT(nvarchar(400), DECRYPTBYKEY(cg.MiddleName)), N''''), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName) cName
            WHERE ' + @Where;
    DECLARE @Rows nvarchar(max) = N'SELECT ca.Id, cg.Id AS CaregiverId, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.UniqueId)) AS UniqueId, cName.CaregiverName,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(cg.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Phone)) AS Phone, ISNULL(ca.Status, 0) AS Status, ca.ApprovalStatus,
                   ca.StatusReason, ca.ApprovalReason, ca.CreatedOn,
                   (SELECT COUNT(*) FROM dbo.ClientPairingDetails p WHERE p.CaregiverId = cg.Id AND p.PairingStauts = 1) AS TotalPairedClient' + @From;
    DECLARE @Sql nvarchar(max) = CASE WHEN @PageNumber IS NULL
        THEN N'SELECT UniqueId AS [Unique Id], CaregiverName AS [Caregiver Name], Email, Phone,
               CASE Status WHEN 1 THEN N''Active'' ELSE N''Inactive'' END AS [Status],
               CASE ApprovalStatus WHEN 0 THEN N''Pending'' WHEN 1 THEN N''Approved'' WHEN 2 THEN N''Rejected'' WHEN 3 THEN N''Onboarding'' WHEN 4 THEN N''Unlinked'' END AS [Approval],
               CreatedOn AS [Added On]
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

-- @Id is the caregiver's link to the agency (or the caregiver). ResultCode 0 with the agency's
-- name and the caregiver, -1 when the caregiver is not linked to the agency.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateCaregiverApprovalStatus
    @Id uniqueidentifier,
    @ApprovalStatus int,
    @ApprovalReason nvarchar(max) = NULL,
    @UpdatedBy uniqueidentifier,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @LinkId uniqueidentifier, @CaregiverId uniqueidentifier;
    SELECT TOP 1 @LinkId = ca.Id, @CaregiverId = ca.CaregiversId FROM dbo.CaregiversAssociatedAgencies ca
    WHERE (ca.Id = @Id OR ca.CaregiversId = @Id) AND ca.AgencyId = @AgencyId AND ISNULL(ca.Status, 1) <> 2;

    IF @LinkId IS NULL
    BEGIN
        SELECT -1 AS ResultCode;
        RETURN;
    END

    UPDATE dbo.CaregiversAssociatedAgencies
    SET ApprovalStatus = @ApprovalStatus, ApprovalReason = @ApprovalReason,
        Status = CASE WHEN @ApprovalStatus = 1 THEN 1 ELSE Status END, UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @LinkId;

    IF @ApprovalStatus = 1
        UPDATE dbo.CaregiversDetails SET IsAssociatedCaregiver = 1 WHERE CaregiverId = @CaregiverId;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT 0 AS ResultCode, CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName, @CaregiverId AS CaregiverId FROM dbo.Agencies a WHERE a.Id = @AgencyId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Activates or deactivates the caregiver's link to the agency. Deactivating cancels their coming
-- meetings with the agency (T1: the clients). ResultCode 0, or -1 when not linked.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateCaregiverStatusAgainstAgency
    @Id uniqueidentifier,
    @Status tinyint,
    @StatusReason nvarchar(max) = NULL,
    @UpdatedBy uniqueidentifier,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @LinkId uniqueidentifier, @CaregiverId uniqueidentifier, @By uniqueidentifier = @UpdatedBy;
    SELECT TOP 1 @LinkId = ca.Id, @CaregiverId = ca.CaregiversId FROM dbo.CaregiversAssociatedAgencies ca
    WHERE (ca.Id = @Id OR ca.CaregiversId = @Id) AND ca.AgencyId = @AgencyId AND ISNULL(ca.Status, 1) <> 2;

    IF @LinkId IS NULL
    BEGIN
        SELECT -1 AS ResultCode;
        RETURN;
    END

    UPDATE dbo.CaregiversAssociatedAgencies
    SET Status = @Status, StatusReason = @StatusReason, UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @LinkId;

    IF @Status <> 0
    BEGIN
        SELECT 0 AS ResultCode, @CaregiverId AS CaregiverId;
        RETURN;
    END

    -- The caregiver's coming meetings with this agency are cancelled by the agency; T1 lists
    -- their clients for the notifications.
    DECLARE @Cancelled TABLE (ClientId uniqueidentifier);
    UPDATE dbo.Meetings
    SET MeetingStatus = 7, UpdatedBy = @By, UpdatedOn = SYSUTCDATETIME()
    OUTPUT inserted.ClientId INTO @Cancelled
    WHERE CaregiverId = @CaregiverId AND AgencyId = @AgencyId AND MeetingStatus IN (0, 1, 3) AND StartDateTime > SYSUTCDATETIME();

    SELECT 0 AS ResultCode, @CaregiverId AS CaregiverId;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT DISTINCT x.ClientId, CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName
    FROM @Cancelled x JOIN dbo.Clients c ON c.Id = x.ClientId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Unlinks the caregiver (@Id, or the link) from the agency and cancels their coming meetings with
-- it (T1: the clients). ResultCode 0, or -1 when not linked.
CREATE OR ALTER PROCEDURE dbo.sp_DeleteCaregiverAssociatedAgency
    @Id uniqueidentifier,
    @DeletedBy uniqueidentifier,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @LinkId uniqueidentifier, @CaregiverId uniqueidentifier, @By uniqueidentifier = @DeletedBy;
    SELECT TOP 1 @LinkId = ca.Id, @CaregiverId = ca.CaregiversId FROM dbo.CaregiversAssociatedAgencies ca
    WHERE (ca.Id = @Id OR ca.CaregiversId = @Id) AND ca.AgencyId = @AgencyId AND ISNULL(ca.Status, 1) <> 2;

    IF @LinkId IS NULL
    BEGIN
        SELECT -1 AS ResultCode;
        RETURN;
    END

    UPDATE dbo.CaregiversAssociatedAgencies
    SET Status = 2, ApprovalStatus = 4, UpdatedBy = @DeletedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @LinkId;

    -- The caregiver's coming meetings with this agency are cancelled by the agency; T1 lists
    -- their clients for the notifications.
    DECLARE @Cancelled TABLE (ClientId uniqueidentifier);
    UPDATE dbo.Meetings
    SET MeetingStatus = 7, UpdatedBy = @By, UpdatedOn = SYSUTCDATETIME()
    OUTPUT inserted.ClientId INTO @Cancelled
    WHERE CaregiverId = @CaregiverId AND AgencyId = @AgencyId AND MeetingStatus IN (0, 1, 3) AND StartDateTime > SYSUTCDATETIME();

    SELECT 0 AS ResultCode, @CaregiverId AS CaregiverId;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT DISTINCT x.ClientId, CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName
    FROM @Cancelled x JOIN dbo.Clients c ON c.Id = x.ClientId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- T0 the caregiver's profile as the agency sees it, T1 their agencies, T2 documents, T3
-- availability slots.
CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyCaregiverById
    @CaregiverId uniqueidentifier,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT cg.Id AS CaregiverId, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)) AS FirstName, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.UniqueId)) AS UniqueId, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.MiddleName)) AS MiddleName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName)) AS LastName, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Bio)) AS Bio, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Dob)) AS Dob, ISNULL(cgd.Gender, 0) AS Gender,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Phone)) AS ContactNumber, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.AlternatePhone)) AS AlternateContact, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Address)) AS StreetAddress,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.City)) AS City, ISNULL(cgd.StateId, 0) AS StateId, st.StateName, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.PostalCode)) AS PostalCode,
           ISNULL(cgd.CountryId, 0) AS CountryId, co.CountryName, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Experience)) AS Experience, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Expertise)) AS Expertise,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath)) AS ProfilePhoto, CONCAT(s.Cdnurl, s.CaregiverProfilePicForlderName, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath))) AS ProfilePhotoPath,
           ca.ApprovalStatus, ca.ApprovalReason, ca.Status AS AgencyStatus, ca.StatusReason AS AgencyStatusReason,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ResumeFileName)) AS ResumeFileName, CONCAT(s.Cdnurl, s.CaregiverDocumentFolderName, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ResumeFileName))) AS ResumeUrl,
           cgd.IsIndependentCaregiver, cgd.IsAssociatedCaregiver,
           (SELECT STRING_AGG(e.Name, N', ') FROM dbo.CaregiverAgeWorkeds w JOIN dbo.EnumLabelValues e ON e.GroupName = N'AgeGroup' AND e.Value = w.Agegroup
            WHERE w.Caregiverid = cg.Id) AS AgeGroups,
           cgd.IndependentScheduleType, cgd.AssociatedScheduleType, cgd.AssociatedHoursAvailablePerWeek, cgd.IndependentHoursAvailablePerWeek
    FROM dbo.Caregivers cg
    LEFT JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = cg.Id
    LEFT JOIN dbo.CaregiversAssociatedAgencies ca ON ca.CaregiversId = cg.Id AND ca.AgencyId = @AgencyId AND ISNULL(ca.Status, 1) <> 2
    LEFT JOIN dbo.States st ON st.StateId = cgd.StateId
    LEFT JOIN dbo.Countries co ON co.CountryId = cgd.CountryId
    OUTER APPLY (SELECT TOP 1 x.Cdnurl, x.CaregiverProfilePicForlderName, x.CaregiverDocumentFolderName FROM dbo.Settings x ORDER BY x.Id) s
    WHERE cg.Id = @CaregiverId AND cg.Status <> 2;

    SELECT ca.Id AS CaregiverAgencyId, ca.AgencyId, CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName
    FROM dbo.CaregiversAssociatedAgencies ca JOIN dbo.Agencies a ON a.Id = ca.AgencyId
    WHERE ca.CaregiversId = @CaregiverId AND ca.ApprovalStatus = 1 AND ISNULL(ca.Status, 1) <> 2;

    SELECT d.Id, d.Title, CONCAT(s.Cdnurl, s.CaregiverDocumentFolderName, d.DocPath) AS DocPath, CONVERT(nvarchar(10), d.DocType) AS DocType,
           d.DocPath AS DocumentName, d.CreatedOn AS UploadedDate, N'Caregiver' AS Uploadedby
    FROM dbo.CaregiversDocuments d
    OUTER APPLY (SELECT TOP 1 x.Cdnurl, x.CaregiverDocumentFolderName FROM dbo.Settings x ORDER BY x.Id) s
    WHERE d.CaregiverId = @CaregiverId AND ISNULL(d.Status, 1) = 1
    ORDER BY d.CreatedOn DESC;

    SELECT a.Id, CAST(a.Day AS int) AS Day, a.StartTime, a.EndTime, CAST(a.ProfileType AS int) AS ProfileType
    FROM dbo.CaregiversAvailabilities a WHERE a.CaregiverId = @CaregiverId ORDER BY a.Day, a.StartTime;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- The caregiver's availability for agency work.
CREATE OR ALTER PROCEDURE dbo.sp_GetCaregiverAvailabilityByCaregiverId
    @CaregiverId uniqueidentifier,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT CAST(a.Day AS int) AS Day, a.StartTime, a.EndTime
    FROM dbo.CaregiversAvailabilities a
    WHERE a.CaregiverId = @CaregiverId AND a.ProfileType = 2
    ORDER BY a.Day, a.StartTime;
END
GO

-- An active caregiver by unique id, for an agency to associate.
CREATE OR ALTER PROCEDURE dbo.sp_GetCaregiverByUniqueId
    @UniqueId nvarchar(20)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT TOP 1 cg.Id AS CaregiverId, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.UniqueId)) AS UniqueId,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.Email)) AS Email,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath)) AS ProfilePhoto
    FROM dbo.Caregivers cg
    LEFT JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = cg.Id
    WHERE cg.Status = 1 AND CONVERT(nvarchar(400), DECRYPTBYKEY(cg.UniqueId)) = @UniqueId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Links a caregiver to the agency, approved and active. ResultCode 0 with the agency's name,
-- -1 already linked, -2 no such caregiver, -3 the caregiver is not verified or not active.
CREATE OR ALTER PROCEDURE dbo.sp_AssociateCaregiverWithAgencyByAdmin
    @CaregiverId uniqueidentifier,
    @AgencyId uniqueidentifier,
    @CreatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM dbo.Caregivers WHERE Id = @CaregiverId AND Status <> 2)
        SELECT -2 AS ResultCode;
    ELSE IF NOT EXISTS (SELECT 1 FROM dbo.Caregivers WHERE Id = @CaregiverId AND Status = 1 AND Isemailverified = 1)
        SELECT -3 AS ResultCode;
    ELSE IF EXISTS (SELECT 1 FROM dbo.CaregiversAssociatedAgencies WHERE CaregiversId = @CaregiverId AND AgencyId = @AgencyId AND ISNULL(Status, 1) <> 2)
        SELECT -1 AS ResultCode;
    ELSE
    BEGIN
        INSERT INTO dbo.CaregiversAssociatedAgencies (Id, CaregiversId, AgencyId, ApprovalStatus, Status, CreatedBy, CreatedOn)
        VALUES (NEWID(), @CaregiverId, @AgencyId, 1, 1, @CreatedBy, SYSUTCDATETIME());
        UPDATE dbo.CaregiversDetails SET IsAssociatedCaregiver = 1 WHERE CaregiverId = @CaregiverId;

        OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
        SELECT 0 AS ResultCode, CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName FROM dbo.Agencies a WHERE a.Id = @AgencyId;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
    END
END
GO

-- Before an app invitation: StatusCode 1 with the agency's name when no caregiver has the e-mail,
-- 0 when one has, -1 when that caregiver is already linked to the agency.
CREATE OR ALTER PROCEDURE dbo.sp_CheckCaregiverAssociation
    @CaregiverEmail nvarchar(256),
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @CaregiverId uniqueidentifier =
        (SELECT TOP 1 cg.Id FROM dbo.Caregivers cg WHERE cg.Status <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(cg.Email)) = @CaregiverEmail);

    IF @CaregiverId IS NOT NULL AND EXISTS (SELECT 1 FROM dbo.CaregiversAssociatedAgencies
                                            WHERE CaregiversId = @CaregiverId AND AgencyId = @AgencyId AND ISNULL(Status, 1) <> 2)
        SELECT -1 AS StatusCode;
    ELSE IF @CaregiverId IS NOT NULL
        SELECT 0 AS StatusCode;
    ELSE
        SELECT 1 AS StatusCode, CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName FROM dbo.Agencies a WHERE a.Id = @AgencyId;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Active caregivers whose e-mail contains @Email.
CREATE OR ALTER PROCEDURE dbo.sp_SearchCaregiversByEmail
    @Email nvarchar(256)
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT cg.Id AS CaregiverId, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.UniqueId)) AS UniqueId,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.Email)) AS Email
    FROM dbo.Caregivers cg
    WHERE cg.Status = 1 AND CONVERT(nvarchar(400), DECRYPTBYKEY(cg.Email)) LIKE N'%' + @Email + N'%';
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- The clients the caregiver is paired with, for an agency the caregiver is linked to.
CREATE OR ALTER PROCEDURE dbo.GetClientListByPairedWithCaregvier
    @CaregiverId uniqueidentifier,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT c.Id AS ClientId, CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(c.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(c.UniqueId)) AS UniqueId
    FROM dbo.ClientPairingDetails p
    JOIN dbo.Clients c ON c.Id = p.ClientId
    WHERE p.CaregiverId = @CaregiverId AND p.PairingStauts = 1 AND c.Status <> 2
      AND EXISTS (SELECT 1 FROM dbo.CaregiversAssociatedAgencies ca
                  WHERE ca.CaregiversId = @CaregiverId AND ca.AgencyId = @AgencyId AND ISNULL(ca.Status, 1) <> 2);
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
