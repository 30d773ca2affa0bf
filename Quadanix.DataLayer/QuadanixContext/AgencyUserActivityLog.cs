/*
 * Holds one audit row: the table and record an action touched, who performed it, when, and before
 * and after values as strings.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class AgencyUserActivityLog
{
    public Guid LogId { get; set; }

    public string? TableName { get; set; }

    public string? ActionType { get; set; }

    public Guid? RecordId { get; set; }

    public Guid? PerformedBy { get; set; }

    public string? OldValues { get; set; }

    public string? NewValues { get; set; }

    public DateTime? CreatedOn { get; set; }
}
