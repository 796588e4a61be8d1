/*
 * Kinds of event context; default(WorkEventContextType) is Status, not Logging.
 */
namespace Meldania.Infrastructure.Work;

public enum WorkEventContextType
{
    Status = 0,
    Logging = 1,
    Exception = 2,
    Failure = 3,
}
