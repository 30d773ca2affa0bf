/*
 * Holds a single integer Version value and declares no key property.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public partial class Schema
{
    public int Version { get; set; }
}
