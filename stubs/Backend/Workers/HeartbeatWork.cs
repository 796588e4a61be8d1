// Stand-in back end: a plain recurring work of its own, so the work tree shows work from a fresh start.
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Work;

namespace Meldania.Pulse.Api.Workers;

/// <summary>
/// Logs a numbered heartbeat every five seconds while queued.
/// </summary>
[WorkMetadata("Back End Heartbeat", "Pulse:Monitoring", "Logs a numbered heartbeat of the back end every five seconds.")]
[WorkConfigRecurrenceValues(isRecurring: true, recurrenceMilliseconds: 5_000)]
public class HeartbeatWork : Work
{
    private static int beats;

    public override Task<IVoidResult> Execute(CancellationToken cancellationToken)
    {
        Logger.LogInformation("Back end heartbeat {beat}", Interlocked.Increment(ref beats));
        return Task.FromResult(Result.Ok());
    }
}
