-- The administrators' dashboard, and agency leads: agencies proposed to the platform by an
-- administrator (UserType 4), a client (2) or a caregiver (1). LeadStatus: 0 new, 1 not
-- interested, 2 created, 3 pending; a deleted lead has Status 2.

-- Stores a lead. @Result 1 with @AgencyLeadId, or -1 when a lead with the e-mail exists.
CREATE OR ALTER PROCEDURE dbo.sp_InsertAgencyLead
    @AgencyName nvarchar(250) = NULL,
    @Email nvarchar(256) = NULL,
    @Phone nvarchar(20) = NULL,
    @AlternatePhone nvarchar(20) = NULL,
    @Address nvarchar(400) = NULL,
    @City nvarchar(100) = NULL,
    @StateId int = NULL,
    @ZipCode nvarchar(20) = NULL,
    @CreatedBy uniqueidentifier,
    @UserType tinyint,
    @CountryId int = NULL,
    @Result int = NULL OUTPUT,
    @AgencyLeadId uniqueidentifier = NULL OUTPUT
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    IF EXISTS (SELECT 1 FROM dbo.AgencyLead al WHERE ISNULL(al.Status, 1) <> 2 AND CONVERT(nvarchar(400), DECRYPTBYKEY(al.Email)) = @Email)
        SET @Result = -1;
    ELSE
    BEGIN
        SET @AgencyLeadId = NEWID();
        INSERT INTO dbo.AgencyLead (Id, AgencyName, Address, Email, Phone, City, ZipCode, AlternatePhone, LeadStatus, Status, CreatedBy, CreatedOn,
            UserType, CountryId, StateId)
        VALUES (@AgencyLeadId, ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(250), @AgencyName)), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Address)), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Email)),
            ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @Phone)), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @City)), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @ZipCode)), ENCRYPTBYKEY(KEY_GUID('QuadanixSymmetricKey'), CONVERT(nvarchar(400), @AlternatePhone)), 0, 1, @CreatedBy, SYSUTCDATETIME(), @UserType, @CountryId, @StateId);
        SET @Result = 1;
    END
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- An administrator adds a lead. Result 1 with AgencyLeadId, or -1 when the e-mail is a lead's.
CREATE OR ALTER PROCEDURE dbo.sp_AdminCreateAgencyLead
    @AgencyName nvarchar(250) = NULL,
    @Email nvarchar(256) = NULL,
    @Phone nvarchar(20) = NULL,
    @AlternatePhone nvarchar(20) = NULL,
    @Address nvarchar(400) = NULL,
    @City nvarchar(100) = NULL,
    @StateId int = NULL,
    @ZipCode nvarchar(20) = NULL,
    @CreatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Result int, @AgencyLeadId uniqueidentifier;
    DECLARE @CountryId int = (SELECT TOP 1 CountryId FROM dbo.States WHERE StateId = @StateId);
    EXEC dbo.sp_InsertAgencyLead @AgencyName = @AgencyName, @Email = @Email, @Phone = @Phone, @AlternatePhone = @AlternatePhone,
        @Address = @Address, @City = @City, @StateId = @StateId, @ZipCode = @ZipCode, @CreatedBy = @CreatedBy, @UserType = 4,
        @CountryId = @CountryId, @Result = @Result OUTPUT, @AgencyLeadId = @AgencyLeadId OUTPUT;
    SELECT @Result AS Result, @AgencyLeadId AS AgencyLeadId;
END
GO

-- A client proposes an agency. Result 1 with AgencyLeadId, the client's name and an
-- administrator to notify, or -1 when a lead with the e-mail exists.
CREATE OR ALTER PROCEDURE dbo.sp_ClientCreateAgencyLead
    @AgencyName nvarchar(250) = NULL,
    @Email nvarchar(256) = NULL,
    @Phone nvarchar(20) = NULL,
    @Address nvarchar(400) = NULL,
    @StateId int = NULL,
    @City nvarchar(100) = NULL,
    @ZipCode nvarchar(20) = NULL,
    @UserId uniqueidentifier,
    @USCountryID int
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Result int, @AgencyLeadId uniqueidentifier;
    EXEC dbo.sp_InsertAgencyLead @AgencyName = @AgencyName, @Email = @Email, @Phone = @Phone, @Address = @Address, @StateId = @StateId,
        @City = @City, @ZipCode = @ZipCode, @CreatedBy = @UserId, @UserType = 2, @CountryId = @USCountryID,
        @Result = @Result OUTPUT, @AgencyLeadId = @AgencyLeadId OUTPUT;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT @Result AS Result, @AgencyLeadId AS AgencyLeadId, CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName,
           ISNULL((SELECT TOP 1 au.Id FROM dbo.AdminUsers au WHERE au.Status = 1 ORDER BY au.CreatedOn), CAST('00000000-0000-0000-0000-000000000000' AS uniqueidentifier)) AS SuperAdminId
    FROM dbo.Clients c WHERE c.Id = @UserId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- One page of the leads. @Filters is GridBinder's condition on the aliases al and ad;
-- @SortOrder is "<column> Asc|Desc" on a column of the result.
CREATE OR ALTER PROCEDURE dbo.sp_GetAllAgenciesLeadList
    @PageNumber int,
    @PageSize int,
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    EXEC dbo.sp_ExportAgencyLeadData @CustomSearch = @CustomSearch, @Filters = @Filters, @SortOrder = @SortOrder,
        @PageNumber = @PageNumber, @PageSize = @PageSize;
END
GO

-- The leads with the grid's filters: the export, or with @PageNumber one page and the total.
CREATE OR ALTER PROCEDURE dbo.sp_ExportAgencyLeadData
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL,
    @PageNumber int = NULL,
    @PageSize int = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Order nvarchar(200) = N'CreatedOn DESC';
    IF (@SortOrder LIKE N'[A-Za-z]% Asc' OR @SortOrder LIKE N'[A-Za-z]% Desc')
        AND LEFT(@SortOrder, CHARINDEX(N' ', @SortOrder + N' ') - 1) IN (N'AgencyName', N'Email', N'Phone', N'Address', N'City', N'LeadStatus', N'StatusText', N'CreatedOn')
        SET @Order = @SortOrder;

    DECLARE @Where nvarchar(max) = N'ISNULL(al.Status, 1) <> 2';
    IF ISNULL(@Filters, N'') <> N'' SET @Where += N' AND (' + @Filters + N')';
    IF ISNULL(@CustomSearch, N'') <> N''
        SET @Where += N' AND (CONVERT(nvarchar(250), DECRYPTBYKEY(al.AgencyName)) LIKE @Search OR CONVERT(nvarchar(400), DECRYPTBYKEY(al.Email)) LIKE @Search OR ad.Address LIKE @Search)';

    DECLARE @Rows nvarchar(max) = N'SELECT al.Id, CONVERT(nvarchar(250), DECRYPTBYKEY(al.AgencyName)) AS AgencyName, CONVERT(nvarchar(400), DECRYPTBYKEY(al.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(al.Phone)) AS Phone,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(al.AlternatePhone)) AS AlternatePhone, ad.Address, CONVERT(nvarchar(400), DECRYPTBYKEY(al.City)) AS City, al.StateId, st.StateName, CONVERT(nvarchar(400), DECRYPTBYKEY(al.ZipCode)) AS ZipCode,
                   al.LeadStatus, CHOOSE(al.LeadStatus + 1, N''New'', N''Not Interested'', N''Created'', N''Pending'') AS StatusText, al.UserType, al.CreatedOn
            FROM dbo.AgencyLead al
            CROSS APPLY (SELECT CONVERT(nvarchar(400), DECRYPTBYKEY(al.Address)) AS Address) ad
            LEFT JOIN dbo.States st ON st.StateId = al.StateId
            WHERE ' + @Where;
    DECLARE @Sql nvarchar(max) = CASE WHEN @PageNumber IS NULL
        THEN N'SELECT AgencyName AS [Agency], Email, Phone, Address, City, StateName AS [State], ZipCode AS [Zip Code], StatusText AS [Status], CreatedOn AS [Added On]
               FROM (' + @Rows + N') list ORDER BY ' + @Order + N';'
        ELSE N'SELECT * FROM (' + @Rows + N') list ORDER BY ' + @Order + N'
               OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
               SELECT COUNT(*) FROM dbo.AgencyLead al
            CROSS APPLY (SELECT CONVERT(nvarchar(400), DECRYPTBYKEY(al.Address)) AS Address) ad
            LEFT JOIN dbo.States st ON st.StateId = al.StateId WHERE ' + @Where + N';' END;

    DECLARE @Search nvarchar(210) = N'%' + @CustomSearch + N'%';
    EXEC sp_executesql @Sql, N'@Search nvarchar(210), @PageNumber int, @PageSize int', @Search = @Search, @PageNumber = @PageNumber, @PageSize = @PageSize;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyLeadById
    @Id uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT al.Id, CONVERT(nvarchar(250), DECRYPTBYKEY(al.AgencyName)) AS AgencyName, CONVERT(nvarchar(400), DECRYPTBYKEY(al.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(al.Phone)) AS Phone,
                   CONVERT(nvarchar(400), DECRYPTBYKEY(al.AlternatePhone)) AS AlternatePhone, ad.Address, CONVERT(nvarchar(400), DECRYPTBYKEY(al.City)) AS City, al.StateId, st.StateName, CONVERT(nvarchar(400), DECRYPTBYKEY(al.ZipCode)) AS ZipCode,
                   al.LeadStatus, CHOOSE(al.LeadStatus + 1, N'New', N'Not Interested', N'Created', N'Pending') AS StatusText, al.UserType, al.CreatedOn
    FROM dbo.AgencyLead al
            CROSS APPLY (SELECT CONVERT(nvarchar(400), DECRYPTBYKEY(al.Address)) AS Address) ad
            LEFT JOIN dbo.States st ON st.StateId = al.StateId
    WHERE al.Id = @Id AND ISNULL(al.Status, 1) <> 2;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Sets the lead's status, or with @LeadStatus NULL deletes the lead. Returns 1, or -1 when there
-- is no such lead.
CREATE OR ALTER PROCEDURE dbo.sp_UpdateAgencyLeadStatus
    @Id uniqueidentifier,
    @LeadStatus tinyint = NULL,
    @UpdatedBy uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE dbo.AgencyLead
    SET LeadStatus = ISNULL(@LeadStatus, LeadStatus), Status = CASE WHEN @LeadStatus IS NULL THEN 2 ELSE Status END,
        UpdatedBy = @UpdatedBy, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @Id AND ISNULL(Status, 1) <> 2;
    RETURN CASE WHEN @@ROWCOUNT > 0 THEN 1 ELSE -1 END;
END
GO

-- T0 the platform's key figures, T1 the latest support tickets with their files as JSON.
CREATE OR ALTER PROCEDURE dbo.sp_GetAdminDashboardData
    @UserId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    SELECT
        (SELECT COUNT(*) FROM dbo.Agencies WHERE Status = 1) AS ActiveAgencies,
        (SELECT COUNT(*) FROM dbo.ClientDetails cd JOIN dbo.Clients c ON c.Id = cd.ClientId WHERE c.Status = 1 AND cd.IsIndependentClient = 1) AS ActiveIndependentClients,
        (SELECT COUNT(*) FROM dbo.CaregiversDetails cd JOIN dbo.Caregivers c ON c.Id = cd.CaregiverId WHERE c.Status = 1 AND cd.IsIndependentCaregiver = 1) AS ActiveIndependentCaregivers,
        (SELECT COUNT(*) FROM dbo.CaregiversDetails cd JOIN dbo.Caregivers c ON c.Id = cd.CaregiverId WHERE c.Status = 1 AND cd.IsProfileOpenToWork = 1) AS CaregiversLookingForClients,
        (SELECT COUNT(*) FROM dbo.ClientDetails cd JOIN dbo.Clients c ON c.Id = cd.ClientId WHERE c.Status = 1 AND cd.IsLookingForCaregvier = 1) AS ClientsLookingForCaregivers,
        ISNULL((SELECT SUM(p.PlanAmount) FROM dbo.ClientPlanDetails p), 0) AS TotalRevenueFromClient,
        ISNULL((SELECT SUM(p.TotalPrice) FROM dbo.CaregiverStripePaymentDetail p WHERE p.PaymentStatus = 1), 0) AS TotalRevenueFromCaregiver,
        (SELECT COUNT(*) FROM dbo.SupportTickets WHERE TicketStatus = 0 AND Status <> 2) AS TotalPendingSupportTicket,
        (SELECT COUNT(*) FROM dbo.AgencyLead WHERE LeadStatus = 0 AND ISNULL(Status, 1) <> 2) AS TotalNewAgencyLead;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT TOP 5 st.Id AS TicketId,
           CASE st.UserType
               WHEN 1 THEN (SELECT CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) FROM dbo.Caregivers cg WHERE cg.Id = st.AddedById)
               WHEN 2 THEN (SELECT CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) FROM dbo.Clients c WHERE c.Id = st.AddedById)
               WHEN 3 THEN (SELECT CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName))) FROM dbo.AgencyUsers au WHERE au.Id = st.AddedById)
           END AS Username,
           st.Title AS TicketTitle, LEFT(st.Description, 100) AS DescriptionPreview,
           CHOOSE(st.UserType, N'Caregiver', N'Client', N'Agency') AS SubmittedBy, st.AdminComment, st.TicketStatus AS Status,
           CHOOSE(st.TicketStatus + 1, N'Pending', N'In Progress', N'Resolved', N'Not Valid') AS StatusText, st.CreatedOn,
           (SELECT d.FileName, CONCAT(s.Cdnurl, s.SupportTicketFolderName, d.FileName) AS FileUrl
            FROM dbo.SupportTicketDocuments d WHERE d.SupportTicketId = st.Id FOR JSON PATH) AS Files
    FROM dbo.SupportTickets st
    OUTER APPLY (SELECT TOP 1 x.Cdnurl, x.SupportTicketFolderName FROM dbo.Settings x ORDER BY x.Id) s
    WHERE st.Status <> 2
    ORDER BY st.CreatedOn DESC;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
