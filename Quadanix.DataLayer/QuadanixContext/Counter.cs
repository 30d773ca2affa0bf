/*
 * Holds one named integer value with an optional expiry time, keyed by a long Id.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class Counter
{
    public string Key { get; set; }

    public int Value { get; set; }

    public DateTime? ExpireAt { get; set; }

    public long Id { get; set; }
}
