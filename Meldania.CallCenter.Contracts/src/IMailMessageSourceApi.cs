/*
 * Refit client with one call, which fetches every mail message source from the mailMessageSources
 * route as a read-only list.
 */
using JetBrains.Annotations;
using Refit;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Meldania.CallCenter.Contracts.EmailProcessing;

public interface IMailMessageSourceApi
{
    [Get(Routes.EmailProcessing.V1.GetMailMessageSources)]
    Task<IApiResponse<IReadOnlyList<MailMessageSource>>> GetMailMessageSources(CancellationToken cancellationToken);
}
