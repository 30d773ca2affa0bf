using Kendo.Mvc.Extensions;
using Quadanix.Library.ViewModels.Common.CommonSettingsModel;

namespace Quadanix.Repository
{
    /// <summary>
    /// What a grid procedure takes from a grid request: GridBinder's WHERE fragment for the module
    /// and its sort as "Member Direction" (empty when there is none).
    /// </summary>
    internal static class GridQuery
    {
        public static (string Filters, string SortOrder) For(GridRequestFilterModel request, ModuleType moduleType)
        {
            var gridBinder = new GridBinder(request.KendoDataSourceRequest, moduleType);
            var sortOrder = gridBinder.SortInfo.Member.HasValue() ? $"{gridBinder.SortInfo.Member} {gridBinder.SortInfo.Direction}" : string.Empty;
            return (gridBinder.GetFilterDescriptor(), sortOrder);
        }
    }
}
