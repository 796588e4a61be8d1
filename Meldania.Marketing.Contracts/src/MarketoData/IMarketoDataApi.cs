/*
 * Refit client for the MarketoData service. It reads API call logs and export history page by page
 * within a date range, looks up leads, pets and activities, deletes one export-history entry and
 * starts deduplication jobs. Any parameter whose name does not appear in a route template is sent
 * as a query-string value.
 */
using Refit;

namespace Meldania.Marketing.Contracts.MarketoData;

public interface IMarketoDataApi
{
    /// <summary>
    /// The date range, pageNumber and pageSize all go into the query string. The returned page
    /// repeats its paging values and carries a More flag.
    /// </summary>
    [Get("/api/MarketoData/ApiCallLogs")]
    Task<ResponseOfApiCallLogEntries> GetApiCallLogs(
        DateTimeOffset startDate,
        DateTimeOffset endDate,
        int pageNumber,
        int pageSize,
        CancellationToken cancellationToken);

    [Get("/api/MarketoData/ExportHistory")]
    Task<ResponseOfExportHistory> GetExportHistory(
        DateTimeOffset startDate,
        DateTimeOffset endDate,
        int pageNumber,
        int pageSize,
        CancellationToken cancellationToken);

    [Get("/api/MarketoData/LeadsByEmailAddress")]
    Task<ResponseOfLeads> GetLeadsByEmailAddress(
        string emailAddress,
        CancellationToken cancellationToken);

    /// <summary>
    /// Multi format repeats the key once per item, so the ids 3 and 7 are sent as
    /// personIds=3&amp;personIds=7.
    /// </summary>
    [Get("/api/MarketoData/PetsByPersonIdsAndPetName")]
    Task<ResponseOfCustomObjectPets> GetPetsByPersonIdsAndPetName(
        [Query(CollectionFormat.Multi)] IReadOnlyList<int> personIds,
        string petName,
        CancellationToken cancellationToken);

    /// <summary>
    /// leadIds is sent with the same repeated-key format, and the after timestamp goes into the
    /// query string.
    /// </summary>
    [Get("/api/MarketoData/ActivitiesByLeadId")]
    Task<ResponseOfActivities> GetActivitiesByLeadIdsAfter(
        [Query(CollectionFormat.Multi)] IReadOnlyList<int> leadIds,
        DateTimeOffset after,
        CancellationToken cancellationToken);

    /// <summary>
    /// id fills the {id} segment of the path instead of being sent as a query value.
    /// </summary>
    [Delete("/api/MarketoData/ExportHistory/{id}")]
    Task DeleteExportHistoryEntry(
        int id,
        CancellationToken cancellationToken);

    /// <summary>
    /// Each deduplicate call is a POST with no body, and the response text is returned as a plain
    /// string.
    /// </summary>
    [Post("/api/MarketoData/DeduplicateLeads")]
    Task<string> DeduplicateLeads(CancellationToken cancellationToken);

    [Post("/api/MarketoData/DeduplicatePets")]
    Task<string> DeduplicatePets(CancellationToken cancellationToken);

    [Post("/api/MarketoData/DeduplicateActivities")]
    Task<string> DeduplicateActivities(CancellationToken cancellationToken);
}
