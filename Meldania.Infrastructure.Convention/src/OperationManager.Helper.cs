/*
 * Helpers for OperationManager that wrap an incoming result into a ValueResult or VoidResult bound
 * to the manager's shared state, first merging the incoming messages into that state. When its
 * counts flag is set, each builder increments operationCount, and ValidateOperationCount compares
 * that counter with a value the caller recorded earlier. Guard methods throw
 * InvalidOperationException when a value, type argument or task result implements IResult, because
 * nesting one result inside another would lose it. They also throw when a failure is requested but
 * none of the messages is an error type.
 */
using System.Runtime.CompilerServices;

namespace Meldania.Infrastructure.Convention
{
    public partial class OperationManager
    {
        /// <summary>
        /// Compares operationCount with the count the caller captured before running its lambda,
        /// and throws only when throwOnOperationLoss is set. CallerMemberName supplies the
        /// operation name for the message.
        /// </summary>
        private void ValidateOperationCount(
            int startingCount,
            [CallerMemberName] string method = null!)
        {
            if (throwOnOperationLoss && operationCount != startingCount) {
                throw new InvalidOperationException(
                    $"During a '{method}' operation, an operation was started but not returned in your lambda.  " +
                    $"Usually this is due to creating multiple results in a single lamda.  " +
                    $"This creates a situation where an error can be lost.");
            }
        }

        /// <summary>
        /// Produces a result holding default(T) that carries fromResult's messages. counts decides
        /// whether this creation is added to operationCount.
        /// </summary>
        private ValueResult<T> InternalCreateMaybeResult<T>(IResult fromResult, bool counts)
        {
            // There is no value here, so the check uses the static type argument T.
            ThrowIfIResult<T>();
            if (counts) {
                operationCount++;
            }

            state.AddMessages(fromResult.AsMessageCollection());
            return new ValueResult<T>(state, default!);
        }

        private ValueResult<T> InternalCreateMaybeResult<T>(
            T value,
            IResult fromResult,
            bool counts)
        {
            // Checks the runtime type of value, so a null value always passes, while an
            // object-typed value that holds an IResult is still rejected.
            ThrowIfIResult(value);
            if (counts) {
                operationCount++;
            }

            state.AddMessages(fromResult.AsMessageCollection());
            return new ValueResult<T>(state, value);
        }

        private ValueResult<T> InternalCreateValueResult<T>(IValueResult<T> fromResult, bool counts)
        {
            ThrowIfIResult<T>();
            if (counts) {
                operationCount++;
            }

            state.AddMessages(fromResult.AsMessageCollection());
            // When fromResult reports no value, the new result holds default(T) instead of reading
            // Value.
            return fromResult.HasValue
                       ? new ValueResult<T>(state, fromResult.Value)
                       : new ValueResult<T>(state, default!);
        }

        private ValueResult<T> InternalCreateValueResult<T>(IMaybeResult<T> fromResult, bool counts)
        {
            ThrowIfIResult<T>();
            if (counts) {
                operationCount++;
            }

            state.AddMessages(fromResult.AsMessageCollection());
            // MaybeValue is passed through as is, including when it is default.
            return new ValueResult<T>(state, fromResult.MaybeValue);
        }

        /// <summary>
        /// Only messages are carried over, and the new result's value is default(T).
        /// </summary>
        private ValueResult<T> InternalCreateValueResult<T>(IVoidResult fromResult, bool counts)
        {
            if (counts) {
                operationCount++;
            }

            state.AddMessages(fromResult.AsMessageCollection());
            return new ValueResult<T>(state, default!);
        }

        private VoidResult InternalCreateVoidResult(
            IResult fromResult,
            bool counts)
        {
            if (counts) {
                operationCount++;
            }

            state.AddMessages(fromResult.AsMessageCollection());
            return new VoidResult(state);
        }

        private ValueResult<T> InternalCreateValueResult<T>(
            T value,
            IResult fromResult,
            bool counts)
        {
            // Unlike the overload that takes a value and returns a maybe result, this one checks
            // the declared T, not the runtime type of value.
            ThrowIfIResult<T>();
            if (counts) {
                operationCount++;
            }

            state.AddMessages(fromResult.AsMessageCollection());
            return new ValueResult<T>(state, value);
        }

        private T CreateFailResult<T>(
            IEnumerable<Message> messages,
            Func<T> factory)
        {
            // An empty sequence also throws, since Any finds no error. The messages are enumerated
            // again on the next line.
            if (!messages.Any(t => t.Type.IsErrorType())) {
                throw new InvalidOperationException(
                    $"You have indicated you want a failure message but none of the supplied messages are errors.");
            }

            // Messages are added to state before factory runs, so the result it builds already
            // sees them.
            state.AddMessages(messages);
            return factory();
        }

        private static string GenerateInvalidExecuteMessage(
            string type)
            => $"During an '{nameof(OperationManager.Execute)}' operation, you have supplied a delegate that returns {type}.  " +
              $"You need to change your operation from '{nameof(OperationManager.Execute)}' to '{nameof(OperationManager.Discard)}', '{nameof(OperationManager.Replace)}' or '{nameof(OperationManager.Transform)}'.";

        /// <summary>
        /// Looks up a message by uniqueCode, formats it with formatArgs, and throws unless its type
        /// is an error type.
        /// </summary>
        private static Message GetFailureMessage(
            string uniqueCode,
            params object[] formatArgs)
        {
            var message =
                Messages.GetMessage(
                    uniqueCode,
                    formatArgs);

            return message.Type.IsErrorType()
                       ? message
                       : throw new InvalidOperationException(
                           $"You have indicated you want a failure message but message {uniqueCode} is not a failure message.");
        }

        /// <summary>
        /// Returns the same result instance when at least one of its messages is an error.
        /// </summary>
        private static IResult GetFailureMessages(
            IResult result)
            => result.Messages.Any(t => t.Type.IsErrorType())
                   ? result
                   : throw new InvalidOperationException(
                       "You have indicated you want a failure message but no messages are failed.");

        /// <summary>
        /// Inspects only the task's runtime type and never awaits it. A non-generic Task is
        /// ignored.
        /// </summary>
        private static void ThrowIfTaskReturnsIResult(
            Task task,
            [CallerMemberName] string methodName = "")
        {
            var type = task.GetType();

            if (type.IsGenericType) {
                var taskType = type.GetGenericTypeDefinition();

                // A running async method can return an async state machine box whose generic
                // definition is not Task<>, so that type is matched by its full name.
                if (taskType == typeof(Task<>)
                    ||
                    taskType.FullName ==
                    "System.Runtime.CompilerServices.AsyncTaskMethodBuilder`1+AsyncStateMachineBox`1") {
                    // Only the Result property's declared type is read, not its value, so the task
                    // does not need to be complete.
                    var taskResultProperty = type.GetProperty("Result");
                    if (taskResultProperty != null) {
                        ThrowIfIResult(
                            taskResultProperty.PropertyType,
                            methodName);
                    }
                }
            }
        }

        /// <summary>
        /// Uses the runtime type of value. A null value yields a null type, which passes.
        /// </summary>
        private static void ThrowIfIResult<T>(T value, [CallerMemberName] string methodName = "") => ThrowIfIResult(value?.GetType(), methodName);
        private static void ThrowIfIResult<T>([CallerMemberName] string methodName = "") => ThrowIfIResult(typeof(T), methodName);

        private static void ThrowIfIResult(Type? type, [CallerMemberName] string methodName = "")
        {
            // The "is true" pattern treats a null type as not being an IResult. IsAssignableTo
            // matches IResult itself and any type that implements it.
            if (type?.IsAssignableTo(typeof(IResult)) is true) {
                throw new InvalidOperationException(
                    $"You are using one of the Task versions of the '{methodName}' operation.  " +
                    $"The task's result contains an implementation of {typeof(IResult)}.  " +
                    $"This would result in loss of your result.  " +
                    $"An example of where this could occur is using {nameof(WithValueDiscardExtensions.WithValueDiscard)} and supplying a lamda who's return result type is not the same as the incoming argument's type (i.e. we don't support {nameof(OperationManager.Discard)} and {nameof(OperationManager.Transform)} combined).");
            }
        }
    }
}
