// Stand-in for Kendo UI's server-side data-source types (Kendo.Mvc), which no package registry
// here serves. It holds only the members this program uses: the grid request a client sends
// (page, page size, filters, sorts) as GridBinder reads it.
using System.ComponentModel;

namespace Kendo.Mvc
{
    public interface IFilterDescriptor
    {
    }

    public enum FilterOperator
    {
        IsLessThan,
        IsLessThanOrEqualTo,
        IsEqualTo,
        IsNotEqualTo,
        IsGreaterThanOrEqualTo,
        IsGreaterThan,
        StartsWith,
        EndsWith,
        Contains,
        IsContainedIn,
        DoesNotContain,
        IsNull,
        IsNotNull,
        IsEmpty,
        IsNotEmpty,
        IsNullOrEmpty,
        IsNotNullOrEmpty
    }

    /// <summary>
    /// The names And and Or are written into SQL text by GridBinder.
    /// </summary>
    public enum FilterCompositionLogicalOperator
    {
        And,
        Or
    }

    public class FilterDescriptor : IFilterDescriptor
    {
        public string Member { get; set; }
        public FilterOperator Operator { get; set; }
        public object Value { get; set; }
    }

    public class CompositeFilterDescriptor : IFilterDescriptor
    {
        public IList<IFilterDescriptor> FilterDescriptors { get; set; } = new List<IFilterDescriptor>();
        public FilterCompositionLogicalOperator LogicalOperator { get; set; }
    }

    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }
}

namespace Kendo.Mvc.UI
{
    public class DataSourceRequest
    {
        public int Page { get; set; }
        public int PageSize { get; set; }
        public IList<IFilterDescriptor> Filters { get; set; } = new List<IFilterDescriptor>();
        public IList<SortDescriptor> Sorts { get; set; } = new List<SortDescriptor>();
    }
}

namespace Kendo.Mvc.Extensions
{
    public static class StringExtensions
    {
        public static bool HasValue(this string value) => !string.IsNullOrEmpty(value);
    }
}
