/*
 * Logging hooks for the result of queueing work: they pass the result on while logging why
 * queueing failed.
 */
using Microsoft.Extensions.Logging;
using Meldania.Infrastructure.Convention;

namespace Meldania.Infrastructure.Work
{
    public static class WithValueLogQueueFailureExtensions
    {
        public static IValueResult<WorkActionResult> WithValueLogWorkQueueFailure(this IValueResult<WorkActionResult> result, Type queuedType, ILogger logger) => result.WithValueInspectAny((workResult, _) => LogFailure(workResult, logger, queuedType));

        public static Task<IValueResult<WorkActionResult>> WithValueLogWorkQueueFailure(this Task<IValueResult<WorkActionResult>> result, Type queuedType, ILogger logger) => result.WithValueInspectAny((workResult, _) => LogFailure(workResult, logger, queuedType));

        private static void LogFailure(IValueResult<WorkActionResult> result, ILogger logger, Type queuedType)
        {
            // A failed queue call logs one error per message. A successful call whose action was
            // judged Invalid logs a single warning with the validity context, or with a fallback
            // text naming the type when that context is null. Valid results log nothing.
            if (result.HasError)
            {
                foreach (var message in result.Messages)
                {
                    logger.LogError("Failed to queue work of type '{workType}':  '{message}'", queuedType, message);
                }
            }
            else if (result.Value.Validity == WorkActionValidity.Invalid)
            {
                var context = result.Value.ValidityContext ?? $"Failed to queue work of type '{queuedType} with no context'";
                logger.LogWarning("{message}", context);
            }
        }
    }
}
