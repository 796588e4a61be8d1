/*
 * Tests the work HTTP API in process: WebApplicationFactory hosts the back end, and Refit clients
 * call it using the work system's worker-details JSON settings. One test walks the work hierarchy
 * to find the heartbeat work, queues it and reads back the worker it started. The other checks
 * that a too-short recurrence comes back as a coded validation error and that an unknown worker id
 * gives 404.
 */
using System.Net;
using Meldania.Infrastructure.Blazor;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Client;
using Microsoft.AspNetCore.Mvc.Testing;
using Refit;

namespace Meldania.Tests.WorkSystem;

/// <summary>
/// The work API of the stand-in back end, in process, through the work system's own Refit clients.
/// </summary>
public class WorkApiTests(WebApplicationFactory<Program> backEnd) : IClassFixture<WebApplicationFactory<Program>>
{
    /// <summary>
    /// Each call builds a new Refit client over a fresh HttpClient from the shared factory.
    /// </summary>
    private T Client<T>() => RestService.For<T>(backEnd.CreateClient(), new RefitSettings(new SystemTextJsonContentSerializer(new WorkerDetailsSerializerSettings().Settings)));

    [Fact]
    public async Task Lists_the_work_queues_the_heartbeat_and_shows_its_worker()
    {
        var hierarchy = (await Client<IWorkApi>().GetWorkInfoHierarchy(null, null)).GetContentOrThrow();
        // Single throws unless Pulse, then Monitoring, then its work list each match exactly one
        // entry.
        var heartbeat = hierarchy.Single(c => c.Name == "Pulse").SubCategories.Single(c => c.Name == "Monitoring").WorkInfoList.Single();

        var queued = (await Client<IWorkApi>().QueueDefaultWork(heartbeat.WorkId)).GetContentOrThrow();
        var worker = (await Client<IWorkerApi>().GetWorkerDetailsById(queued.Identifier.WorkerId)).GetContentOrThrow();

        // Comparing one tuple checks the validity and the worker name in a single assertion.
        Assert.Equal((WorkActionValidity.Valid, "Back End Heartbeat"), (queued.Validity, worker.Name));
        Assert.Equal("Pulse User", worker.RequestContext.Source!.User.Name);
    }

    [Fact]
    public async Task Refusals_come_back_as_problem_details_and_a_missing_worker_as_404()
    {
        var workId = (await Client<IWorkApi>().GetWorkInfo("Back End Heartbeat")).GetContentOrThrow().WorkId;

        var refused = await Client<IWorkTypeApi>().UpdateDefaultConfiguration(workId, new WorkConfigOptions(RecurrenceConfiguration: new WorkConfigRecurrenceOptions(RecurrenceMilliseconds: 5)));
        // A freshly generated id matches no worker.
        var missing = await Client<IWorkerApi>().GetWorkerDetailsById(Guid.NewGuid());

        // Assert.Single also requires that exactly one validation error comes back.
        Assert.StartsWith($"[{ErrorCodesWork.Validation.RecurrenceTooShort}]", Assert.Single(refused.Error!.TryGetValidationErrors()));
        Assert.Equal(HttpStatusCode.NotFound, missing.StatusCode);
    }
}
