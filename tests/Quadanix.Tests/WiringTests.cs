/*
 * Reflects over the API assembly for every concrete controller and every concrete type in the
 * background-job namespace. It builds each one through ActivatorUtilities from TestApp's scope and
 * collects the resolution errors, so one run names every missing registration.
 */
using Microsoft.AspNetCore.Mvc;
using Quadanix.API.BackgroundJobs;
using Quadanix.API.Controllers;

namespace Quadanix.Tests;

public class WiringTests
{
    [Fact]
    public void Every_controller_and_background_job_can_be_built_from_the_registrations()
    {
        using var app = new TestApp();
        var types = typeof(BaseController).Assembly.GetTypes()
            .Where(t => !t.IsAbstract && (typeof(ControllerBase).IsAssignableFrom(t) || t.Namespace == typeof(CancelMeetingJob).Namespace))
            .ToList();

        var failures = types.Select(t =>
        {
            try
            {
                Microsoft.Extensions.DependencyInjection.ActivatorUtilities.CreateInstance(app.Services, t);
                return null;
            }
            catch (InvalidOperationException ex)
            {
                return $"{t.Name}: {ex.Message}";
            }
        }).Where(f => f != null);

        // Keeps an empty type list from letting the empty-failures assertion pass.
        Assert.True(types.Count > 20);
        Assert.Empty(failures);
    }
}
