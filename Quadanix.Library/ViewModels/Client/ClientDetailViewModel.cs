/*
 * Carries a client's id, full name and an optional independent-client flag.
 */
using System;

namespace Quadanix.Library.ViewModels.Client
{
    public class ClientDetailViewModel
    {
        public Guid Id { get; set; }
        public string? FullName { get; set; }
        public bool? IsIndependentClient { get; set; }
    }
}
