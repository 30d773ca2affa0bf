/*
 * Background-check status history: each entry pairs a parent status id and name with an optional
 * sub-status byte, title, date and description, and the response wraps them in StatusList, which
 * has no initializer and starts null.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CheckrApplicationStatusHistoryModel {
        public int ParentStatus { get; set; } = 0;
        public string? ParentStatusName { get; set; } = null;
        public byte? Status { get; set; } = null;
        public string? StatusTitle { get; set; } = null;
        public DateTime? StatusDate { get; set; } = null;
        public string? StatusDescription { get; set; } = null;
    }

    public class CheckrApplicationStatusResponseModel
    {
        public List<CheckrApplicationStatusHistoryModel> StatusList { get; set; }
    }
}
