namespace Meldania.Pulse.Contracts.Services;

public static class WorkerUrlBuilder
{
    /// <summary>
    /// Builds the route for a Work item that pulse dashboard was initiated with
    /// </summary>
    public static string GetWorkerUrl(Guid workerId, Guid workId, string hostName)
    {
        // The host name is inserted as given and must not include a scheme or a trailing slash,
        // because the URL already adds both.
        return $"https://{hostName}/admin/worker-detail/{workerId}?WorkId={workId}";
    }
}
