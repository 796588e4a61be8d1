/*
 * The tests drive the work system through one shared WorkHost fixture, and each test first calls
 * WorkHost.Begin so that its calls run inside an operation. ExecuteWork calls return the worker's
 * details once the worker has ended, while QueueWork calls return right away with a validity and a
 * worker id. Workers run in the background, so tests that act on queued workers poll with Until or
 * Accepted instead of asserting at once. Tests that need a shutdown token or global actions build
 * their own host, so those actions cannot reach the shared host's workers.
 */
using System.Collections.Concurrent;
using System.Text.Json;
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Work;

namespace Meldania.Tests.WorkSystem;

/// <summary>
/// xUnit passes in the shared host through IClassFixture, so workers from earlier tests can still
/// be present when a test starts.
/// </summary>
public class WorkSystemTests(WorkHost host) : IClassFixture<WorkHost>
{
    private IWorkSystemService System => host.System;

    [Fact] // J27
    public async Task Work_is_discovered_and_executed_by_id_name_type_argument_and_as_anonymous_work()
    {
        // This token is given to Initialize, and cancelling it later puts the standalone host into
        // its shutdown state.
        using var shutdown = new CancellationTokenSource();
        // A standalone host with its own container built from the test assembly, separate from the
        // fixture.
        var standalone = new StandaloneWorkHost(new StandaloneContainer(typeof(WorkHost).Assembly));
        await standalone.Initialize(shutdown.Token);
        WorkHost.Begin();

        // With both filters null, every discovered work type is listed, and that includes the
        // entry for anonymous work.
        var names = (await standalone.GetWorkInfo(null, null)).WithValueUnwrap().Select(t => t.Name).ToList();
        Assert.Contains("Test Echo Work", names);
        Assert.Contains("Anonymous Void Work", names);

        // Gets the id by name, then runs by that id and again by the CLR type, and both runs must
        // complete.
        var countingId = (await standalone.GetWorkInfo("Test Counting Work")).WithValueUnwrap().WorkId;
        Assert.True((await standalone.ExecuteWorkById(countingId)).WithValueUnwrap().IsCompleted);
        Assert.True((await standalone.ExecuteWorkByType(typeof(CountingWork))).WithValueUnwrap().IsCompleted);
        // The argument arrives as JSON and the echo work upper-cases it, so "by name" becomes "BY
        // NAME" in the first iteration's result.
        Assert.Equal("BY NAME", (await standalone.ExecuteWorkByName("Test Echo Work", """{"text":"by name"}""")).WithValueUnwrap().IterationTimeline[0].IterationResult);
        Assert.Equal("BY ARG", (await standalone.ExecuteWorkByArgument(new EchoArgs("by arg"))).WithValueUnwrap().IterationTimeline[0].IterationResult);

        // The flag shows that the delegate body really ran, not only that a completed worker came
        // back.
        var ran = false;
        Assert.True((await standalone.ExecuteAnonymousWork(_ => { ran = true; return Task.FromResult(Result.Ok()); })).WithValueUnwrap().IsCompleted);
        Assert.True(ran);
        // A delegate that returns a value stores it as the iteration result, here 42.
        Assert.Equal(42, (await standalone.ExecuteAnonymousWork(() => Task.FromResult(Result.OkValue(42)))).WithValueUnwrap().IterationTimeline[0].IterationResult);

        // Queueing returns as soon as the worker is accepted, without waiting for it to finish.
        var queued = (await standalone.QueueWorkByName("Test Counting Work")).WithValueUnwrap();
        Assert.Equal(WorkActionValidity.Valid, queued.Validity);

        shutdown.Cancel();
        // After the token is cancelled, queueing is refused with the shutting-down code and no
        // worker is added.
        Assert.Contains(ErrorCodesWork.Error.WorkSystemShuttingDown, (await standalone.QueueWorkById(countingId)).ErrorCodes);
    }

    [Fact] // J28
    public async Task Workers_are_pushed_paused_started_cancelled_and_purged_per_worker_per_work_and_globally()
    {
        // A private host, because the global Start, Cancel and Purge below would otherwise hit
        // workers owned by other tests; the finally block stops it even when an assertion fails.
        var own = new WorkHost();
        await own.InitializeAsync();
        try
        {
            WorkHost.Begin();
            var workId = await own.WorkId("Test Recurring Work");
            // Two workers of the same recurring work, one queued by type and one by id; its 60,000
            // ms default recurrence keeps each waiting after its first iteration.
            var first = (await own.System.QueueWorkByType(typeof(RecurringWork))).WithValueUnwrap().Identifier.WorkerId;
            var second = (await own.System.QueueWorkById(workId)).WithValueUnwrap().Identifier.WorkerId;
            await own.Until(first, t => t.IsWaiting);
            await own.Until(second, t => t.IsWaiting);

            // Push runs the next iteration now instead of waiting for the recurrence, so the
            // timeline grows from 1 to 2.
            Assert.Equal(WorkActionValidity.Valid, (await own.System.ExecuteWorkerAction(first, WorkAction.Push)).MaybeValue.Validity);
            await own.Until(first, t => t.IsWaiting && t.IterationTimeline.Count == 2);

            await own.System.ExecuteWorkerAction(first, WorkAction.Pause);
            var paused = await own.Until(first, t => t.IsPaused);
            Assert.True(paused.IsStartable);
            // Start is retried because it is refused until the paused worker's task has ended; the
            // worker then runs a third iteration.
            await WorkHost.Accepted(async () => [(await own.System.ExecuteWorkerAction(first, WorkAction.Start)).MaybeValue], first);
            await own.Until(first, t => t.IsWaiting && t.IterationTimeline.Count == 3);

            // A work-level action returns one result per worker of that work, and both waiting
            // workers accept the pause.
            var workResults = (await own.System.ExecuteWorkAction(workId, WorkAction.Pause)).WithValueUnwrap();
            Assert.Equal(2, workResults.Count(t => t.Validity == WorkActionValidity.Valid));
            await own.Until(second, t => t.IsPaused);

            // Global Start resumes both paused workers; the second one had run only once, so it
            // reaches 2 iterations.
            await WorkHost.Accepted(async () => (await own.System.ExecuteGlobalAction(WorkAction.Start)).WithValueUnwrap(), first, second);
            await own.Until(second, t => t.IsWaiting && t.IterationTimeline.Count == 2);
            await own.System.ExecuteGlobalAction(WorkAction.Cancel);
            await own.Until(first, t => t.IsCancelled);
            // Cancelling a worker that is already cancelled is reported as invalid, not as an
            // error.
            Assert.Equal(WorkActionValidity.Invalid, (await own.System.ExecuteWorkerAction(first, WorkAction.Cancel)).MaybeValue.Validity);

            // Purge removes the workers, so their details come back empty and Details returns
            // null.
            await own.System.ExecuteGlobalAction(WorkAction.Purge);
            Assert.Null(await own.Details(first));
            Assert.Null(await own.Details(second));

            // A queue that waits for the end of the work returns when its worker is paused.
            var queued = own.System.QueueWorkById(workId, userConfiguration: new WorkConfigOptions(new WorkConfigStartOptions(ExecutionStartPolicy: ExecutionStartPolicy.AfterCompletionFailureOrCancel)));
            // The queue task is left pending on purpose. Pause by work id is repeated every 20 ms
            // for up to 5 seconds until the new worker exists and accepts it.
            for (var i = 0; i < 250 && !(await own.System.ExecuteWorkAction(workId, WorkAction.Pause)).WithValueUnwrap().Any(t => t.Validity == WorkActionValidity.Valid); i++)
                await Task.Delay(20);
            // Assert.Same passes only if the queue task finishes before the 5-second delay, which
            // shows that the pause released it.
            Assert.Same(queued, await Task.WhenAny(queued, Task.Delay(TimeSpan.FromSeconds(5))));
        }
        finally
        {
            // Stops this host's hosted services in reverse start order.
            await own.DisposeAsync();
        }
    }

    [Fact]
    public async Task A_pause_during_an_iteration_stops_the_worker_before_its_next_iteration()
    {
        WorkHost.Begin();
        // GatedWork blocks its iteration on a static gate until the test opens it.
        var workerId = (await System.QueueWorkByType(typeof(GatedWork))).WithValueUnwrap().Identifier.WorkerId;
        await host.Until(workerId, t => t.EventLog.Any(e => e is { Object: WorkObject.Iteration, Event: WorkObjectEvent.Started }));
        // The pause arrives while iteration 1 is still blocked, and opening the gate then lets
        // that iteration finish.
        await System.ExecuteWorkerAction(workerId, WorkAction.Pause);
        GatedWork.Gate.SetResult();

        // Exactly one iteration is allowed, because the pause must take effect before a second one
        // starts.
        Assert.Single((await host.Until(workerId, t => t.IsPaused)).IterationTimeline);
        // Cancels the paused worker so that no active worker is left on the shared host.
        await System.ExecuteWorkerAction(workerId, WorkAction.Cancel);
    }

    [Fact] // J29
    public async Task Work_info_hierarchy_categories_worker_details_and_argument_schema_are_queried()
    {
        WorkHost.Begin();
        // FailingWork fails every iteration and ends as failed after its circuit breaker trips,
        // which gives its work a failed worker.
        var details = (await System.ExecuteWorkByType(typeof(FailingWork))).WithValueUnwrap();
        var workId = details.Id.WorkId;

        var byName = (await System.GetWorkInfo("Test Failing Work")).WithValueUnwrap();
        Assert.Contains(byName.Workers, t => t.Id == details.Id);
        // A work with a failed worker reports Critical status.
        Assert.Equal(WorkStatus.Critical, byName.Status);
        Assert.Equal(byName.Workers.Count, (await System.GetWorkInfo(workId)).WithValueUnwrap().Workers.Count);
        // Filters by the "Tests" category and Critical status, which keeps the failing work and
        // leaves out the echo work that has no failure.
        var critical = (await System.GetWorkInfo("Tests", WorkStatus.Critical)).WithValueUnwrap().Select(t => t.Name).ToList();
        Assert.Contains("Test Failing Work", critical);
        Assert.DoesNotContain("Test Echo Work", critical);

        var root = Assert.Single((await System.GetWorkInfoHierarchy("Tests", null)).WithValueUnwrap());
        // Subcategories must come back in this exact order; index 2 is "Failures", which holds the
        // failing work.
        Assert.Equal(["Args", "Basic", "Failures", "Startup"], root.SubCategories.Select(t => t.Name));
        Assert.Contains(root.SubCategories[2].WorkInfoList, t => t.Name == "Test Failing Work");
        // A colon separates category levels, so "Tests:Args" returns the root with a single Args
        // subcategory.
        var category = Assert.Single((await host.Types.GetWorkCategories("Tests:Args")).WithValueUnwrap());
        Assert.Contains(Assert.Single(category.SubCategories).WorkTypes, t => t.Name == "Test Echo Work");

        Assert.Contains((await System.GetWorkerInfo(WorkerStatus.Failed)).WithValueUnwrap(), t => t.Id == details.Id);
        Assert.Contains((await System.GetWorkerDetailsByWorkId(workId)).WithValueUnwrap(), t => t.Id == details.Id);

        // The echo work's argument schema is JSON that names its Text property in quotes.
        var schema = (await host.Types.GetWorkArgumentJsonSchema(await host.WorkId("Test Echo Work"))).WithValueUnwrap();
        Assert.Contains("\"Text\"", schema);

        // Details travel to the console as JSON with the work system's serializer settings.
        var settings = new WorkerDetailsSerializerSettings().Settings;
        // Round-trips the details through the serializer with the work system's settings to check
        // what survives.
        var copy = JsonSerializer.Deserialize<WorkerDetails>(JsonSerializer.Serialize(details, settings), settings)!;
        Assert.Equal(details.Id, copy.Id);
        Assert.Equal(TestCodes.Failure, copy.FailureInfo!.ResultMessages[0].UniqueCode);
        Assert.Equal(details.EventLog.Select(t => t.Event), copy.EventLog.Select(t => t.Event));
        // The circuit-breaker context comes back as its concrete type, not as a base type or raw
        // JSON.
        Assert.IsType<WorkEventCircuitBreakContext>(copy.EventLog.Single(t => t.Event == WorkObjectEvent.CircuitBreakerTripped).Context);
        var echo = (await System.ExecuteWorkByArgument(new EchoArgs("dated"))).WithValueUnwrap();
        var echoCopy = JsonSerializer.Deserialize<WorkerDetails>(JsonSerializer.Serialize(echo, settings), settings)!;
        // Event dates must survive the round trip unchanged for each logged event.
        Assert.Equal(echo.EventLog.Select(t => (t.Object, t.EventDate)), echoCopy.EventLog.Select(t => (t.Object, t.EventDate)));
    }

    [Fact] // J30
    public async Task Configuration_comes_from_attributes_and_is_updated_reset_and_reconfigured()
    {
        WorkHost.Begin();
        var workId = await host.WorkId("Test Recurring Work");
        // The 60,000 ms recurrence comes from the work type's attributes.
        Assert.Equal(60_000, (await host.Types.GetWorkTypeMetadata(workId)).WithValueUnwrap().DefaultConfigurationValues.RecurrenceConfiguration.RecurrenceMilliseconds);

        var updated = (await host.Types.UpdateDefaultConfiguration(workId, new WorkConfigOptions(RecurrenceConfiguration: new WorkConfigRecurrenceOptions(RecurrenceMilliseconds: 30_000)))).WithValueUnwrap();
        Assert.Equal(30_000, updated.DefaultConfiguration.RecurrenceConfiguration.RecurrenceMilliseconds);
        // Reset drops the 30,000 ms update and restores the attribute value of 60,000.
        Assert.Equal(60_000, (await host.Types.ResetConfiguration(workId)).WithValueUnwrap().DefaultConfiguration.RecurrenceConfiguration.RecurrenceMilliseconds);

        // DoNotStart queues the worker but leaves it waiting for an explicit Start.
        var workerId = (await System.QueueWorkById(workId, userConfiguration: new WorkConfigOptions(new WorkConfigStartOptions(ExecutionStartPolicy: ExecutionStartPolicy.DoNotStart)))).WithValueUnwrap().Identifier.WorkerId;
        Assert.True((await host.Details(workerId)).IsStartable);
        Assert.True((await System.ReconfigureWorker(workerId, new WorkConfigOptions(RecurrenceConfiguration: new WorkConfigRecurrenceOptions(RecurrenceMilliseconds: 5_000)))).HasNoError);
        var reconfigured = await host.Details(workerId);
        Assert.Equal(5_000, reconfigured.Configuration.RecurrenceConfiguration.RecurrenceMilliseconds);
        // A worker-level reconfigure to 5,000 ms marks the configuration as no longer original,
        // and resetting the worker clears that flag.
        Assert.False(reconfigured.IsConfigurationOriginal);
        await System.ResetWorkerConfiguration(workerId);
        Assert.True((await host.Details(workerId)).IsConfigurationOriginal);
        // A worker queued not to start runs once it is started.
        Assert.Equal(WorkActionValidity.Valid, (await System.ExecuteWorkerAction(workerId, WorkAction.Start)).MaybeValue.Validity);
        // After Start, the worker runs its first iteration and is then cancelled so it does not
        // keep recurring.
        await host.Until(workerId, t => t.IterationTimeline.Count == 1);
        await System.ExecuteWorkerAction(workerId, WorkAction.Cancel);

        // Work reconfigures itself while it runs: recurrence off ends it after one run.
        var selfConfigured = (await System.ExecuteWorkByType(typeof(SelfConfiguringWork))).WithValueUnwrap();
        // The work turns its own recurrence off, so the worker completes after one run instead of
        // recurring.
        Assert.True(selfConfigured.IsCompleted);
        Assert.False(selfConfigured.Configuration.RecurrenceConfiguration.IsRecurring);
    }

    [Fact] // J31
    public async Task Work_recurs_executes_again_restarts_and_trips_its_circuit_breaker()
    {
        WorkHost.Begin();
        var counted = (await System.ExecuteWorkByArgument(new CountToArgs(3))).WithValueUnwrap();
        // CountToArgs(3) runs three iterations whose results are 1, 2 and 3; IterationResult is
        // nullable, so each is cast to int.
        Assert.Equal([1, 2, 3], counted.IterationTimeline.Select(t => (int)t.IterationResult!));

        // 150 ms is accepted, while 100 ms is rejected as too short in the failure theory. Three
        // iterations therefore need about 300 ms after the first one.
        var recurring = (await System.QueueWorkByType(typeof(RecurringWork), userConfiguration: new WorkConfigOptions(RecurrenceConfiguration: new WorkConfigRecurrenceOptions(RecurrenceMilliseconds: 150)))).WithValueUnwrap().Identifier.WorkerId;
        await host.Until(recurring, t => t.IterationTimeline.Count >= 3);
        await System.ExecuteWorkerAction(recurring, WorkAction.Cancel);

        var failed = (await System.ExecuteWorkByType(typeof(FailingWork))).WithValueUnwrap();
        Assert.True(failed.IsFailed);
        // The worker fails after two consecutive failures, each iteration stops as Failed, and the
        // tripped event records the same count.
        Assert.Equal(2, failed.ConsecutiveFailures);
        Assert.All(failed.IterationTimeline, t => Assert.Equal(StopReason.Failed, t.StopReason));
        var tripped = (WorkEventCircuitBreakContext)failed.EventLog.Single(t => t.Event == WorkObjectEvent.CircuitBreakerTripped).Context;
        Assert.Equal(2, tripped.ConsecutiveFailures);
    }

    [Fact] // J32
    public async Task Events_are_streamed_and_logged_in_the_worker_event_log()
    {
        WorkHost.Begin();
        // A concurrent queue, because the handler can be called from worker threads while the test
        // reads it.
        var events = new ConcurrentQueue<WorkEventOccurrence>();
        using var subscription = System.StreamEvents(
            (occurrence, _) => { events.Enqueue(occurrence); return Task.FromResult(Result.Ok()); },
            occurrence => occurrence.WorkTypeInfo.Name == "Test Counting Work",
            CancellationToken.None).WithValueUnwrap();

        var details = (await System.ExecuteWorkByType(typeof(CountingWork))).WithValueUnwrap();

        // Also filters by this worker's id, since counting workers from other tests may raise
        // events under the same work name.
        var mine = events.Where(t => t.WorkerDetails.Id == details.Id).Select(t => (t.EventArgs.Object, t.EventArgs.Event)).ToList();
        // A single-iteration worker raises exactly these five events, in this order, from queueing
        // to completion.
        Assert.Equal([(WorkObject.Worker, WorkObjectEvent.Queued), (WorkObject.Worker, WorkObjectEvent.Started), (WorkObject.Iteration, WorkObjectEvent.Started), (WorkObject.Iteration, WorkObjectEvent.Completed), (WorkObject.Worker, WorkObjectEvent.Completed)], mine);
        var logged = Assert.IsType<WorkEventLoggingContext>(details.EventLog.Single(t => t.Event == WorkObjectEvent.Logging).Context);
        // A log message written by the work is stored as a Logging event in the worker's event
        // log.
        Assert.StartsWith("Counted run", logged.LogMessage);
    }

    /// <summary>
    /// Each label picks one request in the switch below, paired with the error code it must
    /// produce.
    /// </summary>
    public static TheoryData<string, string> FailedRequests => new()
    {
        { "unknown name", ErrorCodesWork.Validation.InvalidWorkNameSupplied },
        { "unknown id", ErrorCodesWork.Validation.InvalidWorkIdSupplied },
        { "unknown type", ErrorCodesWork.Validation.InvalidWorkOrArgumentTypeSupplied },
        { "missing argument", ErrorCodesWork.Validation.WorkRequiresArgumentNoneSupplied },
        { "invalid argument", ErrorCodesWork.Validation.WorkSuppliedInvalidArgumentAsJson },
        { "invalid options", ErrorCodesWork.Validation.RecurrenceTooShort },
        { "unknown worker", ErrorCodesWork.Validation.InvalidWorkerIdSupplied },
        { "schema of work without argument", ErrorCodesWork.Validation.WorkDoesNotTakeArgument },
    };

    [Theory]
    [MemberData(nameof(FailedRequests))]
    public async Task Requests_the_work_system_cannot_serve_fail_with_their_code(string request, string code)
    {
        WorkHost.Begin();
        // IResult is the common type of every arm; the discard arm serves the last label and asks
        // for the schema of a work that takes no argument.
        IResult result = request switch
        {
            "unknown name" => await System.QueueWorkByName("No Such Work"),
            "unknown id" => await System.QueueWorkById(Guid.NewGuid()),
            "unknown type" => await System.QueueWorkByType(typeof(string)),
            "missing argument" => await System.QueueWorkByName("Test Echo Work", ""),
            "invalid argument" => await System.QueueWorkByName("Test Echo Work", "{"),
            "invalid options" => await System.QueueWorkByType(typeof(RecurringWork), userConfiguration: new WorkConfigOptions(RecurrenceConfiguration: new WorkConfigRecurrenceOptions(RecurrenceMilliseconds: 100))),
            "unknown worker" => await System.ReconfigureWorker(Guid.NewGuid(), new WorkConfigOptions()),
            _ => await host.Types.GetWorkArgumentJsonSchema(await host.WorkId("Test Counting Work")),
        };
        // Only checks that the expected code is present; other codes may come back with it.
        Assert.Contains(code, result.ErrorCodes);
    }

    /// <summary>
    /// A thrown exception fails the worker. FailingWork completes when failures are allowed or its
    /// code is ignored, and IsRecurring false makes it end after one run.
    /// </summary>
    public static TheoryData<Type, WorkConfigOptions?, bool> FailureHandling => new()
    {
        { typeof(ThrowingWork), null, true },
        { typeof(FailingWork), new WorkConfigOptions(FailureConfiguration: new WorkConfigFailureOptions(FailuresAreOk: true), RecurrenceConfiguration: new WorkConfigRecurrenceOptions(IsRecurring: false)), false },
        { typeof(FailingWork), new WorkConfigOptions(FailureConfiguration: new WorkConfigFailureOptions(FailureCodesToIgnore: [TestCodes.Failure]), RecurrenceConfiguration: new WorkConfigRecurrenceOptions(IsRecurring: false)), false },
    };

    [Theory]
    [MemberData(nameof(FailureHandling))]
    public async Task Exceptions_fail_the_worker_and_ignored_failures_complete_it(Type workType, WorkConfigOptions? options, bool failed)
    {
        WorkHost.Begin();
        var details = (await System.ExecuteWorkByType(workType, userConfiguration: options)).WithValueUnwrap();
        Assert.Equal(failed, details.IsFailed);
        Assert.Equal(!failed, details.IsCompleted);
        if (workType == typeof(ThrowingWork))
            Assert.Equal("boom", details.FailureInfo!.UnhandledException.Message);
    }

    [Fact]
    public async Task Single_instance_work_is_not_queued_while_an_instance_is_active()
    {
        WorkHost.Begin();
        // With SingleInstancePerType, a second queue of the same type is refused while the first
        // worker is still active.
        var single = new WorkConfigOptions(new WorkConfigStartOptions(SingleInstancePerType: true));
        var first = (await System.QueueWorkByType(typeof(RecurringWork), userConfiguration: single)).WithValueUnwrap();
        var second = (await System.QueueWorkByType(typeof(RecurringWork), userConfiguration: single)).WithValueUnwrap();

        Assert.Equal(WorkActionValidity.Valid, first.Validity);
        Assert.Equal(WorkActionValidity.Invalid, second.Validity);
        // The refusal's context names the option that caused it.
        Assert.Contains("SingleInstancePerType", second.ValidityContext);
        await System.ExecuteWorkerAction(first.Identifier.WorkerId, WorkAction.Cancel);
        // Cancel, then purge, so the shared host keeps no recurring worker of this type.
        await System.ExecuteWorkerAction(first.Identifier.WorkerId, WorkAction.Purge);
    }
}
