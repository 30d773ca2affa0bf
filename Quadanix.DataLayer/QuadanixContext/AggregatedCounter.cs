/*
 * Pairs a string key with a 64-bit counter value and an optional expiry time.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class AggregatedCounter
{
    public string Key { get; set; } = null!;

    public long Value { get; set; }

    public DateTime? ExpireAt { get; set; }
}
