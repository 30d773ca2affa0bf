-- Table-valued parameter types the stored procedures take. Columns are matched by position, in the
-- order the C# builds its DataTable.

CREATE TYPE dbo.AdminRolePermissionType AS TABLE (
    MenuId int NOT NULL,
    CanView bit NOT NULL,
    CanAdd bit NOT NULL,
    CanEdit bit NOT NULL,
    CanDelete bit NOT NULL
);
GO

CREATE TYPE dbo.AgencyRolePermissionType AS TABLE (
    MenuId int NOT NULL,
    CanView bit NOT NULL,
    CanAdd bit NOT NULL,
    CanEdit bit NOT NULL,
    CanDelete bit NOT NULL
);
GO

CREATE TYPE dbo.CaregiverAvailabilityTVP AS TABLE (
    Day tinyint NULL,
    StartTime time NULL,
    EndTime time NULL,
    DayStartDay tinyint NULL,
    DayEndDay tinyint NULL,
    DayStartTime time NULL,
    DayEndTime time NULL,
    TimeStartDay tinyint NULL,
    TimeEndDay tinyint NULL,
    TimeStartTime time NULL,
    TimeEndTime time NULL,
    DstdayStartDay tinyint NULL,
    DstdayEndDay tinyint NULL,
    DstdayStartTime time NULL,
    DstdayEndTime time NULL,
    DsttimeStartDay tinyint NULL,
    DsttimeEndDay tinyint NULL,
    DsttimeStartTime time NULL,
    DsttimeEndTime time NULL
);
GO

CREATE TYPE dbo.NotificationIdTableType AS TABLE (
    NotificationId uniqueidentifier NULL
);
GO

CREATE TYPE dbo.udt_TimezoneAvailabilityDayList AS TABLE (
    SelectedDay tinyint NULL,
    SelectedStartTime time NULL,
    SelectedEndTime time NULL,
    DayStartDay tinyint NULL,
    DayStartTime time NULL,
    DayEndDay tinyint NULL,
    DayEndTime time NULL,
    TimeStartDay tinyint NULL,
    TimeStartTime time NULL,
    TimeEndDay tinyint NULL,
    TimeEndTime time NULL
);
GO
