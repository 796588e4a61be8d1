/*
 * Declares a Refit HTTP client for worker endpoints: worker details, the workers on a work item,
 * running a worker action, and setting or resetting its configuration. Each method returns an
 * IApiResponse, so callers check the status and error.
 */
using System.Threading.Tasks;
using Refit;
using System;
using System.Collections.Generic;
using Meldania.Infrastructure.Work;


namespace Meldania.Pulse.Blazor;
public interface IWorkerApiAlt
{
    [Get("/api/v1/worker/{workerId}/details")]
    Task<IApiResponse<WorkerDetails>> GetWorkerDetailsById([Query] Guid workerId);

    /// <summary>
    /// Returns a list because one work item can have several workers.
    /// </summary>
    [Get("/api/v1/worker/work/{workId}")]
    Task<IApiResponse<IReadOnlyList<WorkerDetails>>> GetWorkerByWorkId(Guid workId);

    [Put("/api/v1/worker/{workerId}/{workAction}")]
    Task<IApiResponse<WorkActionResult>> ExecuteWorkerAction([Query] Guid workerId, [Query] WorkAction workAction);

    [Put("/api/v1/worker/{workerId}/configuration")]
    Task<IApiResponse> UpdateDefaultConfiguration(Guid workerId, WorkConfigOptions options);

    /// <summary>
    /// Sends only the worker id, with no configuration options.
    /// </summary>
    [Put("/api/v1/worker/{workerId}/configuration/reset")]
    Task<IApiResponse> ResetConfiguration(Guid workerId);
}
