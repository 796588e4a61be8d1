/*
 * Factory contract, marked ISingletonService, that builds a Manager for one work type from its
 * metadata and config values, with a Manager callback and a cancellation token.
 */
using Meldania.Infrastructure.Ioc;

namespace Meldania.Infrastructure.Work;

public interface IManagerFactory : ISingletonService
{
    Manager CreateManager(
        WorkTypeMetadata workTypeMetadata,
        WorkConfigValues configuration,
        Action<Manager> onManagerCreated,
        CancellationToken cancellationToken
    );
}
