/*
 * Holds the identity of one operation: its id, source, mode and optional request context, set once
 * through the primary constructor and exposed as get-only properties.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention
{
    public class OperationContext(Guid operationId, OperationSource source, OperationMode mode, RequestContext? requestContext)
    {
        public Guid OperationId { get; } = operationId;
        public OperationSource Source { get; } = source;
        public OperationMode Mode { get; } = mode;
        public RequestContext? RequestContext { get; } = requestContext;
    }
}
