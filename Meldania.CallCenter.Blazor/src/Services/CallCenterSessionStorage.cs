/*
 * Fetches the label list from the email-processing API and keeps it in browser session storage.
 * Later calls in the same browser session read the stored copy instead of calling the API again.
 */
using Blazored.SessionStorage;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Meldania.CallCenter.Contracts.EmailProcessing;
using Meldania.Infrastructure.Blazor;

namespace Meldania.CallCenter.Blazor.Services;

public class CallCenterSessionStorage : ICallCenterSessionStorage
{
    private readonly ISessionStorageService _sessionStorageService;
    private readonly IEmailProcessingApi _emailProcessingApi;

    public CallCenterSessionStorage(ISessionStorageService sessionStorageService, IEmailProcessingApi emailProcessingApi)
    {
        _sessionStorageService = sessionStorageService;
        _emailProcessingApi = emailProcessingApi;
    }

    public async Task<IReadOnlyList<Label>> GetLabels(CancellationToken cancellationToken)
    {
        // The method's own name serves as the storage key, so renaming the method drops the stored
        // copy.
        var categories = await _sessionStorageService.GetItemAsync<IReadOnlyList<Label>>(nameof(GetLabels), cancellationToken);
        // Only null counts as a miss, so a stored empty list is returned as it is and never
        // refetched.
        if (categories is not null)
        {
            return categories;
        }

        // If GetContentOrThrow throws, the store step is skipped, so the next call tries the API
        // again.
        categories = (await _emailProcessingApi.GetLabels(cancellationToken)).GetContentOrThrow();
        await _sessionStorageService.SetItemAsync(nameof(GetLabels), categories, cancellationToken);
        return categories;
    }
}
