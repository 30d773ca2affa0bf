/*
 * Holds a prospective agency's contact details as byte arrays, with lead and record status bytes,
 * a user type and optional country and state ids.
 */
using System;

namespace Quadanix.DataLayer.QuadanixContext;

public class AgencyLead
{
    public Guid Id { get; set; }

    public byte[]? AgencyName { get; set; }

    public byte[]? Address { get; set; }

    public byte[]? Email { get; set; }

    public byte[]? Phone { get; set; }

    public byte[]? City { get; set; }

    public byte[]? ZipCode { get; set; }

    public byte[]? AlternatePhone { get; set; }

    public byte? LeadStatus { get; set; }

    public byte? Status { get; set; }

    public Guid CreatedBy { get; set; }

    public DateTime? CreatedOn { get; set; }

    public Guid? UpdatedBy { get; set; }

    public DateTime? UpdatedOn { get; set; }

    public byte? UserType { get; set; }

    /// <summary>
    /// Country and state are plain nullable ids with no navigation properties here, so this type
    /// does not link them to stored rows.
    /// </summary>
    public int? CountryId { get; set; }

    public int? StateId { get; set; }
}
