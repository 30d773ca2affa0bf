/*
 * Links a caregiver id to a package id with a status byte; both ids are nullable and have no
 * navigations.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class CaregiverPackageDetail
{
    public Guid Id { get; set; }

    public Guid? CaregiverId { get; set; }

    public Guid? PackageId { get; set; }

    public byte? Status { get; set; }

    public DateTime? CreatedOn { get; set; }
}
