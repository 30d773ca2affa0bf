/*
 * Client profile fields as read from a stored procedure; every member except Id is nullable, so
 * absent columns map to null.
 */
using System;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class ViewClientProfileSPModel
    {
        public Guid Id { get; set; }                      // ClientId
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public byte? Gender { get; set; }
        public string? Address { get; set; }
        public int? CountryId { get; set; }
        public int? StateId { get; set; }
        public string? City { get; set; }
        public string? Goals { get; set; }
    }
}
