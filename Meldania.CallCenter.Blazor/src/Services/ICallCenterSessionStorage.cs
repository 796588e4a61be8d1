/*
 * Contract for asynchronously fetching a read-only list of email-processing labels, which a
 * cancellation token can cancel.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Meldania.CallCenter.Contracts.EmailProcessing;

namespace Meldania.CallCenter.Blazor.Services;

public interface ICallCenterSessionStorage
{
    Task<IReadOnlyList<Label>> GetLabels(CancellationToken cancellationToken);
}
