/*
 * A result with no value whose messages come only from an OperationState, using the ResultBase
 * defaults for everything else.
 */
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Convention;

public class VoidResult : ResultBase, IVoidResult
{
    internal VoidResult(OperationState operationState) : base(operationState)
    {
    }
}
