/*
 * Builds, converts and chains operation results of three kinds (void, value and maybe) by sending
 * every call to an IOperationManager kept in an AsyncLocal slot. OperationManagerFactory returns
 * the manager in that slot or, when the slot is empty, creates one with the flag false and stores
 * it. Initialize and Disable overwrite the slot directly. The public members create successful or
 * failed results, convert between kinds, and read or remove messages. The internal members pass
 * the chaining steps to the manager unchanged, so whichever of Initialize, Disable or the lazy
 * path last set the slot decides which manager later calls in that flow share.
 */
namespace Meldania.Infrastructure.Convention;

public static class Result
{  
    /// <summary>
    /// Stores a manager built with the flag true, replacing any manager already in the slot,
    /// including one created lazily. This is a non-async method, so the new value stays in the
    /// caller's async flow and flows into tasks started from it afterwards.
    /// </summary>
    internal static void Initialize( )
    {
        operationManager.Value = new OperationManager( true );
        // Initialize runs on the instance already stored, so if it throws, the slot still holds
        // the new, uninitialized manager.
        operationManager.Value.Initialize( );
    }

    /// <summary>
    /// Like Initialize, this changes only the current async flow and flows begun from it
    /// afterwards. Tasks that are already running captured their context earlier and keep the
    /// manager they had.
    /// </summary>
    internal static void Disable( )
    {
        // A manager without loss checks, as one created lazily, replaces any initialized one.
        operationManager.Value = new OperationManager( false );
    }

    /// <summary>
    /// Completes whatever manager the flow holds. With an empty slot, a fresh manager with the flag
    /// false is created, stored and completed in the same call, and it stays in the slot
    /// afterwards.
    /// </summary>
    internal static void Complete( )
    {
        OperationManagerFactory( ).Complete( );
    }

    /// <summary>
    /// C# evaluates the receiver before the argument, so the manager is fetched or created before
    /// resultFactory runs. Any results that resultFactory builds through this class in the same
    /// flow then come from that same manager.
    /// </summary>
    public static IReadOnlyList<Message> GetMessages( Func<IResult> resultFactory )
    {
        return OperationManagerFactory( ).GetMessages( resultFactory( ) );
    }

    /// <summary>
    /// The manager is fetched before the await so that a manager created lazily here flows into
    /// resultFactory, and the same instance reads the messages afterwards. Because this is an async
    /// method, a manager created here is not left in the caller's slot once the call returns.
    /// </summary>
    public static async Task<IReadOnlyList<Message>> GetMessages( Func<Task<IResult>> resultFactory )
    {
        var manager = OperationManagerFactory( );

        var result = await resultFactory( );

        return manager.GetMessages( result );
    }

    /// <summary>
    /// Uses the same ordering as GetMessages: the manager is resolved before resultFactory runs,
    /// and the result is then handed to the manager's RemoveMessages, whose list is returned.
    /// </summary>
    public static IReadOnlyList<Message> RemoveMessages( Func<IResult> resultFactory )
    {
        return OperationManagerFactory( ).RemoveMessages( resultFactory( ) );
    }

    /// <summary>
    /// Mirrors the async GetMessages. The manager is taken before the await, so one instance serves
    /// both the factory's flow and the removal call.
    /// </summary>
    public static async Task<IReadOnlyList<Message>> RemoveMessages( Func<Task<IResult>> resultFactory )
    {
        var manager = OperationManagerFactory( );

        var result = await resultFactory( );

        return manager.RemoveMessages( result );
    }

    /// <summary>
    /// Builds a void success through the current flow's manager, creating and storing one with the
    /// flag false if the slot is empty.
    /// </summary>
    public static IVoidResult Ok( )
    {
        return OperationManagerFactory( ).CreateVoidResult( );
    }

    /// <summary>
    /// Wraps value in a value result. The value is passed on exactly as given, null included, with
    /// no check at this level.
    /// </summary>
    public static IValueResult<T> OkValue<T>( T value )
    {
        return OperationManagerFactory( ).CreateValueResult( value );
    }

    /// <summary>
    /// Same as OkValue but yields a maybe result. The shown code passes value through unchecked, so
    /// whether null counts as empty is decided by the manager.
    /// </summary>
    public static IMaybeResult<T> OkMaybe<T>( T value )
    {
        return OperationManagerFactory( ).CreateMaybeResult( value );
    }

    /// <summary>
    /// Each result kind has three failure forms: derived from another result, built from a unique
    /// code plus format arguments, or built from a ready list of messages.
    /// </summary>
    public static IVoidResult Fail( IResult fromResult )
    {
        return OperationManagerFactory( ).CreateVoidResultFail( fromResult );
    }

    /// <summary>
    /// formatArgs is a params array, so a call with only a code passes an empty array rather than
    /// null.
    /// </summary>
    public static IVoidResult Fail( String uniqueCode, params Object[] formatArgs )
    {
        return OperationManagerFactory( ).CreateVoidResultFail( uniqueCode, formatArgs );
    }

    public static IVoidResult Fail( IEnumerable<Message> messages )
    {
        return OperationManagerFactory( ).CreateVoidResultFail( messages );
    }

    /// <summary>
    /// T cannot be inferred from the arguments, so callers must state it, for example
    /// FailValue&lt;Int32&gt;( other ).
    /// </summary>
    public static IValueResult<T> FailValue<T>( IResult fromResult )
    {
        return OperationManagerFactory( ).CreateValueResultFail<T>( fromResult );
    }

    public static IValueResult<T> FailValue<T>( String uniqueCode, params Object[] formatArgs )
    {
        return OperationManagerFactory( ).CreateValueResultFail<T>( uniqueCode, formatArgs );
    }

    public static IValueResult<T> FailValue<T>( IEnumerable<Message> messages )
    {
        return OperationManagerFactory( ).CreateValueResultFail<T>( messages );
    }

    /// <summary>
    /// Maybe counterpart of FailValue. T must again be given explicitly, for example
    /// FailMaybe&lt;String&gt;( "code" ).
    /// </summary>
    public static IMaybeResult<T> FailMaybe<T>( IResult fromResult )
    {
        return OperationManagerFactory( ).CreateMaybeResultFail<T>( fromResult );
    }

    public static IMaybeResult<T> FailMaybe<T>( String uniqueCode, params Object[] formatArgs )
    {
        return OperationManagerFactory( ).CreateMaybeResultFail<T>( uniqueCode, formatArgs );
    }

    public static IMaybeResult<T> FailMaybe<T>( IEnumerable<Message> messages )
    {
        return OperationManagerFactory( ).CreateMaybeResultFail<T>( messages );
    }

    /// <summary>
    /// Builds a void result from messages alone through CreateVoidResult rather than the Fail path,
    /// so whether it counts as a success or a failure is left to the manager.
    /// </summary>
    public static IVoidResult Unknown( IEnumerable<Message> messages )
    {
        return OperationManagerFactory( ).CreateVoidResult( messages );
    }

    /// <summary>
    /// Converts a result of any kind to a void result, whose type carries no value. What is kept
    /// from fromResult is up to CreateVoidResult.
    /// </summary>
    public static IVoidResult ToVoid( IResult fromResult )
    {
        return OperationManagerFactory( ).CreateVoidResult( fromResult );
    }

    /// <summary>
    /// Pairs a new value with fromResult. Here T is inferred from value, so ToValue( 5, other )
    /// yields IValueResult&lt;Int32&gt;.
    /// </summary>
    public static IValueResult<T> ToValue<T>( T value, IResult fromResult )
    {
        return OperationManagerFactory( ).CreateValueResult( value, fromResult );
    }

    /// <summary>
    /// A void source has no value to carry, so T must be named, for example ToValue&lt;String&gt;(
    /// voidResult ).
    /// </summary>
    public static IValueResult<T> ToValue<T>( IVoidResult fromResult )
    {
        return OperationManagerFactory( ).CreateValueResult<T>( fromResult );
    }

    /// <summary>
    /// Turns a maybe result into a value result of the same T, which the compiler infers from
    /// fromResult. How an empty maybe is handled is up to the manager.
    /// </summary>
    public static IValueResult<T> ToValue<T>( IMaybeResult<T> fromResult )
    {
        return OperationManagerFactory( ).CreateValueResult<T>( fromResult );
    }

    public static IMaybeResult<T> ToMaybe<T>( T value, IResult fromResult )
    {
        return OperationManagerFactory( ).CreateMaybeResult( value, fromResult );
    }

    /// <summary>
    /// With only a source result, T cannot be inferred and must be written out.
    /// </summary>
    public static IMaybeResult<T> ToMaybe<T>( IResult fromResult )
    {
        return OperationManagerFactory( ).CreateMaybeResult<T>( fromResult );
    }

    /// <summary>
    /// The four ApplyDefault overloads differ only in the shape of apply: a bare value, a task of a
    /// value, a value result, or a task of a value result. All of them hand the maybe result to the
    /// manager and return a value result.
    /// </summary>
    internal static IValueResult<T> ApplyDefault<T>( IMaybeResult<T> result, Func<T> apply )
    {
        return OperationManagerFactory( ).ApplyDefault( result, apply );
    }

    /// <summary>
    /// This is not an async method. The manager is resolved synchronously and its task is returned
    /// as is, so a manager created lazily here stays in the caller's slot, unlike in the async
    /// GetMessages.
    /// </summary>
    internal static Task<IValueResult<T>> ApplyDefault<T>( IMaybeResult<T> result, Func<Task<T>> apply )
    {
        return OperationManagerFactory( ).ApplyDefault( result, apply );
    }

    internal static IValueResult<T> ApplyDefault<T>( IMaybeResult<T> result, Func<IValueResult<T>> apply )
    {
        return OperationManagerFactory( ).ApplyDefault( result, apply );
    }

    internal static Task<IValueResult<T>> ApplyDefault<T>( IMaybeResult<T> result, Func<Task<IValueResult<T>>> apply )
    {
        return OperationManagerFactory( ).ApplyDefault( result, apply );
    }

    /// <summary>
    /// Moves from a void result to a value result, with capture supplying the value. The
    /// Func&lt;IValueResult&lt;T&gt;&gt; forms let the supplier return a full result instead of a
    /// bare value.
    /// </summary>
    internal static IValueResult<T> Capture<T>( IVoidResult result, Func<T> capture )
    {
        return OperationManagerFactory( ).Capture( result, capture );
    }

    internal static Task<IValueResult<T>> Capture<T>( IVoidResult result, Func<Task<T>> capture )
    {
        return OperationManagerFactory( ).Capture( result, capture );
    }

    internal static IValueResult<T> Capture<T>( IVoidResult result, Func<IValueResult<T>> capture )
    {
        return OperationManagerFactory( ).Capture( result, capture );
    }

    internal static Task<IValueResult<T>> Capture<T>( IVoidResult result, Func<Task<IValueResult<T>>> capture )
    {
        return OperationManagerFactory( ).Capture( result, capture );
    }

    /// <summary>
    /// The six CaptureMaybe overloads accept a bare value, a task, a maybe result, a value result,
    /// or a task of either result kind, and all of them produce a maybe result. The compiler picks
    /// among them by the return type of the lambda.
    /// </summary>
    internal static IMaybeResult<T> CaptureMaybe<T>( IVoidResult result, Func<T> capture )
    {
        return OperationManagerFactory( ).CaptureMaybe( result, capture );
    }

    internal static Task<IMaybeResult<T>> CaptureMaybe<T>( IVoidResult result, Func<Task<T>> capture )
    {
        return OperationManagerFactory( ).CaptureMaybe( result, capture );
    }

    internal static IMaybeResult<T> CaptureMaybe<T>( IVoidResult result, Func<IMaybeResult<T>> capture )
    {
        return OperationManagerFactory( ).CaptureMaybe( result, capture );
    }

    internal static IMaybeResult<T> CaptureMaybe<T>( IVoidResult result, Func<IValueResult<T>> capture )
    {
        return OperationManagerFactory( ).CaptureMaybe( result, capture );
    }

    internal static Task<IMaybeResult<T>> CaptureMaybe<T>( IVoidResult result, Func<Task<IMaybeResult<T>>> capture )
    {
        return OperationManagerFactory( ).CaptureMaybe( result, capture );
    }

    internal static Task<IMaybeResult<T>> CaptureMaybe<T>( IVoidResult result, Func<Task<IValueResult<T>>> capture )
    {
        return OperationManagerFactory( ).CaptureMaybe( result, capture );
    }

    /// <summary>
    /// Discard turns a value or maybe result into a void result. Each source kind is paired with
    /// every delegate shape: Action&lt;T&gt;, Func&lt;T, Task&gt;, funcs returning void, maybe or
    /// value results or tasks of them, parameterless forms, and a form with no delegate.
    /// </summary>
    internal static IVoidResult Discard<T>( IValueResult<T> result, Action<T> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static IVoidResult Discard<T>( IMaybeResult<T> result, Action<T> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IValueResult<T> result, Func<T, Task> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IMaybeResult<T> result, Func<T, Task> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    /// <summary>
    /// A lambda whose body yields an IVoidResult fits both Action&lt;T&gt; and this overload. C#
    /// prefers the delegate type that has a return type, so this overload is chosen and the manager
    /// receives the returned result.
    /// </summary>
    internal static IVoidResult Discard<T>( IValueResult<T> result, Func<T, IVoidResult> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static IVoidResult Discard<T>( IMaybeResult<T> result, Func<T, IVoidResult> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IValueResult<T> result, Func<T, Task<IVoidResult>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IMaybeResult<T> result, Func<T, Task<IVoidResult>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    /// <summary>
    /// The inner result that discard returns must use the same T as the source, as these signatures
    /// require.
    /// </summary>
    internal static IVoidResult Discard<T>( IValueResult<T> result, Func<T, IMaybeResult<T>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static IVoidResult Discard<T>( IMaybeResult<T> result, Func<T, IMaybeResult<T>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IValueResult<T> result, Func<T, Task<IMaybeResult<T>>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IMaybeResult<T> result, Func<T, Task<IMaybeResult<T>>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static IVoidResult Discard<T>( IValueResult<T> result, Func<T, IValueResult<T>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static IVoidResult Discard<T>( IMaybeResult<T> result, Func<T, IValueResult<T>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IValueResult<T> result, Func<T, Task<IValueResult<T>>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IMaybeResult<T> result, Func<T, Task<IValueResult<T>>> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    /// <summary>
    /// These forms take no parameter, so the value is never passed to discard.
    /// </summary>
    internal static IVoidResult Discard<T>( IValueResult<T> result, Action discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static IVoidResult Discard<T>( IMaybeResult<T> result, Action discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IValueResult<T> result, Func<Task> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    internal static Task<IVoidResult> Discard<T>( IMaybeResult<T> result, Func<Task> discard )
    {
        return OperationManagerFactory( ).Discard( result, discard );
    }

    /// <summary>
    /// Without a delegate, the value is dropped and only the manager's conversion runs.
    /// </summary>
    internal static IVoidResult Discard<T>( IValueResult<T> result )
    {
        return OperationManagerFactory( ).Discard( result );
    }

    internal static IVoidResult Discard<T>( IMaybeResult<T> result )
    {
        return OperationManagerFactory( ).Discard( result );
    }

    /// <summary>
    /// The predicate and ensureTrue go to the manager together with errorCode and its params
    /// arguments, which become an empty array when none are given. This void form's predicate takes
    /// no input.
    /// </summary>
    internal static IVoidResult Ensure( IVoidResult result, Func<Boolean> ensure, Boolean ensureTrue, String errorCode, params Object[] args )
    {
        return OperationManagerFactory( ).Ensure( result, ensure, ensureTrue, errorCode, args );
    }

    internal static Task<IVoidResult> Ensure( IVoidResult result, Func<Task<Boolean>> ensure, Boolean ensureTrue, String errorCode, params Object[] args )
    {
        return OperationManagerFactory( ).Ensure( result, ensure, ensureTrue, errorCode, args );
    }

    /// <summary>
    /// The generic forms hand the current value to the predicate and return the same result kind
    /// they received.
    /// </summary>
    internal static IValueResult<T> Ensure<T>( IValueResult<T> result, Func<T, Boolean> ensure, Boolean ensureTrue, String errorCode, params Object[] args )
    {
        return OperationManagerFactory( ).Ensure( result, ensure, ensureTrue, errorCode, args );
    }

    internal static IMaybeResult<T> Ensure<T>( IMaybeResult<T> result, Func<T, Boolean> ensure, Boolean ensureTrue, String errorCode, params Object[] args )
    {
        return OperationManagerFactory( ).Ensure( result, ensure, ensureTrue, errorCode, args );
    }

    internal static Task<IValueResult<T>> Ensure<T>( IValueResult<T> result, Func<T, Task<Boolean>> ensure, Boolean ensureTrue, String errorCode, params Object[] args )
    {
        return OperationManagerFactory( ).Ensure( result, ensure, ensureTrue, errorCode, args );
    }

    internal static Task<IMaybeResult<T>> Ensure<T>( IMaybeResult<T> result, Func<T, Task<Boolean>> ensure, Boolean ensureTrue, String errorCode, params Object[] args )
    {
        return OperationManagerFactory( ).Ensure( result, ensure, ensureTrue, errorCode, args );
    }

    /// <summary>
    /// Both EnsureNotNull forms return a value result, so a maybe source leaves this call as a
    /// value result. errorCode and args are forwarded unchanged.
    /// </summary>
    internal static IValueResult<T> EnsureNotNull<T>( IValueResult<T> result, String errorCode, params Object[] args )
    {
        return OperationManagerFactory( ).EnsureNotNull( result, errorCode, args );
    }

    internal static IValueResult<T> EnsureNotNull<T>( IMaybeResult<T> result, String errorCode, params Object[] args )
    {
        return OperationManagerFactory( ).EnsureNotNull( result, errorCode, args );
    }

    /// <summary>
    /// Takes no error code. The overload below also forwards the caller's throwAction, while this
    /// one leaves the handling of a missing value entirely to the manager.
    /// </summary>
    internal static IValueResult<T> AssertNotNull<T>( IMaybeResult<T> result )
    {
        return OperationManagerFactory( ).AssertNotNull( result );
    }

    internal static IValueResult<T> AssertNotNull<T>( IMaybeResult<T> result, Action throwAction )
    {
        return OperationManagerFactory( ).AssertNotNull( result, throwAction );
    }

    /// <summary>
    /// Execute runs a side step and returns the same kind it received: void stays void, and value
    /// and maybe results keep their T. The delegate shapes follow those of Discard.
    /// </summary>
    internal static IVoidResult Execute( IVoidResult result, Action execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IVoidResult> Execute( IVoidResult result, Func<Task> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static IVoidResult Execute( IVoidResult result, Func<IVoidResult> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IVoidResult> Execute( IVoidResult result, Func<Task<IVoidResult>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    /// <summary>
    /// The generic forms receive the current value. An Action&lt;T&gt; only runs, while a func that
    /// returns a void, maybe or value result gives the manager a result to combine.
    /// </summary>
    internal static IValueResult<T> Execute<T>( IValueResult<T> result, Action<T> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static IMaybeResult<T> Execute<T>( IMaybeResult<T> result, Action<T> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IValueResult<T>> Execute<T>( IValueResult<T> result, Func<T, Task> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IMaybeResult<T>> Execute<T>( IMaybeResult<T> result, Func<T, Task> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static IValueResult<T> Execute<T>( IValueResult<T> result, Func<T, IVoidResult> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static IMaybeResult<T> Execute<T>( IMaybeResult<T> result, Func<T, IVoidResult> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IValueResult<T>> Execute<T>( IValueResult<T> result, Func<T, Task<IVoidResult>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IMaybeResult<T>> Execute<T>( IMaybeResult<T> result, Func<T, Task<IVoidResult>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static IValueResult<T> Execute<T>( IValueResult<T> result, Func<T, IMaybeResult<T>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static IMaybeResult<T> Execute<T>( IMaybeResult<T> result, Func<T, IMaybeResult<T>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IValueResult<T>> Execute<T>( IValueResult<T> result, Func<T, Task<IMaybeResult<T>>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IMaybeResult<T>> Execute<T>( IMaybeResult<T> result, Func<T, Task<IMaybeResult<T>>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static IValueResult<T> Execute<T>( IValueResult<T> result, Func<T, IValueResult<T>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static IMaybeResult<T> Execute<T>( IMaybeResult<T> result, Func<T, IValueResult<T>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IValueResult<T>> Execute<T>( IValueResult<T> result, Func<T, Task<IValueResult<T>>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    internal static Task<IMaybeResult<T>> Execute<T>( IMaybeResult<T> result, Func<T, Task<IValueResult<T>>> execute )
    {
        return OperationManagerFactory( ).Execute( result, execute );
    }

    /// <summary>
    /// Unlike Execute, inspect receives the whole result together with an IOperationContext instead
    /// of just the value. The source kind is returned in every overload.
    /// </summary>
    internal static IVoidResult Inspect( IVoidResult result, Action<IVoidResult, IOperationContext> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static Task<IVoidResult> Inspect( IVoidResult result, Func<IVoidResult, IOperationContext, Task> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static IVoidResult Inspect( IVoidResult result, Func<IVoidResult, IOperationContext, IVoidResult> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static Task<IVoidResult> Inspect( IVoidResult result, Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static IValueResult<T> Inspect<T>( IValueResult<T> result, Action<IValueResult<T>, IOperationContext> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static IMaybeResult<T> Inspect<T>( IMaybeResult<T> result, Action<IMaybeResult<T>, IOperationContext> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static Task<IValueResult<T>> Inspect<T>( IValueResult<T> result, Func<IValueResult<T>, IOperationContext, Task> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static Task<IMaybeResult<T>> Inspect<T>( IMaybeResult<T> result, Func<IMaybeResult<T>, IOperationContext, Task> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static IValueResult<T> Inspect<T>( IValueResult<T> result, Func<IValueResult<T>, IOperationContext, IVoidResult> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static IMaybeResult<T> Inspect<T>( IMaybeResult<T> result, Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static Task<IValueResult<T>> Inspect<T>( IValueResult<T> result, Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    internal static Task<IMaybeResult<T>> Inspect<T>( IMaybeResult<T> result, Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect )
    {
        return OperationManagerFactory( ).Inspect( result, inspect );
    }

    /// <summary>
    /// Replace swaps the value for another of the same T. In the result-returning forms, the inner
    /// kind matches the source: a value source takes Func&lt;T, IValueResult&lt;T&gt;&gt;, and a
    /// maybe source takes Func&lt;T, IMaybeResult&lt;T&gt;&gt;.
    /// </summary>
    internal static IValueResult<T> Replace<T>( IValueResult<T> result, Func<T, T> replace )
    {
        return OperationManagerFactory( ).Replace( result, replace );
    }

    internal static IMaybeResult<T> Replace<T>( IMaybeResult<T> result, Func<T, T> replace )
    {
        return OperationManagerFactory( ).Replace( result, replace );
    }

    internal static Task<IValueResult<T>> Replace<T>( IValueResult<T> result, Func<T, Task<T>> replace )
    {
        return OperationManagerFactory( ).Replace( result, replace );
    }

    internal static Task<IMaybeResult<T>> Replace<T>( IMaybeResult<T> result, Func<T, Task<T>> replace )
    {
        return OperationManagerFactory( ).Replace( result, replace );
    }

    internal static IValueResult<T> Replace<T>( IValueResult<T> result, Func<T, IValueResult<T>> replace )
    {
        return OperationManagerFactory( ).Replace( result, replace );
    }

    internal static IMaybeResult<T> Replace<T>( IMaybeResult<T> result, Func<T, IMaybeResult<T>> replace )
    {
        return OperationManagerFactory( ).Replace( result, replace );
    }

    internal static Task<IValueResult<T>> Replace<T>( IValueResult<T> result, Func<T, Task<IValueResult<T>>> replace )
    {
        return OperationManagerFactory( ).Replace( result, replace );
    }

    internal static Task<IMaybeResult<T>> Replace<T>( IMaybeResult<T> result, Func<T, Task<IMaybeResult<T>>> replace )
    {
        return OperationManagerFactory( ).Replace( result, replace );
    }

    /// <summary>
    /// Transform maps T to C while keeping the result kind. For example, Transform( intValueResult,
    /// n =&gt; n.ToString( ) ) yields IValueResult&lt;String&gt;.
    /// </summary>
    internal static IValueResult<C> Transform<T, C>( IValueResult<T> result, Func<T, C> transform )
    {
        return OperationManagerFactory( ).Transform( result, transform );
    }

    internal static IMaybeResult<C> Transform<T, C>( IMaybeResult<T> result, Func<T, C> transform )
    {
        return OperationManagerFactory( ).Transform( result, transform );
    }

    internal static Task<IValueResult<C>> Transform<T, C>( IValueResult<T> result, Func<T, Task<C>> transform )
    {
        return OperationManagerFactory( ).Transform( result, transform );
    }

    internal static Task<IMaybeResult<C>> Transform<T, C>( IMaybeResult<T> result, Func<T, Task<C>> transform )
    {
        return OperationManagerFactory( ).Transform( result, transform );
    }

    internal static IValueResult<C> Transform<T, C>( IValueResult<T> result, Func<T, IValueResult<C>> transform )
    {
        return OperationManagerFactory( ).Transform( result, transform );
    }

    /// <summary>
    /// The result-returning forms keep the kind on both sides: a maybe source needs a delegate
    /// returning IMaybeResult&lt;C&gt;, and a value source one returning IValueResult&lt;C&gt;.
    /// </summary>
    internal static IMaybeResult<C> Transform<T, C>( IMaybeResult<T> result, Func<T, IMaybeResult<C>> transform )
    {
        return OperationManagerFactory( ).Transform( result, transform );
    }

    internal static Task<IValueResult<C>> Transform<T, C>( IValueResult<T> result, Func<T, Task<IValueResult<C>>> transform )
    {
        return OperationManagerFactory( ).Transform( result, transform );
    }

    internal static Task<IMaybeResult<C>> Transform<T, C>( IMaybeResult<T> result, Func<T, Task<IMaybeResult<C>>> transform )
    {
        return OperationManagerFactory( ).Transform( result, transform );
    }

    /// <summary>
    /// Changes the kind as well as the type. It is the only member here that goes from
    /// IValueResult&lt;T&gt; to IMaybeResult&lt;C&gt; in one step.
    /// </summary>
    internal static IMaybeResult<C> TransformValueToMaybe<T, C>( IValueResult<T> result, Func<T, C> transform )
    {
        return OperationManagerFactory( ).TransformValueToMaybe( result, transform );
    }

    internal static Task<IMaybeResult<C>> TransformValueToMaybe<T, C>( IValueResult<T> result, Func<T, Task<C>> transform )
    {
        return OperationManagerFactory( ).TransformValueToMaybe( result, transform );
    }

    internal static IMaybeResult<C> TransformValueToMaybe<T, C>( IValueResult<T> result, Func<T, IMaybeResult<C>> transform )
    {
        return OperationManagerFactory( ).TransformValueToMaybe( result, transform );
    }

    internal static Task<IMaybeResult<C>> TransformValueToMaybe<T, C>( IValueResult<T> result, Func<T, Task<IMaybeResult<C>>> transform )
    {
        return OperationManagerFactory( ).TransformValueToMaybe( result, transform );
    }

    /// <summary>
    /// The reverse step: a maybe result of T becomes a value result of C. How an empty source is
    /// treated is left to the manager.
    /// </summary>
    internal static IValueResult<C> TransformMaybeToValue<T, C>( IMaybeResult<T> result, Func<T, C> transform )
    {
        return OperationManagerFactory( ).TransformMaybeToValue( result, transform );
    }

    internal static Task<IValueResult<C>> TransformMaybeToValue<T, C>( IMaybeResult<T> result, Func<T, Task<C>> transform )
    {
        return OperationManagerFactory( ).TransformMaybeToValue( result, transform );
    }

    internal static IValueResult<C> TransformMaybeToValue<T, C>( IMaybeResult<T> result, Func<T, IValueResult<C>> transform )
    {
        return OperationManagerFactory( ).TransformMaybeToValue( result, transform );
    }

    internal static Task<IValueResult<C>> TransformMaybeToValue<T, C>( IMaybeResult<T> result, Func<T, Task<IValueResult<C>>> transform )
    {
        return OperationManagerFactory( ).TransformMaybeToValue( result, transform );
    }

    /// <summary>
    /// Unwrap ends a chain. The void forms return nothing or a plain Task, and the generic forms
    /// return a bare T or Task&lt;T&gt;. How a failed result is handled is up to the manager.
    /// </summary>
    internal static void Unwrap( IVoidResult result, Action unwrap )
    {
        OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static Task Unwrap( IVoidResult result, Func<Task> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    /// <summary>
    /// This form has no delegate and only hands the result to the manager.
    /// </summary>
    internal static void Unwrap( IVoidResult result )
    {
        OperationManagerFactory( ).Unwrap( result );
    }

    internal static void Unwrap( IVoidResult result, Func<IVoidResult> unwrap )
    {
        OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static Task Unwrap( IVoidResult result, Func<Task<IVoidResult>> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    /// <summary>
    /// Returns T itself even when the source is a maybe result, so what comes back when the maybe
    /// holds no value is decided by the manager.
    /// </summary>
    internal static T Unwrap<T>( IValueResult<T> result, Action<T> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static T Unwrap<T>( IMaybeResult<T> result, Action<T> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static Task<T> Unwrap<T>( IValueResult<T> result, Func<T, Task> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static Task<T> Unwrap<T>( IMaybeResult<T> result, Func<T, Task> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static T Unwrap<T>( IValueResult<T> result, Func<T, IVoidResult> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static T Unwrap<T>( IMaybeResult<T> result, Func<T, IVoidResult> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static Task<T> Unwrap<T>( IValueResult<T> result, Func<T, Task<IVoidResult>> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    internal static Task<T> Unwrap<T>( IMaybeResult<T> result, Func<T, Task<IVoidResult>> unwrap )
    {
        return OperationManagerFactory( ).Unwrap( result, unwrap );
    }

    /// <summary>
    /// The delegate-free generic forms yield the value directly, which makes them the shortest way
    /// from a result to its T.
    /// </summary>
    internal static T Unwrap<T>( IValueResult<T> result )
    {
        return OperationManagerFactory( ).Unwrap( result );
    }

    internal static T Unwrap<T>( IMaybeResult<T> result )
    {
        return OperationManagerFactory( ).Unwrap( result );
    }

    #region constants

    /// <summary>
    /// The field itself is readonly, but its Value changes per async flow. A value set in a flow
    /// reaches the tasks started from it afterwards, while a value set inside an awaited async
    /// method does not reach its caller.
    /// </summary>
    private static readonly AsyncLocal<IOperationManager> operationManager = new AsyncLocal<IOperationManager>( );

    #endregion

    #region methods

    /// <summary>
    /// Reads the slot and, when it is empty, stores a new OperationManager( false ) before
    /// returning it, so later calls in the same flow reuse that instance. This is a non-async
    /// method, so the store lands in the caller's own flow.
    /// </summary>
    internal static IOperationManager OperationManagerFactory( )
    {
        return operationManager.Value ?? ( operationManager.Value = new OperationManager( false ) );
    }

    #endregion
}
