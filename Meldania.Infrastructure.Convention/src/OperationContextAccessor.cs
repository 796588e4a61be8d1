/*
 * Holds the current OperationContext in an AsyncLocal, so code running in the same async flow
 * after Initialize sees it through the internal OperationContext property. Initialize, Complete
 * and Disable each call the matching Result method first and then set or clear the context.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention
{
    public class OperationContextAccessor
    {
        /// <summary>
        /// A value set in a flow passes to awaited continuations and to tasks started afterwards,
        /// but values set inside those do not flow back to the caller.
        /// </summary>
        private static readonly AsyncLocal<OperationContext?> operationContext = new AsyncLocal<OperationContext?>();

        internal static OperationContext? OperationContext => operationContext.Value;

        public static void Disable()
        {
            Result.Disable();
            operationContext.Value = null;
        }

        public static void Initialize(Guid operationId, OperationMode operationMode, OperationSource operationSource, RequestContext? requestContext = null)
        {
            Result.Initialize();
            operationContext.Value = new OperationContext(operationId, operationSource, operationMode, requestContext);
        }

        public static void Complete()
        {
            Result.Complete();
            operationContext.Value = null;
        }
    }
}
