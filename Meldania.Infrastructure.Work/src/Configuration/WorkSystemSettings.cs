/*
 * Holds work-system settings; only DebugMode can change, and only within the assembly.
 */
namespace Meldania.Infrastructure.Work.Configuration;

public class WorkSystemSettings
{
    public bool DebugMode { get; internal set; }
    public ManagerSettings ManagerSettings { get; } = new();
    public int GracefulShutdownAllowanceSeconds { get; } = 30; 
}
