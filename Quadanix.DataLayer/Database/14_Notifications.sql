-- In-app notifications: stored for every user a job notifies, listed, marked read and deleted.

-- Returns 1 when the notification is stored.
CREATE OR ALTER PROCEDURE dbo.sp_InsertNotification
    @UserId uniqueidentifier,
    @Title nvarchar(400) = NULL,
    @Message nvarchar(max),
    @ModuleId uniqueidentifier = NULL,
    @CreatedBy uniqueidentifier = NULL,
    @NotificationType tinyint,
    @ScreenNavigation nvarchar(400) = NULL,
    @IsCreatedByMe nvarchar(50) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    INSERT INTO dbo.Notifications (Id, Notificationtype, Message, Senddate, Userid, Isread, Createddate, Createdby, Moduleid, Title, IsCreatedByMe, ScreenNavigation)
    VALUES (NEWID(), @NotificationType, @Message, SYSUTCDATETIME(), @UserId, 0, SYSUTCDATETIME(), @CreatedBy, @ModuleId, @Title, @IsCreatedByMe, @ScreenNavigation);
    RETURN 1;
END
GO

-- T0 the counts, T1 one page of the user's notifications (newest first), T2 whether an
-- administrator has support tickets not yet seen (@UserType 4).
CREATE OR ALTER PROCEDURE dbo.usp_GetNotificationList
    @PageNumber int,
    @PageSize int,
    @UserId uniqueidentifier,
    @UserType tinyint
AS
BEGIN
    SET NOCOUNT ON;

    SELECT COUNT(*) AS TotalCount, ISNULL(SUM(CASE WHEN ISNULL(n.Isread, 0) = 0 THEN 1 ELSE 0 END), 0) AS TotalUnreadCount
    FROM dbo.Notifications n WHERE n.Userid = @UserId;

    SELECT n.Id AS NotificationId, n.Title, n.Message, n.ScreenNavigation, n.IsCreatedByMe,
           CAST(ISNULL(n.Isread, 0) AS bit) AS IsRead, n.Moduleid AS ModuleId, ISNULL(n.Createddate, n.Senddate) AS CreatedOn
    FROM dbo.Notifications n
    WHERE n.Userid = @UserId
    ORDER BY ISNULL(n.Createddate, n.Senddate) DESC
    OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;

    SELECT CAST(CASE WHEN @UserType = 4 AND EXISTS (SELECT 1 FROM dbo.SupportTickets st WHERE st.ViewByAdmin = 0 AND st.Status <> 2)
                THEN 1 ELSE 0 END AS bit) AS IsAnyNewSupportTicket;
END
GO

-- Marks the listed notifications of the user read; returns how many changed.
CREATE OR ALTER PROCEDURE dbo.usp_BulkMarkNotificationsRead
    @UserId uniqueidentifier,
    @NotificationIds dbo.NotificationIdTableType READONLY
AS
BEGIN
    SET NOCOUNT ON;
    UPDATE n SET Isread = 1
    FROM dbo.Notifications n
    WHERE n.Userid = @UserId AND ISNULL(n.Isread, 0) = 0
      AND n.Id IN (SELECT ids.NotificationId FROM @NotificationIds ids);
    SELECT @@ROWCOUNT AS UpdatedCount;
END
GO

-- Deletes the listed notifications of the user; returns how many were removed.
CREATE OR ALTER PROCEDURE dbo.usp_BulkHardDeleteNotifications
    @UserId uniqueidentifier,
    @NotificationIds dbo.NotificationIdTableType READONLY
AS
BEGIN
    SET NOCOUNT ON;
    DELETE n
    FROM dbo.Notifications n
    WHERE n.Userid = @UserId
      AND n.Id IN (SELECT ids.NotificationId FROM @NotificationIds ids);
    SELECT @@ROWCOUNT AS DeletedCount;
END
GO
