/*
 * Declares the local-log contract: listing log file names, reading log data with a request body,
 * and fetching one file by name.
 */
using Refit;
using Meldania.Infrastructure.Structures;

namespace Meldania.Pulse.Contracts.LocalLogs;

public interface ILocalLogApi
{
  HttpClient Client { get; }

  [Get("/names")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<ResponseOfLogFiles> GetLogFileNames(
    CancellationToken cancellationToken);

  [Post("/data")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<ResponseOfLogData> ReadLogData(
    ReadLocalLogsRequest request,
    CancellationToken cancellationToken);

  /// <summary>
  /// Refit escapes logFileName before placing it in the path, so a name with a slash or space
  /// cannot add path segments.
  /// </summary>
  [Get("/file/{logFileName}")]
  [RequestCulture(CultureConstants.NeutralCulture)]
  Task<ResponseOfLogFile> DownloadLogFile(
    string logFileName,
    CancellationToken cancellationToken);
}
