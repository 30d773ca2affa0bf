/*
 * Records one age-group byte for a caregiver, with creation stamps; the caregiver link is
 * required.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiverAgeWorked
{
    public Guid Id { get; set; }

    public Guid Caregiverid { get; set; }

    public byte Agegroup { get; set; }

    public DateTime? Createdon { get; set; }

    public Guid? Createdby { get; set; }

    public virtual Caregiver Caregiver { get; set; } = null!;
}
