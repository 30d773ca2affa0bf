/*
 * Runs MVC's object model validator directly on request models to check which fields are required
 * and how the agency e-mail is checked. It also checks the wording of the declined-association
 * notification.
 */
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding.Validation;
using Microsoft.AspNetCore.Routing;
using Quadanix.Library.Resources;
using Quadanix.Library.ViewModels.AgencyUser;
using Quadanix.Library.ViewModels.Caregiver;
using Quadanix.Library.ViewModels.Client;

namespace Quadanix.Tests;

public class RequestValidationTests
{
    /// <summary>
    /// The ActionContext carries the app's services so the validator can resolve what it needs.
    /// With an empty prefix, ModelState keys are the bare property names of the fields with errors.
    /// </summary>
    private static IEnumerable<string> Errors(TestApp app, object model)
    {
        var context = new ActionContext(new DefaultHttpContext { RequestServices = app.Services }, new RouteData(), new ActionDescriptor());
        app.Get<IObjectModelValidator>().Validate(context, null, string.Empty, model);
        return context.ModelState.Where(e => e.Value!.Errors.Count > 0).Select(e => e.Key);
    }

    [Fact]
    public void Optional_request_fields_may_be_left_out_and_required_ones_may_not()
    {
        using var app = new TestApp();

        // Each of these models validates with only the fields set here, so every property left out
        // is optional.
        Assert.Empty(Errors(app, new ClientRegistrationRequest { Email = "a@example.com", FirstName = "A", LastName = "B" }));
        Assert.Empty(Errors(app, new CommonSettingsModel.DataSourceRequestModel { Page = 1, PageSize = 10, Filters = new() { new CommonSettingsModel.FilterDescriptorModel { Field = "Email", Value = null } } }));
        Assert.Empty(Errors(app, new CaregiverSearchFilterModel { AvailabilityList = new() { new AvailabilityListModel { Day = 1 } } }));
        Assert.Empty(Errors(app, new AddAgencyUserViewModel { Email = "a@example.com", FirstName = "A", LastName = "B", RoleId = 1 }));
        // FirstName and LastName are required for an update. The keys are sorted because
        // ModelState order is not guaranteed.
        Assert.Equal(new[] { "FirstName", "LastName" }, Errors(app, new UpdateAgencyUserViewModel { Email = "a@example.com", RoleId = 1 }).OrderBy(k => k));
    }

    [Fact]
    public void An_agency_e_mail_whose_top_level_domain_is_longer_than_four_letters_is_valid()
    {
        using var app = new TestApp();

        // A top-level domain longer than four letters (".agency") is accepted for both
        // registration models, and an address with no dot after the @ is rejected.
        Assert.DoesNotContain("Email", Errors(app, new ClientAgencyRegistrationRequest { Email = "care@acme.agency" }));
        Assert.DoesNotContain("Email", Errors(app, new CaregiverAgencyRegistrationRequest { Email = "care@acme.agency" }));
        Assert.Contains("Email", Errors(app, new ClientAgencyRegistrationRequest { Email = "care@acme" }));
    }

    [Fact]
    public void A_declined_association_names_the_agency()
    {
        // The agency name is placed into the message near its start.
        Assert.StartsWith("Your request to associate with consumer Acme was declined", string.Format(NotificationMessageResources.DeclineAssociation, "Acme"));
    }
}
