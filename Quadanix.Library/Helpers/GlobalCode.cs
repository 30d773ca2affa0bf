using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using Kendo.Mvc;
using Kendo.Mvc.UI;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Library.Helpers
{
    /// <summary>
    /// One value of an enum as a dropdown item: its number and its [Description] text.
    /// </summary>
    public class EnumListItem
    {
        public int Value { get; set; }
        public string Text { get; set; } = string.Empty;
    }

    /// <summary>
    /// Conversions shared by the repositories and controllers.
    /// </summary>
    public static class GlobalCode
    {
        /// <summary>
        /// Fills one T per row, matching columns to properties by name (case-insensitive). A table
        /// read as a list of a simple type (Guid, byte, string…) yields its first column.
        /// </summary>
        public static List<T> ConvertToList<T>(this DataTable table)
        {
            var list = new List<T>();
            if (table == null)
                return list;

            var type = typeof(T);
            if (IsSimple(type))
            {
                foreach (DataRow row in table.Rows)
                    list.Add((T)ChangeType(row[0], type)!);
                return list;
            }

            var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanWrite && table.Columns.Contains(p.Name))
                .ToList();
            foreach (DataRow row in table.Rows)
            {
                var item = Activator.CreateInstance<T>();
                foreach (var property in properties)
                    property.SetValue(item, ChangeType(row[property.Name], property.PropertyType));
                list.Add(item);
            }
            return list;
        }

        public static List<EnumListItem> GetEnumList<TEnum>() where TEnum : struct, Enum =>
            Enum.GetValues<TEnum>()
                .Select(e => new EnumListItem { Value = Convert.ToInt32(e), Text = e.GetDescription() })
                .ToList();

        public static string GetEnumDescription<TEnum>(int value) where TEnum : struct, Enum =>
            ((TEnum)Enum.ToObject(typeof(TEnum), value)).GetDescription();

        /// <summary>
        /// The [Description] text of an enum value, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<DescriptionAttribute>()?.Description ?? value.ToString();
        }

        public static TimeOnly ToTimeOnly(this DateTime value) => TimeOnly.FromDateTime(value);

        /// <summary>
        /// Turns the API's plain grid request into the Kendo request GridBinder reads. Direction 0
        /// sorts ascending and 1 descending; OperatorType is Kendo's FilterOperator number; a value
        /// written as an ISO date becomes a DateTime, every other value stays text.
        /// </summary>
        public static DataSourceRequest ToKendoDataSourceRequest(this DataSourceRequestModel model)
        {
            var request = new DataSourceRequest { Page = model.Page, PageSize = model.PageSize };
            foreach (var sort in model.Sorts ?? new List<SortDescriptorModel>())
                request.Sorts.Add(new SortDescriptor
                {
                    Member = sort.Field,
                    SortDirection = sort.Direction == (int)SortDirection.Desc ? ListSortDirection.Descending : ListSortDirection.Ascending
                });
            foreach (var filter in model.Filters ?? new List<FilterDescriptorModel>())
                request.Filters.Add(new FilterDescriptor
                {
                    Member = filter.Field,
                    Operator = (FilterOperator)filter.OperatorType,
                    Value = DateTime.TryParseExact(filter.Value, new[] { "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFFK" },
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : filter.Value
                });
            return request;
        }

        private static bool IsSimple(Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(decimal)
                || type == typeof(DateTime) || type == typeof(TimeOnly) || type == typeof(DateOnly) || type == typeof(TimeSpan);
        }

        private static object? ChangeType(object value, Type type)
        {
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value == null || value == DBNull.Value)
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (target.IsInstanceOfType(value))
                return value;
            if (target == typeof(Guid))
                return value is byte[] bytes ? new Guid(bytes) : Guid.Parse(value.ToString()!);
            if (target.IsEnum)
                return Enum.ToObject(target, Convert.ToInt32(value));
            if (target == typeof(TimeOnly))
                return value is TimeSpan span ? TimeOnly.FromTimeSpan(span) : TimeOnly.FromDateTime(Convert.ToDateTime(value));
            if (target == typeof(DateOnly))
                return DateOnly.FromDateTime(Convert.ToDateTime(value));
            if (target == typeof(string))
                return value is DateTime dt ? dt.ToString("o") : Convert.ToString(value, CultureInfo.InvariantCulture);
            return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
        }
    }
}
