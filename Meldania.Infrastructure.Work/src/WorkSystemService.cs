/*
 * Acts as the public entry point of the work system and hands almost every request to one
 * WorkOrchestrator that it builds itself. The constructor only stores its dependencies.
 * InitializeSystem later creates the system instance and the orchestrator from them, drains the
 * startup work buffered by QueueWork(Type), and queues one startup job per registered subsystem.
 * Until that call, or for good after Disable, members that go through the WorkOrchestrator
 * property throw, while ActiveWorkItems, QueueWork(Type) and Dispose read the field and keep
 * working. Execute* calls route through CreateSyncOptions and InternalExecuteWork, and event
 * subscriptions route through ExecuteEventAction.
 */
using System.Collections;
using System.Data;
using System.Reactive.Linq;

using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.DistributedLock;
using Meldania.Infrastructure.Structures;
using Meldania.Infrastructure.Work.Configuration;

using Microsoft.Extensions.Logging;

namespace Meldania.Infrastructure.Work;

/// <summary>
/// The primary service (component) of the work system.
/// See Readme.md
/// </summary>
public sealed class WorkSystemService : IWorkSystemService, IWorkSystemInternalService
{
    /// <summary>
    /// These injected services are kept only so InitializeSystem can build the instance and the
    /// orchestrator; the logger is also used for queue-failure logging and for event-handler
    /// warnings.
    /// </summary>
    private IManagerFactory managerFactory;
    private IWorkTypeMetadataService workTypeMetadataService;
    private IDistributedLockService distributedLockService;
    private IRequestContextAccessor requestContextAccessor;
    private IWorkInfrastructureService workInfrastructureService;
    /// <summary>
    /// The settings go to the WorkOrchestrator and the options go to the WorkSystemInstance; the
    /// two are never mixed.
    /// </summary>
    private WorkSystemSettings workSystemSettings;
    private WorkSystemOptions workSystemOptions;
    private ILogger<WorkSystemService> logger;

    /// <summary>
    /// Stays null until InitializeSystem runs. InitializeSystem and QueueWork(Type) read this field
    /// directly to tell "not yet initialized" apart from "running", without throwing.
    /// </summary>
    private WorkOrchestrator? workOrchestrator;
    private WorkSystemInstance? workSystemInstance;
    /// <summary>
    /// Nullable so that an unset token can be told apart from a real one; the accessor throws while
    /// it is null.
    /// </summary>
    private CancellationToken? systemShutdownCancellation;

    /// <summary>
    /// Holds work types handed to QueueWork(Type) before the orchestrator exists. They are replayed
    /// in insertion order by InitializeSystem.
    /// </summary>
    private readonly List<Type> queuedStartupWork = new ();

    /// <summary>
    /// Only stores references, so building the service starts nothing and queues nothing.
    /// </summary>
    public WorkSystemService(
        IManagerFactory managerFactory,
        IWorkTypeMetadataService workTypeMetadataService,
        IDistributedLockService distributedLockService,
        IRequestContextAccessor requestContextAccessor,
        IWorkInfrastructureService workInfrastructureService,
        WorkSystemSettings workSystemSettings,
        WorkSystemOptions workSystemOptions,
        ILogger<WorkSystemService> logger)
    {
        this.managerFactory = managerFactory;
        this.workTypeMetadataService = workTypeMetadataService;
        this.distributedLockService = distributedLockService;
        this.requestContextAccessor = requestContextAccessor;
        this.workInfrastructureService = workInfrastructureService;
        this.workSystemSettings = workSystemSettings;
        this.workSystemOptions = workSystemOptions;
        this.logger = logger;
    }

    /// <summary>
    /// Reads the field rather than the throwing property, so before initialization the conditional
    /// chain evaluates to null and the ?? returns an empty array. Once running, it maps the active
    /// workers' info to their names.
    /// </summary>
    public IEnumerable<string> ActiveWorkItems => workOrchestrator?.GetWorkerInfo(WorkerStatus.Active)
        .WithValueTransform(workerInfos => workerInfos.Select(t => t.Name))
        .WithValueUnwrap()
        ?? Array.Empty<string>();

    /// <summary>
    /// This is really a design smell. This serves no good purpose really, and is only here to give a good exception ;
    /// When you try to interact with the work system when its disabled. The system is designed to not lazily initialize,
    /// so that we can guarantee operation in a distributed environment and were in the process would always start this whole thing.
    ///
    /// A static variable to hold onto WorkOrchestrator doesn't seem a good option, so we'll use a design smell from
    /// attribute for now ; doesn't seem like the best way to set a global configuration but it should work for now.
    /// </summary>
    /// <exception cref="InvalidOperationException"></exception>
    private WorkOrchestrator WorkOrchestrator => workOrchestrator
        ?? throw new InvalidOperationException(IsDisabled
            ? "Work system has been disabled by calling WorkSystemService.Disable()"
            : "Work system has not been initialized.");

    /// <summary>
    /// Static, so the value is shared by every instance in the process, and only this assembly can
    /// set it. InitializeSystem sets it to true before it builds anything.
    /// </summary>
    public static bool IsStarting { get; internal set; }
    /// <summary>
    /// Static and set only by Disable. When true, InitializeSystem returns before building
    /// anything, so the orchestrator stays null and the WorkOrchestrator property throws with the
    /// "disabled" message.
    /// </summary>
    public static bool IsDisabled { get; internal set; }

    /// <summary>
    /// Throws before initialization. Otherwise it hands out the orchestrator's task for the active
    /// workers, which a host can await when shutting down.
    /// </summary>
    public Task GracefulShutdownTask => WorkOrchestrator.ActiverWorkerTasks;

     // Internal service, the work system system host gets this.
     // Frankly, this coupling and leaky abstraction that allows external clients to configure the system instance is a little gross,
     // but it works for now and isn't likely to change.
    public WorkSystemInstance SystemInstance => workSystemInstance
        ?? throw new InvalidOperationException("Work system has not been initialized.");

    /// <summary>
    /// Returns the token given to InitializeSystem; the same token was passed to both the instance
    /// and the orchestrator.
    /// </summary>
    public CancellationToken SystemShutdownCancellationToken => systemShutdownCancellation
        ?? throw new InvalidOperationException("Work system has not been initialized.");

    /// <summary>
    /// Must run before any queue, execute, query or stream call, because those resolve the
    /// orchestrator through the throwing property.
    /// </summary>
    public async Task InitializeSystem(CancellationToken systemShutdown)
    {
        // Makes a second call a no-op and keeps a disabled system unbuilt. Because of this check,
        // IsStarting is only set on a call that actually initializes.
        if (workOrchestrator != null || IsDisabled)
        {
            // Already initialized or the system has been disabled by a custom startup task.
            return;
        }

        IsStarting = true;

        // Stored first so SystemShutdownCancellationToken stops throwing as soon as the system is
        // being built.
        systemShutdownCancellation = systemShutdown;

        // The instance and the orchestrator below share the same shutdown token, so cancelling it
        // reaches both.
        workSystemInstance = new WorkSystemInstance(workSystemOptions, workInfrastructureService, logger, systemShutdown);

        // Once this field is set, the WorkOrchestrator property returns it and QueueWork(Type)
        // queues directly instead of buffering.
        workOrchestrator = new WorkOrchestrator(workTypeMetadataService, managerFactory, distributedLockService, requestContextAccessor, workSystemSettings, systemShutdown);

        // Replays the buffered types one at a time, awaiting each before the next, with no user
        // configuration. Each queue result is passed, with its type and the logger, to
        // WithValueLogWorkQueueFailure; nothing else looks at it.
        foreach (var type in queuedStartupWork)
        {
            await WorkOrchestrator.QueueWork(
                    type,
                    null)
                .WithValueLogWorkQueueFailure(type,
                    logger);
        }

        // Runs after the loop. From here on QueueWork(Type) never adds to the list, because the
        // orchestrator is already set.
        queuedStartupWork.Clear();

        // Queues one SubsystemStartupWork per registered subsystem type, wrapping that type in
        // SubsystemStartupWork.Args. The explicit work-type and argument-type overload is used so
        // the orchestrator does not have to infer the work from the argument.
        foreach (var type in StartupWorkHost.RegisteredSubsystemTypes)
        {
            await workOrchestrator.QueueWork(
                    typeof(SubsystemStartupWork),
                    typeof(SubsystemStartupWork.Args),
                    null,
                    new SubsystemStartupWork.Args(type))
                .WithValueLogWorkQueueFailure(
                    typeof(SubsystemStartupWork),
                    logger);

        }
    }

    #region Queue work

    /// <summary>
    /// Queues the type of work designated by the argument type.
    /// </summary>
    /// <param name="args">An instance of the argument type (and not IWorkArguments) that will be passed to the work.</param>
    public Task<IValueResult<WorkActionResult>> QueueWorkByArgument<TArg>(
        TArg args,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        args is null
            ? throw new ArgumentNullException(nameof(args))
            : WorkOrchestrator.QueueWork(
                typeof(TArg),
                userConfiguration,
                args,
                null,
                cancellationToken);

    /// <summary>
    /// The work is chosen by the static type TArg, not by the object's runtime type: an instance
    /// passed through a variable of a base type selects the base type's work. Because the method is
    /// async, the null check ends up in the returned task instead of throwing at the call.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByArgument<TArg>(
        TArg args,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        args is null
            ? throw new ArgumentNullException(nameof(args))
            : await InternalExecuteWork(
                this.WorkOrchestrator.QueueWork(
                    typeof(TArg),
                    CreateSyncOptions(userConfiguration),
                    args,
                    dbTransaction,
                    cancellationToken),
                () => $"argument type: '{typeof(TArg).FullName}'");

    /// <summary>
    /// Not async, so a null workType, or a call made before initialization, throws directly at the
    /// call site rather than through the returned task.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByType(
        Type workType,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : this.WorkOrchestrator.QueueWork(
                workType,
                userConfiguration,
                null,
                null,
                cancellationToken);

    /// <summary>
    /// Like the other Execute* methods, this replaces the caller's start policy with
    /// CreateSyncOptions and then uses InternalExecuteWork to turn the queue result into the
    /// worker's details. The message lambda is only evaluated when building a failure message.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByType(
        Type workType,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : await InternalExecuteWork(
                this.WorkOrchestrator.QueueWork(
                    workType,
                    CreateSyncOptions(userConfiguration),
                    null,
                    dbTransaction,
                    cancellationToken),
                () => $"work type: '{workType.FullName}'");

    /// <summary>
    /// Passes typeof(TArg) as an explicit argument type next to workType. Both are checked for null
    /// before anything is queued.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByType<TArg>(
        Type workType,
        TArg args,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : args is null
                ? throw new ArgumentNullException(nameof(args))
                : this.WorkOrchestrator.QueueWork(
                    workType,
                    typeof(TArg),
                    userConfiguration,
                    args,
                    null,
                    cancellationToken);

    /// <summary>
    /// The failure text names both the work type and the static argument type.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByType<TArg>(
        Type workType,
        TArg args,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : args is null
                ? throw new ArgumentNullException(nameof(args))
                : await InternalExecuteWork(
                    this.WorkOrchestrator.QueueWork(
                        workType,
                        typeof(TArg),
                        CreateSyncOptions(userConfiguration),
                        args,
                        dbTransaction,
                        cancellationToken),
                    () => $"work type: '{workType.FullName}'; arg type: {typeof(TArg).FullName}");

    /// <summary>
    /// Only workType is checked here; argsAsJson, null included, goes to the orchestrator
    /// unchanged.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByType(
        Type workType,
        string argsAsJson,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : this.WorkOrchestrator.QueueWork(
                workType,
                userConfiguration,
                argsAsJson,
                null,
                cancellationToken);

    /// <summary>
    /// As with the queue overload, the JSON string is not checked here.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByType(
        Type workType,
        string argsAsJson,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : await InternalExecuteWork(
                this.WorkOrchestrator.QueueWork(
                    workType,
                    CreateSyncOptions(userConfiguration),
                    argsAsJson,
                    dbTransaction,
                    cancellationToken),
                () => $"work type: '{workType.FullName}'");

    /// <summary>
    /// Neither argType nor argsAsJson is checked for null here; only workType is.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByType(
        Type workType,
        Type argType,
        string argsAsJson,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : this.WorkOrchestrator.QueueWork(
                workType,
                argType,
                userConfiguration,
                argsAsJson,
                null,
                cancellationToken);

    /// <summary>
    /// Passes the explicit argument type together with the JSON text, with the start policy forced
    /// by CreateSyncOptions.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByType(
        Type workType,
        Type argType,
        string argsAsJson,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : await InternalExecuteWork(
                this.WorkOrchestrator.QueueWork(
                    workType,
                    argType,
                    CreateSyncOptions(userConfiguration),
                    argsAsJson,
                    dbTransaction,
                    cancellationToken),
                () => $"work type: '{workType.FullName}; arg type: {argType.FullName}'");

    /// <summary>
    /// A null args skips the type check. Otherwise the runtime type must be argType or assignable
    /// to it: with argType typeof(object) any object passes, while argType typeof(string) with an
    /// int throws InvalidOperationException synchronously, since this method is not async.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByType(
        Type workType,
        Type argType,
        object args,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        workType is null
            ? throw new ArgumentNullException(nameof(workType))
            : args is null || argType.IsAssignableFrom(args.GetType())
                ? this.WorkOrchestrator.QueueWork(
                    workType,
                    argType,
                    userConfiguration,
                    args,
                    null,
                    cancellationToken)
                : throw new InvalidOperationException("The argument type must match the argument object type.");

    /// <summary>
    /// Performs the same checks as the queue overload, but because the method is async, both
    /// exceptions surface through the returned task.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByType(
        Type workType,
        Type argType,
        object args,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default)
    {
        if (workType is null)
            throw new ArgumentNullException(nameof(workType));

        // Note: we're inspecting the parameter objects type, not the passed in argType, because it could be null for signalling a cancel.
        if (args is not null && !argType.IsAssignableFrom(args.GetType()))
            throw new InvalidOperationException("The argument type must match the argument object type.");

        // The result is awaited into a local and returned unchanged.
        var result = await InternalExecuteWork(
                    this.WorkOrchestrator.QueueWork(
                        workType,
                        argType,
                        CreateSyncOptions(userConfiguration),
                        args,
                        dbTransaction,
                        cancellationToken),
                    () => $"work type: '{workType.FullName}; arg type: {argType.FullName}'");
        return result;
    }

    /// <summary>
    /// There is no argument check, since a Guid cannot be null; any value, Guid.Empty included, is
    /// passed to the orchestrator.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkById(
        Guid workId,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        this.WorkOrchestrator.QueueWork(
            workId,
            userConfiguration,
            null,
            null,
            cancellationToken);

    /// <summary>
    /// Here the work is identified only by id and has no arguments; a failure message names the id.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkById(
        Guid workId,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        await InternalExecuteWork(
            this.WorkOrchestrator.QueueWork(
                workId,
                CreateSyncOptions(userConfiguration),
                null,
                dbTransaction,
                cancellationToken),
            () => $"work id: '{workId}'");

    /// <summary>
    /// Unlike the by-type generic overload, typeof(TArg) is not passed; only the args object goes
    /// to the orchestrator alongside the id.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkById<TArg>(
        Guid workId,
        TArg args,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        args is null
            ? throw new ArgumentNullException(nameof(args))
            : this.WorkOrchestrator.QueueWork(
                workId,
                userConfiguration,
                args,
                null,
                cancellationToken);

    /// <summary>
    /// args is required to be non-null, and the failure text includes the static argument type.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkById<TArg>(
        Guid workId,
        TArg args,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        args is null
            ? throw new ArgumentNullException(nameof(args))
            : await InternalExecuteWork(
                this.WorkOrchestrator.QueueWork(
                    workId,
                    CreateSyncOptions(userConfiguration),
                    args,
                    dbTransaction,
                    cancellationToken),
                () => $"work id: '{workId}; arg type: {typeof(TArg).FullName}'");

    /// <summary>
    /// The JSON text is passed unchecked; only the id identifies the work.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkById(
        Guid workId,
        string argsAsJson,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        this.WorkOrchestrator.QueueWork(
            workId,
            userConfiguration,
            argsAsJson,
            null,
            cancellationToken);

    /// <summary>
    /// This forwards the id and the JSON text with the start policy forced by CreateSyncOptions.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkById(
        Guid workId,
        string argsAsJson,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        await InternalExecuteWork(
            this.WorkOrchestrator.QueueWork(
                workId,
                CreateSyncOptions(userConfiguration),
                argsAsJson,
                dbTransaction,
                cancellationToken),
            () => $"work id: '{workId}'");

    /// <summary>
    /// A null name throws synchronously. Any other string, empty included, is passed as is.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByName(
        string name,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        name is null
            ? throw new ArgumentNullException(nameof(name))
            : this.WorkOrchestrator.QueueWork(
                name,
                userConfiguration,
                null,
                null,
                cancellationToken);

    /// <summary>
    /// The name is checked before the orchestrator is resolved, so a null name is reported even
    /// when the system is not initialized.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByName(
        string name,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        name is null
            ? throw new ArgumentNullException(nameof(name))
            : await InternalExecuteWork(
                this.WorkOrchestrator.QueueWork(
                    name,
                    CreateSyncOptions(userConfiguration),
                    null,
                    dbTransaction,
                    cancellationToken),
                () => $"work name: '{name}'");

    /// <summary>
    /// Both name and args must be non-null; the argument object goes through as is, with no
    /// argument type.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByName<TArgs>(
        string name,
        TArgs args,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        name is null
            ? throw new ArgumentNullException(nameof(name))
            : args is null
                ? throw new ArgumentNullException(nameof(args))
                : this.WorkOrchestrator.QueueWork(
                    name,
                    userConfiguration,
                    args,
                    null,
                    cancellationToken);

    /// <summary>
    /// The failure text names only the work, not the argument type.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByName<TArgs>(
        string name,
        TArgs args,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        name is null
            ? throw new ArgumentNullException(nameof(name))
            : args is null
                ? throw new ArgumentNullException(nameof(args))
                : await InternalExecuteWork(
                    this.WorkOrchestrator.QueueWork(
                        name,
                        CreateSyncOptions(userConfiguration),
                        args,
                        dbTransaction,
                        cancellationToken),
                    () => $"work name: '{name}'");

    /// <summary>
    /// Only the name is checked; the JSON text may be null.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueWorkByName(
        string name,
        string argsAsJson,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        name is null
            ? throw new ArgumentNullException(nameof(name))
            : this.WorkOrchestrator.QueueWork(
                name,
                userConfiguration,
                argsAsJson,
                null,
                cancellationToken);

    /// <summary>
    /// This forwards the name and the JSON text with the start policy forced by CreateSyncOptions.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteWorkByName(
        string name,
        string argsAsJson,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        name is null
            ? throw new ArgumentNullException(nameof(name))
            : await InternalExecuteWork(
                this.WorkOrchestrator.QueueWork(
                    name,
                    CreateSyncOptions(userConfiguration),
                    argsAsJson,
                    dbTransaction,
                    cancellationToken),
                () => $"work name: '{name}'");

    #endregion

    #region Queue anonymous work

    /// <summary>
    /// Wraps a parameterless delegate in a Func&lt;CancellationToken, Task&lt;IVoidResult&gt;&gt;
    /// that ignores its token. That Func type becomes TArg for QueueWorkByArgument, which
    /// identifies the work to run.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueAnonymousWork(
        Func<Task<IVoidResult>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default)
    {
        if (anonymousWork is null)
            throw new ArgumentNullException(nameof(anonymousWork));

        // The wrapped delegate cannot observe a token, so supplying one is rejected rather than
        // silently ignored. As a result, the cancellationToken passed on below is always null.
        if (cancellationToken is not null)
            throw new InvalidOperationException("Use QueueAnonymousWork method that takes a cancellation token if you intend on supporting cancellation.");

        return QueueWorkByArgument(
            new Func<CancellationToken, Task<IVoidResult>>(_ => anonymousWork()),
            userConfiguration,
            cancellationToken);
    }

    /// <summary>
    /// CreateSyncOptions is applied here and again inside ExecuteWorkByArgument. Applying it twice
    /// gives the same options, because it only sets the start policy.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork(
        Func<Task<IVoidResult>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default)
    {
        if (anonymousWork is null)
            throw new ArgumentNullException(nameof(anonymousWork));

        // This mirrors the queue overload: a token would never reach the wrapped delegate.
        if (cancellationToken is not null)
            throw new InvalidOperationException("Use ExecuteAnonymousWork method that takes a cancellation token if you intend on supporting cancellation.");

        // The result is awaited and returned unchanged.
        var result = await ExecuteWorkByArgument(
            new Func<CancellationToken, Task<IVoidResult>>(_ => anonymousWork()),
            CreateSyncOptions(userConfiguration),
            dbTransaction,
            cancellationToken);
        return result;
    }

    /// <summary>
    /// The delegate already accepts a token, so it is queued as is and the caller's token is
    /// allowed through.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueAnonymousWork(
        Func<CancellationToken, Task<IVoidResult>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        anonymousWork is null
            ? throw new ArgumentNullException(nameof(anonymousWork))
            : QueueWorkByArgument(
                anonymousWork,
                userConfiguration,
                cancellationToken);

    /// <summary>
    /// The delegate's own type, Func&lt;CancellationToken, Task&lt;IVoidResult&gt;&gt;, is the
    /// argument type that selects the work.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork(
        Func<CancellationToken, Task<IVoidResult>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        anonymousWork is null
            ? throw new ArgumentNullException(nameof(anonymousWork))
            : await ExecuteWorkByArgument(
                anonymousWork,
                CreateSyncOptions(userConfiguration),
                dbTransaction,
                cancellationToken);

    /// <summary>
    /// The explicit type argument fixes TArg as Func&lt;CancellationToken,
    /// Task&lt;IValueResult&lt;TRes&gt;&gt;&gt;, so each TRes produces a distinct argument type.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueAnonymousWork<TRes>(
        Func<Task<IValueResult<TRes>>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default)
    {
        if (anonymousWork is null)
            throw new ArgumentNullException(nameof(anonymousWork));

        // As in the void version, a token is refused because the wrapper discards it.
        if (cancellationToken is not null)
            throw new InvalidOperationException("Use QueueAnonymousWork method that takes a cancellation token if you intend on supporting cancellation.");

        return QueueWorkByArgument<Func<CancellationToken, Task<IValueResult<TRes>>>>(
            new Func<CancellationToken, Task<IValueResult<TRes>>>(_ => anonymousWork()),
            userConfiguration,
            cancellationToken);
    }

    /// <summary>
    /// Wraps the delegate to ignore the token, then executes it with the policy forced by
    /// CreateSyncOptions.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork<TRes>(
        Func<Task<IValueResult<TRes>>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default)
    {
        if (anonymousWork is null)
            throw new ArgumentNullException(nameof(anonymousWork));

        if (cancellationToken is not null)
            throw new InvalidOperationException("Use ExecuteAnonymousWork method that takes a cancellation token if you intend on supporting cancellation.");

        // The explicit type argument keeps TArg equal to the wrapper's Func type.
        var result = await ExecuteWorkByArgument<Func<CancellationToken, Task<IValueResult<TRes>>>>(
            new Func<CancellationToken, Task<IValueResult<TRes>>>(_ => anonymousWork()),
            CreateSyncOptions(userConfiguration),
            dbTransaction,
            cancellationToken);
        return result;
    }

    /// <summary>
    /// Token-aware value-returning work is queued directly under its own Func type.
    /// </summary>
    public Task<IValueResult<WorkActionResult>> QueueAnonymousWork<TRes>(
        Func<CancellationToken, Task<IValueResult<TRes>>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default) =>
        anonymousWork is null
            ? throw new ArgumentNullException(nameof(anonymousWork))
            : QueueWorkByArgument<Func<CancellationToken, Task<IValueResult<TRes>>>>(
                anonymousWork,
                userConfiguration,
                cancellationToken);

    /// <summary>
    /// Token-aware value-returning work is executed directly under its own Func type.
    /// </summary>
    public async Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork<TRes>(
        Func<CancellationToken, Task<IValueResult<TRes>>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default) =>
        anonymousWork is null
            ? throw new ArgumentNullException(nameof(anonymousWork))
            : await ExecuteWorkByArgument<Func<CancellationToken, Task<IValueResult<TRes>>>>(
                anonymousWork,
                CreateSyncOptions(userConfiguration),
                dbTransaction,
                cancellationToken);

    #endregion

    /// <summary>
    /// The one queue entry that works before initialization: it buffers the type for
    /// InitializeSystem to replay. If the system is disabled, InitializeSystem returns early and
    /// buffered types are never queued.
    /// </summary>
    public void QueueWork(Type workType)
    {
        // Checks the field, not the property, so this branch never throws.
        if (workOrchestrator is not null)
        {
            // The returned task is neither awaited nor inspected, so the caller learns nothing
            // about the queue result.
            WorkOrchestrator.QueueWork(workType, null);
        }
        else
        {
            // There is no null check or de-duplication; adding the same type twice queues it twice
            // at startup.
            queuedStartupWork.Add(workType);
        }
    }

    /// <summary>
    /// The orchestrator call is synchronous; its result is wrapped in an already completed task.
    /// </summary>
    public Task<IVoidResult> ReconfigureWorker(Guid workerId, WorkConfigOptions userConfiguration) =>
        Task.FromResult(WorkOrchestrator.ReconfigureWorker(workerId, userConfiguration));

    /// <summary>
    /// This is also synchronous, wrapped in a completed task.
    /// </summary>
    public Task<IVoidResult> ResetWorkerConfiguration(Guid workerId) =>
        Task.FromResult(WorkOrchestrator.ResetWorkerConfiguration(workerId));

    /// <summary>
    /// Execute an action to all workers who perform the given work Id.
    /// </summary>
    /// <param name="workId">Identifies the desired worker targets.</param>
    /// <param name="action">The action to perform on the identified worker targets.</param>
    /// <returns>The result of performing the action.</returns>
    public Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(Guid workId, WorkAction action) =>
        ExecuteWorkAction(workId, action, CancellationToken.None);

    /// <summary>
    /// Execute an action to all workers who perform the given work Id.
    /// </summary>
    /// <param name="workId">Identifies the desired worker targets.</param>
    /// <param name="action">The action to perform on the identified worker targets.</param>
    /// <param name="userCancellation">Any additional cancellation token that should affect the operation.</param>
    /// <returns>The result of performing the action.</returns>
    public Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(Guid workId, WorkAction action, CancellationToken userCancellation) =>
        WorkOrchestrator.ExecuteWorkAction(WorkObject.Work, workId, action, userCancellation);

    /// <summary>
    /// Execute an action to a specific worker by worker Id.
    /// </summary>
    /// <param name="workerId">Identifies the desired worker targets.</param>
    /// <param name="action">The action to perform on the identified worker targets.</param>
    /// <returns>The result of performing the action.</returns>
    public Task<IMaybeResult<WorkActionResult>> ExecuteWorkerAction(Guid workerId, WorkAction action) =>
        ExecuteWorkerAction(workerId, action, CancellationToken.None);

    /// <summary>
    /// Execute an action to a specific worker by worker Id.
    /// </summary>
    /// <param name="workerId">Identifies the desired worker targets.</param>
    /// <param name="action">The action to perform on the identified worker targets.</param>
    /// <param name="userCancellation">Any additional cancellation token that should affect the operation.</param>
    /// <returns>The result of performing the action.</returns>
    public Task<IMaybeResult<WorkActionResult>> ExecuteWorkerAction(Guid workerId, WorkAction action, CancellationToken userCancellation) =>
        WorkOrchestrator.ExecuteWorkAction(WorkObject.Worker, workerId, action, userCancellation)
            .WithValueTransformToMaybe(actionResults =>
            {
                // Targeting a single worker id, only the first result is kept. An empty list gives
                // an Ok maybe carrying null rather than an error.
                IMaybeResult<WorkActionResult> expectedResult = actionResults.Count <= 0
                    ? Result.OkMaybe<WorkActionResult>(null!)
                    : Result.OkMaybe(actionResults[0]);
                return expectedResult;
            });

    /// <summary>
    /// Execute an action to all workers.
    /// </summary>
    /// <param name="action">The action to perform on the identified worker targets.</param>
    /// <returns>The result of performing the action.</returns>
    public Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteGlobalAction(WorkAction action) =>
        ExecuteGlobalAction(action, CancellationToken.None);

    /// <summary>
    /// Execute an action to all workers.
    /// </summary>
    /// <param name="action">The action to perform on the identified worker targets.</param>
    /// <param name="userCancellation">Any additional cancellation token that should affect the operation.</param>
    /// <returns>The result of performing the action.</returns>
    public Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteGlobalAction(WorkAction action, CancellationToken userCancellation) =>
        WorkOrchestrator.ExecuteWorkAction(action, userCancellation);

    /// <summary>
    /// Get todays worker details for a given worker Id.
    /// </summary>
    /// <param name="workerId">Identifies the specific worker.</param>
    /// <returns>The worker details for any episodic work the worker has performed today.</returns>
    public Task<IMaybeResult<WorkerDetails>> GetWorkerDetails(Guid workerId) =>
        Task.FromResult(WorkOrchestrator.GetWorkerDetails(workerId));

    /// <summary>
    /// Get todays worker details for workers with a given status.
    /// </summary>
    /// <param name="workerStatus">Find workers with this status.</param>
    /// <returns>The worker details for any episodic work the workers have performed today.</returns>
    public Task<IValueResult<IReadOnlyList<WorkerDetails>>> GetWorkerDetails(WorkerStatus workerStatus) =>
        Task.FromResult(WorkOrchestrator.GetWorkerDetails(workerStatus));

    /// <summary>
    /// Get the expected workers for the given work Id.
    /// </summary>
    /// <param name="workId">Identifies specific work.</param>
    /// <returns>List of workers for the identified work.</returns>
    public Task<IValueResult<IReadOnlyList<WorkerDetails>>> GetWorkerDetailsByWorkId(Guid workId) =>
        Task.FromResult(WorkOrchestrator.GetWorkerDetailsByWorkId(workId));

    /// <summary>
    /// The orchestrator already returns a task, so it is handed back without wrapping.
    /// </summary>
    public Task<IValueResult<WorkInfo>> GetWorkInfo(string name) =>
        WorkOrchestrator.GetWorkInfo(name);

    /// <summary>
    /// Either filter may be null; both are passed to the orchestrator unchanged.
    /// </summary>
    public Task<IValueResult<IReadOnlyList<WorkInfo>>> GetWorkInfo(string? categoryLevel, WorkStatus? workStatus) =>
        WorkOrchestrator.GetWorkInfo(categoryLevel, workStatus);

    /// <summary>
    /// categoryLevel is used twice: once by the orchestrator and again by BuildHierarchy's prefix
    /// filter, before the flat list is turned into a tree.
    /// </summary>
    public Task<IValueResult<IReadOnlyList<WorkInfoHierarchy>>> GetWorkInfoHierarchy(string? categoryLevel, WorkStatus? workStatus) =>
        WorkOrchestrator.GetWorkInfo(categoryLevel, workStatus)
            .WithValueTransform<IReadOnlyList<WorkInfo>, IReadOnlyList<WorkInfoHierarchy>>(workInfos => BuildHierarchy(workInfos, categoryLevel));

    /// <summary>
    /// This looks up a single work's info by id and returns the orchestrator's task directly.
    /// </summary>
    public Task<IValueResult<WorkInfo>> GetWorkInfo(Guid workId) =>
        WorkOrchestrator.GetWorkInfo(workId);
        
    /// <summary>
    /// A null status is passed through to the orchestrator, unlike ActiveWorkItems, which asks only
    /// for active workers.
    /// </summary>
    public Task<IValueResult<IReadOnlyList<WorkerInfo>>> GetWorkerInfo(WorkerStatus? workerStatus) =>
        Task.FromResult(WorkOrchestrator.GetWorkerInfo(workerStatus));

    /// <summary>
    /// Each event is mapped to an ExecuteEventAction task, and Subscribe() has no observer, so
    /// those tasks are never awaited and handlers for consecutive events can overlap. The token
    /// only reaches the handler; it does not end the subscription. Disposing the returned
    /// IDisposable does.
    /// </summary>
    public IValueResult<IDisposable> StreamEvents(
        Func<WorkEventOccurrence, CancellationToken, Task<IVoidResult>> onEventAction,
        CancellationToken cancellationToken) =>
        this.WorkOrchestrator.EventStream
            .Select(async workEvent => await ExecuteEventAction(workEvent, onEventAction, cancellationToken))
            .Subscribe()
            .ToValueResult();

    /// <summary>
    /// The filter runs on each event before any handler task starts; events it rejects never create
    /// an operation context.
    /// </summary>
    public IValueResult<IDisposable> StreamEvents(
    Func<WorkEventOccurrence, CancellationToken, Task<IVoidResult>> onEventAction,
    Func<WorkEventOccurrence, bool> eventFilter,
    CancellationToken cancellationToken) =>
    this.WorkOrchestrator.EventStream.Where(eventFilter)
        .Select(async workEvent => await ExecuteEventAction(workEvent, onEventAction, cancellationToken))
        .Subscribe()
        .ToValueResult();

    /// <summary>
    /// Uses the field, so disposing an uninitialized service does nothing. The static flags are
    /// left unchanged.
    /// </summary>
    public void Dispose()
    {
        this.workOrchestrator?.Dispose();
    }

    /// <summary>
    /// Disables the work system. This should only be used by a custom startup routine that handles target switching (see WorkFramework/Startup).
    /// </summary>
    public static void Disable()
    {
        // Only InitializeSystem reads this flag, so calling Disable after initialization leaves a
        // running orchestrator in place. It affects every instance in the process.
        IsDisabled = true;
    }

    #region Private utility methods

    /// <summary>
    /// Forces the start policy to AfterCompletionFailureOrCancel, whatever the caller set. A null
    /// input yields options whose only non-null part is a start configuration holding that policy.
    /// </summary>
    private static WorkConfigOptions CreateSyncOptions(WorkConfigOptions? userConfiguration)
    {
        if (userConfiguration is null)
        {
            // The four remaining members stay null, so nothing but the start policy is specified.
            return new WorkConfigOptions(
                new WorkConfigStartOptions(null, null, ExecutionStartPolicy.AfterCompletionFailureOrCancel),
                null,
                null,
                null,
                null);
        }

        // The `with` makes a shallow copy that replaces StartConfiguration on the copy, not on the
        // caller's object. Other nested members are still shared with the caller.
        // A missing start configuration is replaced by an all-null one, so that only the policy is
        // set.
        var newOptions = userConfiguration with { StartConfiguration = (userConfiguration.StartConfiguration ?? new WorkConfigStartOptions(null, null, null))
            with
        {
            ExecutionStartPolicy = ExecutionStartPolicy.AfterCompletionFailureOrCancel
        } };

        return newOptions;
    }

    /// <summary>
    /// Awaits the queue result. An Invalid validity adds a FailedToQueueWorkWhenRequired message
    /// built from the discriminator text and the validity context, or an empty string if that is
    /// null. The worker id is then used to fetch the worker's details, and the assert throws if
    /// those details are missing.
    /// </summary>
    private async Task<IValueResult<WorkerDetails>> InternalExecuteWork(
        Task<IValueResult<WorkActionResult>> queueTask,
        Func<string> failureDiscriminator)
    {
        return await queueTask
            .WithValueInspect((result, context) =>
            {
                // failureDiscriminator is only invoked on this branch, so its string is built only
                // when queueing was rejected.
                if (result.Value.Validity == WorkActionValidity.Invalid)
                    context.AddMessage(ErrorCodesWork.Error.FailedToQueueWorkWhenRequired, failureDiscriminator.Invoke(), result.Value.ValidityContext ?? string.Empty);
            })
            .WithValueTransformToMaybe(war => GetWorkerDetails(war.Identifier.WorkerId))
            .WithMaybeAssertNotNull(() => throw new InvalidOperationException("The worker cannot be found after a successful execution, this is a bug in the work system."));
    }

    /// <summary>
    /// Wraps a subscriber's handler. Error results and exceptions are both logged as warnings and
    /// swallowed, so the task returned to the event stream never faults. The event itself is always
    /// returned. Some events are raised on the flow that queues the work, so each handler runs as
    /// its own operation; its results never mix with those of that flow.
    /// </summary>
    private async Task<WorkEventOccurrence> ExecuteEventAction(
        WorkEventOccurrence workEvent,
        Func<WorkEventOccurrence, CancellationToken, Task<IVoidResult>> onEventAction,
        CancellationToken cancellationToken)
    {
        // Each handler runs under a fresh operation id in normal mode with a work source, carrying
        // the request context from the event's worker details. The finally block pairs this call
        // with Complete.
        OperationContextAccessor.Initialize(Guid.NewGuid(), OperationMode.Normal, OperationSource.Work, workEvent.WorkerDetails.RequestContext);
        try
        {
            // The caller's token is passed to the handler unchanged; this method does not check
            // it.
            var result = await onEventAction(workEvent, cancellationToken);
            if (result.HasError)
            {
                // An error result is logged with the delegate's method name, the event and the
                // generated error text; it is not rethrown.
                logger.LogWarning("Failed to execute event action '{action}' for event '{event}':  {message}", onEventAction.Method.Name, workEvent, result.GenerateErrorMessage());
            }
        }
        catch (Exception err)
        {
            // Only the exception message is logged, not the exception object, so the stack trace
            // is not part of the log entry.
            logger.LogWarning("Swallowed an exception from an event subscription event handler (client code):  {message}", err.Message);
        }
        finally
        {
            // Runs on success, error result or exception alike, so every Initialize is matched by
            // a Complete.
            OperationContextAccessor.Complete();
        }

        // Returning the event in every path keeps the mapped observable's element for each event.
        return workEvent;
    }

    /// <summary>
    /// Builds a tree from ':'-separated categories. For "A:B", "A:C" and "A": "A:B" creates root A
    /// with child B and attaches its work to B; "A:C" finds A in the lookup and adds C; "A"
    /// attaches its work to A itself.
    /// </summary>
    private static List<WorkInfoHierarchy> BuildHierarchy(
        IReadOnlyList<WorkInfo> workInfoList,
        string? categoryLevel)
    {
        // Holds only top-level nodes; deeper nodes are reachable through their parents.
        var rootLevel = new List<WorkInfoHierarchy>();
        // Dictionary to quickly find any existing nodes by their full path.
        var lookup = new Dictionary<string, WorkInfoHierarchy>();

        var currentParent = default(WorkInfoHierarchy);
        var currentPath = string.Empty;

        // The prefix filter is case-insensitive under the current culture and is not
        // segment-aware, so a level of "A" also keeps "AB:X". A null or whitespace level keeps
        // every entry.
        foreach (var work in workInfoList
            .Where(t => string.IsNullOrWhiteSpace(categoryLevel)
                || t.Category.StartsWith(categoryLevel, StringComparison.CurrentCultureIgnoreCase)))
        {
            // An empty category gives one empty segment, so its work lands on a root node named
            // "". Doubled colons likewise produce empty-named nodes.
            var segments = work.Category.Split(':');
            // Both are reset for each work, so every category's walk starts again at the root.
            currentParent = null;
            currentPath = string.Empty;

            // Build the hierarchy ensuring common keys match on the parent and work category is applied.
            foreach (var segment in segments)
            {
                // Builds the full path incrementally: "A", then "A:B", then "A:B:C". That full
                // path, not the single segment, is the lookup key.
                currentPath = String.IsNullOrEmpty(currentPath) ? segment : $"{currentPath}:{segment}";

                // The lookup uses the default case-sensitive comparer, so "a:b" and "A:B" become
                // separate branches even though the filter ignores case.
                if (!lookup.TryGetValue(currentPath, out var node))
                {
                    // Node doesn't exist, create it.
                    node = new WorkInfoHierarchy(segment);
                    // Registered before being attached, so a later category sharing this prefix
                    // reuses the same node.
                    lookup.Add(currentPath, node);

                    // A null parent means this is the first segment, so the node belongs at the
                    // root.
                    if (currentParent != null)
                    {
                        // Add to the anchor.
                        currentParent.AddSubCategory(node);
                    }
                    else
                    {
                        // Add to the root of the tree.
                        rootLevel.Add(node);
                    }
                }

                // Existing nodes become the parent too, so the next segment nests under the shared
                // prefix.
                currentParent = node;

                // The path equals the full category only after its last segment, so each work is
                // attached exactly once, to its deepest node.
                if (work.Category == currentPath)
                {
                    // Add the work to the branch.
                    currentParent.AddWorkType(work);
                }
            }
        }

        // Sorting runs once, after the whole tree is built.
        ApplyWorkInfoSort(rootLevel);

        // When no category passes the filter, the list comes back empty.
        return rootLevel;
    }

    /// <summary>
    /// Ensure that everything is sorted.  For sub categories we sort by category name, in work we sort by work name.
    /// </summary>
    /// <param name="items">Items to sort.</param>
    internal static void ApplyWorkInfoSort(List<WorkInfoHierarchy> items)
    {
        // Uses invariant-culture, case-insensitive comparison, unlike the current-culture prefix
        // filter, so "beta" and "Alpha" sort as Alpha, beta.
        items.Sort((a, b) => String.Compare(a.Name, b.Name, StringComparison.InvariantCultureIgnoreCase));

        foreach (var wi in items)
        {
            // Each root node sorts its own contents here; this method only orders the list it is
            // given.
            wi.Sort();
        }
    }
    #endregion

}
