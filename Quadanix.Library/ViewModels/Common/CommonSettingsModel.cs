/*
 * Defines request shapes for paged grids, searches, exports, imports and notification lists, plus
 * a wrapper for an encrypted payload. Most of these types sit in the nested CommonSettingsModel
 * namespace, so callers must import that namespace as well. GridRequestFilterModel wraps a Kendo
 * DataSourceRequest directly. DataSourceRequestModel carries the same paging, sorting and
 * filtering as plain numbers and strings. The Id and date subclasses add extra filters on top of
 * either base.
 */
using Kendo.Mvc.UI;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Quadanix.Library.ViewModels.Common
{
    namespace CommonSettingsModel
    {
        public class GridRequestFilterModel
        {
            /// <summary>
            /// The Kendo request object carries its own paging, sorting and filtering; CustomSearch
            /// travels beside it as free text.
            /// </summary>
            public DataSourceRequest KendoDataSourceRequest { get; set; }
            public string? CustomSearch { get; set; }
        }

        public class DataSourceRequestModel
        {
            public int Page { get; set; }
            public int PageSize { get; set; }
            /// <summary>
            /// Sorts and Filters are nullable, so a request may send neither.
            /// </summary>
            public List<SortDescriptorModel>? Sorts { get; set; }
            public List<FilterDescriptorModel>? Filters { get; set; }
            public string? CustomSearch { get; set; }
        }

        public class SortDescriptorModel
        {
            public string Field { get; set; } = string.Empty;
            /// <summary>
            /// A plain int; this model gives the number no meaning, and whoever reads it maps it to
            /// a sort order.
            /// </summary>
            public int Direction { get; set; }
        }

        public class FilterDescriptorModel
        {
            public string Field { get; set; } = string.Empty;
            /// <summary>
            /// Also a plain int, so no check here that it is a known operator.
            /// </summary>
            public int OperatorType { get; set; }
            /// <summary>
            /// Defaults to an empty string but is nullable, so a request can still send null
            /// explicitly.
            /// </summary>
            public string? Value { get; set; } = string.Empty;
        }

        public class GridRequestFilterWithIdModel : GridRequestFilterModel
        {
            public Guid Id { get; set; }
        }

        public class GridRequestFilterWithDatesModel : GridRequestFilterModel
        {
            public DateTime? StartDate { get; set; }
            public DateTime? EndDate { get; set; }
        }
        
        public class DataSourceRequestWithDateModel : DataSourceRequestModel
        {
            public DateTime? StartDate { get; set; }
            public DateTime? EndDate { get; set; }
        }

        public class CommonSearchRequestModel
        {
            public int Page { get; set; }
            public int PageSize { get; set; }
            public string? CustomSearch { get; set; }
        }

        public class CommonExportRequestModel
        {
            public string? CustomSearch { get; set; }
            /// <summary>
            /// A nullable list of ids, so a request may name no specific rows alongside the search
            /// text.
            /// </summary>
            public List<Guid>? RequestId { get; set; }
        }

        public class CommonImportRequestModel
        {
            public string? FileName { get; set; }
            /// <summary>
            /// The whole file arrives as a byte array together with its name.
            /// </summary>
            public byte[]? FileBytes { get; set; }
        }

        public class NotificationListRequest
        {
            public Guid UserId { get; set; }
            public byte UserType { get; set; }
            /// <summary>
            /// A request that omits these values gets page 1 with 10 items.
            /// </summary>
            public int PageNumber { get; set; } = 1;
            public int PageSize { get; set; } = 10;
        }
    }

    public class EncryptedRequest
    {
        /// <summary>
        /// Holds the payload as a single string; nothing in this type decrypts it.
        /// </summary>
        public string? Data { get; set; }
    }
}
