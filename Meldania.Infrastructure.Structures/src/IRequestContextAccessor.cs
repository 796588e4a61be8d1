/*
 * Declares read access to the current RequestContext, which may be null.
 */
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Structures;

public interface IRequestContextAccessor : ISingletonService
{
    RequestContext? RequestContext { get; }
}
