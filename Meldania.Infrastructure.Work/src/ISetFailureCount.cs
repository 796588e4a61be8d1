/*
 * Internal write-only hook for setting a consecutive failure count.
 */
namespace Meldania.Infrastructure.Work;

internal interface ISetFailureCount
{
    internal int ConsecutiveFailures { set; }
}
