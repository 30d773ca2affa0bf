/*
 * Checks that an agency user's approval update for a caregiver returns BadRequest when a rejection
 * carries only a blank reason, and does not when an approval carries no reason.
 */
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.Library.ViewModels.AgencyViewCaregiver;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Tests;

public class AgencyCaregiverTests
{
    [Fact]
    public async Task Rejecting_a_caregiver_needs_a_reason_and_approving_does_not()
    {
        using var app = new TestApp();
        var role = app.AddAgency();
        app.SignIn("AgencyUser", Guid.NewGuid(), role.AgencyId);
        var controller = app.Controller<AgencyViewCaregiverController>();
        var caregiver = Guid.NewGuid();

        // The reason is a single space, so the expected BadRequest shows that whitespace counts
        // the same as no reason.
        var reject = await controller.UpdateCaregiverApprovalStatus(
            new UpdateCaregiverApprovalStatusModel { Id = caregiver, ApprovalStatus = (int)ApprovalStatus.Reject, ApprovalReason = " " });
        var approve = await controller.UpdateCaregiverApprovalStatus(
            new UpdateCaregiverApprovalStatusModel { Id = caregiver, ApprovalStatus = (int)ApprovalStatus.Approve });

        Assert.IsType<BadRequestObjectResult>(reject);
        // This only rules out BadRequest; the caregiver id is fresh and never saved, so the
        // approval's actual outcome is left open.
        Assert.IsNotType<BadRequestObjectResult>(approve);
    }
}
