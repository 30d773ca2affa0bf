using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.Library.ViewModels.AgencyViewCaregiver;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Tests;

public class AgencyCaregiverTests
{
    [Fact]
    public async Task Rejecting_or_deactivating_a_caregiver_needs_a_reason_and_every_action_a_caregiver()
    {
        using var app = new TestApp();
        var role = app.AddAgency();
        app.SignIn("AgencyUser", Guid.NewGuid(), role.AgencyId);
        var controller = app.Controller<AgencyViewCaregiverController>();
        var caregiver = Guid.NewGuid();

        Assert.IsType<BadRequestObjectResult>(await controller.UpdateCaregiverApprovalStatus(
            new UpdateCaregiverApprovalStatusModel { Id = caregiver, ApprovalStatus = (int)ApprovalStatus.Reject, ApprovalReason = " " }));
        Assert.IsType<BadRequestObjectResult>(await controller.UpdateCaregiverAgencyStatus(
            new UpdateCaregiverAgencyStatusModel { Id = caregiver, Status = 0, StatusReason = "" }));
        Assert.IsType<BadRequestObjectResult>(await controller.DeleteCaregiverFromAgency(new RequestIdModel()));
        Assert.IsType<BadRequestObjectResult>(await controller.SendCaregiverInvitation(new RequestEmailModel { Email = " " }));
    }
}
