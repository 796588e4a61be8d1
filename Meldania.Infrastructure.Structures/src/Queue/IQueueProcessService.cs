/*
 * Declares the asynchronous per-item handler that queue factories bind queues to.
 */
using System.Threading.Tasks;

namespace Meldania.Infrastructure.Structures.Queue;
#nullable enable

public interface IQueueProcessService<TItem>
{
    Task<bool> Process(TItem item);
}
