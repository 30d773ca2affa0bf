-- Support tickets as administrators see them.

-- One page of all tickets. @Filters is GridBinder's condition on the aliases st and uname;
-- @SortOrder is "<column> Asc|Desc" on a column of the result.
CREATE OR ALTER PROCEDURE dbo.sp_GetAllSupportTicketsForAdmin
    @PageNumber int,
    @PageSize int,
    @CustomSearch nvarchar(200) = NULL,
    @Filters nvarchar(max) = NULL,
    @SortOrder nvarchar(200) = NULL
AS
BEGIN
    SET NOCOUNT ON;
    OPEN SYMMETRIC KEY QuadanixSymmetricKey DECRYPTION BY CERTIFICATE QuadanixCertificate;

    DECLARE @Order nvarchar(200) = N'CreatedOn DESC';
    IF (@SortOrder LIKE N'[A-Za-z]% Asc' OR @SortOrder LIKE N'[A-Za-z]% Desc')
        AND LEFT(@SortOrder, CHARINDEX(N' ', @SortOrder + N' ') - 1) IN (N'Title', N'UserType', N'UserName', N'TicketStatus', N'StatusText', N'CreatedOn')
        SET @Order = @SortOrder;

    DECLARE @Where nvarchar(max) = N'st.Status <> 2';
    IF ISNULL(@Filters, N'') <> N'' SET @Where += N' AND (' + @Filters + N')';
    IF ISNULL(@CustomSearch, N'') <> N'' SET @Where += N' AND (st.Title LIKE @Search OR st.Description LIKE @Search OR uname.Username LIKE @Search)';

    DECLARE @From nvarchar(max) = N' FROM dbo.SupportTickets st
        OUTER APPLY (SELECT CASE st.UserType
            WHEN 1 THEN (SELECT CONCAT_WS(N'' '', CONVERT(nvarchar(400), DECRYPTBYKEY(cg.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(cg.LastName))) FROM dbo.Caregivers cg WHERE cg.Id = st.AddedById)
            WHEN 2 THEN (SELECT CONCAT_WS(N'' '', CONVERT(nvarchar(400), DECRYPTBYKEY(c.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(c.LastName))) FROM dbo.Clients c WHERE c.Id = st.AddedById)
            WHEN 3 THEN (SELECT CONCAT_WS(N'' '', CONVERT(nvarchar(400), DECRYPTBYKEY(au.FirstName)), CONVERT(nvarchar(400), DECRYPTBYKEY(au.LastName))) FROM dbo.AgencyUsers au WHERE au.Id = st.AddedById)
            END AS Username) uname
        WHERE ' + @Where;

    DECLARE @Sql nvarchar(max) = N'
        SELECT * FROM (
            SELECT st.Id AS TicketId, st.Title, st.Description, st.UserType, uname.Username AS UserName, st.TicketStatus,
                   CHOOSE(st.TicketStatus + 1, N''Pending'', N''In Progress'', N''Resolved'', N''Not Valid'') AS StatusText,
                   st.AdminComment, st.ViewByAdmin, st.CreatedOn' + @From + N') list
        ORDER BY ' + @Order + N'
        OFFSET (@PageNumber - 1) * @PageSize ROWS FETCH NEXT @PageSize ROWS ONLY;
        SELECT COUNT(*)' + @From + N';';

    DECLARE @Search nvarchar(210) = N'%' + @CustomSearch + N'%';
    EXEC sp_executesql @Sql, N'@Search nvarchar(210), @PageNumber int, @PageSize int',
        @Search = @Search, @PageNumber = @PageNumber, @PageSize = @PageSize;

    CLOSE SYMMETRIC KEY QuadanixSymmetricKey;
END
GO
