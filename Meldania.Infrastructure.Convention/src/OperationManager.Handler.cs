/*
 * Builds operation results and chains them, all on one OperationState, so a message added at any
 * step is seen through every result and a single CouldContinue flag decides whether later steps
 * run. Callers start a chain with a Create* method and pass the result through helpers such as
 * Capture, Execute, Discard, Ensure, Replace and Transform. Most helpers return at once when the
 * chain has failed; otherwise they run the caller's lambda and rebuild the result on the same
 * state. An integer count tracks results created but not yet consumed: each Create* method adds
 * one, each lambda that returns a result is charged back one, and ValidateOperationCount compares
 * the count before and after each lambda. Complete checks the final count, and Unwrap leaves the
 * chain by returning the value or by throwing with the state's message text. The analyzer warning
 * turned off at the top of the file is restored after the class.
 */
#pragma warning disable VSTHRD103
namespace Meldania.Infrastructure.Convention
{
    public partial class OperationManager : IOperationManager
    {
        /// <summary>
        /// The single state is shared by every result this manager creates, so messages added by
        /// any step are seen by all of them and CouldContinue reflects the whole chain.
        /// </summary>
        private OperationState state;
        /// <summary>
        /// Set at construction and read only by Complete and ValidateOperationCount. When it is
        /// false the count is still kept up to date but never checked, so a lambda may create or
        /// drop results without any exception.
        /// </summary>
        private readonly bool throwOnOperationLoss;
        /// <summary>
        /// Net number of results created minus results consumed; every Create* adds one and every
        /// lambda that returns a result is charged back one after it runs.
        /// </summary>
        private int operationCount;

        /// <summary>
        /// With this constructor throwOnOperationLoss stays false, so Complete and
        /// ValidateOperationCount never throw.
        /// </summary>
        public OperationManager(OperationState state)
        {
            // The given state is stored as is, so a caller holding the same reference sees every
            // message this manager adds and is affected when RemoveMessages clears it.
            this.state = state;
        }

        /// <summary>
        /// Enables loss checks; the state is fresh, so no messages carry over from another manager.
        /// </summary>
        public OperationManager(bool throwOnOperationLoss)
            : this(new OperationState())
        {
            // Chaining to the other constructor sets the state first, and the flag is then the
            // only field that differs between the two constructors.
            this.throwOnOperationLoss = throwOnOperationLoss;
        }

        #region Initialization

        /// <summary>
        /// Has no effect: the state and the count are both ready once a constructor has run, so
        /// nothing depends on calling this before the first Create* call.
        /// </summary>
        public void Initialize()
        {}

        /// <summary>
        /// Only checks when throwOnOperationLoss is set. A count of 0 or 1 is accepted, 1 being the
        /// entrypoint's own returned result; 2 or more means a result was created but never
        /// chained, and a negative count means more results were consumed than created.
        /// </summary>
        public void Complete()
        {
            if (throwOnOperationLoss == false) {
                return;
            }
            // Example: the entrypoint calls CreateVoidResult (count 1) and passes it through
            // Capture with a lambda that creates one new result (2, charged back to 1). Returning
            // that result leaves 1, which passes. A second CreateVoidResult that is never chained
            // would leave 2 and throw.
            int count = operationCount;
            // A negative count comes from consuming results that were not created here, for
            // example calling GetMessages twice on one result: 1, then 0, then -1.
            if (count < 0 || count > 1) {
                throw new InvalidOperationException(
                    "When completing the operation stack, an operation was lost in the entrypoint method, i.e. the controller of a rest call or the execute method of a piece of work.");
            }
        }

        #endregion

        #region Result Access
        /// <summary>
        /// Reading the messages counts as consuming the result, so the count drops by one even
        /// though nothing is removed.
        /// </summary>
        public IReadOnlyList<Message> GetMessages(
            IResult result)
        {
            // Because of this decrement, an entrypoint that reads the messages of its only result
            // ends at count 0, which Complete also accepts.
            operationCount--;
            return result.Messages;
        }

        /// <summary>
        /// The list is copied before Clear so the returned messages survive the shared state being
        /// emptied.
        /// </summary>
        public IReadOnlyList<Message> RemoveMessages(
            IResult result)
        {
            operationCount--;
            var messages = result.Messages.ToList();
            // Clear acts on the state that every result of this manager was built on, not only on
            // the given result.
            state.Clear();
            return messages;
        }
        #endregion

        #region VoidResult
        /// <inheritdoc />
        public virtual IVoidResult CreateVoidResult()
        {
            // Every result created directly from the manager counts as one open operation until a
            // helper or GetMessages consumes it.
            operationCount++;
            return new VoidResult(state);
        }

        /// <inheritdoc />
        public virtual IVoidResult CreateVoidResult(
            IEnumerable<Message> messages)
        {
            // Unlike the Fail overload that takes messages, this one does not require an error, so
            // the messages may be of any type.
            operationCount++;
            this.state.AddMessages(messages);
            return new VoidResult(state);
        }

        /// <inheritdoc />
        public virtual IVoidResult CreateVoidResultFail(
            IResult fromResult)
        {
            // The count is raised before GetFailureMessages can throw, so a fromResult with no
            // error still leaves the count one higher when the exception is raised.
            operationCount++;
            // GetFailureMessages throws unless fromResult already holds at least one error, so
            // this never produces a failure that could continue.
            state.AddMessages(GetFailureMessages(fromResult).AsMessageCollection());
            return new VoidResult(state);
        }

        /// <inheritdoc />
        public virtual IVoidResult CreateVoidResultFail(
            string uniqueCode,
            params object[] formatArgs)
        {
            operationCount++;
            // GetFailureMessage looks the code up through Messages.GetMessage with formatArgs and
            // throws unless that message has an error type, so this overload always records an
            // error.
            state.AddMessage(GetFailureMessage(uniqueCode, formatArgs));
            return new VoidResult(state);
        }

        /// <inheritdoc />
        public virtual IVoidResult CreateVoidResultFail(
            IEnumerable<Message> messages)
        {
            operationCount++;
            // The count is raised before CreateFailResult, so if it throws for lack of an error
            // message the count has still moved up by one.
            return CreateFailResult(
                messages,
                () => new VoidResult(state));
        }
        #endregion

        #region ValueResult
        /// <inheritdoc />
        public virtual IValueResult<T> CreateValueResult<T>(
            T value)
        {
            // A value that is itself a result is rejected because wrapping it would hide its
            // messages from the chain.
            ThrowIfIResult(value);
            // The value is checked before the increment, so a rejected value leaves the count
            // unchanged. A null value has no runtime type and always passes.
            operationCount++;
            return new ValueResult<T>(state, value);
        }

        /// <inheritdoc />
        public virtual IValueResult<T> CreateValueResult<T>(
            T value,
            IResult fromResult)
            => InternalCreateValueResult(value, fromResult, true);

        /// <inheritdoc />
        public virtual IValueResult<T> CreateValueResult<T>(
            IVoidResult fromResult)
            => InternalCreateValueResult<T>(fromResult, true);

        /// <inheritdoc />
        public virtual IValueResult<T> CreateValueResult<T>(
            IMaybeResult<T> fromResult)
            => InternalCreateValueResult<T>(fromResult, true);

        /// <inheritdoc />
        public virtual IValueResult<T> CreateValueResultFail<T>(
            IResult fromResult)
        {
            // Checked on the type rather than the value because the failed result carries only
            // default(T).
            ThrowIfIResult<T>();
            operationCount++;
            state.AddMessages(GetFailureMessages(fromResult).AsMessageCollection());
            // The value is stored as default(T), which is null for reference types, so the value
            // of a failed result carries nothing.
            return new ValueResult<T>(state, default!);
        }

        /// <inheritdoc />
        public virtual IValueResult<T> CreateValueResultFail<T>(
            string uniqueCode,
            params object[] formatArgs)
        {
            ThrowIfIResult<T>();
            operationCount++;
            state.AddMessage(GetFailureMessage(uniqueCode, formatArgs));
            return new ValueResult<T>(state, default!);
        }

        /// <inheritdoc />
        public virtual IValueResult<T> CreateValueResultFail<T>(
            IEnumerable<Message> messages)
        {
            // ThrowIfIResult<T> runs first, so a result type for T throws before the count rises
            // or the messages are looked at.
            ThrowIfIResult<T>();
            operationCount++;
            return CreateFailResult(
                messages,
                () => new ValueResult<T>(state, default!));
        }
        #endregion

        #region MaybeResult
        /// <inheritdoc />
        public virtual IVoidResult CreateVoidResult(
            IResult fromResult)
            => InternalCreateVoidResult(fromResult, true);

        /// <inheritdoc />
        public virtual IMaybeResult<T> CreateMaybeResult<T>(
            T value)
        {
            // The value is stored even if it is default, so HasValue, not this call, decides
            // whether the maybe result is empty.
            ThrowIfIResult<T>();
            operationCount++;
            // Both CreateMaybeResult and CreateValueResult build a ValueResult<T>. Only the
            // declared return type differs, so one object serves as either kind.
            return new ValueResult<T>(state, value);
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> CreateMaybeResult<T>(
            T value,
            IResult fromResult)
            => InternalCreateMaybeResult(value, fromResult, true);

        /// <inheritdoc />
        public virtual IMaybeResult<T> CreateMaybeResult<T>(
            IResult fromResult)
            => InternalCreateMaybeResult<T>(fromResult, true);

        /// <inheritdoc />
        public virtual IMaybeResult<T> CreateMaybeResultFail<T>(
            IResult fromResult)
        {
            // Same steps as CreateValueResultFail(IResult), returned as a maybe result that holds
            // default(T).
            ThrowIfIResult<T>();
            operationCount++;
            state.AddMessages(GetFailureMessages(fromResult).AsMessageCollection());
            return new ValueResult<T>(state, default!);
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> CreateMaybeResultFail<T>(
            string uniqueCode,
            params object[] formatArgs)
        {
            ThrowIfIResult<T>();
            operationCount++;
            state.AddMessage(GetFailureMessage(uniqueCode, formatArgs));
            return new ValueResult<T>(state, default!);
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> CreateMaybeResultFail<T>(
            IEnumerable<Message> messages)
        {
            ThrowIfIResult<T>();
            operationCount++;
            return CreateFailResult(
                messages,
                () => new ValueResult<T>(state, default!));
        }
        #endregion

        #region ApplyDefault
        /// <inheritdoc />
        public IValueResult<T> ApplyDefault<T>(
            IMaybeResult<T> result,
            Func<T> apply)
        {
            // The parameterless check runs before the short circuit, so a result type for T throws
            // even on a failed chain.
            ThrowIfIResult<T>();
            // Skipped when the chain already failed or a value exists; apply runs only to fill an
            // empty maybe result.
            if (state.CouldContinue is false
                || result.HasValue) {
                // counts is false because the incoming result is replaced, not added to. The chain
                // still has one open result, so the count stays where it is. The maybe value,
                // present or default, is carried into the new value result.
                return InternalCreateValueResult(result, false);
            }
            // The count is snapshotted so a lambda that creates and drops its own result is caught
            // by ValidateOperationCount.
            var count = operationCount;
            // apply must create no result. Example: the count is 1 before; if apply calls
            // CreateVoidResult, the count is 2 afterwards and ValidateOperationCount throws,
            // naming ApplyDefault.
            var value = apply();
            ValidateOperationCount(
                count,
                nameof(ApplyDefault));
            // The new result holds apply's value and takes result's messages again through the
            // helper. It is not counted, for the same reason as on the skip path.
            return InternalCreateValueResult(
                value,
                result,
                false);
        }

        /// <inheritdoc />
        public async Task<IValueResult<T>> ApplyDefault<T>(
            IMaybeResult<T> result,
            Func<Task<T>> apply)
        {
            // The async overloads run the same checks in the same order; the type check and the
            // short circuit both happen before the delegate is called.
            ThrowIfIResult<T>();
            if (state.CouldContinue is false
                || result.HasValue) {
                return InternalCreateValueResult(result, false);
            }
            // The snapshot is taken before the await, so any result created on this manager while
            // apply is pending moves the same count and is caught by the check after it.
            var currentCount = operationCount;
            var value = await apply();
            ValidateOperationCount(
                currentCount,
                nameof(ApplyDefault));
            return InternalCreateValueResult(
                value,
                result,
                false);
        }

        /// <inheritdoc />
        public IValueResult<T> ApplyDefault<T>(
            IMaybeResult<T> result,
            Func<IValueResult<T>> apply)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false
                || result.HasValue) {
                return InternalCreateValueResult<T>(result, false);
            }
            // The snapshot is taken before the lambda. The finally below brings the count back to
            // it only when apply creates exactly one result.
            var count = operationCount;
            // The lambda returns its own result, so that result is consumed here: the finally
            // lowers the count by one even if apply throws, which keeps the count in step for the
            // next check.
            IValueResult<T> value = null!;
            try {
                // Example: count 1; apply calls CreateValueResult, making 2; the finally lowers it
                // to 1, which equals the snapshot, so the check passes. If apply throws, the
                // decrement still happens and the exception leaves the method before the check
                // runs.
                value = apply();
            } finally {
                operationCount--;
            }
            // Passing count, not count + 1, means the lambda must create exactly one result; zero
            // or two leaves the count off by one and throws.
            ValidateOperationCount(count);
            // The lambda's result is returned as is and the incoming maybe result is not
            // re-wrapped, since both share the same state.
            return value;
        }

        /// <inheritdoc />
        public async Task<IValueResult<T>> ApplyDefault<T>(
            IMaybeResult<T> result,
            Func<Task<IValueResult<T>>> apply)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false
                || result.HasValue) {
                return InternalCreateValueResult(result, false);
            }
            // As in the sync overload, the result produced by the awaited task is the one result
            // the lambda may create.
            var currentCount = operationCount;
            IValueResult<T>? value = null!;
            try {
                value = await apply();
            } finally {
                operationCount--;
            }
            // No method name is passed, so CallerMemberName fills in ApplyDefault for the message.
            ValidateOperationCount(currentCount);
            return value;
        }
        #endregion

        #region Capture
        /// <inheritdoc />
        public virtual IValueResult<T> Capture<T>(
            IVoidResult result,
            Func<T> capture)
        {
            // ThrowIfIResult<T> runs even on a failed chain, so a result type for T is reported
            // before the short circuit.
            ThrowIfIResult<T>();
            // A failed chain still yields a value result of T with default value, so callers keep
            // the same type whatever happened earlier.
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<T>(result, false);
            }
            // capture returns a plain value, so it must create no result, and the count before and
            // after must match exactly.
            var count = operationCount;
            var value = capture();
            ValidateOperationCount(
                count,
                nameof(Capture));
            // On success capture's value goes onto the new value result, which also takes the
            // incoming void result's messages.
            return InternalCreateValueResult(
                value,
                result,
                false);
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Capture<T>(
            IVoidResult result,
            Func<Task<T>> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<T>(result, false);
            }
            var currentCount = operationCount;
            // Any result created on this manager while the task is pending counts against the
            // check that follows.
            var value = await capture();
            ValidateOperationCount(
                currentCount,
                nameof(Capture));
            return InternalCreateValueResult(
                value,
                result,
                false);
        }

        /// <inheritdoc />
        public virtual IValueResult<T> Capture<T>(
            IVoidResult result,
            Func<IValueResult<T>> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<T>(result, false);
            }
            var count = operationCount;
            IValueResult<T> value = null!;
            try {
                // Example: count 1; capture creates one value result (2); the finally gives 1; the
                // check passes and capture's result goes back to the caller as is.
                value = capture();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return value;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Capture<T>(
            IVoidResult result,
            Func<Task<IValueResult<T>>> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                // On a failed chain the result built from the void result holds default(T) and is
                // not counted.
                return InternalCreateValueResult<T>(result, false);
            }
            var currentCount = operationCount;
            IValueResult<T>? value = null!;
            try {
                value = await capture();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return value;
        }
        #endregion

        #region CaptureMaybe
        /// <inheritdoc />
        public virtual IMaybeResult<T> CaptureMaybe<T>(
            IVoidResult result,
            Func<IMaybeResult<T>> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                // On a failed chain the maybe result is built with an explicit default value
                // rather than left empty.
                return InternalCreateMaybeResult<T>(default!, result, false);
            }
            // From here on this overload follows the Capture pattern: capture must create exactly
            // one result, which the finally charges back.
            var count = operationCount;
            IMaybeResult<T> value = null!;
            try {
                value = capture();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            // capture's maybe result is returned directly, with no new wrapper around it.
            return value;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> CaptureMaybe<T>(
            IVoidResult result,
            Func<IValueResult<T>> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateMaybeResult<T>(default!, result, false);
            }
            var count = operationCount;
            IValueResult<T> value = null!;
            try {
                value = capture();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            // The lambda's value result is re-wrapped as a maybe result; it is not counted again
            // because its own creation already was and the finally consumed it.
            return InternalCreateMaybeResult(value.HasValue ? value.Value : default!, value, false);
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> CaptureMaybe<T>(
            IVoidResult result,
            Func<Task<IMaybeResult<T>>> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                // The helper without a value also stores default(T), so this matches the explicit
                // default the sync overloads use.
                return InternalCreateMaybeResult<T>(result, false);
            }
            var currentCount = operationCount;
            IMaybeResult<T>? value = null!;
            try {
                value = await capture();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return value;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> CaptureMaybe<T>(
            IVoidResult result,
            Func<Task<IValueResult<T>>> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateMaybeResult<T>(result, false);
            }
            var currentCount = operationCount;
            IValueResult<T>? value = null!;
            try {
                value = await capture();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            // Value is read only when HasValue is true. An empty value result becomes a maybe
            // result holding default(T), and it takes the messages of the lambda's result rather
            // than those of the incoming one.
            return InternalCreateMaybeResult(value.HasValue ? value.Value : default!, value, false);
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> CaptureMaybe<T>(
            IVoidResult result,
            Func<T> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateMaybeResult<T>(result, false);
            }
            var count = operationCount;
            // capture returns a plain value, so it must create no result. The value is wrapped as
            // a maybe result even when it is default.
            var value = capture();
            ValidateOperationCount(
                count,
                nameof(CaptureMaybe));
            return InternalCreateMaybeResult(
                value,
                result,
                false);
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> CaptureMaybe<T>(
            IVoidResult result,
            Func<Task<T>> capture)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateMaybeResult<T>(result, false);
            }
            var currentCount = operationCount;
            var value = await capture();
            ValidateOperationCount(
                currentCount,
                nameof(CaptureMaybe));
            return InternalCreateMaybeResult(
                value,
                result,
                false);
        }
        #endregion

        #region Discard
        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IValueResult<T> result,
            Action<T> discard)
        {
            ThrowIfIResult<T>();
            // Even when skipped the incoming result is converted to a void result, so the value is
            // dropped either way.
            if (state.CouldContinue is false) {
                // The failed path and the success path end in the same helper call, so the caller
                // always gets a new void result built on the shared state.
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            // discard receives result.Value and must not create a result itself; the count must be
            // unchanged when it returns.
            discard(result.Value);
            ValidateOperationCount(count);
            return InternalCreateVoidResult(result, false);
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IMaybeResult<T> result,
            Action<T> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            // The maybe overloads pass MaybeValue, which can be default(T) when the maybe result
            // is empty. discard is called in that case too.
            discard(result.MaybeValue);
            ValidateOperationCount(count);
            return InternalCreateVoidResult(result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IValueResult<T> result,
            Func<T, Task> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            // The continuation runs only once discard's task has finished, so its GetResult call
            // returns or throws at once instead of waiting.
            var currentCount = operationCount;
            // The continuation rethrows the exception of a faulted or cancelled task, then throws if
            // its runtime type is a Task of a result, which a Func<T, Task> lambda can hide.
            await discard(result.Value)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            // The count is compared only after the continuation has completed, so a result created
            // anywhere inside discard's task is included.
            ValidateOperationCount(currentCount);
            return InternalCreateVoidResult(result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IMaybeResult<T> result,
            Func<T, Task> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            // Same continuation as the value overload; here the delegate receives MaybeValue,
            // which may be default(T).
            await discard(result.MaybeValue)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return InternalCreateVoidResult(result, false);
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IValueResult<T> result,
            Func<T, IVoidResult> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            IVoidResult value = null!;
            try {
                // discard returns the step's new void result, which replaces the incoming one, and
                // the incoming value is dropped. Example: count 1; discard creates a void result
                // (2); the finally gives 1; the check passes.
                value = discard(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return value;
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IMaybeResult<T> result,
            Func<T, IVoidResult> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            IVoidResult value = null!;
            try {
                // MaybeValue can be default(T) here. The returned void result is handed back
                // unchanged once it has been charged back.
                value = discard(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return value;
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IValueResult<T> result,
            Func<T, Task<IVoidResult>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            IVoidResult value = null!;
            try {
                // The await happens inside the try, so a faulted task still has its one result
                // charged back before the exception leaves.
                value = await discard(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return value;
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IMaybeResult<T> result,
            Func<T, Task<IVoidResult>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            IVoidResult value = null!;
            try {
                value = await discard(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return value;
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IValueResult<T> result,
            Func<T, IMaybeResult<T>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            IMaybeResult<T> value = null!;
            try {
                value = discard(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            // The maybe result returned by the lambda is reduced to a void result; its messages
            // are already in the shared state.
            return InternalCreateVoidResult(value, false);

        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IMaybeResult<T> result,
            Func<T, IMaybeResult<T>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            IMaybeResult<T> value = null!;
            try {
                value = discard(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            // The lambda's result goes through InternalCreateVoidResult without counting, so the
            // caller gets a new void result while the lambda's own result stays charged back.
            return InternalCreateVoidResult(value, false);
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IValueResult<T> result,
            Func<T, Task<IMaybeResult<T>>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            IMaybeResult<T>? value = null!;
            try {
                value = await discard(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return InternalCreateVoidResult(value, false);
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IMaybeResult<T> result,
            Func<T, Task<IMaybeResult<T>>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            IMaybeResult<T>? value = null!;
            try {
                value = await discard(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return InternalCreateVoidResult(value, false);
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IValueResult<T> result,
            Func<T, IValueResult<T>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            IValueResult<T> value = null!;
            try {
                // The lambda's value result, whose type must match the incoming T, is reduced to a
                // void result and its value is dropped.
                value = discard(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return InternalCreateVoidResult(value, false);
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IMaybeResult<T> result,
            Func<T, IValueResult<T>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            IValueResult<T> value = null!;
            try {
                value = discard(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return InternalCreateVoidResult(value, false);
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IValueResult<T> result,
            Func<T, Task<IValueResult<T>>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            IValueResult<T>? value = null!;
            try {
                value = await discard(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return InternalCreateVoidResult(value, false);
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IMaybeResult<T> result,
            Func<T, Task<IValueResult<T>>> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            IValueResult<T>? value = null!;
            try {
                value = await discard(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return InternalCreateVoidResult(value, false);
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IValueResult<T> result,
            Action discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            // discard takes no argument here, so the incoming value never reaches it and is
            // dropped after the call.
            discard();
            ValidateOperationCount(count);
            return InternalCreateVoidResult(result, false);
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IMaybeResult<T> result,
            Action discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var count = operationCount;
            discard();
            ValidateOperationCount(count);
            return InternalCreateVoidResult(result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IValueResult<T> result,
            Func<Task> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            // The parameterless delegate gets the same continuation check, so a task that really
            // yields a result is caught here too.
            await discard()
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return InternalCreateVoidResult(result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Discard<T>(
            IMaybeResult<T> result,
            Func<Task> discard)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return InternalCreateVoidResult(result, false);
            }
            var currentCount = operationCount;
            await discard()
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return InternalCreateVoidResult(result, false);
        }

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IValueResult<T> result)
            =>
                InternalCreateVoidResult(result, false);

        /// <inheritdoc />
        public virtual IVoidResult Discard<T>(
            IMaybeResult<T> result)
            =>
                InternalCreateVoidResult(result, false);
        #endregion

        #region Ensure
        /// <inheritdoc />
        public virtual IVoidResult Ensure(
            IVoidResult result,
            Func<bool> ensure,
            bool ensureTrue,
            string errorCode,
            params object[] args)
        {
            // Ensure adds no result; it only records errorCode in the shared state when the
            // predicate disagrees with ensureTrue, which then stops later steps.
            if (state.CouldContinue is false) {
                // Every path of Ensure returns the same result object unchanged; the outcome
                // travels only through the state's messages.
                return result;
            }
            var count = operationCount;
            // With ensureTrue false the check inverts, so a predicate that returns true records
            // the error.
            if (ensureTrue != ensure()) {
                // Example: ensureTrue is true and ensure() returns false, so true != false holds
                // and the message for errorCode is added with args. If ensure() returns true,
                // nothing is added.
                state.AddMessage(errorCode, args);
            }
            // The predicate only answers true or false, so it must create no result, and the count
            // must be unchanged.
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Ensure(
            IVoidResult result,
            Func<Task<bool>> ensure,
            bool ensureTrue,
            string errorCode,
            params object[] args)
        {
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            // The predicate task is awaited before the comparison. If it throws, the exception
            // propagates and no message is added.
            if (ensureTrue != (await ensure())) {
                state.AddMessage(errorCode, args);
            }
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual IValueResult<T> Ensure<T>(
            IValueResult<T> result,
            Func<T, bool> ensure,
            bool ensureTrue,
            string errorCode,
            params object[] args)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            // The check is skipped on a failed chain, so the predicate never receives the value of
            // a result that has already failed.
            if (ensureTrue != ensure(result.Value)) {
                state.AddMessage(errorCode, args);
            }
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> Ensure<T>(
            IMaybeResult<T> result,
            Func<T, bool> ensure,
            bool ensureTrue,
            string errorCode,
            params object[] args)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            if (ensureTrue !=
                ensure(result.MaybeValue)) {
                state.AddMessage(errorCode, args);
            }
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Ensure<T>(
            IValueResult<T> result,
            Func<T, Task<bool>> ensure,
            bool ensureTrue,
            string errorCode,
            params object[] args)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            if (ensureTrue != (await ensure(result.Value))) {
                state.AddMessage(errorCode, args);
            }
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> Ensure<T>(
            IMaybeResult<T> result,
            Func<T, Task<bool>> ensure,
            bool ensureTrue,
            string errorCode,
            params object[] args)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            if (ensureTrue != (await ensure(result.MaybeValue))) {
                state.AddMessage(errorCode, args);
            }
            ValidateOperationCount(currentCount);
            return result;
        }
        #endregion

        #region EnsureNotNull
        /// <inheritdoc />
        public virtual IValueResult<T> EnsureNotNull<T>(
            IValueResult<T> result,
            string errorCode,
            params object[] args)
        {
            ThrowIfIResult<T>();
            // The value passes through only when present and the chain can still continue.
            if (result.HasValue && state.CouldContinue) {
                // The value is re-wrapped on the shared state without counting, and the new result
                // replaces the incoming one.
                return InternalCreateValueResult(result.Value, result, false);
            }
            // An empty value records errorCode even if the chain had already failed; a present
            // value on a failed chain adds nothing.
            if (!result.HasValue) {
                state.AddMessage(errorCode, args);
            }
            // Reached when the value is missing or the chain has failed. The helper keeps a
            // present value and otherwise stores default(T), so on a failed chain an existing
            // value is passed on.
            return InternalCreateValueResult<T>(result, false);
        }

        /// <inheritdoc />
        public virtual IValueResult<T> EnsureNotNull<T>(
            IMaybeResult<T> result,
            string errorCode,
            params object[] args)
        {
            ThrowIfIResult<T>();
            if (result.HasValue && state.CouldContinue) {
                return InternalCreateValueResult(result.MaybeValue, result, false);
            }
            if (!result.HasValue) {
                state.AddMessage(errorCode, args);
            }
            // The maybe overload builds from MaybeValue, so a missing value ends up as default(T)
            // in the returned value result.
            return InternalCreateValueResult<T>(result, false);
        }

        /// <inheritdoc />
        public virtual IValueResult<T> AssertNotNull<T>(
            IMaybeResult<T> result)
        {
            ThrowIfIResult<T>();
            // No message is ever added here: a missing value ends in an exception instead of a
            // recorded error.
            if (result.HasValue && state.CouldContinue) {
                return InternalCreateValueResult(result.MaybeValue, result, false);
            }
            // A present value on a failed chain is passed on; only a missing value throws.
            if (result.HasValue) {
                return InternalCreateValueResult<T>(result, false);
            }
            // This is thrown whatever the chain state, so a failed chain with no value throws
            // instead of passing the failure on.
            throw new InvalidOperationException(
                "Despite assurances to the contrary, the value is null.");
        }

        /// <inheritdoc />
        public virtual IValueResult<T> AssertNotNull<T>(
            IMaybeResult<T> result,
            Action throwAction)
        {
            ThrowIfIResult<T>();
            if (result.HasValue && state.CouldContinue) {
                return InternalCreateValueResult(result.MaybeValue, result, false);
            }
            if (!result.HasValue) {
                // throwAction is expected to throw; if it returns, the exception below is raised
                // so the method never yields an empty value result.
                throwAction();

                throw new InvalidOperationException(
                    "Despite assurances to the contrary, the value is null.");
            }
            // A present value on a failed chain is passed on without calling throwAction, the same
            // as in the overload above.
            return InternalCreateValueResult<T>(result, false);
        }
        #endregion

        #region Execute
        /// <inheritdoc />
        public virtual IVoidResult Execute(
            IVoidResult result,
            Action execute)
        {
            if (state.CouldContinue is false) {
                // On a failed chain the incoming result comes back unchanged and execute is not
                // called.
                return result;
            }
            var count = operationCount;
            // execute returns nothing, so it must create no result; any result it created would be
            // caught by the check below.
            execute();
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Execute(
            IVoidResult result,
            Func<Task> execute)
        {
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            // Awaiting through the continuation catches a Func<Task> whose task actually carries a
            // result.
            await execute()
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual IVoidResult Execute(
            IVoidResult result,
            Func<IVoidResult> execute)
        {
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            // Only the call is inside the try. The finally charges back the one result execute is
            // expected to return, even if execute throws.
            try {
                // The returned void result is ignored; its errors still reach the caller through
                // the shared state.
                execute();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Execute(
            IVoidResult result,
            Func<Task<IVoidResult>> execute)
        {
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            try {
                await execute();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual IValueResult<T> Execute<T>(
            IValueResult<T> result,
            Action<T> execute)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            // result.Value is passed in and the same result instance goes back, so Execute never
            // changes the value.
            execute(result.Value);
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> Execute<T>(
            IMaybeResult<T> result,
            Action<T> execute)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            execute(result.MaybeValue);
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Execute<T>(
            IValueResult<T> result,
            Func<T, Task> execute)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            await execute(result.Value)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> Execute<T>(
            IMaybeResult<T> result,
            Func<T, Task> execute)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            await execute(result.MaybeValue)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual IValueResult<T> Execute<T>(
            IValueResult<T> result,
            Func<T, IVoidResult> execute)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            try {
                execute(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> Execute<T>(
            IMaybeResult<T> result,
            Func<T, IVoidResult> execute)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            try {
                execute(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Execute<T>(
            IValueResult<T> result,
            Func<T, Task<IVoidResult>> execute)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            try {
                await execute(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> Execute<T>(
            IMaybeResult<T> result,
            Func<T, Task<IVoidResult>> execute)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            try {
                await execute(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public IValueResult<T> Execute<T>(
            IValueResult<T> result,
            Func<T, IMaybeResult<T>> execute)
            => throw new InvalidOperationException(
                GenerateInvalidExecuteMessage($"IMaybeResult<{typeof(T).FullName}>"));

        /// <inheritdoc />
        public IMaybeResult<T> Execute<T>(
            IMaybeResult<T> result,
            Func<T, IMaybeResult<T>> execute)
            => throw new InvalidOperationException(
                GenerateInvalidExecuteMessage($"IMaybeResult<{typeof(T).FullName}>"));

        /// <inheritdoc />
        public Task<IValueResult<T>> Execute<T>(
            IValueResult<T> result,
            Func<T, Task<IMaybeResult<T>>> execute)
            => throw new InvalidOperationException(
                GenerateInvalidExecuteMessage($"IMaybeResult<{typeof(T).FullName}>"));

        /// <inheritdoc />
        public Task<IMaybeResult<T>> Execute<T>(
            IMaybeResult<T> result,
            Func<T, Task<IMaybeResult<T>>> execute)
            => throw new InvalidOperationException(
                GenerateInvalidExecuteMessage($"IMaybeResult<{typeof(T).FullName}>"));

        /// <inheritdoc />
        public IValueResult<T> Execute<T>(
            IValueResult<T> result,
            Func<T, IValueResult<T>> execute)
            => throw new InvalidOperationException(
                GenerateInvalidExecuteMessage($"IValueResult<{typeof(T).FullName}>"));

        /// <inheritdoc />
        public IMaybeResult<T> Execute<T>(
            IMaybeResult<T> result,
            Func<T, IValueResult<T>> execute)
            => throw new InvalidOperationException(
                GenerateInvalidExecuteMessage($"IValueResult<{typeof(T).FullName}>"));

        /// <inheritdoc />
        public Task<IValueResult<T>> Execute<T>(
            IValueResult<T> result,
            Func<T, Task<IValueResult<T>>> execute)
            => throw new InvalidOperationException(
                GenerateInvalidExecuteMessage($"IValueResult<{typeof(T).FullName}>"));

        /// <inheritdoc />
        public Task<IMaybeResult<T>> Execute<T>(
            IMaybeResult<T> result,
            Func<T, Task<IValueResult<T>>> execute)
            => throw new InvalidOperationException(
                GenerateInvalidExecuteMessage($"IValueResult<{typeof(T).FullName}>"));
        #endregion

        #region Inspect
        /// <inheritdoc />
        public virtual IVoidResult Inspect(
            IVoidResult result,
            Action<IVoidResult, IOperationContext> inspect)
        {
            // Inspect runs even after a failure because it has no CouldContinue check, and it
            // receives the shared state as the operation context.
            var count = operationCount;
            inspect(result, state);
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Inspect(
            IVoidResult result,
            Func<IVoidResult, IOperationContext, Task> inspect)
        {
            // There is no CouldContinue check here either, so the async inspector also runs on a
            // failed chain.
            var currentCount = operationCount;
            await inspect(result, state)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual IVoidResult Inspect(
            IVoidResult result,
            Func<IVoidResult, IOperationContext, IVoidResult> inspect)
        {
            var count = operationCount;
            try {
                // The inspector's returned void result is dropped after the charge-back, but any
                // message it adds stays in the shared state.
                inspect(result, state);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IVoidResult> Inspect(
            IVoidResult result,
            Func<IVoidResult, IOperationContext, Task<IVoidResult>> inspect)
        {
            var currentCount = operationCount;
            try {
                await inspect(result, state);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual IValueResult<T> Inspect<T>(
            IValueResult<T> result,
            Action<IValueResult<T>, IOperationContext> inspect)
        {
            ThrowIfIResult<T>();
            var count = operationCount;
            // Inspect skips the CouldContinue check but still runs ThrowIfIResult<T>, so a result
            // type for T throws before the inspector is called.
            inspect(result, state);
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> Inspect<T>(
            IMaybeResult<T> result,
            Action<IMaybeResult<T>, IOperationContext> inspect)
        {
            ThrowIfIResult<T>();
            var count = operationCount;
            inspect(result, state);
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Inspect<T>(
            IValueResult<T> result,
            Func<IValueResult<T>, IOperationContext, Task> inspect)
        {
            ThrowIfIResult<T>();
            var currentCount = operationCount;
            await inspect(result, state)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> Inspect<T>(
            IMaybeResult<T> result,
            Func<IMaybeResult<T>, IOperationContext, Task> inspect)
        {
            ThrowIfIResult<T>();
            var currentCount = operationCount;
            await inspect(result, state)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual IValueResult<T> Inspect<T>(
            IValueResult<T> result,
            Func<IValueResult<T>, IOperationContext, IVoidResult> inspect)
        {
            ThrowIfIResult<T>();
            var count = operationCount;
            try {
                inspect(result, state);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> Inspect<T>(
            IMaybeResult<T> result,
            Func<IMaybeResult<T>, IOperationContext, IVoidResult> inspect)
        {
            ThrowIfIResult<T>();
            var count = operationCount;
            try {
                inspect(result, state);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Inspect<T>(
            IValueResult<T> result,
            Func<IValueResult<T>, IOperationContext, Task<IVoidResult>> inspect)
        {
            ThrowIfIResult<T>();
            var currentCount = operationCount;
            try {
                await inspect(result, state);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return result;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> Inspect<T>(
            IMaybeResult<T> result,
            Func<IMaybeResult<T>, IOperationContext, Task<IVoidResult>> inspect)
        {
            ThrowIfIResult<T>();
            var currentCount = operationCount;
            try {
                await inspect(result, state);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return result;
        }
        #endregion

        #region Replace
        /// <inheritdoc />
        public virtual IValueResult<T> Replace<T>(
            IValueResult<T> result,
            Func<T, T> replace)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                // On a failed chain the same instance is returned: replace is not called and
                // nothing is re-wrapped.
                return result;
            }
            var count = operationCount;
            // replace must create no result. Its plain T value goes onto a new value result that
            // is not counted.
            var value = replace(result.Value);
            ValidateOperationCount(count);
            return InternalCreateValueResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> Replace<T>(
            IMaybeResult<T> result,
            Func<T, T> replace)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            T value = replace(result.MaybeValue);
            ValidateOperationCount(count);
            // MaybeValue, possibly default(T), is passed in, and the returned value, even a
            // default one, becomes the value of the maybe result.
            return InternalCreateMaybeResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Replace<T>(
            IValueResult<T> result,
            Func<T, Task<T>> replace)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            var value = await replace(result.Value);
            ValidateOperationCount(currentCount);
            return InternalCreateValueResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> Replace<T>(
            IMaybeResult<T> result,
            Func<T, Task<T>> replace)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            var value =
                await replace(result.MaybeValue);
            ValidateOperationCount(currentCount);
            return InternalCreateMaybeResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual IValueResult<T> Replace<T>(
            IValueResult<T> result,
            Func<T, IValueResult<T>> replace)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            IValueResult<T> value = null!;
            try {
                // Example: count 1; replace creates a value result (2); the finally gives 1; the
                // check passes. A lambda that hands back an existing result instead of creating
                // one leaves 0 and throws when checks are enabled.
                value = replace(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            // If the lambda's result has an error the original result is returned, but the error
            // is already in the shared state, so later steps still stop.
            return !value.HasError ? InternalCreateValueResult(value.Value, value, false) : result;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<T> Replace<T>(
            IMaybeResult<T> result,
            Func<T, IMaybeResult<T>> replace)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var count = operationCount;
            IMaybeResult<T> value = null!;
            try {
                value = replace(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            // Without an error the lambda's maybe value is re-wrapped on the shared state; with an
            // error the incoming result, built on the same state, is returned.
            return !value.HasError ? InternalCreateMaybeResult(value.MaybeValue, value, false) : result;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<T>> Replace<T>(
            IValueResult<T> result,
            Func<T, Task<IValueResult<T>>> replace)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            IValueResult<T> value = null!;
            try {
                value =
                    await replace(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return !value.HasError ? InternalCreateValueResult(value.Value, value, false) : result;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<T>> Replace<T>(
            IMaybeResult<T> result,
            Func<T, Task<IMaybeResult<T>>> replace)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                return result;
            }
            var currentCount = operationCount;
            IMaybeResult<T> value = null!;
            try {
                value =
                    await replace(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return !value.HasError ? InternalCreateMaybeResult(value.MaybeValue, value, false) : result;
        }
        #endregion

        #region Transform
        /// <inheritdoc />
        public virtual IValueResult<C> Transform<T, C>(
            IValueResult<T> result,
            Func<T, C> transform)
        {
            ThrowIfIResult<T>();
            // Both T and C are checked, so neither the input type nor the output type may be a
            // result type.
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                // The failed chain yields a value result of C with default value, so its type
                // matches the success path.
                return InternalCreateValueResult<C>(default!, result, false);
            }
            var count = operationCount;
            // transform must return a plain C and create no result.
            var value = transform(result.Value);
            ValidateOperationCount(
                count,
                nameof(Transform));
            return InternalCreateValueResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual IMaybeResult<C> Transform<T, C>(
            IMaybeResult<T> result,
            Func<T, C> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                // The maybe overload's failure path uses the helper that takes no value, which
                // also stores default(C).
                return InternalCreateMaybeResult<C>(result, false);
            }
            var count = operationCount;
            // MaybeValue, possibly default(T), reaches transform even when the maybe result is
            // empty.
            var value = transform(result.MaybeValue);
            ValidateOperationCount(
                count,
                nameof(Transform));
            return InternalCreateMaybeResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<C>> Transform<T, C>(
            IValueResult<T> result,
            Func<T, Task<C>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<C>(default!, result, false);
            }
            var currentCount = operationCount;
            var value = await transform(result.Value);
            ValidateOperationCount(
                currentCount,
                nameof(Transform));
            return InternalCreateValueResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<C>> Transform<T, C>(
            IMaybeResult<T> result,
            Func<T, Task<C>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                return InternalCreateMaybeResult<C>(result, false);
            }
            var currentCount = operationCount;
            var value = await transform(result.MaybeValue);
            ValidateOperationCount(
                currentCount,
                nameof(Transform));
            return InternalCreateMaybeResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual IValueResult<C> Transform<T, C>(
            IValueResult<T> result,
            Func<T, IValueResult<C>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<C>(default!, result, false);
            }
            var count = operationCount;
            IValueResult<C> value = null!;
            try {
                // The lambda's result of C is returned as is, and the incoming result of T is
                // dropped after the charge-back.
                value = transform(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return value;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<C> Transform<T, C>(
            IMaybeResult<T> result,
            Func<T, IMaybeResult<C>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                return InternalCreateMaybeResult<C>(default!, result, false);
            }
            var count = operationCount;
            IMaybeResult<C> value = null!;
            try {
                value = transform(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return value;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<C>> Transform<T, C>(
            IValueResult<T> result,
            Func<T, Task<IValueResult<C>>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<C>(default!, result, false);
            }
            var currentCount = operationCount;
            IValueResult<C> value = null!;
            try {
                value = await transform(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return value;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<C>> Transform<T, C>(
            IMaybeResult<T> result,
            Func<T, Task<IMaybeResult<C>>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                // On a failed chain the caller still gets a maybe result of C holding default(C),
                // built on the shared state.
                return InternalCreateMaybeResult<C>(default!, result,
                    false);
            }
            var currentCount = operationCount;
            IMaybeResult<C> value = null!;
            try {
                value = await transform(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return value;
        }

        /// <inheritdoc />
        public virtual IMaybeResult<C> TransformValueToMaybe<T, C>(
            IValueResult<T> result,
            Func<T, C> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            // An empty incoming value skips the transform and yields an empty maybe result, with
            // no error added.
            if (state.CouldContinue is false
                || result.HasNoValue) return InternalCreateMaybeResult<C>(default!, result, false);
            var count = operationCount;
            // This is reached only when a value is present, so result.Value is set here.
            var value = transform(result.Value);
            ValidateOperationCount(
                count,
                nameof(TransformValueToMaybe));
            // The transformed value is wrapped as a maybe result even when it is default(C).
            return InternalCreateMaybeResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<C>> TransformValueToMaybe<T, C>(
            IValueResult<T> result,
            Func<T, Task<C>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false
                || result.HasNoValue) return InternalCreateMaybeResult<C>(default!, result, false);
            var currentCount = operationCount;
            var value = await transform(result.Value);
            ValidateOperationCount(
                currentCount,
                nameof(TransformValueToMaybe));
            return InternalCreateMaybeResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual IMaybeResult<C> TransformValueToMaybe<T, C>(
            IValueResult<T> result,
            Func<T, IMaybeResult<C>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false
                || result.HasNoValue) return InternalCreateMaybeResult<C>(default!, result, false);
            var count = operationCount;
            IMaybeResult<C> value = null!;
            try {
                // The lambda's maybe result is returned directly once it has been charged back.
                value = transform(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return value;
        }

        /// <inheritdoc />
        public virtual async Task<IMaybeResult<C>> TransformValueToMaybe<T, C>(
            IValueResult<T> result,
            Func<T, Task<IMaybeResult<C>>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            // This short circuit builds through the value-result helper. The ValueResult it
            // returns also serves as the maybe result and holds default(C), like the other short
            // circuits.
            if (state.CouldContinue is false
                || result.HasNoValue) return InternalCreateValueResult<C>(default!, result, false);
            var currentCount = operationCount;
            IMaybeResult<C> value = null!;
            try {
                value = await transform(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return value;
        }

        /// <inheritdoc />
        public virtual IValueResult<C> TransformMaybeToValue<T, C>(
            IMaybeResult<T> result,
            Func<T, C> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            // Unlike TransformValueToMaybe, an empty maybe result is not skipped: transform
            // receives MaybeValue, which may be default(T).
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<C>(default!, result, false);
            }
            var count = operationCount;
            var value =
                transform(result.MaybeValue);
            ValidateOperationCount(
                count,
                nameof(TransformMaybeToValue));
            // The output is a value result even when transform returns default(C).
            return InternalCreateValueResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<C>> TransformMaybeToValue<T, C>(
            IMaybeResult<T> result,
            Func<T, Task<C>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<C>(default!, result, false);
            }
            var currentCount = operationCount;
            var value = await transform(result.MaybeValue);
            ValidateOperationCount(
                currentCount,
                nameof(TransformMaybeToValue));
            return InternalCreateValueResult(value, result, false);
        }

        /// <inheritdoc />
        public virtual IValueResult<C> TransformMaybeToValue<T, C>(
            IMaybeResult<T> result,
            Func<T, IValueResult<C>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<C>(default!, result, false);
            }
            var count = operationCount;
            IValueResult<C> value = null!;
            try {
                value = transform(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return value;
        }

        /// <inheritdoc />
        public virtual async Task<IValueResult<C>> TransformMaybeToValue<T, C>(
            IMaybeResult<T> result,
            Func<T, Task<IValueResult<C>>> transform)
        {
            ThrowIfIResult<T>();
            ThrowIfIResult<C>();
            if (state.CouldContinue is false) {
                return InternalCreateValueResult<C>(default!, result, false);
            }
            var currentCount = operationCount;
            IValueResult<C> value = null!;
            try {
                value =
                    await transform(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return value;
        }
        #endregion

        #region Unwrap
        /// <inheritdoc />
        public virtual void Unwrap(
            IVoidResult result,
            Action unwrap)
        {
            if (state.CouldContinue is false) {
                // Unwrap leaves the result chain, so a failed chain turns into an exception
                // carrying the state's message text instead of a result.
                throw new InvalidOperationException(GenerateExceptionMessageString());
            }
            var count = operationCount;
            // The chain is known to continue at this point; unwrap must create no result.
            unwrap();
            ValidateOperationCount(count);
        }

        /// <inheritdoc />
        public virtual async Task Unwrap(
            IVoidResult result,
            Func<Task> unwrap)
        {
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
            var currentCount = operationCount;
            // The continuation catches a Func<Task> whose task actually carries a result.
            await unwrap()
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
        }

        /// <inheritdoc />
        public virtual void Unwrap(
            IVoidResult result,
            Func<IVoidResult> unwrap)
        {
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(GenerateExceptionMessageString());
            }
            var count = operationCount;
            try {
                // Example: count 1; unwrap creates a void result (2); the finally gives 1; the
                // count check passes, and only then is the result checked for errors.
                unwrap();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            // Checked after the lambda so an error recorded by the lambda itself throws; result
            // reads the same shared state.
            if (result.HasError) {
                throw new InvalidOperationException(GenerateExceptionMessageString());
            }
        }

        /// <inheritdoc />
        public virtual async Task Unwrap(
            IVoidResult result,
            Func<Task<IVoidResult>> unwrap)
        {
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
            var currentCount = operationCount;
            try {
                await unwrap();
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            // As in the sync overload, the error check follows the count check, so a count
            // mismatch is reported first.
            if (result.HasError) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
        }

        /// <inheritdoc />
        public virtual void Unwrap(IVoidResult result)
        {
            // Only the chain is checked. Nothing is counted or re-wrapped, and on success the call
            // simply returns.
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(GenerateExceptionMessageString());
            }
        }

        /// <inheritdoc />
        public virtual T Unwrap<T>(
            IValueResult<T> result,
            Action<T> unwrap)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false)
            {
                throw new InvalidOperationException(GenerateExceptionMessageString());
            }
            var count = operationCount;
            // unwrap receives the value, and afterwards that same value is returned, so unwrap
            // cannot replace it.
            unwrap(result.Value);
            ValidateOperationCount(count);
            return result.Value;
        }

        /// <inheritdoc />
        public virtual T Unwrap<T>(
            IMaybeResult<T> result,
            Action<T> unwrap)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(GenerateExceptionMessageString());
            }
            var count = operationCount;
            unwrap(result.MaybeValue);
            ValidateOperationCount(count);
            // MaybeValue is returned, which can be default(T) for an empty maybe result.
            return result.MaybeValue;
        }

        /// <inheritdoc />
        public virtual async Task<T> Unwrap<T>(
            IValueResult<T> result,
            Func<T, Task> unwrap)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
            var currentCount = operationCount;
            await unwrap(result.Value)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return result.Value;
        }

        /// <inheritdoc />
        public virtual async Task<T> Unwrap<T>(
            IMaybeResult<T> result,
            Func<T, Task> unwrap)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
            var currentCount = operationCount;
            await unwrap(result.MaybeValue)
                .ContinueWith(task => { task.GetAwaiter().GetResult(); ThrowIfTaskReturnsIResult(task); });
            ValidateOperationCount(currentCount);
            return result.MaybeValue;
        }

        /// <inheritdoc />
        public virtual T Unwrap<T>(
            IValueResult<T> result,
            Func<T, IVoidResult> unwrap)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
            var count = operationCount;
            IVoidResult value = null!;
            try {
                value = unwrap(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            // The lambda's void result decides the outcome: an error in it throws with the state's
            // text, and otherwise the incoming value is returned.
            return !value.HasError
                       ? result.Value
                       : throw new InvalidOperationException(
                           GenerateExceptionMessageString());
        }

        /// <inheritdoc />
        public virtual T Unwrap<T>(
            IMaybeResult<T> result,
            Func<T, IVoidResult> unwrap)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
            var count = operationCount;
            IVoidResult value = null!;
            try {
                value = unwrap(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(count);
            return value.HasError
                ? throw new InvalidOperationException(GenerateExceptionMessageString())
                : result.MaybeValue;
        }

        /// <inheritdoc />
        public virtual async Task<T> Unwrap<T>(
            IValueResult<T> result,
            Func<T, Task<IVoidResult>> unwrap)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
            var currentCount = operationCount;
            IVoidResult value = null!;
            try {
                value = await unwrap(result.Value);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return !value.HasError
                ? result.Value
                : throw new InvalidOperationException(GenerateExceptionMessageString());
        }

        /// <inheritdoc />
        public virtual async Task<T> Unwrap<T>(
            IMaybeResult<T> result,
            Func<T, Task<IVoidResult>> unwrap)
        {
            ThrowIfIResult<T>();
            if (state.CouldContinue is false) {
                throw new InvalidOperationException(
                    GenerateExceptionMessageString());
            }
            var currentCount = operationCount;
            IVoidResult value = null!;
            try {
                value = await unwrap(result.MaybeValue);
            } finally {
                operationCount--;
            }
            ValidateOperationCount(currentCount);
            return !value.HasError
                ? result.MaybeValue
                : throw new InvalidOperationException(GenerateExceptionMessageString());
        }

        /// <inheritdoc />
        public virtual T Unwrap<T>(IValueResult<T> result)
        {
            ThrowIfIResult<T>();
            // A value result with no value throws even if the chain can continue, unlike the maybe
            // version below which returns the possibly default value.
            return state.CouldContinue && result.HasNoValue is false
                       ? result.Value
                       : throw new InvalidOperationException(
                           GenerateExceptionMessageString());
        }

        /// <inheritdoc />
        public virtual T Unwrap<T>(
            IMaybeResult<T> result)
        {
            ThrowIfIResult<T>();
            // Only the chain state is checked, so an empty maybe result returns default(T) without
            // throwing.
            return state.CouldContinue
                ? result.MaybeValue
                : throw new InvalidOperationException(
                    GenerateExceptionMessageString());
        }

        /// <summary>
        /// Every Unwrap exception message comes from here, so a derived class can change that text
        /// in one place; by default the shared state produces it.
        /// </summary>
        protected virtual string GenerateExceptionMessageString() => state.GenerateExceptionMessageString();
        #endregion
    }
}
#pragma warning restore VSTHRD103
