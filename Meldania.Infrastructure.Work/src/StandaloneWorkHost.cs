/*
 * Runs the work system on a service provider of its own. Initialize builds the provider from a
 * StandaloneContainer, refuses to continue when WorkSystemService.IsDisabled is set, and awaits
 * the internal service's InitializeSystem. Only after that does it resolve the IWorkSystemService
 * that every public member forwards to. The forwarding members add no logic and pass their
 * arguments, defaults included, through unchanged. Calls must follow Initialize, because before it
 * the guarded properties throw InvalidOperationException, and Dispose releases the provider that
 * Initialize built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using System.Threading.Tasks;

using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Ioc;

using Microsoft.Extensions.DependencyInjection;

namespace Meldania.Infrastructure.Work;

// -- encapsulate startup in here so we don't need to register subservices for every isolated test
public sealed class StandaloneWorkHost : IDisposable, IWorkSystemService
{
    /// <summary>
    /// Kept until Initialize, which is the only place here that turns it into a provider.
    /// </summary>
    private readonly StandaloneContainer _container;
    /// <summary>
    /// Null until Initialize builds it; Dispose releases it.
    /// </summary>
    private IServiceProvider _services;
    /// <summary>
    /// Assigned as the last step of Initialize, after InitializeSystem has completed. If any
    /// earlier step throws, it stays null and the forwarding members keep failing fast.
    /// </summary>
    private IWorkSystemService _workSystemService;

    /// <summary>
    /// Takes the container as given, so a caller can add registrations to it before Initialize
    /// builds the provider.
    /// </summary>
    public StandaloneWorkHost(StandaloneContainer container)
    {
        _container = container;
    }

    /// <summary>
    /// Chains to the other constructor with a freshly constructed StandaloneContainer.
    /// </summary>
    public StandaloneWorkHost()
        : this(new StandaloneContainer())
    {
    }

    /// <summary>
    /// Order matters here. The provider is built before the IsDisabled check, so a disabled system
    /// still leaves _services set and Dispose can release it. InitializeSystem is awaited before
    /// the public service is resolved, so no caller reaches IWorkSystemService before system
    /// initialization finishes. A missing registration surfaces from GetRequiredService as
    /// InvalidOperationException.
    /// </summary>
    public async Task Initialize(CancellationToken cancellationToken)
    {
        _services = _container.BuildServiceProvider();

        if (Meldania.Infrastructure.Work.WorkSystemService.IsDisabled)
            throw new InvalidOperationException($"Work system disabled via {nameof(WorkSystemService)}.{Meldania.Infrastructure.Work.WorkSystemService.IsDisabled}.");

        // The cancellation token reaches only this step; building the provider and resolving the
        // public service do not observe it.
        await _services.GetRequiredService<IWorkSystemInternalService>().InitializeSystem(cancellationToken);
        _workSystemService = _services.GetRequiredService<IWorkSystemService>();
    }

    /// <summary>
    /// Throws instead of returning null when Initialize has not run.
    /// </summary>
    private IServiceProvider Services => _services ?? throw new InvalidOperationException("Must call Initialize before first use.");

    /// <summary>
    /// Every forwarding member goes through this getter. Because those members are not async, a
    /// call made before Initialize throws synchronously at the call site rather than returning a
    /// faulted Task.
    /// </summary>
    private IWorkSystemService WorkSystemService => _workSystemService ?? throw new InvalidOperationException("Must call Initialize before first use.");

    /// <summary>
    /// Read through the guarded getter, so this property also throws before Initialize.
    /// </summary>
    public WorkSystemInstance SystemInstance => WorkSystemService.SystemInstance;

    /// <summary>
    /// Each pair of overloads below differs only by the explicit userCancellation. The host adds no
    /// default token of its own.
    /// </summary>
    public Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteGlobalAction(WorkAction action)
        => WorkSystemService.ExecuteGlobalAction(action);

    public Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteGlobalAction(WorkAction action, CancellationToken userCancellation)
        => WorkSystemService.ExecuteGlobalAction(action, userCancellation);

    public Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(Guid workId, WorkAction action)
        => WorkSystemService.ExecuteWorkAction(workId, action);

    public Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(Guid workId, WorkAction action, CancellationToken userCancellation)
        => WorkSystemService.ExecuteWorkAction(workId, action, userCancellation);

    /// <summary>
    /// Single-worker actions come back as IMaybeResult rather than as a list, unlike the global and
    /// per-work actions above.
    /// </summary>
    public Task<IMaybeResult<WorkActionResult>> ExecuteWorkerAction(Guid workerId, WorkAction action)
        => WorkSystemService.ExecuteWorkerAction(workerId, action);

    public Task<IMaybeResult<WorkActionResult>> ExecuteWorkerAction(Guid workerId, WorkAction action, CancellationToken userCancellation)
        => WorkSystemService.ExecuteWorkerAction(workerId, action, userCancellation);

    public Task<IMaybeResult<WorkerDetails>> GetWorkerDetails(Guid workerId)
        => WorkSystemService.GetWorkerDetails(workerId);

    public Task<IValueResult<IReadOnlyList<WorkerDetails>>> GetWorkerDetails(WorkerStatus workerStatus)
        => WorkSystemService.GetWorkerDetails(workerStatus);

    public Task<IValueResult<IReadOnlyList<WorkerDetails>>> GetWorkerDetailsByWorkId(Guid workerId)
        => WorkSystemService.GetWorkerDetailsByWorkId(workerId);

    /// <summary>
    /// A null workerStatus is forwarded as null; this method adds no handling of it.
    /// </summary>
    public Task<IValueResult<IReadOnlyList<WorkerInfo>>> GetWorkerInfo(WorkerStatus? workerStatus)
        => WorkSystemService.GetWorkerInfo(workerStatus);

    public Task<IValueResult<WorkInfo>> GetWorkInfo(Guid workId)
        => WorkSystemService.GetWorkInfo(workId);

    public Task<IValueResult<WorkInfo>> GetWorkInfo(string name)
        => WorkSystemService.GetWorkInfo(name);

    public Task<IValueResult<IReadOnlyList<WorkInfo>>> GetWorkInfo(string categoryLevel, WorkStatus? workStatus)
        => WorkSystemService.GetWorkInfo(categoryLevel, workStatus);

    public Task<IValueResult<IReadOnlyList<WorkInfoHierarchy>>> GetWorkInfoHierarchy(string categoryLevel, WorkStatus? workStatus)
        => WorkSystemService.GetWorkInfoHierarchy(categoryLevel, workStatus);

    /// <summary>
    /// In every Queue/Execute pair that follows, the Queue form yields a WorkActionResult and the
    /// Execute form a WorkerDetails. The Execute form also takes an optional IDbTransaction. Null
    /// and default parameter values are passed on unchanged, so an omitted cancellationToken
    /// reaches the service as null.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByArgument<TArg>(TArg args, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByArgument<TArg>(args, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByArgument<TArg>(TArg args, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByArgument<TArg>(args, userConfiguration, dbTransaction, cancellationToken);

    public Task<IValueResult<WorkActionResult>> QueueWorkById(Guid workId, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkById(workId, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkById(Guid workId, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkById(workId, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// TArg is a type parameter here, so the inner call binds at compile time to the generic
    /// overload even when TArg is string at run time. The argsAsJson overload is never chosen from
    /// this method.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkById<TArg>(Guid workId, TArg args, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkById(workId, args, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkById<TArg>(Guid workId, TArg args, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkById(workId, args, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// When a caller passes a string without naming TArg, C# prefers this non-generic overload over
    /// the generic one, so QueueWorkById(id, text) treats text as JSON. Writing
    /// QueueWorkById&lt;string&gt;(id, text) excludes this overload and sends the string as a typed
    /// argument.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkById(Guid workId, string argsAsJson, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkById(workId, argsAsJson, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkById(Guid workId, string argsAsJson, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkById(workId, argsAsJson, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// The by-name family mirrors the by-id family above: no-argument, typed-argument and JSON
    /// forms, each with a Queue and an Execute variant.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByName(string name, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByName(name, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByName(string name, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByName(name, userConfiguration, dbTransaction, cancellationToken);

    public Task<IValueResult<WorkActionResult>> QueueWorkByName<TArg>(string name, TArg args, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByName(name, args, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByName<TArg>(string name, TArg args, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByName(name, args, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// The same overload rule as the by-id JSON form applies: a plain string argument lands here
    /// unless TArg is given explicitly.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByName(string name, string argsAsJson, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByName(name, argsAsJson, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByName(string name, string argsAsJson, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByName(name, argsAsJson, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// The by-type family forwards workType as given, with no checks of its own.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByType(Type workType, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByType(workType, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByType(Type workType, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByType(workType, userConfiguration, dbTransaction, cancellationToken);

    public Task<IValueResult<WorkActionResult>> QueueWorkByType<TArg>(Type workType, TArg args, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByType(workType, args, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByType<TArg>(Type workType, TArg args, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByType(workType, args, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// With both a work type and an argument type, a string value binds to this argsAsJson form
    /// rather than to the object form below, because string is the more specific parameter type.
    /// Cast the value to object to pass a string as the argument itself.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByType(Type workType, Type argType, string argsAsJson, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByType(workType, argType, argsAsJson, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByType(Type workType, Type argType, string argsAsJson, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByType(workType, argType, argsAsJson, userConfiguration, dbTransaction, cancellationToken);

    public Task<IValueResult<WorkActionResult>> QueueWorkByType(Type workType, Type argType, object args, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByType(workType, argType, args, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByType(Type workType, Type argType, object args, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByType(workType, argType, args, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// Without an argument type, this JSON form competes with the generic
    /// QueueWorkByType&lt;TArg&gt;(workType, args). A string argument resolves here because the
    /// non-generic overload is preferred.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByType(Type workType, string argsAsJson, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueWorkByType(workType, argsAsJson, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteWorkByType(Type workType, string argsAsJson, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteWorkByType(workType, argsAsJson, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// The delegate is handed over as is and is never invoked by the host itself.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueAnonymousWork(Func<Task<IVoidResult>> anonymousWork, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueAnonymousWork(anonymousWork, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork(Func<Task<IVoidResult>> anonymousWork, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteAnonymousWork(anonymousWork, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// A lambda with one parameter selects these token-accepting forms, while a parameterless
    /// lambda selects the forms above.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueAnonymousWork(Func<CancellationToken, Task<IVoidResult>> anonymousWork, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueAnonymousWork(anonymousWork, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork(Func<CancellationToken, Task<IVoidResult>> anonymousWork, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteAnonymousWork(anonymousWork, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// TRes is stated explicitly on the inner call, so it matches the caller's TRes instead of
    /// being inferred again from the delegate.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueAnonymousWork<TRes>(Func<Task<IValueResult<TRes>>> anonymousWork, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueAnonymousWork<TRes>(anonymousWork, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork<TRes>(Func<Task<IValueResult<TRes>>> anonymousWork, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteAnonymousWork<TRes>(anonymousWork, userConfiguration, dbTransaction,  cancellationToken);

    public Task<IValueResult<WorkActionResult>> QueueAnonymousWork<TRes>(Func<CancellationToken, Task<IValueResult<TRes>>> anonymousWork, WorkConfigOptions userConfiguration = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.QueueAnonymousWork<TRes>(anonymousWork, userConfiguration, cancellationToken);

    public Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork<TRes>(Func<CancellationToken, Task<IValueResult<TRes>>> anonymousWork, WorkConfigOptions userConfiguration = null, IDbTransaction dbTransaction = null, CancellationToken? cancellationToken = default)
        => WorkSystemService.ExecuteAnonymousWork<TRes>(anonymousWork, userConfiguration, dbTransaction, cancellationToken);

    /// <summary>
    /// Reconfigure and reset are forwarded per worker id and report only success or failure as an
    /// IVoidResult.
    /// </summary>
    public Task<IVoidResult> ReconfigureWorker(Guid workerId, WorkConfigOptions userConfiguration)
        => WorkSystemService.ReconfigureWorker(workerId, userConfiguration);

    public Task<IVoidResult> ResetWorkerConfiguration(Guid workerId)
        => WorkSystemService.ResetWorkerConfiguration(workerId);

    /// <summary>
    /// Returns the IDisposable produced by the underlying service inside a result. The host keeps
    /// no reference to it, so disposing it is left to the caller.
    /// </summary>
    public IValueResult<IDisposable> StreamEvents(Func<WorkEventOccurrence, CancellationToken, Task<IVoidResult>> onEventAction, CancellationToken cancellationToken)
        => WorkSystemService.StreamEvents(onEventAction, cancellationToken);

    /// <summary>
    /// The extra eventFilter predicate is passed along with the handler; otherwise this overload
    /// matches the one above.
    /// </summary>
    public IValueResult<IDisposable> StreamEvents(Func<WorkEventOccurrence, CancellationToken, Task<IVoidResult>> onEventAction, Func<WorkEventOccurrence, bool> eventFilter, CancellationToken cancellationToken)
        => WorkSystemService.StreamEvents(onEventAction, eventFilter, cancellationToken);

    /// <summary>
    /// Disposes the provider built in Initialize, if one was built.
    /// </summary>
    public void Dispose()
    {
        (_services as IDisposable)?.Dispose();
    }
}
