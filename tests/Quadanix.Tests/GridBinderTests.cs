/*
 * Tests GridBinder, which turns a DataSourceRequest into SQL filter text for a given ModuleType
 * and also exposes the request's paging and chosen sort. Each module maps field names to its own
 * table alias and column, and encrypted columns are wrapped in DECRYPTBYKEY. Values are quoted
 * inside the SQL text.
 */
using System.ComponentModel;
using Kendo.Mvc;
using Kendo.Mvc.UI;

namespace Quadanix.Tests;

public class GridBinderTests
{
    /// <summary>
    /// Page 2 and size 20 let the tests check that paging passes straight through.
    /// </summary>
    private static DataSourceRequest Request(params IFilterDescriptor[] filters) =>
        new() { Page = 2, PageSize = 20, Filters = filters.ToList() };

    [Fact]
    public void Maps_each_modules_fields_to_its_sql_columns()
    {
        var binder = new GridBinder(Request(
            new FilterDescriptor { Member = "FirstName", Operator = FilterOperator.Contains, Value = "an" },
            new FilterDescriptor { Member = "Status", Operator = FilterOperator.IsEqualTo, Value = 1 },
            new FilterDescriptor { Member = "CreatedOn", Operator = FilterOperator.IsEqualTo, Value = new DateTime(2026, 1, 2) }), ModuleType.AgencyUser);

        // Separate filters are joined with AND. The number 1 is still quoted, and dates are cast
        // to date while the value keeps its full yyyy-MM-dd HH:mm:ss form.
        Assert.Equal("CONVERT(nVARCHAR(300), DECRYPTBYKEY(au.FirstName)) LIKE '%an%' AND au.Status = '1' AND cast(au.CreatedOn as date) = '2026-01-02 00:00:00'", binder.GetFilterDescriptor());
        Assert.Equal(2, binder.PageNumber);
        Assert.Equal(20, binder.PageSize);

        var meetings = new GridBinder(Request(
            new FilterDescriptor { Member = "StartDateTime", Operator = FilterOperator.IsGreaterThanOrEqualTo, Value = new DateTime(2026, 1, 2, 3, 4, 5) }), ModuleType.AgencyViewMeetings);
        // The meetings module uses alias m and a lowercase column name, and the time part of the
        // value is kept.
        Assert.Equal("cast(m.startdatetime as date) >= '2026-01-02 03:04:05'", meetings.GetFilterDescriptor());
    }

    [Fact]
    public void Quotes_values_and_drops_members_that_are_not_plain_names()
    {
        var binder = new GridBinder(Request(
            new FilterDescriptor { Member = "Email); DROP TABLE x;--", Operator = FilterOperator.IsEqualTo, Value = "a" },
            new FilterDescriptor { Member = "RoleName", Operator = FilterOperator.StartsWith, Value = "O'Neil" },
            new FilterDescriptor { Member = "RoleName", Operator = FilterOperator.IsEqualTo, Value = null }), ModuleType.AdminUser);

        // The member containing punctuation is dropped entirely instead of failing the request.
        // The apostrophe in O'Neil is doubled, and a null value becomes an empty quoted string.
        Assert.Equal("ar.RoleName LIKE 'O''Neil%' AND ar.RoleName = ''", binder.GetFilterDescriptor());
    }

    [Fact]
    public void Composite_filters_become_one_group_joined_by_their_operator()
    {
        var binder = new GridBinder(Request(new CompositeFilterDescriptor
        {
            LogicalOperator = FilterCompositionLogicalOperator.Or,
            FilterDescriptors =
            {
                new FilterDescriptor { Member = "Status", Operator = FilterOperator.IsEqualTo, Value = 1 },
                new FilterDescriptor { Member = "Status", Operator = FilterOperator.IsNull },
            }
        }), ModuleType.AgencyClient);

        // A composite becomes one parenthesized group joined by the enum name "Or". IsNull takes
        // no value and leaves a trailing space before the closing parenthesis.
        Assert.Equal("(ca.status = '1' Or ca.status IS NULL )", binder.GetFilterDescriptor());
    }

    [Fact]
    public void Keeps_the_last_valid_sort_and_its_direction()
    {
        var request = Request();
        request.Sorts = new List<SortDescriptor>
        {
            new() { Member = "FirstName", SortDirection = ListSortDirection.Ascending },
            new() { Member = "Email", SortDirection = ListSortDirection.Descending },
            new() { Member = "bad name", SortDirection = ListSortDirection.Ascending },
        };

        var binder = new GridBinder(request, ModuleType.AgencyUser);

        // The name with a space is skipped, and of the valid sorts the last one, Email, wins. Its
        // Descending direction maps to SortDirection.Desc.
        Assert.Equal("Email", binder.SortInfo.Member);
        Assert.Equal(SortDirection.Desc, binder.SortInfo.Direction);
    }
}
