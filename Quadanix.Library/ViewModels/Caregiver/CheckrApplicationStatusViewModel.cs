/*
 * Independent caregiver status shapes: a latest-status string, and an activation record wrapped
 * under ActivationData. ActivationDate is non-nullable, so unset reads DateTime.MinValue.
 */
using System;

namespace Quadanix.Library.ViewModels.Caregiver
{
    public class IndependentCaregiverLatestStatusModel
    {
        public string? Status { get; set; }
    }

    public class IndependentCaregiverActivationModel
    {
        public string? Status { get; set; }
        public DateTime ActivationDate { get; set; }
    }

    public class IndependentCaregiverActivationViewModel
    {
        public IndependentCaregiverActivationModel ActivationData { get; set; }
    }
}
