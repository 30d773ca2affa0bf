-- Background checks: each step of a caregiver's Stripe payment and Checkr check is recorded.
-- CheckrStatus 8 (review completed, clear) marks the caregiver verified.

-- Records a step for the caregiver, or for the Checkr candidate when only that is known.
-- StatusCode 1 with the caregiver's name and flags, or 0 when no caregiver matches.
CREATE OR ALTER PROCEDURE dbo.sp_AddCaregiverCheckrStatus
    @CaregiverId uniqueidentifier = NULL,
    @CandidateId nvarchar(100) = NULL,
    @ReferenceId nvarchar(200) = NULL,
    @CheckrStatus int,
    @ParentCheckrStatus int,
    @InvitationExpiryDate datetime2 = NULL,
    @ExpectedDate datetime2 = NULL,
    @CompletedDate datetime2 = NULL,
    @SuspendedDate datetime2 = NULL
AS
BEGIN
    SET NOCOUNT ON;
    IF @CaregiverId IS NULL
        SET @CaregiverId = (SELECT TOP 1 d.CaregiverId FROM dbo.CaregiversDetails d WHERE d.CheckerCandidateId = @CandidateId);

    IF @CaregiverId IS NULL OR NOT EXISTS (SELECT 1 FROM dbo.Caregivers WHERE Id = @CaregiverId)
    BEGIN
        SELECT 0 AS StatusCode;
        RETURN;
    END

    INSERT INTO dbo.CaregiverCheckrBackgroundStatuses (Id, CaregiverId, Status, CreatedOn, ReferenceId, ParentCheckrStatus, InvitationExpiryDate,
        ExpectedDate, CompletedDate, SuspendedDate)
    VALUES (NEWID(), @CaregiverId, @CheckrStatus, SYSUTCDATETIME(), @ReferenceId, @ParentCheckrStatus, @InvitationExpiryDate,
        @ExpectedDate, @CompletedDate, @SuspendedDate);

    IF @CheckrStatus = 8
        UPDATE dbo.CaregiversDetails SET IsCheckerVerified = 1, UpdatedOn = SYSUTCDATETIME() WHERE CaregiverId = @CaregiverId;

    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;
    SELECT 1 AS StatusCode, cg.Id AS CaregiverId,
           CONCAT_WS(N' ', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) AS FullName,
           CAST(ISNULL(cgd.IsIndependentCaregiver, 0) AS bit) AS IsIndependentCaregiver,
           CAST(ISNULL(cgd.IsCheckerVerified, 0) AS bit) AS IsCheckerVerified,
           CAST(CASE WHEN EXISTS (SELECT 1 FROM dbo.CaregiversAssociatedAgencies ca WHERE ca.CaregiversId = cg.Id AND ca.ApprovalStatus = 1 AND ca.Status = 1)
                THEN 1 ELSE 0 END AS bit) AS IsAssociatedwithAnyAgency
    FROM dbo.Caregivers cg
    LEFT JOIN dbo.CaregiversDetails cgd ON cgd.CaregiverId = cg.Id
    WHERE cg.Id = @CaregiverId;
    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
