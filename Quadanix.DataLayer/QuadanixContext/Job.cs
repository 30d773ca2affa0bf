/*
 * Records a job with its invocation data and arguments as strings, a creation time and an optional
 * expiry.
 */
using System;
using System.Collections.Generic;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class Job
{
    public long Id { get; set; }

    /// <summary>
    /// StateId and StateName sit on the job row itself, apart from the State1s collection of linked
    /// state rows.
    /// </summary>
    public long? StateId { get; set; }

    public string StateName { get; set; }

    public string InvocationData { get; set; }

    public string Arguments { get; set; }

    public DateTime CreatedAt { get; set; }

    public DateTime? ExpireAt { get; set; }

    public virtual ICollection<JobParameter> JobParameters { get; set; } = new List<JobParameter>();

    public virtual ICollection<State1> State1s { get; set; } = new List<State1>();
}
