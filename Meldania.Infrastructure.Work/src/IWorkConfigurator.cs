/*
 * Exposes the concrete WorkConfigurator that configures the implementing object.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.Structures;

namespace Meldania.Infrastructure.Work;

public interface IWorkConfigurator
{
    WorkConfigurator Configurator { get; }
}
