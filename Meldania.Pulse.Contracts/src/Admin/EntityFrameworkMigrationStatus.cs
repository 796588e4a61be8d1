/*
 * Record type that reports whether one named migration is applied for a DbContext.
 */
namespace Meldania.Pulse.Contracts.Admin;

public record EntityFrameworkMigrationStatus(string DbContextName, string MigrationName, bool IsApplied);
