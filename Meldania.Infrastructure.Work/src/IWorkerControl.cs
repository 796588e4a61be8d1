/*
 * Declares only ExecuteAgain, a parameterless void method that returns no result.
 */
using Meldania.Infrastructure.Convention;
using Meldania.Infrastructure.SqlServer;

namespace Meldania.Infrastructure.Work;

public interface IWorkerControl
{
    void ExecuteAgain();
}
