/*
 * Declares a pipeline over three result shapes: IVoidResult carries only messages, while
 * IValueResult<T> and IMaybeResult<T> expose Value and MaybeValue. Nearly every operation takes an
 * input result plus a delegate and returns a result, so calls can be chained one into the next.
 * Most groups pair synchronous overloads with Task-returning ones. Within a group, overloads
 * differ by delegate shape: a bare value or nothing, a Task, or another result type. Unwrap is the
 * exit point, returning a bare T or nothing instead of a result.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Meldania.Infrastructure.Convention;

public interface IOperationManager
{
    /// <summary>
    /// Initialize and Complete take and return nothing, so whatever they set up or finish is held
    /// by the implementation, not passed through results.
    /// </summary>
    void Initialize();
    void Complete();
    /// <summary>
    /// Both take any IResult, so they serve void, value and maybe results alike, and both hand back
    /// a read-only list.
    /// </summary>
    IReadOnlyList<Message> GetMessages(IResult result);
    IReadOnlyList<Message> RemoveMessages(IResult result);
    /// <summary>
    /// The non-fail factories build a result from nothing, from a message list, or from another
    /// result; the Fail variants take a prior result, an error code with format arguments, or a
    /// message list.
    /// </summary>
    IVoidResult CreateVoidResult();
    IVoidResult CreateVoidResult(IEnumerable<Message> messages);
    IVoidResult CreateVoidResult(IResult fromResult);
    IVoidResult CreateVoidResultFail(IResult fromResult);
    IVoidResult CreateVoidResultFail(string uniqueCode, params object[] formatArgs);
    IVoidResult CreateVoidResultFail(IEnumerable<Message> messages);
    /// <summary>
    /// CreateValueResult&lt;T&gt;(IMaybeResult&lt;T&gt;) is the only Create factory that turns a
    /// maybe result into a value result without a separately supplied value.
    /// </summary>
    IValueResult<T> CreateValueResult<T>(T value);
    IValueResult<T> CreateValueResult<T>(T value, IResult fromResult);
    IValueResult<T> CreateValueResult<T>(IVoidResult fromResult);
    IValueResult<T> CreateValueResult<T>(IMaybeResult<T> fromResult);
    IValueResult<T> CreateValueResultFail<T>(IResult fromResult);
    IValueResult<T> CreateValueResultFail<T>(string uniqueCode, params object[] formatArgs);
    IValueResult<T> CreateValueResultFail<T>(IEnumerable<Message> messages);
    IMaybeResult<T> CreateMaybeResult<T>(T value);
    IMaybeResult<T> CreateMaybeResultFail<T>(IResult fromResult);
    IMaybeResult<T> CreateMaybeResultFail<T>(string uniqueCode, params object[] formatArgs);
    IMaybeResult<T> CreateMaybeResultFail<T>(IEnumerable<Message> messages);
    IMaybeResult<T> CreateMaybeResult<T>(T value, IResult fromResult);
    /// <summary>
    /// Unlike the other non-fail CreateMaybeResult overloads, this one takes no value, only a prior
    /// result.
    /// </summary>
    IMaybeResult<T> CreateMaybeResult<T>(IResult fromResult);
    /// <summary>
    /// Each ApplyDefault turns an IMaybeResult&lt;T&gt; into an IValueResult&lt;T&gt; through a
    /// parameterless delegate, so the fallback never receives the maybe value; it returns either a
    /// T or a value result.
    /// </summary>
    IValueResult<T> ApplyDefault<T>(IMaybeResult<T> result, Func<T> apply);
    Task<IValueResult<T>> ApplyDefault<T>(IMaybeResult<T> result, Func<Task<T>> apply);
    IValueResult<T> ApplyDefault<T>(IMaybeResult<T> result, Func<IValueResult<T>> apply);
    Task<IValueResult<T>> ApplyDefault<T>(IMaybeResult<T> result, Func<Task<IValueResult<T>>> apply);
    /// <summary>
    /// Capture goes from IVoidResult to IValueResult&lt;T&gt;, and CaptureMaybe goes to
    /// IMaybeResult&lt;T&gt;; the delegates take no argument because a void result has no value to
    /// pass in.
    /// </summary>
    IValueResult<T> Capture<T>(IVoidResult result, Func<T> capture);
    Task<IValueResult<T>> Capture<T>(IVoidResult result, Func<Task<T>> capture);
    IValueResult<T> Capture<T>(IVoidResult result, Func<IValueResult<T>> capture);
    Task<IValueResult<T>> Capture<T>(IVoidResult result, Func<Task<IValueResult<T>>> capture);
    IMaybeResult<T> CaptureMaybe<T>(IVoidResult result, Func<T> capture);
    Task<IMaybeResult<T>> CaptureMaybe<T>(IVoidResult result, Func<Task<T>> capture);
    IMaybeResult<T> CaptureMaybe<T>(IVoidResult result, Func<IMaybeResult<T>> capture);
    IMaybeResult<T> CaptureMaybe<T>(IVoidResult result, Func<IValueResult<T>> capture);
    Task<IMaybeResult<T>> CaptureMaybe<T>(IVoidResult result, Func<Task<IMaybeResult<T>>> capture);
    Task<IMaybeResult<T>> CaptureMaybe<T>(IVoidResult result, Func<Task<IValueResult<T>>> capture);
    /// <summary>
    /// Discard drops the value and returns IVoidResult. The delegate may receive the T, receive
    /// nothing, or be omitted entirely. Overloads whose delegate returns IMaybeResult&lt;T&gt; or
    /// IValueResult&lt;T&gt; use the same T as the input.
    /// </summary>
    IVoidResult Discard<T>(IValueResult<T> result, Action<T> discard);
    IVoidResult Discard<T>(IMaybeResult<T> result, Action<T> discard);
    Task<IVoidResult> Discard<T>(IValueResult<T> result, Func<T, Task> discard);
    Task<IVoidResult> Discard<T>(IMaybeResult<T> result, Func<T, Task> discard);
    IVoidResult Discard<T>(IValueResult<T> result, Func<T, IVoidResult> discard);
    IVoidResult Discard<T>(IMaybeResult<T> result, Func<T, IVoidResult> discard);
    Task<IVoidResult> Discard<T>(IValueResult<T> result, Func<T, Task<IVoidResult>> discard);
    Task<IVoidResult> Discard<T>(IMaybeResult<T> result, Func<T, Task<IVoidResult>> discard);
    IVoidResult Discard<T>(IValueResult<T> result, Func<T, IMaybeResult<T>> discard);
    IVoidResult Discard<T>(IMaybeResult<T> result, Func<T, IMaybeResult<T>> discard);
    Task<IVoidResult> Discard<T>(IValueResult<T> result, Func<T, Task<IMaybeResult<T>>> discard);
    Task<IVoidResult> Discard<T>(IMaybeResult<T> result, Func<T, Task<IMaybeResult<T>>> discard);
    IVoidResult Discard<T>(IValueResult<T> result, Func<T, IValueResult<T>> discard);
    IVoidResult Discard<T>(IMaybeResult<T> result, Func<T, IValueResult<T>> discard);
    Task<IVoidResult> Discard<T>(IValueResult<T> result, Func<T, Task<IValueResult<T>>> discard);
    Task<IVoidResult> Discard<T>(IMaybeResult<T> result, Func<T, Task<IValueResult<T>>> discard);
    IVoidResult Discard<T>(IValueResult<T> result, Action discard);
    IVoidResult Discard<T>(IMaybeResult<T> result, Action discard);
    Task<IVoidResult> Discard<T>(IValueResult<T> result, Func<Task> discard);
    Task<IVoidResult> Discard<T>(IMaybeResult<T> result, Func<Task> discard);
    IVoidResult Discard<T>(IValueResult<T> result);
    IVoidResult Discard<T>(IMaybeResult<T> result);
    /// <summary>
    /// Ensure pairs a bool predicate with an ensureTrue flag and an error code plus format
    /// arguments. It returns the same shape as its input, so value and maybe results keep their T.
    /// The void form's predicate takes no argument.
    /// </summary>
    IVoidResult Ensure(IVoidResult result, Func<bool> ensure, bool ensureTrue, string errorCode, params object[] args);
    Task<IVoidResult> Ensure(IVoidResult result, Func<Task<bool>> ensure, bool ensureTrue, string errorCode, params object[] args);
    IValueResult<T> Ensure<T>(IValueResult<T> result, Func<T, bool> ensure, bool ensureTrue, string errorCode, params object[] args);
    IMaybeResult<T> Ensure<T>(IMaybeResult<T> result, Func<T, bool> ensure, bool ensureTrue, string errorCode, params object[] args);
    Task<IValueResult<T>> Ensure<T>(IValueResult<T> result, Func<T, Task<bool>> ensure, bool ensureTrue, string errorCode, params object[] args);
    Task<IMaybeResult<T>> Ensure<T>(IMaybeResult<T> result, Func<T, Task<bool>> ensure, bool ensureTrue, string errorCode, params object[] args);
    /// <summary>
    /// EnsureNotNull and AssertNotNull both yield IValueResult&lt;T&gt;. EnsureNotNull takes an
    /// error code with arguments; AssertNotNull takes no code, only an optional throwAction.
    /// </summary>
    IValueResult<T> EnsureNotNull<T>(IValueResult<T> result, string errorCode, params object[] args);
    IValueResult<T> EnsureNotNull<T>(IMaybeResult<T> result, string errorCode, params object[] args);
    IValueResult<T> AssertNotNull<T>(IMaybeResult<T> result);
    IValueResult<T> AssertNotNull<T>(IMaybeResult<T> result, Action throwAction);
    /// <summary>
    /// Execute returns the same result shape and T it was given. A delegate that returns a result
    /// must use that same T, so Execute never changes the value's type.
    /// </summary>
    IVoidResult Execute(IVoidResult result, Action execute);
    Task<IVoidResult> Execute(IVoidResult result, Func<Task> execute);
    IVoidResult Execute(IVoidResult result, Func<IVoidResult> execute);
    Task<IVoidResult> Execute(IVoidResult result, Func<Task<IVoidResult>> execute);
    IValueResult<T> Execute<T>(IValueResult<T> result, Action<T> execute);
    IMaybeResult<T> Execute<T>(IMaybeResult<T> result, Action<T> execute);
    Task<IValueResult<T>> Execute<T>(IValueResult<T> result, Func<T, Task> execute);
    Task<IMaybeResult<T>> Execute<T>(IMaybeResult<T> result, Func<T, Task> execute);
    IValueResult<T> Execute<T>(IValueResult<T> result, Func<T, IVoidResult> execute);
    IMaybeResult<T> Execute<T>(IMaybeResult<T> result, Func<T, IVoidResult> execute);
    Task<IValueResult<T>> Execute<T>(IValueResult<T> result, Func<T, Task<IVoidResult>> execute);
    Task<IMaybeResult<T>> Execute<T>(IMaybeResult<T> result, Func<T, Task<IVoidResult>> execute);
    IValueResult<T> Execute<T>(IValueResult<T> result, Func<T, IMaybeResult<T>> execute);
    IMaybeResult<T> Execute<T>(IMaybeResult<T> result, Func<T, IMaybeResult<T>> execute);
    Task<IValueResult<T>> Execute<T>(IValueResult<T> result, Func<T, Task<IMaybeResult<T>>> execute);
    Task<IMaybeResult<T>> Execute<T>(IMaybeResult<T> result, Func<T, Task<IMaybeResult<T>>> execute);
    IValueResult<T> Execute<T>(IValueResult<T> result, Func<T, IValueResult<T>> execute);
    IMaybeResult<T> Execute<T>(IMaybeResult<T> result, Func<T, IValueResult<T>> execute);
    Task<IValueResult<T>> Execute<T>(IValueResult<T> result, Func<T, Task<IValueResult<T>>> execute);
    Task<IMaybeResult<T>> Execute<T>(IMaybeResult<T> result, Func<T, Task<IValueResult<T>>> execute);
    /// <summary>
    /// Inspect is the only group whose delegates receive an IOperationContext, along with the whole
    /// result rather than an unwrapped value. Through that context a delegate can add messages or
    /// call ShortCircuit.
    /// </summary>
    IVoidResult Inspect(IVoidResult result, Action<IVoidResult, IOperationContext> inspect);
    Task<IVoidResult> Inspect(IVoidResult result, Func<IVoidResult, IOperationContext, Task> inspect);
    IVoidResult Inspect(IVoidResult result, Func<IVoidResult, IOperationContext, IVoidResult> inspect);
    Task<IVoidResult> Inspect(IVoidResult result, Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect);
    IValueResult<T> Inspect<T>(IValueResult<T> result, Action<IValueResult<T>, IOperationContext> inspect);
    IMaybeResult<T> Inspect<T>(IMaybeResult<T> result, Action<IMaybeResult<T>, IOperationContext> inspect);
    Task<IValueResult<T>> Inspect<T>(IValueResult<T> result, Func<IValueResult<T>, IOperationContext, Task> inspect);
    Task<IMaybeResult<T>> Inspect<T>(IMaybeResult<T> result, Func<IMaybeResult<T>, IOperationContext, Task> inspect);
    IValueResult<T> Inspect<T>(IValueResult<T> result, Func<IValueResult<T>, IOperationContext, IVoidResult> inspect);
    IMaybeResult<T> Inspect<T>(IMaybeResult<T> result, Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect);
    Task<IValueResult<T>> Inspect<T>(IValueResult<T> result, Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect);
    Task<IMaybeResult<T>> Inspect<T>(IMaybeResult<T> result, Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect);
    /// <summary>
    /// Replace keeps T via Func&lt;T,T&gt;. Its result-returning delegates must match the input
    /// shape, so a value result stays a value result and a maybe result stays a maybe result.
    /// </summary>
    IValueResult<T> Replace<T>(IValueResult<T> result, Func<T, T> replace);
    IMaybeResult<T> Replace<T>(IMaybeResult<T> result, Func<T, T> replace);
    Task<IValueResult<T>> Replace<T>(IValueResult<T> result, Func<T, Task<T>> replace);
    Task<IMaybeResult<T>> Replace<T>(IMaybeResult<T> result, Func<T, Task<T>> replace);
    IValueResult<T> Replace<T>(IValueResult<T> result, Func<T, IValueResult<T>> replace);
    IMaybeResult<T> Replace<T>(IMaybeResult<T> result, Func<T, IMaybeResult<T>> replace);
    Task<IValueResult<T>> Replace<T>(IValueResult<T> result, Func<T, Task<IValueResult<T>>> replace);
    Task<IMaybeResult<T>> Replace<T>(IMaybeResult<T> result, Func<T, Task<IMaybeResult<T>>> replace);
    /// <summary>
    /// Transform maps T to C and keeps the input's shape; TransformValueToMaybe and
    /// TransformMaybeToValue change the type and the shape together.
    /// </summary>
    IValueResult<C> Transform<T, C>(IValueResult<T> result, Func<T, C> transform);
    IMaybeResult<C> Transform<T, C>(IMaybeResult<T> result, Func<T, C> transform);
    Task<IValueResult<C>> Transform<T, C>(IValueResult<T> result, Func<T, Task<C>> transform);
    Task<IMaybeResult<C>> Transform<T, C>(IMaybeResult<T> result, Func<T, Task<C>> transform);
    IValueResult<C> Transform<T, C>(IValueResult<T> result, Func<T, IValueResult<C>> transform);
    IMaybeResult<C> Transform<T, C>(IMaybeResult<T> result, Func<T, IMaybeResult<C>> transform);
    Task<IValueResult<C>> Transform<T, C>(IValueResult<T> result, Func<T, Task<IValueResult<C>>> transform);
    Task<IMaybeResult<C>> Transform<T, C>(IMaybeResult<T> result, Func<T, Task<IMaybeResult<C>>> transform);
    IMaybeResult<C> TransformValueToMaybe<T, C>(IValueResult<T> result, Func<T, C> transform);
    Task<IMaybeResult<C>> TransformValueToMaybe<T, C>(IValueResult<T> result, Func<T, Task<C>> transform);
    IMaybeResult<C> TransformValueToMaybe<T, C>(IValueResult<T> result, Func<T, IMaybeResult<C>> transform);
    Task<IMaybeResult<C>> TransformValueToMaybe<T, C>(IValueResult<T> result, Func<T, Task<IMaybeResult<C>>> transform);
    IValueResult<C> TransformMaybeToValue<T, C>(IMaybeResult<T> result, Func<T, C> transform);
    Task<IValueResult<C>> TransformMaybeToValue<T, C>(IMaybeResult<T> result, Func<T, Task<C>> transform);
    IValueResult<C> TransformMaybeToValue<T, C>(IMaybeResult<T> result, Func<T, IValueResult<C>> transform);
    Task<IValueResult<C>> TransformMaybeToValue<T, C>(IMaybeResult<T> result, Func<T, Task<IValueResult<C>>> transform);
    /// <summary>
    /// Unwrap leaves the result chain: it returns a bare T, a Task&lt;T&gt;, or nothing for void
    /// input, optionally running a delegate first.
    /// </summary>
    T Unwrap<T>(IValueResult<T> result, Action<T> unwrap);
    T Unwrap<T>(IMaybeResult<T> result, Action<T> unwrap);
    Task<T> Unwrap<T>(IValueResult<T> result, Func<T, Task> unwrap);
    Task<T> Unwrap<T>(IMaybeResult<T> result, Func<T, Task> unwrap);
    T Unwrap<T>(IValueResult<T> result, Func<T, IVoidResult> unwrap);
    T Unwrap<T>(IMaybeResult<T> result, Func<T, IVoidResult> unwrap);
    Task<T> Unwrap<T>(IValueResult<T> result, Func<T, Task<IVoidResult>> unwrap);
    Task<T> Unwrap<T>(IMaybeResult<T> result, Func<T, Task<IVoidResult>> unwrap);
    T Unwrap<T>(IValueResult<T> result);
    T Unwrap<T>(IMaybeResult<T> result);
    void Unwrap(IVoidResult result, Action unwrap);
    Task Unwrap(IVoidResult result, Func<Task> unwrap);
    void Unwrap(IVoidResult result, Func<IVoidResult> unwrap);
    Task Unwrap(IVoidResult result, Func<Task<IVoidResult>> unwrap);
    void Unwrap(IVoidResult result);
}
