/*
 * Checks that a client who is both associated and independent gets search criteria from its
 * associated schedule. The test seeds different schedule types for the two profiles and one
 * availability row for each, then expects schedule type 2, 20 hours and only the day-2 associated
 * row back.
 */
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.Controllers;
using Quadanix.DataLayer.QuadanixContext;
using Quadanix.Library.ViewModels.Client;
using Quadanix.Library.ViewModels.Common;

namespace Quadanix.Tests;

public class SearchTests
{
    [Fact]
    public async Task Search_criteria_come_from_the_clients_agency_schedule_before_its_independent_one()
    {
        using var app = new TestApp();
        // Uses the client sign-in helper from the profile tests. The Single call below relies on
        // that helper leaving exactly one ClientDetails row.
        ClientProfileTests.SignedInClient(app, out var clientId);
        var details = app.Context.ClientDetails.Single();
        details.IsAssociatedClient = true;
        details.IsIndependentClient = true;
        details.AssociatedScheduleType = 2;
        details.AssociatedHoursAvailablePerWeek = 20;
        details.IndependentScheduleType = 1;
        app.Context.ClientAvailabilities.AddRange(
            new ClientAvailability { Id = Guid.NewGuid(), ClientId = clientId, Day = 1, ProfileType = (byte)ProfileType.Independent },
            new ClientAvailability { Id = Guid.NewGuid(), ClientId = clientId, Day = 2, ProfileType = (byte)ProfileType.Associated });
        app.Context.SaveChanges();

        var result = Assert.IsType<ResponseViewModel>(Assert.IsType<ObjectResult>(await app.Controller<CaregiverSearchController>().GetClientSearchCriteriaAsync()).Value);
        var criteria = Assert.IsType<SearchCriteriaViewModel>(result.Data);

        Assert.Equal(((byte?)2, (int?)20, (byte)2), (criteria.ScheduleType, criteria.HoursAvailablePerweek, Assert.Single(criteria.AvailabilityList).Day));
    }
}
