/*
 * Service contract for starting work and for inspecting and controlling workers. Work is chosen by
 * argument type, work Type, work id, name, or a delegate. Each way comes as a Queue method
 * returning a WorkActionResult and an Execute method returning WorkerDetails, which also accepts
 * an optional IDbTransaction. Arguments can be passed typed, as an object with an explicit type,
 * or as JSON text. The remaining methods act on work and workers by id, read worker and work info,
 * and stream events to a callback; every call returns a result wrapper rather than a bare value.
 */
using System.Data;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work;

public interface IWorkSystemService
{
    /// <summary>
    /// The only member not wrapped in a result type and the only one that is not a method call.
    /// </summary>
    WorkSystemInstance SystemInstance { get; }

    /// <summary>
    /// The only identifying input is args, with no Type, id or name. cancellationToken is a
    /// nullable CancellationToken that defaults to null, so when the caller omits it an
    /// implementation receives null, not CancellationToken.None. The same holds for every Queue and
    /// Execute method in this interface.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkByArgument<TArg>(TArg args,
                                                                   WorkConfigOptions? userConfiguration = null,
                                                                   CancellationToken? cancellationToken = default);

    /// <summary>
    /// Takes the same inputs as the Queue form plus dbTransaction, and returns WorkerDetails
    /// instead of a WorkActionResult. Every Queue method below has an Execute partner built this
    /// same way.
    /// </summary>
    Task<IValueResult<WorkerDetails>> ExecuteWorkByArgument<TArg>(TArg args,
                                                                  WorkConfigOptions? userConfiguration = null,
                                                                  IDbTransaction? dbTransaction = null,
                                                                  CancellationToken? cancellationToken = default);

    /// <summary>
    /// Work given only by its Type; no argument value is passed.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkByType(Type workType,
                                                         WorkConfigOptions? userConfiguration = null,
                                                         CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkByType(Type workType,
                                                        WorkConfigOptions? userConfiguration = null,
                                                        IDbTransaction? dbTransaction = null,
                                                        CancellationToken? cancellationToken = default);

    /// <summary>
    /// A string argument does not land in this generic form. QueueWorkByType(type, "text") binds to
    /// the argsAsJson overload further down, because C# prefers the non-generic candidate when both
    /// match exactly.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkByType<TArg>(Type workType,
                                                               TArg args,
                                                               WorkConfigOptions? userConfiguration = null,
                                                               CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkByType<TArg>(Type workType,
                                                              TArg args,
                                                              WorkConfigOptions? userConfiguration = null,
                                                              IDbTransaction? dbTransaction = null,
                                                              CancellationToken? cancellationToken = default);

    /// <summary>
    /// argType travels separately from argsAsJson, which may be null. The third parameter of the
    /// argType overloads has no default, so these overloads are only chosen when args or argsAsJson
    /// is passed explicitly.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkByType(Type workType,
                                                         Type argType,
                                                         string? argsAsJson,
                                                         WorkConfigOptions? userConfiguration = null,
                                                         CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkByType(Type workType,
                                                        Type argType,
                                                        string? argsAsJson,
                                                        WorkConfigOptions? userConfiguration = null,
                                                        IDbTransaction? dbTransaction = null,
                                                        CancellationToken? cancellationToken = default);

    /// <summary>
    /// Untyped argument object paired with its Type. An argument whose static type is string still
    /// binds to the argsAsJson overload above, since string converts better to string? than to
    /// object?.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkByType(Type workType,
                                                         Type argType,
                                                         object? args,
                                                         WorkConfigOptions? userConfiguration = null,
                                                         CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkByType(Type workType,
                                                        Type argType,
                                                        object? args,
                                                        WorkConfigOptions? userConfiguration = null,
                                                        IDbTransaction? dbTransaction = null,
                                                        CancellationToken? cancellationToken = default);

    /// <summary>
    /// Type plus JSON text, with no separate argument type.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkByType(Type workType,
                                                         string? argsAsJson,
                                                         WorkConfigOptions? userConfiguration = null,
                                                         CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkByType(Type workType,
                                                        string? argsAsJson,
                                                        WorkConfigOptions? userConfiguration = null,
                                                        IDbTransaction? dbTransaction = null,
                                                        CancellationToken? cancellationToken = default);

    /// <summary>
    /// Work picked by Guid id. The overloads that follow add a typed argument or JSON text, in the
    /// same way as the Type forms.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkById(Guid workId,
                                                       WorkConfigOptions? userConfiguration = null,
                                                       CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkById(Guid workId,
                                                      WorkConfigOptions? userConfiguration = null,
                                                      IDbTransaction? dbTransaction = null,
                                                      CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkActionResult>> QueueWorkById<TArg>(Guid workId,
                                                             TArg args,
                                                             WorkConfigOptions? userConfiguration = null,
                                                             CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkById<TArg>(Guid workId,
                                                            TArg args,
                                                            WorkConfigOptions? userConfiguration = null,
                                                            IDbTransaction? dbTransaction = null,
                                                            CancellationToken? cancellationToken = default);

    /// <summary>
    /// Here argsAsJson is declared as non-nullable string, while the Type-based JSON forms declare
    /// string?.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkById(Guid workId,
                                                       string argsAsJson,
                                                       WorkConfigOptions? userConfiguration = null,
                                                       CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkById(Guid workId,
                                                      string argsAsJson,
                                                      WorkConfigOptions? userConfiguration = null,
                                                      IDbTransaction? dbTransaction = null,
                                                      CancellationToken? cancellationToken = default);

    /// <summary>
    /// The by-name forms follow the id forms one for one, with name in place of workId.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueWorkByName(string name,
                                                         WorkConfigOptions? userConfiguration = null,
                                                         CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkByName(string name,
                                                        WorkConfigOptions? userConfiguration = null,
                                                        IDbTransaction? dbTransaction = null,
                                                        CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkActionResult>> QueueWorkByName<TArg>(string name,
                                                               TArg args,
                                                               WorkConfigOptions? userConfiguration = null,
                                                               CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkByName<TArg>(string name,
                                                              TArg args,
                                                              WorkConfigOptions? userConfiguration = null,
                                                              IDbTransaction? dbTransaction = null,
                                                              CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkActionResult>> QueueWorkByName(string name,
                                                         string argsAsJson,
                                                         WorkConfigOptions? userConfiguration = null,
                                                         CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteWorkByName(string name,
                                                        string argsAsJson,
                                                        WorkConfigOptions? userConfiguration = null,
                                                        IDbTransaction? dbTransaction = null,
                                                        CancellationToken? cancellationToken = default);

    /// <summary>
    /// No Type, id or name is given; a delegate is passed instead. The four delegate shapes differ
    /// in whether the delegate receives a CancellationToken and whether it returns IVoidResult or
    /// IValueResult&lt;TRes&gt;. A lambda that declares one parameter selects the token overloads,
    /// and a parameterless lambda selects these.
    /// </summary>
    Task<IValueResult<WorkActionResult>> QueueAnonymousWork(Func<Task<IVoidResult>> anonymousWork,
                                                            WorkConfigOptions? userConfiguration = null,
                                                            CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork(Func<Task<IVoidResult>> anonymousWork,
                                                           WorkConfigOptions? userConfiguration = null,
                                                           IDbTransaction? dbTransaction = null,
                                                           CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkActionResult>> QueueAnonymousWork(
        Func<CancellationToken, Task<IVoidResult>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork(
        Func<CancellationToken, Task<IVoidResult>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkActionResult>> QueueAnonymousWork<TRes>(
        Func<Task<IValueResult<TRes>>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork<TRes>(
        Func<Task<IValueResult<TRes>>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkActionResult>> QueueAnonymousWork<TRes>(
        Func<CancellationToken, Task<IValueResult<TRes>>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        CancellationToken? cancellationToken = default);

    Task<IValueResult<WorkerDetails>> ExecuteAnonymousWork<TRes>(
        Func<CancellationToken, Task<IValueResult<TRes>>> anonymousWork,
        WorkConfigOptions? userConfiguration = null,
        IDbTransaction? dbTransaction = null,
        CancellationToken? cancellationToken = default);

    /// <summary>
    /// userConfiguration is non-nullable here, unlike the optional configuration of the queue
    /// methods; the result carries no value.
    /// </summary>
    Task<IVoidResult> ReconfigureWorker(Guid workerId, WorkConfigOptions userConfiguration);

    Task<IVoidResult> ResetWorkerConfiguration(Guid workerId);

    /// <summary>
    /// Returns a list of WorkActionResult for one work id. The overload below takes a required,
    /// non-nullable userCancellation token instead of the optional nullable pattern.
    /// </summary>
    Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(Guid workId, WorkAction action);

    Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteWorkAction(Guid workId,
                                                                          WorkAction action,
                                                                          CancellationToken userCancellation);

    /// <summary>
    /// Worker-level counterpart that returns a single WorkActionResult inside IMaybeResult rather
    /// than a list.
    /// </summary>
    Task<IMaybeResult<WorkActionResult>> ExecuteWorkerAction(Guid workerId,
                                                             WorkAction action);

    Task<IMaybeResult<WorkActionResult>> ExecuteWorkerAction(Guid workerId,
                                                             WorkAction action,
                                                             CancellationToken userCancellation);

    /// <summary>
    /// Takes no id at all and returns a list of results; its second overload requires a token.
    /// </summary>
    Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteGlobalAction(WorkAction action);

    Task<IValueResult<IReadOnlyList<WorkActionResult>>> ExecuteGlobalAction(WorkAction action,
                                                                            CancellationToken userCancellation);

    /// <summary>
    /// workerStatus is nullable here, while GetWorkerDetails(WorkerStatus) below requires a status.
    /// </summary>
    Task<IValueResult<IReadOnlyList<WorkerInfo>>> GetWorkerInfo(WorkerStatus? workerStatus);
    
    /// <summary>
    /// A lookup by worker id returns IMaybeResult, unlike the list-returning status and work-id
    /// queries next to it.
    /// </summary>
    Task<IMaybeResult<WorkerDetails>> GetWorkerDetails(Guid workerId);

    Task<IValueResult<IReadOnlyList<WorkerDetails>>> GetWorkerDetails(WorkerStatus workerStatus);

    Task<IValueResult<IReadOnlyList<WorkerDetails>>> GetWorkerDetailsByWorkId(Guid workerId);

    /// <summary>
    /// GetWorkInfo has three overloads: by id, by name, or a filtered list where both categoryLevel
    /// and workStatus may be null. GetWorkInfo(null) binds to the name overload, because Guid is a
    /// non-nullable struct.
    /// </summary>
    Task<IValueResult<WorkInfo>> GetWorkInfo(Guid workId);

    Task<IValueResult<WorkInfo>> GetWorkInfo(string name);

    Task<IValueResult<IReadOnlyList<WorkInfo>>> GetWorkInfo(string? categoryLevel, WorkStatus? workStatus);

    /// <summary>
    /// Uses the same filters as the list overload of GetWorkInfo, but returns WorkInfoHierarchy
    /// items.
    /// </summary>
    Task<IValueResult<IReadOnlyList<WorkInfoHierarchy>>> GetWorkInfoHierarchy(string? categoryLevel,
                                                                              WorkStatus? workStatus);

    /// <summary>
    /// Both StreamEvents overloads return synchronously with an IDisposable wrapped in a result.
    /// onEventAction receives each WorkEventOccurrence together with a CancellationToken and
    /// returns an IVoidResult task.
    /// </summary>
    IValueResult<IDisposable> StreamEvents(
        Func<WorkEventOccurrence, CancellationToken, Task<IVoidResult>> onEventAction,
        CancellationToken cancellationToken);

    /// <summary>
    /// Adds eventFilter, a predicate over WorkEventOccurrence; the token here is required, not
    /// nullable.
    /// </summary>
    IValueResult<IDisposable> StreamEvents(
        Func<WorkEventOccurrence, CancellationToken, Task<IVoidResult>> onEventAction,
        Func<WorkEventOccurrence, bool> eventFilter,
        CancellationToken cancellationToken);
}
