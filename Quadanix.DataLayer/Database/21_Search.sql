-- Searching both ways: a client for caregivers, a caregiver for clients. The searcher's
-- availability slots come converted by time zone (udt_TimezoneAvailabilityDayList); distance is
-- measured between the zip codes' coordinates. @ScheduleType 1 matches the slots, 2 the weekly
-- hours. @SortBy: 1 distance, 2 experience, 3 hourly rate, else name. T0 ReturnCode (0, or -1
-- for an unknown zip code), T1 one page with the full count on each row.

CREATE OR ALTER PROCEDURE dbo.SP_SearchCaregiversForClientWithTimeZone
    @ClientId uniqueidentifier,
    @ScheduleType tinyint,
    @ClientSchedule dbo.udt_TimezoneAvailabilityDayList READONLY,
    @ExperienceMin int = NULL,
    @SortBy tinyint = NULL,
    @WeeklyHours int = NULL,
    @DistanceMiles decimal(10, 2) = NULL,
    @PageNumber int,
    @PageSize int,
    @IsDayLightSaving bit,
    @TimeZoneType int,
    @ZipCode nvarchar(20) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    -- The search starts from the given zip code, or from the searcher's own postal code.
    DECLARE @FromZip nvarchar(20) = CASE WHEN @TimeZoneType = 3 THEN @ZipCode
        ELSE (SELECT CONVERT(nvarchar(400), DECRYPTBYKEY(d.PostalCode)) FROM dbo.ClientDetails d WHERE d.ClientId = @ClientId) END;
    DECLARE @From TABLE (Latitude float, Longitude float);
    INSERT INTO @From SELECT TOP 1 z.Latitude, z.Longitude FROM dbo.ZipCodeTimezones z WHERE z.ZipCode = @FromZip;
    IF @TimeZoneType = 3 AND NOT EXISTS (SELECT 1 FROM @From)
    BEGIN
        SELECT -1 AS ReturnCode;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
        RETURN;
    END
    SELECT 0 AS ReturnCode;

    DECLARE @Slots TABLE (SelectedDay tinyint, SelectedStartTime time, SelectedEndTime time, TimeStartDay tinyint, TimeStartTime time, TimeEndTime time);
    INSERT INTO @Slots SELECT cs.SelectedDay, cs.SelectedStartTime, cs.SelectedEndTime, cs.TimeStartDay, cs.TimeStartTime, cs.TimeEndTime FROM @ClientSchedule cs;
    DECLARE @AgencyId uniqueidentifier = (SELECT TOP 1 ca.AgencyId FROM dbo.ClientAssociatedAgencies ca WHERE ca.ClientId = @ClientId AND ca.ApprovalStatus = 1 AND ca.Status = 1);

    SELECT cg.Id AS CaregiverId, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)) AS FirstName, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName)) AS LastName,
           ISNULL(cgd.IsCheckerVerified, 0) AS IsCheckerVerified, ISNULL(cgd.IsIndependentCaregiver, 0) AS IsIndependentCaregiver,
           ISNULL(cgd.IsAssociatedCaregiver, 0) AS IsAssociatedCaregiver,
           (SELECT STRING_AGG(CHOOSE(av.Day, N'Monday', N'Tuesday', N'Wednesday', N'Thursday', N'Friday', N'Saturday', N'Sunday'), N',') FROM dbo.CaregiversAvailabilities av WHERE av.CaregiverId = cg.Id) AS AvailableDaysName,
           CAST(CASE WHEN link.Id IS NOT NULL THEN 1 ELSE 0 END AS bit) AS IsSameAgency,
           dist.Miles AS DistanceValue, CONCAT(dist.Miles, N' mi') AS Distance,
           TRY_CONVERT(int, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Experience))) AS ExperienceYears, cgd.HourlyRate,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.ClientFavouriteCaregivers f WHERE f.ClientId = @ClientId AND f.CaregiverId = cg.Id AND f.IsFavorite = 1) THEN 1 ELSE 0 END AS bit) AS IsFavorite,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath)) AS ProfilePhotoPath,
           CASE WHEN link.Id IS NOT NULL THEN cgd.AssociatedHoursAvailablePerWeek ELSE cgd.IndependentHoursAvailablePerWeek END AS AvailableHours,
           CASE WHEN link.Id IS NOT NULL THEN cgd.AssociatedScheduleType ELSE cgd.IndependentScheduleType END AS ScheduleType,
           CHOOSE(cgd.Gender, N'Male', N'Female', N'Non Binary', N'Other', N'Prefer not to disclose') AS Gender,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.Meetings m WHERE m.ClientId = @ClientId AND m.CaregiverId = cg.Id AND m.MeetingStatus IN (0, 1, 3)
                AND m.EndDateTime > SYSUTCDATETIME()) THEN 1 ELSE 0 END AS bit) AS IsMeetingScheduled
    INTO #Found
    FROM dbo.Caregivers cg
    JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = cg.Id
    LEFT JOIN dbo.CaregiversAssociatedAgencies link ON link.CaregiversId = cg.Id AND link.AgencyId = @AgencyId AND link.ApprovalStatus = 1 AND link.Status = 1
    OUTER APPLY (SELECT TOP 1 z.Latitude, z.Longitude FROM dbo.ZipCodeTimezones z WHERE z.ZipCode = CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.PostalCode))) cz
    OUTER APPLY (SELECT CAST(3958.8 * 2 * ASIN(SQRT(POWER(SIN(RADIANS(cz.Latitude - f.Latitude) / 2), 2) + COS(RADIANS(f.Latitude)) * COS(RADIANS(cz.Latitude)) * POWER(SIN(RADIANS(cz.Longitude - f.Longitude) / 2), 2))) AS decimal(10, 1)) AS Miles FROM @From f WHERE cz.Latitude IS NOT NULL) dist
    WHERE cg.Status = 1 AND (cgd.IsProfileOpenToWork = 1 OR link.Id IS NOT NULL)
      AND (@ExperienceMin IS NULL OR TRY_CONVERT(int, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Experience))) >= @ExperienceMin)
      AND (@DistanceMiles IS NULL OR dist.Miles <= @DistanceMiles)
      AND (@ScheduleType <> 2 OR @WeeklyHours IS NULL
           OR CASE WHEN link.Id IS NOT NULL THEN cgd.AssociatedHoursAvailablePerWeek ELSE cgd.IndependentHoursAvailablePerWeek END >= @WeeklyHours)
      AND (@ScheduleType <> 1 OR NOT EXISTS (SELECT 1 FROM @Slots)
           OR EXISTS (SELECT 1 FROM dbo.CaregiversAvailabilities a WHERE a.CaregiverId = cg.Id AND EXISTS (SELECT 1 FROM @Slots s WHERE
                 (s.TimeStartDay IS NOT NULL AND CASE WHEN @IsDayLightSaving = 1 THEN a.DsttimeStartDay ELSE a.TimeStartDay END = s.TimeStartDay
                  AND CASE WHEN @IsDayLightSaving = 1 THEN a.DsttimeStartTime ELSE a.TimeStartTime END < s.TimeEndTime
                  AND CASE WHEN @IsDayLightSaving = 1 THEN a.DsttimeEndTime ELSE a.TimeEndTime END > s.TimeStartTime)
                 OR (s.TimeStartDay IS NULL AND a.Day = s.SelectedDay AND a.StartTime < s.SelectedEndTime AND a.EndTime > s.SelectedStartTime))));
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    SELECT *, COUNT(*) OVER () AS TotalRecordCount FROM #Found
    ORDER BY CASE WHEN @SortBy = 1 THEN DistanceValue END, CASE WHEN @SortBy = 2 THEN ExperienceYears END DESC,
             CASE WHEN @SortBy = 3 THEN HourlyRate END, FirstName, LastName
    OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

CREATE OR ALTER PROCEDURE dbo.SP_SearchClientsForCaregiverWithTimeZone
    @PageNumber int,
    @PageSize int,
    @CaregiverId uniqueidentifier,
    @ScheduleType tinyint,
    @WeeklyHours int = NULL,
    @DistanceMiles decimal(10, 2) = NULL,
    @CaregiverSchedule dbo.udt_TimezoneAvailabilityDayList READONLY,
    @SortBy tinyint = NULL,
    @IsDayLightSaving bit,
    @TimeZoneType int,
    @ZipCode nvarchar(20) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    -- The search starts from the given zip code, or from the searcher's own postal code.
    DECLARE @FromZip nvarchar(20) = CASE WHEN @TimeZoneType = 3 THEN @ZipCode
        ELSE (SELECT CONVERT(nvarchar(400), DECRYPTBYKEY(d.PostalCode)) FROM dbo.CaregiversDetails d WHERE d.CaregiverId = @CaregiverId) END;
    DECLARE @From TABLE (Latitude float, Longitude float);
    INSERT INTO @From SELECT TOP 1 z.Latitude, z.Longitude FROM dbo.ZipCodeTimezones z WHERE z.ZipCode = @FromZip;
    IF @TimeZoneType = 3 AND NOT EXISTS (SELECT 1 FROM @From)
    BEGIN
        SELECT -1 AS ReturnCode;
        CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
        RETURN;
    END
    SELECT 0 AS ReturnCode;

    DECLARE @Slots TABLE (SelectedDay tinyint, SelectedStartTime time, SelectedEndTime time, TimeStartDay tinyint, TimeStartTime time, TimeEndTime time);
    INSERT INTO @Slots SELECT cs.SelectedDay, cs.SelectedStartTime, cs.SelectedEndTime, cs.TimeStartDay, cs.TimeStartTime, cs.TimeEndTime FROM @CaregiverSchedule cs;

    SELECT c.Id AS ClientId, CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)) AS FirstName, CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName)) AS LastName, TRY_CONVERT(int, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.Age))) AS Age,
           CHOOSE(cd.Gender, N'Male', N'Female', N'Non Binary', N'Other', N'Prefer not to disclose') AS Gender, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.City)) AS City,
           dist.Miles AS DistanceValue, CONCAT(dist.Miles, N' mi') AS Distance, CONVERT(nvarchar(400), DECRYPTBYKEY(cd.ProfilePhotoPath)) AS ProfilePhotoPath,
           (SELECT STRING_AGG(CHOOSE(av.Day, N'Monday', N'Tuesday', N'Wednesday', N'Thursday', N'Friday', N'Saturday', N'Sunday'), N',') FROM dbo.ClientAvailabilities av WHERE av.ClientId = c.Id) AS AvailableDaysName,
           CASE WHEN link.Id IS NOT NULL THEN cd.AssociatedHoursAvailablePerWeek ELSE cd.IndependentHoursAvailablePerWeek END AS AvailableHours,
           CASE WHEN link.Id IS NOT NULL THEN cd.AssociatedScheduleType ELSE cd.IndependentScheduleType END AS ScheduleType,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.CaregiverFavouriteClients f WHERE f.CaregiverId = @CaregiverId AND f.ClientId = c.Id AND f.IsFavorite = 1) THEN 1 ELSE 0 END AS bit) AS IsFavorite,
           ISNULL(cd.IsIndependentClient, 0) AS IsIndependentClient, ISNULL(cd.IsAssociatedClient, 0) AS IsAssociatedClient,
           CAST(CASE WHEN link.Id IS NOT NULL THEN 1 ELSE 0 END AS bit) AS IsSameAgency,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.Meetings m WHERE m.CaregiverId = @CaregiverId AND m.ClientId = c.Id AND m.MeetingStatus IN (0, 1, 3)
                AND m.EndDateTime > SYSUTCDATETIME()) THEN 1 ELSE 0 END AS bit) AS IsMeetingScheduled,
           NULL AS ExperienceYears, NULL AS HourlyRate
    INTO #Found
    FROM dbo.Clients c
    JOIN dbo.ClientDetails cd ON cd.ClientId = c.Id
    OUTER APPLY (SELECT TOP 1 ca.Id FROM dbo.ClientAssociatedAgencies ca JOIN dbo.CaregiversAssociatedAgencies cga ON cga.AgencyId = ca.AgencyId
                 WHERE ca.ClientId = c.Id AND ca.ApprovalStatus = 1 AND ca.Status = 1 AND cga.CaregiversId = @CaregiverId AND cga.ApprovalStatus = 1 AND cga.Status = 1) link
    OUTER APPLY (SELECT TOP 1 z.Latitude, z.Longitude FROM dbo.ZipCodeTimezones z WHERE z.ZipCode = CONVERT(nvarchar(400), DECRYPTBYKEY(cd.PostalCode))) cz
    OUTER APPLY (SELECT CAST(3958.8 * 2 * ASIN(SQRT(POWER(SIN(RADIANS(cz.Latitude - f.Latitude) / 2), 2) + COS(RADIANS(f.Latitude)) * COS(RADIANS(cz.Latitude)) * POWER(SIN(RADIANS(cz.Longitude - f.Longitude) / 2), 2))) AS decimal(10, 1)) AS Miles FROM @From f WHERE cz.Latitude IS NOT NULL) dist
    WHERE c.Status = 1 AND (cd.IsLookingForCaregvier = 1 OR link.Id IS NOT NULL)
      AND (@DistanceMiles IS NULL OR dist.Miles <= @DistanceMiles)
      AND (@ScheduleType <> 2 OR @WeeklyHours IS NULL
           OR CASE WHEN link.Id IS NOT NULL THEN cd.AssociatedHoursAvailablePerWeek ELSE cd.IndependentHoursAvailablePerWeek END <= @WeeklyHours)
      AND (@ScheduleType <> 1 OR NOT EXISTS (SELECT 1 FROM @Slots)
           OR EXISTS (SELECT 1 FROM dbo.ClientAvailabilities a WHERE a.ClientId = c.Id AND EXISTS (SELECT 1 FROM @Slots s WHERE
                 (s.TimeStartDay IS NOT NULL AND CASE WHEN @IsDayLightSaving = 1 THEN a.DsttimeStartDay ELSE a.TimeStartDay END = s.TimeStartDay
                  AND CASE WHEN @IsDayLightSaving = 1 THEN a.DsttimeStartTime ELSE a.TimeStartTime END < s.TimeEndTime
                  AND CASE WHEN @IsDayLightSaving = 1 THEN a.DsttimeEndTime ELSE a.TimeEndTime END > s.TimeStartTime)
                 OR ((s.TimeStartDay IS NULL OR CASE WHEN @IsDayLightSaving = 1 THEN a.DsttimeStartDay ELSE a.TimeStartDay END IS NULL) AND a.Day = s.SelectedDay AND a.StartTime < s.SelectedEndTime AND a.EndTime > s.SelectedStartTime))));
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;

    SELECT *, COUNT(*) OVER () AS TotalRecordCount FROM #Found
    ORDER BY CASE WHEN @SortBy = 1 THEN DistanceValue END, CASE WHEN @SortBy = 2 THEN ExperienceYears END DESC,
             CASE WHEN @SortBy = 3 THEN HourlyRate END, FirstName, LastName
    OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
END
GO

-- A caregiver's profile for the caregiver (T0-T5) and for a client (T0 and T6): T0 the profile,
-- T1 the agencies' names, T2 the age groups worked with, T3 the states, T4/T5 independent and
-- associated availability, T6 documents.
CREATE OR ALTER PROCEDURE dbo.sp_GetCaregiverProfileDetailsById
    @UserId uniqueidentifier,
    @USCountryId int
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT cg.Id, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)) AS FirstName, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.MiddleName)) AS MiddleName, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName)) AS LastName,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cg.UniqueId)) AS UniqueId, CONVERT(nvarchar(400), DECRYPTBYKEY(cg.Email)) AS Email, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Bio)) AS Bio, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Dob)) AS DOB, ISNULL(cgd.Gender, 0) AS Gender,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Phone)) AS Phone, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.AlternatePhone)) AS AlternatePhone, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Address)) AS Address,
           cgd.Latitude AS latitude, cgd.Longitude AS longitude, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.PostalCode)) AS PostalCode, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.City)) AS City,
           cgd.StateId, ISNULL(cgd.CountryId, @USCountryId) AS CountryId, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Experience)) AS Experience, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.Expertise)) AS Expertise,
           cgd.HourlyRate, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ResumeFileName)) AS ResumeFilePath, cgd.IndependentScheduleType, cgd.AssociatedScheduleType,
           cgd.IndependentHoursAvailablePerWeek AS IndependentHoursAvailablePerweek, cgd.AssociatedHoursAvailablePerWeek AS AssociatedHoursAvailablePerweek,
           cgd.IsIndependentCaregiver, cgd.IsAssociatedCaregiver, ISNULL(cgd.IsCheckerVerified, 0) AS IsCheckerVerified,
           CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath)) AS ProfilePhotoPath, CONVERT(nvarchar(400), DECRYPTBYKEY(cgd.ProfilePhotoPath)) AS ProfilePhotoName
    FROM dbo.Caregivers cg
    LEFT JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = cg.Id
    WHERE cg.Id = @UserId AND cg.Status <> 2;

    SELECT (SELECT STRING_AGG(CONVERT(nvarchar(400), DECRYPTBYKEY(a.AgencyName)), N', ') FROM dbo.CaregiversAssociatedAgencies ca JOIN dbo.Agencies a ON a.Id = ca.AgencyId
            WHERE ca.CaregiversId = @UserId AND ca.ApprovalStatus = 1 AND ca.Status = 1) AS AssociatedAgencyNames;

    SELECT w.Agegroup FROM dbo.CaregiverAgeWorkeds w WHERE w.Caregiverid = @UserId ORDER BY w.Agegroup;

    SELECT st.StateId AS Id, st.StateName AS Name FROM dbo.States st
    WHERE st.CountryId = ISNULL((SELECT cgd.CountryId FROM dbo.CaregiversDetails cgd WHERE cgd.CaregiverId = @UserId), @USCountryId)
    ORDER BY st.StateName;

    SELECT a.Id, CAST(a.Day AS int) AS Day, a.StartTime, a.EndTime, CAST(a.ProfileType AS int) AS ProfileType
    FROM dbo.CaregiversAvailabilities a WHERE a.CaregiverId = @UserId AND a.ProfileType = 1 ORDER BY a.Day, a.StartTime;
    SELECT a.Id, CAST(a.Day AS int) AS Day, a.StartTime, a.EndTime, CAST(a.ProfileType AS int) AS ProfileType
    FROM dbo.CaregiversAvailabilities a WHERE a.CaregiverId = @UserId AND a.ProfileType = 2 ORDER BY a.Day, a.StartTime;

    SELECT d.Title, d.DocPath FROM dbo.CaregiversDocuments d WHERE d.CaregiverId = @UserId AND ISNULL(d.Status, 1) = 1 ORDER BY d.CreatedOn DESC;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
