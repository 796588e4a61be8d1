using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Work;
using Microsoft.Extensions.Logging;

/// <summary>
/// J27/J32: the work system in a console program (settings in appsettings.json): work executed by
/// type and by argument, anonymous work, and the event stream.
/// </summary>
internal static class WorkExample
{
    public static async Task Run()
    {
        Console.WriteLine($"{Environment.NewLine}== J27/J32 work system");
        using var shutdown = new CancellationTokenSource();
        var host = new StandaloneWorkHost(new StandaloneContainer(typeof(WorkExample).Assembly));
        // Initialized before any work runs or any events stream.
        await host.Initialize(shutdown.Token);
        OperationContextAccessor.Initialize(Guid.NewGuid(), OperationMode.Normal, OperationSource.Work);

        // Subscribed before the three executions so their events print; the using ends the stream
        // when Run returns.
        using var events = host.StreamEvents((occurrence, _) =>
        {
            Console.WriteLine($"  event: {occurrence.WorkTypeInfo.Name} {occurrence.EventArgs.Object} {occurrence.EventArgs.Event}");
            return Task.FromResult(Result.Ok());
        }, shutdown.Token).WithValueUnwrap();

        var byType = (await host.ExecuteWorkByType(typeof(GreetingWork))).WithValueUnwrap();
        Console.WriteLine($"by type: {byType.Name} completed {byType.IsCompleted}; logged: {string.Join(" | ", byType.EventLog.Where(e => e.Event == WorkObjectEvent.Logging).Select(e => ((WorkEventLoggingContext)e.Context).LogMessage))}");

        // (12.5 + 7.5) × 1.08 = 21.60, which is the total printed.
        var byArgument = (await host.ExecuteWorkByArgument(new InvoiceArgs([12.5m, 7.5m], 0.08m))).WithValueUnwrap();
        Console.WriteLine($"by argument {byArgument.Args}: total {byArgument.IterationTimeline[0].IterationResult}");

        var anonymous = (await host.ExecuteAnonymousWork(() => Task.FromResult(Result.OkValue(DateTimeOffset.Now.Year)))).WithValueUnwrap();
        Console.WriteLine($"anonymous work returned {anonymous.IterationTimeline[0].IterationResult}");

        // Cancels the token that Initialize and StreamEvents were given, once all three runs are
        // done.
        shutdown.Cancel();
    }
}

[WorkMetadata("Example Greeting", "Examples", "Logs a greeting.")]
internal sealed class GreetingWork : Work
{
    public override Task<IVoidResult> Execute(CancellationToken cancellationToken)
    {
        Logger.LogInformation("Hello from the work system");
        return Task.FromResult(Result.Ok());
    }
}

internal sealed record InvoiceArgs(decimal[] Lines, decimal TaxRate);

[WorkMetadata("Example Invoice Total", "Examples", "Totals invoice lines with tax.")]
internal sealed class InvoiceTotalWork : Work<InvoiceArgs, decimal>
{
    /// <summary>
    /// Math.Round rounds midpoints to even, so a taxed sum of 10.125 gives 10.12, not 10.13.
    /// </summary>
    public override Task<IValueResult<decimal>> Execute(InvoiceArgs args, CancellationToken cancellationToken)
        => Task.FromResult(Result.OkValue(Math.Round(args.Lines.Sum() * (1 + args.TaxRate), 2)));
}
