/*
 * Refit client contract for local log files, with its routes written as literal strings instead of
 * Routes constants.
 */
using System.Threading;
using System.Threading.Tasks;
using Refit;

namespace Meldania.Pulse.Contracts.LocalLogs;

public interface ILocalLogApi
{
    [Get("/api/LocalLog/GetLogFileNames")]
    Task<ResponseOfLogFiles> GetLogFileNames(CancellationToken cancellationToken);
    
    [Post("/api/LocalLog/LoadLogData")]
    Task<ResponseOfLogData> ReadLogData(ReadLocalLogsRequest request, CancellationToken cancellationToken);
    
    /// <summary>
    /// The route has no placeholder for logFileName, so Refit sends it as a query-string parameter.
    /// </summary>
    [Get("/api/LocalLog/DownloadLogFile")]
    Task<ResponseOfLogFile> DownloadLogFile(string logFileName, CancellationToken cancellationToken);
}
