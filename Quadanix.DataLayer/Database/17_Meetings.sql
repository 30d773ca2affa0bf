-- Meetings between clients and caregivers: booking, answering, cancelling, rescheduling, notes,
-- lists, the agency's view, and the nightly jobs. MeetingStatus: 0 requested, 1 accepted,
-- 2 completed, 3 rescheduled, 4 cancelled, 5 declined, 6 live, 7 cancelled by the agency.

-- The result row of a client's answer to a meeting: @ResultCode, the meeting, its caregiver and
-- both names.
CREATE OR ALTER PROCEDURE dbo.sp_SelectMeetingParties
    @MeetingId uniqueidentifier,
    @ResultCode int
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT @ResultCode AS ResultCode, m.Id AS MeetingId, m.CaregiverId,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName
    FROM dbo.Meetings m JOIN dbo.Clients c ON c.Id = m.ClientId JOIN dbo.Caregivers cg ON cg.Id = m.CaregiverId
    WHERE m.Id = @MeetingId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- A client books a meeting with a caregiver. ResultCode: 0 booked (with the meeting, names and,
-- for agency meetings, the agency and its administrator), 1 start in the past, 2 end not after
-- start, 3 an open meeting between them exists, 4 the caregiver has a meeting then, 5 the client
-- has no agency, 6 the caregiver is not with the client's agency.
CREATE OR ALTER PROCEDURE dbo.sp_CreateMeetingByClient
    @ClientId uniqueidentifier,
    @CaregiverId uniqueidentifier,
    @StartTime datetime2,
    @EndTime datetime2,
    @Notes nvarchar(max) = NULL,
    @IsCreatedByIndependent bit
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @AgencyId uniqueidentifier =
        (SELECT TOP 1 ca.AgencyId FROM dbo.ClientAssociatedAgencies ca
         WHERE ca.ClientId = @ClientId AND ca.ApprovalStatus = 1 AND ca.Status = 1 ORDER BY ca.CreatedOn);

    IF @StartTime < SYSUTCDATETIME() BEGIN SELECT 1 AS ResultCode; RETURN; END
    IF @EndTime <= @StartTime BEGIN SELECT 2 AS ResultCode; RETURN; END
    IF EXISTS (SELECT 1 FROM dbo.Meetings WHERE ClientId = @ClientId AND CaregiverId = @CaregiverId AND MeetingStatus IN (0, 1, 3, 6) AND EndDateTime > SYSUTCDATETIME())
        BEGIN SELECT 3 AS ResultCode; RETURN; END
    IF EXISTS (SELECT 1 FROM dbo.Meetings WHERE CaregiverId = @CaregiverId AND MeetingStatus IN (1, 6) AND StartDateTime < @EndTime AND EndDateTime > @StartTime)
        BEGIN SELECT 4 AS ResultCode; RETURN; END
    IF @IsCreatedByIndependent = 0 AND @AgencyId IS NULL BEGIN SELECT 5 AS ResultCode; RETURN; END
    IF @IsCreatedByIndependent = 0 AND NOT EXISTS (SELECT 1 FROM dbo.CaregiversAssociatedAgencies
                                                  WHERE CaregiversId = @CaregiverId AND AgencyId = @AgencyId AND ApprovalStatus = 1 AND Status = 1)
        BEGIN SELECT 6 AS ResultCode; RETURN; END

    DECLARE @MeetingId uniqueidentifier = NEWID();
    INSERT INTO dbo.Meetings (Id, ClientId, CaregiverId, AgencyId, MeetingStatus, CreatedOn, CreatedBy, StartDateTime, EndDateTime, Note, IsIndependent)
    VALUES (@MeetingId, @ClientId, @CaregiverId, CASE WHEN @IsCreatedByIndependent = 1 THEN NULL ELSE @AgencyId END, 0,
            SYSUTCDATETIME(), @ClientId, @StartTime, @EndTime, @Notes, @IsCreatedByIndependent);

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT 0 AS ResultCode, @MeetingId AS MeetingId,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName,
           @AgencyId AS AgencyId,
           (SELECT TOP 1 au.Id FROM dbo.AgencyUsers au WHERE au.AgencyId = @AgencyId AND au.IsAgencyAdmin = 1 AND au.Status = 1 ORDER BY au.CreatedOn) AS AgencyAdminId
    FROM dbo.Clients c CROSS JOIN dbo.Caregivers cg
    WHERE c.Id = @ClientId AND cg.Id = @CaregiverId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- The client accepts the caregiver's latest proposal. ResultCode: 0 not found, 1 its start has passed,
-- 2 the client has a meeting then, 3 the caregiver has one, 4 accepted.
CREATE OR ALTER PROCEDURE dbo.sp_AcceptMeetingByClient
    @MeetingId uniqueidentifier,
    @ClientId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Start datetime2, @End datetime2, @CaregiverId uniqueidentifier;
    SELECT @Start = StartDateTime, @End = EndDateTime, @CaregiverId = CaregiverId
    FROM dbo.Meetings WHERE Id = @MeetingId AND ClientId = @ClientId AND MeetingStatus IN (0, 3) AND ISNULL(UpdatedBy, CreatedBy) <> @ClientId;

    IF @CaregiverId IS NULL BEGIN SELECT 0 AS ResultCode; RETURN; END
    IF @Start < SYSUTCDATETIME() BEGIN SELECT 1 AS ResultCode; RETURN; END
    IF EXISTS (SELECT 1 FROM dbo.Meetings WHERE Id <> @MeetingId AND ClientId = @ClientId AND MeetingStatus IN (1, 6) AND StartDateTime < @End AND EndDateTime > @Start)
        BEGIN SELECT 2 AS ResultCode; RETURN; END
    IF EXISTS (SELECT 1 FROM dbo.Meetings WHERE Id <> @MeetingId AND CaregiverId = @CaregiverId AND MeetingStatus IN (1, 6) AND StartDateTime < @End AND EndDateTime > @Start)
        BEGIN SELECT 3 AS ResultCode; RETURN; END

    UPDATE dbo.Meetings SET MeetingStatus = 1, UpdatedBy = @ClientId, UpdatedOn = SYSUTCDATETIME() WHERE Id = @MeetingId;
    EXEC dbo.sp_SelectMeetingParties @MeetingId = @MeetingId, @ResultCode = 4;
END
GO

-- The client declines the caregiver's latest proposal. ResultCode: 0 not found, 1 its start has passed, 2 declined.
CREATE OR ALTER PROCEDURE dbo.sp_DeclineMeetingByClient
    @MeetingId uniqueidentifier,
    @ClientId uniqueidentifier,
    @DeclineNote nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Start datetime2 = (SELECT StartDateTime FROM dbo.Meetings WHERE Id = @MeetingId AND ClientId = @ClientId AND MeetingStatus IN (0, 3) AND ISNULL(UpdatedBy, CreatedBy) <> @ClientId);
    IF @Start IS NULL BEGIN SELECT 0 AS ResultCode; RETURN; END
    IF @Start < SYSUTCDATETIME() BEGIN SELECT 1 AS ResultCode; RETURN; END

    UPDATE dbo.Meetings SET MeetingStatus = 5, UpdatedBy = @ClientId, UpdatedOn = SYSUTCDATETIME() WHERE Id = @MeetingId;
    IF ISNULL(@DeclineNote, N'') <> N''
        INSERT INTO dbo.MeetingsNotes (Id, MeetingId, Notes, IsCaregiverNotes, IsClientNotes, CreatedOn, CreatedBy) VALUES (NEWID(), @MeetingId, @DeclineNote, 0, 1, SYSUTCDATETIME(), @ClientId);
    EXEC dbo.sp_SelectMeetingParties @MeetingId = @MeetingId, @ResultCode = 2;
END
GO

-- The client cancels a meeting. ResultCode: 0 not found, 1 under way, 2 cancelled, 3 completed,
-- 4 its start has passed.
CREATE OR ALTER PROCEDURE dbo.sp_CancelMeetingByClient
    @MeetingId uniqueidentifier,
    @ClientId uniqueidentifier,
    @CancellationNote nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Status tinyint, @Start datetime2;
    SELECT @Status = MeetingStatus, @Start = StartDateTime FROM dbo.Meetings
    WHERE Id = @MeetingId AND ClientId = @ClientId AND MeetingStatus NOT IN (4, 5, 7);

    IF @Status IS NULL BEGIN SELECT 0 AS ResultCode; RETURN; END
    IF @Status = 2 BEGIN SELECT 3 AS ResultCode; RETURN; END
    IF @Status = 6 BEGIN SELECT 1 AS ResultCode; RETURN; END
    IF @Start < SYSUTCDATETIME() BEGIN SELECT 4 AS ResultCode; RETURN; END

    UPDATE dbo.Meetings SET MeetingStatus = 4, UpdatedBy = @ClientId, UpdatedOn = SYSUTCDATETIME() WHERE Id = @MeetingId;
    IF ISNULL(@CancellationNote, N'') <> N''
        INSERT INTO dbo.MeetingsNotes (Id, MeetingId, Notes, IsCaregiverNotes, IsClientNotes, CreatedOn, CreatedBy) VALUES (NEWID(), @MeetingId, @CancellationNote, 0, 1, SYSUTCDATETIME(), @ClientId);
    EXEC dbo.sp_SelectMeetingParties @MeetingId = @MeetingId, @ResultCode = 2;
END
GO

-- The client moves a meeting to a new time. ResultCode: 0 not found, 1 under way, 2 completed,
-- 3 its start has passed, 4 it cannot be moved in its status (MeetingStatus given), 5 the new
-- start is past or its end not after it, 6 another open meeting between them overlaps, 7 the
-- caregiver has a meeting then, 8 rescheduled.
CREATE OR ALTER PROCEDURE dbo.sp_RescheduleMeetingByClient
    @MeetingId uniqueidentifier,
    @ClientId uniqueidentifier,
    @StartTime datetime2 = NULL,
    @EndTime datetime2 = NULL
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Status tinyint, @Start datetime2, @CaregiverId uniqueidentifier;
    SELECT @Status = MeetingStatus, @Start = StartDateTime, @CaregiverId = CaregiverId
    FROM dbo.Meetings WHERE Id = @MeetingId AND ClientId = @ClientId;

    IF @Status IS NULL BEGIN SELECT 0 AS ResultCode; RETURN; END
    IF @Status = 6 BEGIN SELECT 1 AS ResultCode; RETURN; END
    IF @Status = 2 BEGIN SELECT 2 AS ResultCode; RETURN; END
    IF @Status IN (4, 5, 7) BEGIN SELECT 4 AS ResultCode, CAST(@Status AS int) AS MeetingStatus; RETURN; END
    IF @Start < SYSUTCDATETIME() BEGIN SELECT 3 AS ResultCode; RETURN; END
    IF @StartTime IS NULL OR @StartTime < SYSUTCDATETIME() OR @EndTime IS NULL OR @EndTime <= @StartTime BEGIN SELECT 5 AS ResultCode; RETURN; END
    IF EXISTS (SELECT 1 FROM dbo.Meetings WHERE Id <> @MeetingId AND ClientId = @ClientId AND CaregiverId = @CaregiverId
               AND MeetingStatus IN (0, 1, 3) AND StartDateTime < @EndTime AND EndDateTime > @StartTime)
        BEGIN SELECT 6 AS ResultCode; RETURN; END
    IF EXISTS (SELECT 1 FROM dbo.Meetings WHERE Id <> @MeetingId AND CaregiverId = @CaregiverId AND MeetingStatus IN (1, 6)
               AND StartDateTime < @EndTime AND EndDateTime > @StartTime)
        BEGIN SELECT 7 AS ResultCode; RETURN; END

    UPDATE dbo.Meetings
    SET StartDateTime = @StartTime, EndDateTime = @EndTime, MeetingStatus = 3, UpdatedBy = @ClientId, UpdatedOn = SYSUTCDATETIME()
    WHERE Id = @MeetingId;
    EXEC dbo.sp_SelectMeetingParties @MeetingId = @MeetingId, @ResultCode = 8;
END
GO

-- Adds the client's note to a meeting. ResultCode: 0 not found, 1 added.
CREATE OR ALTER PROCEDURE dbo.sp_AddClientMeetingNote
    @MeetingId uniqueidentifier,
    @ClientId uniqueidentifier,
    @CancellationNote nvarchar(max) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    IF NOT EXISTS (SELECT 1 FROM dbo.Meetings WHERE Id = @MeetingId AND ClientId = @ClientId)
    BEGIN
        SELECT 0 AS ResultCode;
        RETURN;
    END
    INSERT INTO dbo.MeetingsNotes (Id, MeetingId, Notes, IsCaregiverNotes, IsClientNotes, CreatedOn, CreatedBy) VALUES (NEWID(), @MeetingId, @CancellationNote, 0, 1, SYSUTCDATETIME(), @ClientId);
    EXEC dbo.sp_SelectMeetingParties @MeetingId = @MeetingId, @ResultCode = 1;
END
GO

-- The client's open meeting requests in the window: @MeetingRequestType 1 those whose latest
-- proposal the client sent, 2 those received. T0 one page, T1 their notes, T2 whether the client is looking for a
-- caregiver, T3 the total, T4 the dates that have requests.
CREATE OR ALTER PROCEDURE dbo.sp_GetClientRequestMeetingsList
    @ClientId uniqueidentifier,
    @StartDateTime datetime2,
    @EndDateTime datetime2,
    @MeetingRequestType int,
    @CustomSearch nvarchar(200) = NULL,
    @Page int,
    @PageSize int
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT m.Id AS MeetingId, m.CaregiverId, m.MeetingStatus, m.StartDateTime, m.EndDateTime, m.Note,
           CAST(CASE WHEN m.CreatedBy = @ClientId THEN 1 ELSE 0 END AS bit) AS IsCreatedByMe,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS OtherPartyName,
           cgd.IsAssociatedCaregiver, cgd.IsIndependentCaregiver, cd.IsAssociatedClient, cd.IsIndependentClient,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath)) AS ProfilePhotoPath,
           CAST(CASE WHEN m.AgencyId IS NOT NULL THEN 1 ELSE 0 END AS bit) AS IsSameAgency,
           (SELECT STRING_AGG(CHOOSE(a.Day, N'Monday', N'Tuesday', N'Wednesday', N'Thursday', N'Friday', N'Saturday', N'Sunday'), N',')
            FROM dbo.CaregiversAvailabilities a WHERE a.CaregiverId = m.CaregiverId AND a.ProfileType = CASE WHEN m.IsIndependent = 1 THEN 1 ELSE 2 END) AS DaysName,
           ISNULL(CASE WHEN m.IsIndependent = 1 THEN cgd.IndependentScheduleType ELSE cgd.AssociatedScheduleType END, 0) AS ScheduleType,
           CASE WHEN m.IsIndependent = 1 THEN cgd.IndependentHoursAvailablePerWeek ELSE cgd.AssociatedHoursAvailablePerWeek END AS AvailableHours
    INTO #Requests
    FROM dbo.Meetings m
    JOIN dbo.Caregivers cg ON cg.Id = m.CaregiverId
    LEFT JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = m.CaregiverId
    LEFT JOIN dbo.ClientDetails cd ON cd.ClientId = m.ClientId
    WHERE m.ClientId = @ClientId AND m.MeetingStatus IN (0, 3)
      AND m.StartDateTime >= @StartDateTime AND m.StartDateTime <= @EndDateTime
      AND ((@MeetingRequestType = 1 AND ISNULL(m.UpdatedBy, m.CreatedBy) = @ClientId) OR (@MeetingRequestType = 2 AND ISNULL(m.UpdatedBy, m.CreatedBy) <> @ClientId));

    IF ISNULL(@CustomSearch, N'') <> N''
        DELETE FROM #Requests WHERE OtherPartyName NOT LIKE N'%' + @CustomSearch + N'%';

    SELECT * FROM #Requests ORDER BY StartDateTime OFFSET (@Page - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;

    SELECT n.MeetingId, n.Notes, n.IsClientNotes, n.IsCaregiverNotes
    FROM dbo.MeetingsNotes n WHERE n.MeetingId IN (SELECT r.MeetingId FROM #Requests r) ORDER BY n.CreatedOn;

    SELECT ISNULL((SELECT TOP 1 cd.IsLookingForCaregvier FROM dbo.ClientDetails cd WHERE cd.ClientId = @ClientId), CAST(0 AS bit)) AS IsLookingForCaregiver;

    SELECT COUNT(*) AS TotalCount FROM #Requests;

    SELECT DISTINCT CAST(CAST(r.StartDateTime AS date) AS datetime2) AS ScheduleDates FROM #Requests r;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- A user's meetings in the window, optionally of one status: @UserType 1 a caregiver's, 2 a
-- client's. T0 one page, T1 the total, T2 the dates with meetings, T3 the meetings' notes.
CREATE OR ALTER PROCEDURE dbo.sp_GetMeetingsByUser
    @PageNumber int,
    @PageSize int,
    @CustomSearch nvarchar(200) = NULL,
    @UserId uniqueidentifier,
    @UserType tinyint,
    @MeetingStatus tinyint = NULL,
    @StartDateTime datetime2,
    @EndDateTime datetime2
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    SELECT m.Id AS MeetingId, m.ClientId, m.CaregiverId, m.MeetingStatus, m.StartDateTime AS StartTime, m.EndDateTime AS EndTime,
           CASE WHEN @UserType = 1 THEN CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)))
                ELSE CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) END AS OtherPartyName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)) AS AgencyName,
           CAST(ISNULL(DATEDIFF(MINUTE, m.StartDateTime, m.EndDateTime), 0) / 60.0 AS decimal(10, 2)) AS TotalMeetingHours,
           CASE WHEN @UserType = 1 THEN TRY_CONVERT(int, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Age))) END AS Age,
           CASE WHEN @UserType = 1 THEN cd.Gender ELSE cgd.Gender END AS Gender,
           CASE WHEN @UserType = 1 THEN CONVERT(nvarchar(400), DECRYPTBYKEY(cd.City)) ELSE CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.City)) END AS City,
           st.StateName AS State,
           CASE WHEN @UserType = 1 THEN CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PostalCode)) ELSE CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.PostalCode)) END AS PostalCode,
           CASE WHEN @UserType = 1 THEN CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath)) ELSE CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath)) END AS ProfilePhotoPath,
           CAST(CASE WHEN m.ClockIn IS NOT NULL THEN 1 ELSE 0 END AS bit) AS IsCaregiverCheckedIn,
           CAST(CASE WHEN m.AgencyId IS NOT NULL THEN 1 ELSE 0 END AS bit) AS IsSameAgency,
           CAST(CASE WHEN m.CreatedBy = @UserId THEN 1 ELSE 0 END AS bit) AS IsCreatedByMe,
           cgd.IsIndependentCaregiver, cgd.IsAssociatedCaregiver, cd.IsIndependentClient, cd.IsAssociatedClient,
           m.Note AS IntroNotes,
           (SELECT STRING_AGG(CHOOSE(av.Day, N'Monday', N'Tuesday', N'Wednesday', N'Thursday', N'Friday', N'Saturday', N'Sunday'), N',')
            FROM dbo.CaregiversAvailabilities av WHERE av.CaregiverId = m.CaregiverId AND av.ProfileType = CASE WHEN m.IsIndependent = 1 THEN 1 ELSE 2 END) AS DaysName,
           CASE WHEN m.IsIndependent = 1 THEN cgd.IndependentHoursAvailablePerWeek ELSE cgd.AssociatedHoursAvailablePerWeek END AS AvailableHours,
           CASE WHEN m.IsIndependent = 1 THEN cgd.IndependentScheduleType ELSE cgd.AssociatedScheduleType END AS ScheduleType
    INTO #Meetings
    FROM dbo.Meetings m
    JOIN dbo.Clients c ON c.Id = m.ClientId
    JOIN dbo.Caregivers cg ON cg.Id = m.CaregiverId
    LEFT JOIN dbo.ClientDetails cd ON cd.ClientId = m.ClientId
    LEFT JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = m.CaregiverId
    LEFT JOIN dbo.Agencies a ON a.Id = m.AgencyId
    LEFT JOIN dbo.States st ON st.StateId = CASE WHEN @UserType = 1 THEN cd.StateId ELSE cgd.StateId END
    WHERE ((@UserType = 1 AND m.CaregiverId = @UserId) OR (@UserType = 2 AND m.ClientId = @UserId))
      AND (@MeetingStatus IS NULL OR m.MeetingStatus = @MeetingStatus)
      AND m.StartDateTime >= @StartDateTime AND m.StartDateTime <= @EndDateTime;

    IF ISNULL(@CustomSearch, N'') <> N''
        DELETE FROM #Meetings WHERE OtherPartyName NOT LIKE N'%' + @CustomSearch + N'%';

    SELECT * FROM #Meetings ORDER BY StartTime OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
    SELECT COUNT(*) AS TotalCount FROM #Meetings;
    SELECT DISTINCT CAST(CAST(x.StartTime AS date) AS datetime2) AS ScheduleDates FROM #Meetings x;
    SELECT n.MeetingId, n.Notes, n.IsCaregiverNotes, n.IsClientNotes
    FROM dbo.MeetingsNotes n WHERE n.MeetingId IN (SELECT x.MeetingId FROM #Meetings x) ORDER BY n.CreatedOn;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Nightly, per US time zone: meetings in the window, of clients in the zone whose UTC offset is
-- @currentOffset, that were never held are cancelled with the job's status and note. A client
-- whose zip code has no time-zone row is taken by the first job whose window holds the meeting.
CREATE OR ALTER PROCEDURE dbo.sp_AutoCancelExpiredMeetings
    @StartUtc datetime2,
    @EndUtc datetime2,
    @currentOffset int,
    @IsDaylight bit,
    @ScheduleJobStatus int,
    @Note nvarchar(max)
AS
BEGIN
    SET NOCOUNT ON;
    DECLARE @Cancelled TABLE (MeetingId uniqueidentifier, CreatedBy uniqueidentifier);
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    UPDATE m
    SET MeetingStatus = 4, ScheduleJobStatus = @ScheduleJobStatus, UpdatedOn = SYSUTCDATETIME()
    OUTPUT inserted.Id, inserted.CreatedBy INTO @Cancelled
    FROM dbo.Meetings m
    JOIN dbo.ClientDetails cd ON cd.ClientId = m.ClientId
    LEFT JOIN dbo.ZipCodeTimezones z ON z.ZipCode = CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PostalCode))
    WHERE m.StartDateTime >= @StartUtc AND m.StartDateTime <= @EndUtc AND m.MeetingStatus IN (0, 1, 3) AND m.ClockIn IS NULL
      AND (z.ZipCode IS NULL OR CASE WHEN @IsDaylight = 1 AND z.DstObserved = 1 THEN z.GmtOffsetDst ELSE z.GmtOffset END = @currentOffset);
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    INSERT INTO dbo.MeetingsNotes (Id, MeetingId, Notes, IsCaregiverNotes, IsClientNotes, CreatedOn, CreatedBy)
    SELECT NEWID(), x.MeetingId, @Note, 0, 0, SYSUTCDATETIME(), x.CreatedBy FROM @Cancelled x;
END
GO

-- Nightly, per time zone: meetings of the window, of clients in the zone whose UTC offset is
-- @currentOffset, that were checked in and never out are checked out at their end and completed.
-- A client whose zip code has no time-zone row is taken by the first job whose window holds it.
CREATE OR ALTER PROCEDURE dbo.sp_AutoCheckoutMeetings
    @StartUtc datetime2,
    @EndUtc datetime2,
    @currentOffset int,
    @IsDaylight bit,
    @ScheduleJobStatus int
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    UPDATE m
    SET ClockOut = CAST(m.EndDateTime AS time), MeetingStatus = 2, ScheduleJobStatus = @ScheduleJobStatus, UpdatedOn = SYSUTCDATETIME()
    FROM dbo.Meetings m
    JOIN dbo.ClientDetails cd ON cd.ClientId = m.ClientId
    LEFT JOIN dbo.ZipCodeTimezones z ON z.ZipCode = CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PostalCode))
    WHERE m.StartDateTime >= @StartUtc AND m.StartDateTime <= @EndUtc
      AND m.ClockIn IS NOT NULL AND m.ClockOut IS NULL AND m.MeetingStatus IN (1, 6)
      AND (z.ZipCode IS NULL OR CASE WHEN @IsDaylight = 1 AND z.DstObserved = 1 THEN z.GmtOffsetDst ELSE z.GmtOffset END = @currentOffset);
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- Meetings that ended in the hour after @CurrentUtc and were checked in but never out: their
-- caregivers are reminded to check out.
CREATE OR ALTER PROCEDURE dbo.sp_AutoCheckOutNotifyMeetings
    @CurrentUtc datetime2
AS
BEGIN
    SET NOCOUNT ON;
    SELECT m.CaregiverId, m.Id AS MeetingId
    FROM dbo.Meetings m
    WHERE m.EndDateTime > @CurrentUtc AND m.EndDateTime <= DATEADD(HOUR, 1, @CurrentUtc)
      AND m.ClockIn IS NOT NULL AND m.ClockOut IS NULL AND m.MeetingStatus IN (1, 6);
END
GO

-- One page of the agency's meetings in the date range. @Filters is GridBinder's condition on the
-- aliases m, clName and carName; @SortOrder is "<column> Asc|Desc" on a column of the result.
CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyMeetingsList
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL,
    @StartDate datetime2 = NULL,
    @EndDate datetime2 = NULL,
    @AgencyId uniqueidentifier,
    @PageNumber int,
    @PageSize int
AS
BEGIN
    SET NOCOUNT ON;
    EXEC dbo.sp_ExportAgencyMeetingsData @CustomSearch = @CustomSearch, @Filters = @Filters, @SortOrder = @SortOrder,
        @StartDate = @StartDate, @EndDate = @EndDate, @AgencyId = @AgencyId, @PageNumber = @PageNumber, @PageSize = @PageSize;
END
GO

-- The agency's meetings with the grid's filters: the export, or with @PageNumber one page and
-- the total.
CREATE OR ALTER PROCEDURE dbo.sp_ExportAgencyMeetingsData
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL,
    @StartDate datetime2 = NULL,
    @EndDate datetime2 = NULL,
    @AgencyId uniqueidentifier,
    @PageNumber int = NULL,
    @PageSize int = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Order nvarchar(200) = N'StartDateTime DESC';
    IF (@SortOrder LIKE N'[A-Za-z]% Asc' OR @SortOrder LIKE N'[A-Za-z]% Desc')
        AND LEFT(@SortOrder, CHARINDEX(N' ', @SortOrder + N' ') - 1) IN (N'ClientName', N'CaregiverName', N'StartDateTime', N'EndDateTime', N'StatusText', N'MeetingStatus')
        SET @Order = @SortOrder;

    DECLARE @Where nvarchar(max) = N'm.AgencyId = @AgencyId AND (@StartDate IS NULL OR m.StartDateTime >= @StartDate)'
        + N' AND (@EndDate IS NULL OR m.StartDateTime < DATEADD(DAY, 1, CAST(@EndDate AS date)))';
    IF ISNULL(@Filters, N'') <> N'' SET @Where += N' AND (' + @Filters + N')';
    IF ISNULL(@CustomSearch, N'') <> N'' SET @Where += N' AND (clName.ClientName LIKE @Search OR carName.CaregiverName LIKE @Search)';

    DECLARE @From nvarchar(max) = N' FROM dbo.Meetings m
        CROSS APPLY (SELECT CONCAT_WS(N'' '', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName FROM dbo.Clients c WHERE c.Id = m.ClientId) clName
        CROSS APPLY (SELECT CONCAT_WS(N'' '', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName FROM dbo.Caregivers cg WHERE cg.Id = m.CaregiverId) carName
        WHERE ' + @Where;
    DECLARE @Columns nvarchar(max) = N'SELECT m.Id AS MeetingId, clName.ClientName, carName.CaregiverName, m.StartDateTime, m.EndDateTime,
        m.ClockIn, m.ClockOut, m.MeetingStatus,
        CHOOSE(m.MeetingStatus + 1, N''Scheduled'', N''Accepted'', N''Completed'', N''Rescheduled'', N''Cancelled'', N''Declined'', N''Live'', N''Cancelled By Agency'', N''Draft'') AS StatusText';

    DECLARE @Sql nvarchar(max) = CASE WHEN @PageNumber IS NULL
        THEN N'SELECT ClientName AS [Client], CaregiverName AS [Caregiver], StartDateTime AS [Start], EndDateTime AS [End],
                      ClockIn AS [Checked In], ClockOut AS [Checked Out], StatusText AS [Status] FROM (' + @Columns + @From + N') list ORDER BY ' + @Order + N';'
        ELSE N'SELECT * FROM (' + @Columns + @From + N') list ORDER BY ' + @Order + N'
               OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
               SELECT COUNT(*)' + @From + N';' END;

    DECLARE @Search nvarchar(210) = N'%' + @CustomSearch + N'%';
    EXEC sp_executesql @Sql, N'@AgencyId uniqueidentifier, @StartDate datetime2, @EndDate datetime2, @Search nvarchar(210), @PageNumber int, @PageSize int',
        @AgencyId = @AgencyId, @StartDate = @StartDate, @EndDate = @EndDate, @Search = @Search, @PageNumber = @PageNumber, @PageSize = @PageSize;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO

-- T0 one of the agency's meetings with its hours, T1 its notes.
CREATE OR ALTER PROCEDURE dbo.sp_GetAgencyMeetingById
    @MeetingId uniqueidentifier,
    @AgencyId uniqueidentifier
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT m.Id AS MeetingId, CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) AS ClientName,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS CaregiverName,
           m.StartDateTime, m.EndDateTime, m.ClockIn, m.ClockOut, m.MeetingStatus,
           CHOOSE(m.MeetingStatus + 1, N'Scheduled', N'Accepted', N'Completed', N'Rescheduled', N'Cancelled', N'Declined', N'Live', N'Cancelled By Agency', N'Draft') AS StatusText,
           CAST(ISNULL(DATEDIFF(MINUTE, m.ClockIn, m.ClockOut), 0) / 60.0 AS decimal(10, 2)) AS TotalHours
    FROM dbo.Meetings m
    JOIN dbo.Clients c ON c.Id = m.ClientId
    JOIN dbo.Caregivers cg ON cg.Id = m.CaregiverId
    WHERE m.Id = @MeetingId AND m.AgencyId = @AgencyId;

    SELECT n.Notes, n.Notes AS MeetingNotes,
           CASE WHEN n.IsClientNotes = 1 THEN N'Client' WHEN n.IsCaregiverNotes = 1 THEN N'Caregiver' ELSE N'System' END AS SenderType,
           CASE WHEN n.IsClientNotes = 1 THEN N'Client' WHEN n.IsCaregiverNotes = 1 THEN N'Caregiver' ELSE N'System' END AS AddedBy,
           n.CreatedOn AS CreatedDate
    FROM dbo.MeetingsNotes n
    JOIN dbo.Meetings m ON m.Id = n.MeetingId
    WHERE n.MeetingId = @MeetingId AND m.AgencyId = @AgencyId
    ORDER BY n.CreatedOn;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
