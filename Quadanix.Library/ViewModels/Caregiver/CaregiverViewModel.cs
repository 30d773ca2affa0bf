/*
 * Caregiver session and identity view carrying a Token and status flags. IsEmailVerified,
 * IsAssociationPending, IsCheckerVerified and IsProfileUpdated default to true, while HasAppAccess
 * and IsRequestedForCheckr default to false, so an unset object reports the true defaults.
 */
using System;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class CaregiverViewModel
    {
        public Guid Id { get; set; }
        public string? UniqueId { get; set; }
        public string? FirstName { get; set; }
        public string? LastName { get; set; }
        public string? Email { get; set; }
        public bool IsEmailVerified { get; set; } = true;
        public string? ProfileImagePath { get; set; }
        public bool IsAssociationPending { get; set; } = true;
        public bool IsCheckerVerified { get; set; } = true;
        public byte? Gender { get; set; }
        public bool IsProfileUpdated { get; set; } = true;
        public string Token { get; set; }
        public bool HasAppAccess { get; set; } = false;
        public bool IsRequestedForCheckr { get; set; } = false;
    }
}
