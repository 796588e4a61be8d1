using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;
using Meldania.Infrastructure.Work;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Meldania.Tests.WorkSystem;

/// <summary>
/// The work system as a host joins it: the scanner runs the entry points, the hosted services
/// start and stop it.
/// </summary>
public sealed class WorkHost : IAsyncLifetime
{
    private IServiceProvider services = null!;
    private IHostedService[] hostedServices = [];

    public IWorkSystemService System => services.GetRequiredService<IWorkSystemService>();

    public IWorkTypeMetadataService Types => services.GetRequiredService<IWorkTypeMetadataService>();

    public async Task InitializeAsync()
    {
        services = new StandaloneContainer(typeof(WorkHost).Assembly).BuildServiceProvider();
        hostedServices = services.GetServices<IHostedService>().ToArray();
        foreach (var hostedService in hostedServices)
            await hostedService.StartAsync(CancellationToken.None);
    }

    public async Task DisposeAsync()
    {
        foreach (var hostedService in hostedServices.Reverse())
            await hostedService.StopAsync(CancellationToken.None);
    }

    public async Task<Guid> WorkId(string name) => (await Types.GetWorkTypeMetadata(name)).WithValueUnwrap().WorkId;

    public async Task<WorkerDetails> Details(Guid workerId) => (await System.GetWorkerDetails(workerId)).MaybeValue;

    /// <summary>
    /// Polls the worker until the condition holds (at most five seconds).
    /// </summary>
    public async Task<WorkerDetails> Until(Guid workerId, Func<WorkerDetails, bool> condition)
    {
        for (var i = 0; i < 250; i++)
        {
            var details = await Details(workerId);
            if (details is not null && condition(details))
                return details;
            await Task.Delay(20);
        }
        throw new TimeoutException($"Worker {workerId} did not reach the expected state.");
    }

    /// <summary>
    /// Repeats the action until it was valid for each worker: a paused worker refuses to start
    /// until its task has ended, shortly after it reports the pause.
    /// </summary>
    public static async Task Accepted(Func<Task<IEnumerable<WorkActionResult>>> action, params Guid[] workerIds)
    {
        var accepted = new HashSet<Guid>();
        for (var i = 0; i < 250 && !workerIds.All(accepted.Contains); i++)
        {
            if (i > 0)
                await Task.Delay(20);
            accepted.UnionWith((await action()).Where(t => t.Validity == WorkActionValidity.Valid).Select(t => t.Identifier.WorkerId));
        }
        Assert.Subset(accepted, workerIds.ToHashSet());
    }

    /// <summary>
    /// Each call is one operation, as a server request is.
    /// </summary>
    public static void Begin() => OperationContextAccessor.Initialize(Guid.NewGuid(), OperationMode.Normal, OperationSource.HttpRequest);
}
