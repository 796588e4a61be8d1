/*
 * Defines the work types, the message code and the registration entry point that the work-system
 * tests run against. Each work class carries WorkMetadata with a name, a category path and a
 * description. Some classes also set recurrence or circuit-breaker defaults. Static counters and a
 * static gate let a test count runs and decide when a run may finish, from outside the worker. The
 * entry point adds startup work and a subsystem only when the current async flow has set
 * RegisterStartup.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Hosting.Configuration;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Work;
using Meldania.Infrastructure.Work.Configuration;
using Microsoft.Extensions.Logging;

namespace Meldania.Tests.WorkSystem;

public static class TestCodes
{
    public const string Failure = "TWK01";

    static TestCodes() => Messages.Add(Failure, MessageType.Failure, "Test work failed.");

    /// <summary>
    /// A const is inlined where it is read, so reading Failure never runs the static constructor.
    /// Calling this empty method does run it, which adds the message for the code first.
    /// </summary>
    public static void Register() { }
}

[WorkMetadata("Test Counting Work", "Tests:Basic", "Counts its runs and logs each.")]
public class CountingWork : Work
{
    /// <summary>
    /// Static, so every instance and every test in the process shares one count.
    /// </summary>
    public static int Runs;

    public override Task<IVoidResult> Execute(CancellationToken cancellationToken)
    {
        // Interlocked.Increment returns the new count, so the first run logs 1.
        Logger.LogInformation("Counted run {runs}", Interlocked.Increment(ref Runs));
        return Task.FromResult(Result.Ok());
    }
}

public record EchoArgs(string Text);

[WorkMetadata("Test Echo Work", "Tests:Args", "Upper-cases its argument.")]
public class EchoWork : Work<EchoArgs, string>
{
    public override Task<IValueResult<string>> Execute(EchoArgs args, CancellationToken cancellationToken)
        => Task.FromResult(Result.OkValue(args.Text.ToUpperInvariant()));
}

public record CountToArgs(int Target);

/// <summary>
/// Runs again at once until its previous result reaches the target.
/// </summary>
[WorkMetadata("Test Count To Work", "Tests:Args", "Executes again until it has counted to the target.")]
public class CountToWork : Work<CountToArgs, int>
{
    public override Task<IValueResult<int>> Execute(CountToArgs args, CancellationToken cancellationToken)
    {
        // With Target 3 and earlier results of 1 and then 2, the run that returns 3 is the first
        // that does not ask to execute again.
        var next = PreviousResult + 1;
        if (next < args.Target)
            WorkerControl.ExecuteAgain();
        return Task.FromResult(Result.OkValue(next));
    }
}

[WorkMetadata("Test Recurring Work", "Tests:Basic", "Recurs every minute unless pushed.")]
[WorkConfigRecurrenceValues(isRecurring: true, recurrenceMilliseconds: 60_000)]
public class RecurringWork : Work
{
    public override Task<IVoidResult> Execute(CancellationToken cancellationToken) => Task.FromResult(Result.Ok());
}

[WorkMetadata("Test Gated Work", "Tests:Basic", "Recurs; each run waits for the gate and ignores cancellation.")]
[WorkConfigRecurrenceValues(isRecurring: true, recurrenceMilliseconds: 60_000)]
public class GatedWork : Work
{
    /// <summary>
    /// RunContinuationsAsynchronously keeps a waiting Execute from continuing inline on the thread
    /// that completes the gate. Once completed, the gate stays open for every later run in the
    /// process.
    /// </summary>
    public static readonly TaskCompletionSource Gate = new(TaskCreationOptions.RunContinuationsAsynchronously);

    public override async Task<IVoidResult> Execute(CancellationToken cancellationToken)
    {
        // The cancellation token is never observed, so a stop has to wait until the gate is
        // completed.
        await Gate.Task;
        return Result.Ok();
    }
}

[WorkMetadata("Test Failing Work", "Tests:Failures", "Fails every time; trips its circuit breaker on the second failure.")]
[WorkConfigRecurrenceValues(isRecurring: true, recurrenceMilliseconds: 101, circuitBreakerMaximumRestarts: 1, recoveryIntervalMilliseconds: 0)]
public class FailingWork : Work
{
    public override Task<IVoidResult> Execute(CancellationToken cancellationToken)
    {
        // Runs the static constructor before the failure code is used.
        TestCodes.Register();
        return Task.FromResult(Result.Fail(TestCodes.Failure));
    }
}

[WorkMetadata("Test Throwing Work", "Tests:Failures", "Throws.")]
public class ThrowingWork : Work
{
    /// <summary>
    /// The method is not async, so the exception escapes the call itself instead of arriving in a
    /// faulted task.
    /// </summary>
    public override Task<IVoidResult> Execute(CancellationToken cancellationToken) => throw new InvalidOperationException("boom");
}

[WorkMetadata("Test Self Configuring Work", "Tests:Basic", "Recurs until its first run turns recurrence off.")]
[WorkConfigRecurrenceValues(isRecurring: true, recurrenceMilliseconds: 60_000)]
public class SelfConfiguringWork : Work
{
    public override Task<IVoidResult> Execute(CancellationToken cancellationToken)
        => Task.FromResult(Reconfigure(new WorkConfigOptions(RecurrenceConfiguration: new WorkConfigRecurrenceOptions(IsRecurring: false))));
}

[WorkMetadata("Test Startup Work", "Tests:Startup", "Registered as startup work.")]
public class StartupWork : Work
{
    public static int Runs;

    public override Task<IVoidResult> Execute(CancellationToken cancellationToken)
    {
        Interlocked.Increment(ref Runs);
        return Task.FromResult(Result.Ok());
    }
}

[WorkMetadata("Test Subsystem Work", "Tests:Startup", "Started by the test subsystem.")]
public class SubsystemWork : Work
{
    public static int Runs;

    public override Task<IVoidResult> Execute(CancellationToken cancellationToken)
    {
        Interlocked.Increment(ref Runs);
        return Task.FromResult(Result.Ok());
    }
}

public class TestSubsystem : Subsystem
{
    public TestSubsystem(IWorkTypeMetadataService workTypeMetadataService, IWorkSystemService workSystemService, ILogger<TestSubsystem> logger)
        : base(workTypeMetadataService, workSystemService, logger)
        => RegisterStartupWork<SubsystemWork>(waitForExecute: true);
}

/// <summary>
/// The test application's own registration: startup work and a subsystem, registered only while a
/// test asks for them (the work system keeps them process-wide).
/// </summary>
public class TestRegistrationEntryPoint : IRegistrationEntryPoint
{
    /// <summary>
    /// AsyncLocal follows the async flow that sets it. A test that sets it sees the extra
    /// registration, and tests in other flows do not.
    /// </summary>
    public static readonly AsyncLocal<bool> RegisterStartup = new();

    public void Register(IRegistrationScanner scanner)
    {
        // When the flag is unset, this scan registers nothing.
        if (!RegisterStartup.Value)
            return;

        scanner.Services
            .ConfigureSystem(scanner)
            .WorkSystemConfiguration()
            .RegisterStartupWork<StartupWork>()
            .RegisterSubsystem<TestSubsystem>(uniquePerEnvironment: false)
            .Finalize();
    }
}
