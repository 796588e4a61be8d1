/*
 * Names the SQL Server table Infrastructure.WorkSystemInstance and its three columns: a
 * uniqueidentifier InstanceId key plus StartedAt and HeartbeatTime datetimeoffset columns.
 */
using Meldania.Infrastructure.SqlServer;

namespace Meldania.Infrastructure.Work;

internal static class WorkDbSchema
{
  internal static readonly SqlTableName WorkSystemInstance = new SqlTableName("Infrastructure", "WorkSystemInstance");

  internal static SqlColumn WorkSystemInstancePK { get; } =
    new SqlColumn("InstanceId", "uniqueidentifier", 0, 0, 0, false, false, 0L, 0L, null, null, false);

  /// <summary>
  /// This table is the only entry in SyncMetadataTables.
  /// </summary>
  internal static readonly IEnumerable<SqlTableName> SyncMetadataTables
    =
      [
        WorkSystemInstance
      ];

  internal static IEnumerable<SqlColumn> WorkSystemInstanceColumns { get; } =
    [
      WorkSystemInstancePK,
      new SqlColumn("StartedAt", "datetimeoffset", 0, 0, 0, false, false, 0L, 0L, null, null, false),
      new SqlColumn("HeartbeatTime", "datetimeoffset", 0, 0, 0, true, false, 0L, 0L, null, null, false)
    ];
}
