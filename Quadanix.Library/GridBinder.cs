/*
 * Turns a Kendo grid DataSourceRequest into pieces of a SQL Server query: page number and size,
 * one sort column and direction, and a WHERE-clause fragment. The constructor copies the paging
 * values and resolves the sort at once, while GetFilterDescriptor builds filter text only when it
 * is called. Each grid field name must first match a letters, digits, underscore and dot pattern.
 * It is then swapped, according to the module type given at construction, for a column alias or
 * expression, often a DECRYPTBYKEY call. Filter values go in as quoted literals, with single
 * quotes doubled.
 */
using System.ComponentModel;
using ClosedXML.Excel;
using Kendo.Mvc;
using Kendo.Mvc.UI;
using Microsoft.AspNetCore.Http;
using System.Text.RegularExpressions;
using Kendo.Mvc.Extensions;

public class GridBinder
{
    /// <summary>
    /// Sorts are read from this request once, in the constructor; filters are read on each
    /// GetFilterDescriptor call.
    /// </summary>
    private readonly DataSourceRequest _command;
    private int _pageNumber = 1;
    private int _pageSize = 25;
    /// <summary>
    /// Default sort is ascending with an empty member. It stays that way if no sort in the request
    /// passes the name pattern. GetSortDescriptor changes this instance in place rather than
    /// replacing it.
    /// </summary>
    private SortInfo _sortInfo = new SortInfo
    {
        Direction = SortDirection.Asc,
        Member = string.Empty
    };

    /// <summary>
    /// Selects which name table GetActualFilterMember and GetActualSortMember use; it is fixed for
    /// the life of the binder.
    /// </summary>
    private readonly ModuleType _moduleType;
    public int PageNumber
    {
        get { return _pageNumber; }
        set { _pageNumber = value; }
    }
    public int PageSize
    {
        get { return _pageSize; }
        set { _pageSize = value; }
    }
    /// <summary>
    /// Nothing in this class sets it, so it stays 0 until a caller assigns it.
    /// </summary>
    public int RecordCount { get; set; }
    public SortInfo SortInfo
    {
        get { return _sortInfo; }
        set { _sortInfo = value; }
    }
    

    public GridBinder(DataSourceRequest command, ModuleType moduleType)
    {
        _command = command;
        _moduleType = moduleType;
        // The field defaults of 1 and 25 are always replaced by the request's own values, whatever
        // they are.
        PageNumber = command.Page;
        PageSize = command.PageSize;
        // Must run after _command is assigned, because it reads the request's sorts.
        GetSortDescriptor();
    }

    /// <summary>
    /// Joins the condition of each top-level filter with uppercase AND and skips any that come back
    /// blank. With no filters it returns an empty string, so callers must check before adding
    /// WHERE. Example: two leaf filters give "au.Status = '1' AND ar.RoleName LIKE 'Ad%'".
    /// </summary>
    public string GetFilterDescriptor()
    {
        string filterWhereCondition = string.Empty;
          
        if (_command.Filters != null)
        {

            foreach (IFilterDescriptor filter in _command.Filters)
            {
                var appliedFilter = ApplyFilter(filter);
                if(!string.IsNullOrWhiteSpace(appliedFilter))
                {
                    if(!string.IsNullOrWhiteSpace(filterWhereCondition))
                        filterWhereCondition += " AND ";

                    filterWhereCondition += appliedFilter;
                }
                    
            }

        }

        return filterWhereCondition;
    }

    /// <summary>
    /// Single filter condition added for a column in a grid.
    /// </summary>
    private string ApplyFilter(IFilterDescriptor filterDescriptor)
    {
        string filter = string.Empty;
        // A composite is wrapped in an opening parenthesis, and each child's text is followed by
        // the group's logical operator. Nested composites recurse and nest the same way. The
        // trailing operator is trimmed at the end of the method.
        if (filterDescriptor is CompositeFilterDescriptor compositeFilter)
        {
            filter += "(";

            foreach (IFilterDescriptor innerFilterDescriptor in compositeFilter.FilterDescriptors)
            {
                filter += ApplyFilter(innerFilterDescriptor);
                // The enum name is written, so the text holds "And" or "Or" in that exact casing,
                // which the trimming lines below test for.
                filter += $" {compositeFilter.LogicalOperator} ";
            }           
        }
        else
        {
            // Null becomes empty, which fails the pattern because it needs at least one character.
            // So a null member yields no condition and never reaches the name mapping.
            var rawMember = ((FilterDescriptor)filterDescriptor).Member ?? string.Empty;
            // A name with any character besides letters, digits, underscore or dot returns an
            // empty condition, which GetFilterDescriptor then skips.
            if (!Regex.IsMatch(rawMember, @"^[\w.]+$"))
                return string.Empty;

            // Template of column, operator and value; each operator branch below fills it in.
            string filterCondition = "{0} {1} {2}";
            var filterOperator = ((FilterDescriptor)filterDescriptor).Operator;
            var columnName = GetActualFilterMember(((FilterDescriptor)filterDescriptor).Member);
            var columnValue = ((FilterDescriptor)filterDescriptor).Value;

            // A DateTime value is rewritten as text in yyyy-MM-dd HH:mm:ss form. For example, 3:05
            // PM becomes 15:05:00 in the time part.
            if (((FilterDescriptor)filterDescriptor).Value?.GetType().Name == "DateTime")
            {
                columnValue = Convert.ToDateTime(((FilterDescriptor)filterDescriptor).Value).ToString("yyyy-MM-dd HH:mm:ss");
            }

            if (filterOperator == FilterOperator.StartsWith)
            {
                // Each value operator quotes the value and doubles single quotes. For member email
                // in the AdminUser module and value ab'c, this gives CONVERT(nVARCHAR(50),
                // DECRYPTBYKEY(au.Email)) LIKE 'ab''c%'. A null value becomes empty, giving LIKE
                // '%'.
                filterCondition = string.Format(filterCondition, columnName, "LIKE", $@"'{columnValue?.ToString()?.Replace("'","''")}%'");
            }
            else if (filterOperator == FilterOperator.EndsWith)
            {
                filterCondition = string.Format(filterCondition, columnName, "LIKE", @"'%" + columnValue?.ToString()?.Replace("'", "''") + @"'");
            }
            else if (filterOperator == FilterOperator.Contains)
            {
                filterCondition = string.Format(filterCondition, columnName, "LIKE", @"'%" + columnValue?.ToString()?.Replace("'", "''") + @"%'");
            }
            else if (filterOperator == FilterOperator.DoesNotContain)
            {
                filterCondition = string.Format(filterCondition, columnName, "NOT LIKE", @"'%" + columnValue?.ToString()?.Replace("'", "''") + @"%'");
            }
            else if (filterOperator == FilterOperator.IsEqualTo)
            {
                // Comparison operators also quote the value, so numbers and dates go in as string
                // literals, and SQL Server converts them against the column's type.
                filterCondition = string.Format(filterCondition, columnName, "=", $"'{columnValue?.ToString()?.Replace("'", "''")}'");
            }
            else if (filterOperator == FilterOperator.IsNotEqualTo)
            {
                filterCondition = string.Format(filterCondition, columnName, "<>", $"'{columnValue?.ToString()?.Replace("'", "''")}'");
            }
            else if (filterOperator == FilterOperator.IsGreaterThan)
            {
                filterCondition = string.Format(filterCondition, columnName, ">", $"'{columnValue?.ToString()?.Replace("'", "''")}'");
            }
            else if (filterOperator == FilterOperator.IsGreaterThanOrEqualTo)
            {
                filterCondition = string.Format(filterCondition, columnName, ">=", $"'{columnValue?.ToString()?.Replace("'", "''")}'");
            }
            else if (filterOperator == FilterOperator.IsLessThan)
            {
                filterCondition = string.Format(filterCondition, columnName, "<", $"'{columnValue?.ToString()?.Replace("'", "''")}'");
            }
            else if (filterOperator == FilterOperator.IsLessThanOrEqualTo)
            {
                filterCondition = string.Format(filterCondition, columnName, "<=", $"'{columnValue?.ToString()?.Replace("'", "''")}'");
            }
            else if (filterOperator == FilterOperator.IsNullOrEmpty)
            {
                // The first slot is empty and the column goes inside ISNULL, so NULL and '' both
                // match. For au.Status this gives " ISNULL(au.Status, '')  = ''".
                filterCondition = string.Format(filterCondition, @"", "ISNULL(" + columnName + ", '')", " = ''");
            }
            else if (filterOperator == FilterOperator.IsNotNullOrEmpty)
            {
                filterCondition = string.Format(filterCondition, @"", "ISNULL(" + columnName + ", '')", " != ''");
            }
            else if (filterOperator == FilterOperator.IsNotNull)
            {
                // No value is needed, so the result keeps a trailing space, for example "au.Status
                // IS NOT NULL ".
                filterCondition = string.Format(filterCondition, columnName, "IS NOT NULL", "");
            }
            else if (filterOperator == FilterOperator.IsNull)
            {
                filterCondition = string.Format(filterCondition, columnName, "IS NULL", "");
            }
            else if (filterOperator == FilterOperator.IsNotEmpty)
            {
                // Unlike IsNotNullOrEmpty, this compares the raw column. In SQL, NULL <> '' is not
                // true, so NULL rows are left out.
                filterCondition = string.Format(filterCondition, columnName, "<>", @"''");
            }
            else if (filterOperator == FilterOperator.IsEmpty)
            {
                filterCondition = string.Format(filterCondition, columnName, "=", @"''");
            }

            filter = filterCondition;
        }
        // Trims the operator left after a composite's last child. For "(a Or b Or " the last four
        // characters " Or " are cut and ")" is added, giving "(a Or b)". For "(a And b And " the
        // last four are "And ", which leaves "(a And b )".
        filter = filter.EndsWith("And ") ? filter.Substring(0, filter.Length - 4) + ")" : filter;
        filter = filter.EndsWith("Or ") ? filter.Substring(0, filter.Length - 4) + ")" : filter;

        return filter;
    }

    /// <summary>
    /// Each sort whose member passes the pattern overwrites both member and direction, so with
    /// several sorts only the last valid one counts.
    /// </summary>
    private void GetSortDescriptor()
    {
        if (_command.Sorts != null)
        {
            foreach (SortDescriptor sort in _command.Sorts)
            {
                var rawMember = sort.Member ?? string.Empty;
                if (!Regex.IsMatch(rawMember, @"^[\w.]+$"))
                    continue;

                // Sort names go through the separate, smaller sort mapping, not the filter one.
                this.SortInfo.Member = GetActualSortMember(sort.Member);
                // Any direction other than Ascending maps to Desc.
                this.SortInfo.Direction = (sort.SortDirection == ListSortDirection.Ascending) ? SortDirection.Asc : SortDirection.Desc;
            }
        }
    }

    /// <summary>
    /// Maps a grid field name, matched case-insensitively, to the SQL column or expression for the
    /// current module. Names with no entry, and modules with no table here, come back unchanged as
    /// the pattern-checked name. Many entries CONVERT a DECRYPTBYKEY result to a sized string type,
    /// so comparisons run on decrypted text. That returns values only while the matching symmetric
    /// key is open in the session. The table aliases must exist in the query that receives the
    /// condition.
    /// </summary>
    private string GetActualFilterMember(string member)
    {
        switch (_moduleType)
        {
            case ModuleType.AdminUser:
                switch (member.ToLower())
                {
                    case "firstname": member = "CONVERT(nVARCHAR(150), DECRYPTBYKEY(au.FirstName))";
                        break;
                    case "lastname": member = "CONVERT(nVARCHAR(150), DECRYPTBYKEY(au.LastName))";
                        break;
                    case "email": member = "CONVERT(nVARCHAR(50), DECRYPTBYKEY(au.Email))";
                        break;
                    case "phone": member = "CONVERT(nchar(10), DECRYPTBYKEY(au.phone))";
                        break;
                    case "rolename": member = "ar.RoleName";
                        break;
                    case "status": member = "au.Status";
                        break;
                }
                break;
            case ModuleType.AdminCaregiver:
                switch (member.ToLower())
                {
                    case "caregivername": member = "cName.CaregiverName";
                        break;
                    case "caregiverstatus": member = "c.status";
                        break;
                    case "associatedagencylists": member = "ag.associatedagencylists";
                        break;
                    case "profiletype": member = "pt.ProfileTypeId";
                        break;
                    case "checkrstatus": member = "cks.CheckrStatusId";
                        break;
                    case "uniqueid": member = "CONVERT(nVARCHAR(10), DECRYPTBYKEY(c.UniqueId))";
                        break;
                    case "phone": member = " CONVERT(nVARCHAR(15), DECRYPTBYKEY(cd.Phone)) ";
                        break;
                    case "email": member = " CONVERT(nVARCHAR(50), DECRYPTBYKEY(c.email)) ";
                        break;
                }
                break;
            case ModuleType.AgencyClient:
                switch (member.ToLower())
                {
                    case "clientname": member = "cName.ClientName ";
                        break;
                    case "email": member = "CONVERT(nVARCHAR(50), DECRYPTBYKEY(c.Email))";
                        break;
                    case "phone": member = "CONVERT(nvarchar(20), DECRYPTBYKEY(cd.phone))";
                        break;
                    case "status": member = "ca.status";
                        break;
                    case "uniqueid": member = "CONVERT(nVARCHAR(10), DECRYPTBYKEY(c.UniqueId))";
                        break;
                }
                break;
            case ModuleType.AdminClient:
                switch (member.ToLower())
                {
                    case "uniqueid": member = "CONVERT(nVARCHAR(10), DECRYPTBYKEY(c.UniqueId))";
                        break;
                    case "clientname": member = "cname.clientname ";
                        break;
                    case "email": member = "CONVERT(nVARCHAR(50), DECRYPTBYKEY(c.Email))";
                        break;
                    case "agencyname": member = "a.AgencyName";
                        break;
                    case "phone": member = "CONVERT(nvarchar(20), DECRYPTBYKEY(cd.phone))";
                        break;
                    case "status": member = "c.status";
                        break;
                    case "profiletype": member = "pt.ProfileTypeId";
                        break;
                    // Unqualified column name, so it must be unambiguous in the query that
                    // receives the condition.
                    case "subscriptionstatus": member = "SubscriptionStatusId";
                        break;
                }
                break;
            case ModuleType.AgencyViewCaregiver:
                switch (member.ToLower())
                {
                    case "caregivername": member = "cName.CaregiverName";
                        break;
                    case "email": member = "CONVERT(nVARCHAR(50), DECRYPTBYKEY(cg.Email))";
                        break;
                    case "phone": member = "CONVERT(nVARCHAR(15), DECRYPTBYKEY(cgd.phone))";
                        break;
                    case "status": member = "ca.Status";
                        break;
                    case "uniqueid": member = "CONVERT(nVARCHAR(10), DECRYPTBYKEY(cg.UniqueId))";
                        break;
                }
                break;
            case ModuleType.AgencyUser:
                switch (member.ToLower())
                {
                    case "firstname": member = "CONVERT(nVARCHAR(300), DECRYPTBYKEY(au.FirstName))";
                        break;
                    case "lastname": member = "CONVERT(nVARCHAR(300), DECRYPTBYKEY(au.LastName))";
                        break;
                    case "email": member = "CONVERT(nVARCHAR(50), DECRYPTBYKEY(au.Email))";
                        break;
                    case "phone": member = "CONVERT(nchar(20), DECRYPTBYKEY(au.phone))";
                        break;
                    case "status": member = "au.Status";
                        break;
                    // Casting to date drops the time of day, so a filter value at midnight matches
                    // rows from the whole day.
                    case "createdon": member = "cast(au.CreatedOn as date)";
                        break;
                }
                break;
            case ModuleType.AdminAgency:
                switch (member.ToLower())
                {
                    case "personname": member = "pName.PersonName";
                        break;
                    case "agencyname": member = "CONVERT(nVARCHAR(300), DECRYPTBYKEY(a.AgencyName))";
                        break;
                    case "email": member = "CONVERT(nVARCHAR(50), DECRYPTBYKEY(a.Email))";
                        break;
                    case "phone": member = "CONVERT(nchar(20), DECRYPTBYKEY(a.Phone))";
                        break;
                    case "address": member = "CONVERT(nvarchar(400), DECRYPTBYKEY(a.Address))";
                        break;
                    case "city": member = "CONVERT(nvarchar(100), DECRYPTBYKEY(a.City))";
                        break;
                }
                break;
            case ModuleType.AdminAgenciesLeads:
                switch (member.ToLower())
                {
                    case "agencyname": member = "CONVERT(NVARCHAR(250), DECRYPTBYKEY(al.AgencyName))";
                        break;
                    case "address": member = "ad.Address";
                        break;
                    case "email": member = "CONVERT(nVARCHAR(50), DECRYPTBYKEY(al.Email))";
                        break;
                    case "phone": member = "CONVERT(nVARCHAR(20), DECRYPTBYKEY(al.Phone))";
                        break;
                    case "status": member = "al.LeadStatus";
                        break;
                }
                break;
            case ModuleType.AgencyViewMeetings:
                switch (member.ToLower())
                {
                    case "clientname": member = "clName.ClientName";
                        break;
                    case "caregivername": member = "carName.CaregiverName";
                        break;
                    case "startdatetime": member = "cast(m.startdatetime as date)";
                        break;
                    case "statustext": member = "m.MeetingStatus";
                        break;
                }
                break;
            case ModuleType.AgencySupportTicket:
                switch (member.ToLower())
                {
                    case "status": member = "st.TicketStatus";
                        break;
                    case "createdon": member = "cast(st.createdon as date)";
                        break;
                }
                break;
            case ModuleType.SupportTicket:
                switch (member.ToLower())
                {
                    case "usertype": member = "st.UserType";
                        break;
                    case "username": member = "uname.Username";
                        break;
                    case "createdon": member = "cast(st.createdon as date)";
                        break;
                }
                break;
        }


        return member;
    }

    /// <summary>
    /// Only the two ticket modules rename a sort field, both to StatusText; every other name and
    /// module passes through unchanged.
    /// </summary>
    private string GetActualSortMember(string member)
    {
        switch (_moduleType)
        {
            case ModuleType.SupportTicket:
                switch (member.ToLower())
                {
                    case "ticketstatus": member = "StatusText";
                        break;
                }
                break;

            case ModuleType.AgencySupportTicket:
                switch (member.ToLower())
                {
                    case "status": member = "StatusText";
                        break;
                }
                break;
        }
        return member;
    }

}

/// <summary>
/// Holds the column name and direction chosen by GetSortDescriptor; Member is empty when no sort
/// applies.
/// </summary>
public class SortInfo
{
    public string Member { get; set; }
    public SortDirection Direction { get; set; }
}
